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
}
