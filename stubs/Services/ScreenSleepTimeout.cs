// Stands in for the Android screen-sleep plugin: there is no screen to keep awake, so it does nothing.
public static class ScreenSleepTimeout
{
	public static void setSleepTimeout(float seconds, bool enabled)
	{
	}
}
