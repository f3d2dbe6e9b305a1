using UnityEngine;

/// <summary>
/// The pointer in world space, read from the main camera when asked.
/// </summary>
public static class MousePos
{
	public static Vector3 pos
	{
		get { return Camera.main.ScreenToWorldPoint(Input.mousePosition); }
	}
}
