/**
 * Orientation of a GUI element.
 */
public enum KGFOrientation
{
	/// <summary>
	/// Layout direction.
	/// </summary>
	Horizontal = 0,
	Vertical = 1,
}
