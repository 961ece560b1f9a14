/**
 * The levels a debug entry can be logged with.
 */
public enum KGFeDebugLevel
{
	/// <summary>
	/// The levels are ordered, so a minimum level filters out every entry with a lower value. eOff
	/// turns logging off.
	/// </summary>
	eAll = 0,
	eDebug = 1,
	eInfo = 2,
	eWarning = 3,
	eError = 4,
	eFatal = 5,
	eOff = 6,
}
