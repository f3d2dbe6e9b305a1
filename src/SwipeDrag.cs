using UnityEngine;

public class TouchInfo
{
	public Vector2 touchPosition;
}

/// <summary>
/// Reports a vertical drag of the pointer as a swipe "up" or "down", with the screen point where
/// it started.
/// </summary>
public class SwipeDrag : MonoBehaviour
{
	public event System.Action<string, TouchInfo> onSwipe;
	public float minDistance = 40;
	private Vector2 downPos;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			downPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}
		else if (Input.GetMouseButtonUp(0) && onSwipe != null)
		{
			float dx = Input.mousePosition.x - downPos.x;
			float dy = Input.mousePosition.y - downPos.y;
			if (Mathf.Abs(dy) >= minDistance && Mathf.Abs(dy) > Mathf.Abs(dx))
			{
				TouchInfo info = new TouchInfo();
				info.touchPosition = downPos;
				onSwipe(dy > 0 ? "up" : "down", info);
			}
		}
	}
}
