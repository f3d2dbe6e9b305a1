using UnityEngine;

// Shown after the last level.
public static class CongratulationsScene
{
	public static void build()
	{
		MainMenuScene.label("txtCongratulations", Scenes.add<Camera>("Main Camera").transform, "Congratulations");
	}
}
