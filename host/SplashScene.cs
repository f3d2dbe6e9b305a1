/*
 * Builds the splash scene: a camera, the font sets per language, the loading panel, the
 * achievement popup, the sound manager, the Splash script and a debug script given the
 * Localization text. Fields set here are filled afterwards, and two results of the fill pass are
 * then corrected. The achievement popup's level is removed, and every AudioClip field gets a new
 * clip named after it.
 */
using System.Reflection;
using UnityEngine;

// The first scene: the singletons every scene keeps, the script that starts the game and a debug object.
public static class SplashScene
{
	/// <summary>
	/// The names become the font sets' object names here and the language buttons' names in the
	/// main menu.
	/// </summary>
	public static readonly string[] LANGUAGES = { "English", "Russian", "French", "Italian", "German", "Spanish",
		"Brazilian Portuguese", "Japanese", "Korean", "Simplified Chinese", "Traditional Chinese" };

	public static void build()
	{
		Scenes.add<Camera>("Main Camera");

		// First, so the fonts are chosen before any label starts.
		Languages languages = Scenes.add<Languages>("Languages");
		foreach (string language in LANGUAGES)
		{
			LanguageFonts fonts = Scenes.add<LanguageFonts>(language, languages.transform);
			// Font names join a style with the language, as in "mouse French" and "verdana bold
			// French".
			fonts.font1 = new exBitmapFont { name = "mouse " + language };
			fonts.font1BOLD = new exBitmapFont { name = "mouse bold " + language };
			fonts.font2 = new exBitmapFont { name = "verdana " + language };
			fonts.font2BOLD = new exBitmapFont { name = "verdana bold " + language };
		}

		LoadingPanel loading = Scenes.add<LoadingPanel>("LoadingPanel");
		loading.gameObject.AddComponent<AlphaController>();
		loading.txtHint = MainMenuScene.label("txtHint", loading.transform, "Hint1").GetComponent<exSpriteFont>();
		loading.txtLoading = MainMenuScene.label("txtLoading", loading.transform, "Loading");
		Scenes.fill(loading);

		Achivements ach = Scenes.add<Achivements>("Achivements");
		ach.xml = Scenes.text("achievements");
		ach.container = Scenes.obj("container", ach.transform).transform;
		// The popup's container starts hidden.
		ach.container.gameObject.SetActive(false);
		ach.txtName = MainMenuScene.label("txtName", ach.container, "").GetComponent<exSpriteFont>();
		ach.txtDescription = MainMenuScene.label("txtDescription", ach.container, "").GetComponent<exSpriteFont>();
		ach.txtDescription.gameObject.AddComponent<exSpriteFontAutoSize>();
		ach.icon = Scenes.add<exSprite>("icon", ach.container);
		ach.achPartsPrefab = Scenes.add<ParticleSystem>("achPartsPrefab", ach.transform).gameObject;
		Scenes.fill(ach);
		// The level is the game scene's; the splash has none.
		Object.DestroyImmediate(ach.level.gameObject);
		ach.level = null;

		SoundManager sound = Scenes.add<SoundManager>("SoundManager");
		Scenes.fill(sound);
		// fill skips AudioClip, which is neither a GameObject nor a Component, so these fields are
		// set here.
		foreach (FieldInfo f in typeof(SoundManager).GetFields())
			if (f.FieldType == typeof(AudioClip))
				f.SetValue(sound, new AudioClip { name = f.Name });

		Scenes.add<Splash>("Splash");
		Scenes.add<FindAllCharactersDebugScript>("FindAllCharacters").text = Scenes.text("Localization");
	}
}
