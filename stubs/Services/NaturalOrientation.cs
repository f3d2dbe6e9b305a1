// Stands in for the Android natural-orientation helper: answers from env NATURAL_ORIENTATION (LANDSCAPE or PORTRAIT).
using System;

public class NaturalOrientation
{
	public const int PORTRAIT = 1, LANDSCAPE = 2, LANDSCAPE_LEFT = 3;

	public int GetDeviceDefaultOrientation()
	{
		return Environment.GetEnvironmentVariable("NATURAL_ORIENTATION") == "PORTRAIT" ? PORTRAIT : LANDSCAPE;
	}
}
