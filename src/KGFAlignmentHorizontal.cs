/**
 * Horizontal alignment of a GUI element.
 */
public enum KGFAlignmentHorizontal
{
	/// <summary>
	/// Horizontal alignment values.
	/// </summary>
	Left = 0,
	Middle = 1,
	Right = 2,
}
