using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene as the host does, with PlayerPrefs kept in memory.
public static class Play
{
	public static void start(string scene)
	{
		Engine.Reset();
		Scenes.register();
		Engine.LoadScene(scene);
		Engine.Frame();
	}

	// A level (index from 0) or challenge, opened as the briefing's Play opens it: through "fon1".
	public static Level level(int index, bool challenge = false)
	{
		Level.levelIndex = index;
		Level.isChallenge = challenge;
		LoadingPanel.instance.loadLevel("fon1");
		while (Application.loadedLevelName != "game")
			Engine.Frame();
		Engine.Frame();
		return Engine.Find("Main Camera").GetComponent<Level>();
	}
}
