/// <summary>
/// Device kinds that Utilites uses for phone checks and camera size.
/// </summary>
public enum CurrentDevice
{
	IPHONE,
	IPHONE5,
	ANDROID_TAB,
	ANDROID_PHONE,
	IPAD,
	OSX_EDITOR
}
