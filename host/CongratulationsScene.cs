/*
 * Builds the congratulations scene: a camera carrying Congratulations, with a localized
 * congratulations label as its child.
 */
using UnityEngine;

// Shown after the last level.
public static class CongratulationsScene
{
	public static void build()
	{
		Camera camera = Scenes.add<Camera>("Main Camera");
		camera.gameObject.AddComponent<Congratulations>();
		MainMenuScene.label("txtCongratulations", camera.transform, "Congratulations");
	}
}
