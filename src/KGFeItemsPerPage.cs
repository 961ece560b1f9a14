/**
 * The number of items shown on one page.
 */
public enum KGFeItemsPerPage
{
	/// <summary>
	/// The enum values are the item counts themselves.
	/// </summary>
	e10 = 10,
	e25 = 25,
	e50 = 50,
	e100 = 100,
	e250 = 250,
	e500 = 500,
}
