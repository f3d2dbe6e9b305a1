using UnityEngine;

/// <summary>
/// The script of the passing scenes ("fon"+N, "game to main menu"): hands on to sceneName.
/// </summary>
public class NextScene : MonoBehaviour
{
	public string sceneName = "game";

	void Start()
	{
		LoadingPanel.instance.loadLevel(sceneName);
	}
}
