using System;
using System.Reflection;
using UnityEngine;

// The scene table and the helpers the scene builders share.
public static class Scenes
{
	public static void register()
	{
		Engine.scenes["splash"] = SplashScene.build;
		Engine.scenes["main menu"] = MainMenuScene.build;
		for (int i = 1; i <= 20; i++)
			Engine.scenes["fon" + i] = FonScene.build;
		Engine.scenes["game"] = GameScene.build;
		Engine.scenes["game to main menu"] = GameToMainMenuScene.build;
		Engine.scenes["congratulations"] = CongratulationsScene.build;
	}

	public static GameObject obj(string name, Transform parent = null)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.SetParent(parent, false);
		return g;
	}

	public static T add<T>(string name, Transform parent = null) where T : Component
	{
		return obj(name, parent).AddComponent<T>();
	}

	// Fills each unassigned public field declared in the game's scripts, as a scene where every reference is set:
	// a component an ancestor carries, else a new child named after the field (GameObject and Transform fields always get a child).
	public static void fill(Component c, int depth = 4)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			if (f.DeclaringType.Assembly.GetName().Name != "Game" || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
				|| (f.GetValue(c) as UnityEngine.Object) != null)
				continue;
			object value = null;
			if (t != typeof(GameObject) && t != typeof(Transform))
				for (Transform p = c.transform.parent; p != null && value == null; p = p.parent)
					value = p.GetComponent(t);
			if (value == null)
			{
				GameObject child = obj(f.Name, c.transform);
				if (t == typeof(GameObject))
					value = child;
				else if (t == typeof(Transform))
					value = child.transform;
				else
				{
					Component added = child.AddComponent(t);
					if (depth > 0)
						fill(added, depth - 1);
					value = added;
				}
			}
			f.SetValue(c, value);
		}
	}

	public static TextAsset text(string resource)
	{
		return Resources.Load<TextAsset>(resource);
	}
}
