using UnityEngine;

/**
 * A custom inspector-GUI, which can be rendered by the 
 * KGFEditorInspectorGUIUtility.DrawInspectorGUI method.
 */
public interface KGFICustomInspectorGUI 
{

	/**
	 * Renders an inspector GUI. The implementation should care if the 
	 * inspector GUI should be drawn for prefabs or instances as well as 
	 * saving the object if something got changed.
	 * 
	 * @param theObject The object which gets inspected by the inspector.
	 * @param theIsPrefab Should the IGUI draw in "prefab-mode"?
	 */
	void DrawInspectorGUI(object theObject, bool theIsPrefab);
	
}
