/**
 * A GUI which should be inserted inside the Windows module.
 * 
 */
public interface KGFIGui2D
{
	void RenderGUI();
	/// <summary>
	/// Layer used for drawing order among 2D GUIs.
	/// </summary>
	int GetLayer();
}
