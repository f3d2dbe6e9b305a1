/*
 * Builds the main menu on one camera object carrying MainMenu: the containers, buttons, gears,
 * dialogs, sliding panels, map and research screen all become children of it. Each piece is
 * assigned to its MainMenu or panel field as it is made. The fill pass near the end then gives the
 * remaining empty public references new children or an ancestor's component. MainMenu is filled
 * last, so it keeps every field set before it. label, button, gear and panel are the shared
 * helpers, and label is also used by the splash and congratulations scenes.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

// The main menu: the camera carries MainMenu, and every part of the menu hangs under it.
public static class MainMenuScene
{
	public static void build()
	{
		GameObject camera = Scenes.add<Camera>("Main Camera").gameObject;
		MainMenu mm = camera.AddComponent<MainMenu>();
		camera.AddComponent<HiResScreenShotsMainMenu>();
		Transform t = camera.transform;

		mm.containerBottom = Scenes.add<AlphaController>("containerBottom", t).transform;
		mm.containerTitle = Scenes.add<AlphaController>("containerTitle", t).transform;
		mm.btPlay = button<MouseInteractive>("btPlay", mm.containerBottom, "Play");
		mm.btCredits = button<MouseInteractive>("btCredits", mm.containerBottom, "Credits");
		// Credits sits 100 units below Play in the same container.
		mm.btCredits.transform.localPosition = new Vector3(0, -100, 0);
		mm.mainContainerTop = Scenes.add<exViewportPosition>("mainContainerTop", t).transform;
		mm.mainContainerBottom = Scenes.add<exViewportPosition>("mainContainerBottom", t).transform;
		mm.gearsBottom1 = gear("gearsBottom1", t);
		mm.gearsBottom2 = gear("gearsBottom2", t);
		mm.gearsTop = gear("gearsTop", t);
		mm.txtConnectingGPGS = label("txtConnectingGPGS", t, "Connecting").gameObject;

		mm.panelQuit = Scenes.add<PanelYesNo>("panelQuit", t);
		label("txtQuestion", mm.panelQuit.transform, "Quit_Question");
		mm.panelQuit.btYes = button<exButtonText>("btYes", mm.panelQuit.transform, "Yes");
		mm.panelQuit.btNo = button<exButtonText>("btNo", mm.panelQuit.transform, "No");
		mm.panelGPGSError = Scenes.add<PanelInfo>("panelGPGSError", t);
		label("txtText", mm.panelGPGSError.transform, "GPGS_Error");
		mm.panelGPGSError.btOk = button<exButtonText>("btOk", mm.panelGPGSError.transform, "OK");

		// The panels that slide in wait above the screen.
		mm.panelGDRP = panel<PanelGDRP>("panelGDRP", t);
		label("txtText", mm.panelGDRP.transform, "GDRP_Text");
		mm.panelGDRP.btAccept = button<exButton>("btAccept", mm.panelGDRP.transform, "Accept");
		mm.panelCredits = panel<PanelCredits>("panelCredits", t);
		label("txtCredits", mm.panelCredits.transform, "Credits_Text");
		mm.panelOptions = panel<PanelOptions>("panelOptions", t);
		// About is a child of the camera, not of the options panel, and it holds links back to the
		// options and GDRP panels.
		PanelAbout about = mm.panelOptions.panelAbout = panel<PanelAbout>("panelAbout", t);
		about.panelOptions = mm.panelOptions;
		about.panelGdrp = mm.panelGDRP;
		mm.panelLanguage = panel<PanelLanguage>("panelLanguage", t);
		mm.panelLanguage.btLanguages = new List<exButton>();
		// One button per language, named by its entry in SplashScene.LANGUAGES.
		foreach (string language in SplashScene.LANGUAGES)
			mm.panelLanguage.btLanguages.Add(Scenes.add<exButton>(language, mm.panelLanguage.transform));

		mm.map = Scenes.add<Map>("map", t);
		MapBuilder.build(mm.map);
		mm.upgrPanel = Scenes.add<GlobalUpgradeMenu>("upgrPanel", t);
		ResearchBuilder.build(mm.upgrPanel);
		ResearchBuilder.buildShop(mm.upgrPanel.panelShop);

		// Panels are filled before MainMenu, so a panel field of a type the camera carries, such
		// as MainMenu, takes that component rather than a new child.
		foreach (Component c in new Component[] { mm.panelQuit, mm.panelGPGSError, mm.panelGDRP, mm.panelCredits, mm.panelOptions, about, mm.panelLanguage, mm })
			Scenes.fill(c);

		// Debug buttons that MainMenu looks for by name.
		Scenes.add<MouseInteractive>("txtClearSaves", t).gameObject.AddComponent<exSpriteFont>().text = "clear saves";
		Scenes.add<MouseInteractive>("txtGotoCongratulations", t).gameObject.AddComponent<exSpriteFont>().text = "congratulations";

		// The prefab UILocalize copies for a TextMeshPro child (its CreateTextMeshPro menu item).
		TextMeshProCreator creator = Scenes.add<TextMeshProCreator>("TextMeshProCreator");
		creator.textMeshProPrefab = textMeshPro("textMeshProPrefab", creator.transform).gameObject;
		// The prefab stays inactive under its creator.
		creator.textMeshProPrefab.SetActive(false);
	}

	// A text in a font the languages swap (its name holds "mouse"), with its key and the TextMeshPro copy the
	// Chinese languages show.
	public static UILocalize label(string name, Transform parent, string key)
	{
		UILocalize label = Scenes.add<UILocalize>(name, parent);
		label.key = key;
		label.GetComponent<exSpriteFont>().fontInfo = new exBitmapFont { name = "mouse" };
		textMeshPro("TextMeshPro", label.transform);
		return label;
	}

	static z_DGTextMeshProText textMeshPro(string name, Transform parent)
	{
		z_DGTextMeshProText copy = Scenes.add<z_DGTextMeshProText>(name, parent);
		// The wrapper keeps a reference to the TextMeshPro added on its own object.
		copy.text_mesh = copy.gameObject.AddComponent<TextMeshPro>();
		return copy;
	}

	static T button<T>(string name, Transform parent, string key) where T : Component
	{
		// A button is a label with T added to the same object, so the clickable object also shows
		// the localized text.
		return label(name, parent, key).gameObject.AddComponent<T>();
	}

	static Transform gear(string name, Transform parent)
	{
		Transform gear = Scenes.add<GearsRotator>(name, parent).transform;
		// Every gear gets GearsRotator plus AlphaController.
		gear.gameObject.AddComponent<AlphaController>();
		return gear;
	}

	static T panel<T>(string name, Transform parent) where T : Component
	{
		T panel = Scenes.add<T>(name, parent);
		// All panels made here share this start position: y = 800, z = -50.
		panel.transform.localPosition = new Vector3(0, 800, -50);
		return panel;
	}
}
