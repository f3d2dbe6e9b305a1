// Stands in for the Android screen-sleep plugin: records the timeout asked for.
public static class ScreenSleepTimeout
{
	public static float sleepTimeout;

	public static void setSleepTimeout(float seconds, bool enabled)
	{
		sleepTimeout = seconds;
	}
}
