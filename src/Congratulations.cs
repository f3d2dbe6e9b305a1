using UnityEngine;

/// <summary>
/// The scene after the last level: a click or Escape returns to the main menu.
/// </summary>
public class Congratulations : MonoBehaviour
{
	void Update()
	{
		if (Input.GetMouseButtonDown(0) || AndroidButtons.isBackDown())
		{
			enabled = false;
			LoadingPanel.instance.loadLevel("main menu");
		}
	}
}
