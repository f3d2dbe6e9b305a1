using UnityEngine;

// "fon1".."fon20": a level's background scene, which hands on to "game".
public static class FonScene
{
	public static void build()
	{
		Scenes.add<NextScene>("fon");
	}
}
