using UnityEngine;

/// <summary>
/// The first scene's script: sets up the globals and the save, then opens the main menu. The
/// scene's singletons keep themselves.
/// </summary>
public class Splash : MonoBehaviour
{
	void Awake()
	{
		Utilites.initialize();
		Saves.load();
	}

	void Start()
	{
		Application.LoadLevel("main menu");
	}
}
