using UnityEngine;

/// <summary>
/// Android's back button, which Unity reports as Escape.
/// </summary>
public static class AndroidButtons
{
	public static bool isBackDown()
	{
		return Input.GetKeyDown(KeyCode.Escape);
	}
}
