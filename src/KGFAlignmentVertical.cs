/**
 * Vertical alignment of a GUI element.
 */
public enum KGFAlignmentVertical
{
	/// <summary>
	/// Vertical alignment values.
	/// </summary>
	Top = 0,
	Middle = 1,
	Bottom = 2,
}
