using UnityEngine;

/**
 * Interface for all GUI controls.
 */ 
public interface KGFIControl
{
	/**
	 * Renders the GUI of the control.
	 */ 
	void Render();
	
	/**
	 * Get the name of the GUI control.
	 */ 
	string GetName();
	
	/**
	 * Is the GUI visible?
	 */ 
	bool IsVisible();
}
