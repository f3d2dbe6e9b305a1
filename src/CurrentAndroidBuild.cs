/// <summary>
/// Which store build the Android version is: chooses the achievement IDs and store links.
/// </summary>
public enum CurrentAndroidBuild
{
	AJAGPLAY,
	GOOGLEPLAY,
	ROWG
}
