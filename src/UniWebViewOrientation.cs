/// <summary>
/// Two orientation values, portrait and landscape, numbered 0 and 1.
/// </summary>
public enum UniWebViewOrientation
{
	Portrait = 0,
	LandScape = 1,
}
