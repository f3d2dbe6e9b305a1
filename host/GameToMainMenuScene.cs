using UnityEngine;

// "game to main menu": hands on to "main menu".
public static class GameToMainMenuScene
{
	public static void build()
	{
		Scenes.add<NextScene>("game to main menu").sceneName = "main menu";
	}
}
