/// <summary>
/// Lists the platforms: standalone or editor, iOS, Android and web.
/// </summary>
public enum CurrentPlatform
{
	STANDALONE_AND_EDITOR,
	IOS,
	ANDROID,
	WEB
}
