using UnityEngine;

/**
 * A custom GUI inside the KGF UnityToolset.
 * 
 * This Interface provides functionality to use a custom GUI in the KGF Master GUI.
 * A custom GUI might not work in all situations.
 */
public interface KGFICustomGUI 
{

	/**
	 * Get the name of the GUI.
	 */ 
	string GetName();
	
	/**
	 * Get the name of the header in golden layout.
	 */
	string GetHeaderName();

	/**
	 * Get the icon to show next to the name.
	 */
	Texture2D GetIcon();
	
	/**
	 * Render the actual GUI.
	 */ 
	void Render();
}
