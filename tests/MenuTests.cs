/*
 * Checks the main menu from the splash onward: the consent panel, the panels and the Escape key,
 * sound options, language switching, the sign-in wait and its error panel, debug objects, the
 * loading panel, the saved profile's figures and screenshots. start runs the splash until the menu
 * scene loads, waits a second, finds the MainMenu and may accept consent. click presses an object
 * below Main Camera and then runs one second, so the state checks that follow see the panel
 * settled. console swaps Console.Out for a StringWriter around an action and returns what was
 * written, restoring the writer even when the action throws.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	MainMenu mm;

	// From the splash to the main menu as the host starts, optionally past the consent panel.
	void start(bool accept = true)
	{
		Play.start("splash");
		// No frame limit: if the splash never reaches the menu, this loop never ends.
		while (Application.loadedLevelName != "main menu")
			Engine.Frame();
		Engine.Run(1);
		mm = Engine.Find("Main Camera").GetComponent<MainMenu>();
		if (accept)
			click("panelGDRP/btAccept");
	}

	void click(string path)
	{
		Engine.Click(Engine.Find("Main Camera/" + path));
		Engine.Run(1);
	}

	static string console(Action action)
	{
		TextWriter saved = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(saved); }
		return log.ToString();
	}

	[Fact]
	public void StartKeepsTheSingletonsAndAsksConsentUntilAccepted()
	{
		// level 12 was played last, and no challenge has its index
		Level.levelIndex = Utilites.TOTAL_LEVELS_CHALLENGE;
		// Any exception written to the console during start fails the test.
		Assert.DoesNotContain("Exception", console(() => start(false)));
		Assert.True(Languages.instance && LoadingPanel.instance && Achivements.instance && SoundManager.instance);
		// One child for each entry in SplashScene.LANGUAGES.
		Assert.Equal(SplashScene.LANGUAGES.Length, Languages.instance.transform.childCount);
		// Before consent the menu stays in ANIMATION with the consent panel at y = 0. Accepting
		// moves the panel to y = 800 and the state to MENU.
		Assert.Equal(MainMenuState.ANIMATION, mm.state);
		Assert.Equal(0, mm.panelGDRP.transform.localPosition.y, 1);
		Assert.True(Saves.curSaves.isAndroidChannelSent);
		Assert.Equal(1, SoundManager.instance.audioSrcMusic.volume);

		click("panelGDRP/btAccept");
		Assert.Equal(MainMenuState.MENU, mm.state);
		Assert.Equal(800, mm.panelGDRP.transform.localPosition.y, 1);
		// Reloading the profile and the scene shows that GDRP_SHOWN was stored, so the next menu
		// opens straight in MENU.
		Saves.load();
		Assert.True(Saves.curSaves.GDRP_SHOWN);
		Engine.LoadScene("main menu");
		Engine.Run(1);
		Assert.Equal(MainMenuState.MENU, Engine.Find("Main Camera").GetComponent<MainMenu>().state);
	}

	[Fact]
	public void PanelsOpenCloseAndBackFollowsTheState()
	{
		start();
		click("containerBottom/btPlay");
		Assert.Equal(MainMenuState.MAP, mm.state);
		// The map slides the bottom container to x = -1000, disables options and fades Play's text
		// to alpha 0. Escape and a second's wait undo all three.
		Assert.Equal(-1000, mm.containerBottom.position.x, 1);
		Assert.False(mm.btOptions.enabled);
		Assert.Equal(0, mm.btPlay.GetComponent<exSpriteFont>().topColor.a);
		Engine.Key(KeyCode.Escape);
		Engine.Run(1);
		Assert.Equal(MainMenuState.MENU, mm.state);
		Assert.Equal(0, mm.containerBottom.position.x, 1);
		Assert.Equal(1, mm.btPlay.GetComponent<exSpriteFont>().topColor.a);

		click("containerBottom/btCredits");
		Assert.Equal(MainMenuState.CREDITS, mm.state);
		Engine.Key(KeyCode.Escape);
		Assert.Equal(MainMenuState.MENU, mm.state);

		click("btOptions");
		Assert.Equal(MainMenuState.OPTIONS, mm.state);
		click("panelOptions/btAbout");
		Assert.Equal(0, Engine.Find("Main Camera/panelAbout").transform.localPosition.y, 1);
		// The privacy button writes a line containing Application.OpenURL, which the captured
		// console shows.
		Assert.Contains("Application.OpenURL", console(() => click("panelAbout/btPrivancy")));
		click("panelAbout/btGDRP");
		// Consent reopened from About goes back to OPTIONS, not to MENU, once accepted.
		Assert.Equal(MainMenuState.ANIMATION, mm.state);
		click("panelGDRP/btAccept");
		Assert.Equal(MainMenuState.OPTIONS, mm.state);
		Engine.Key(KeyCode.Escape);
		Assert.Equal(MainMenuState.MENU, mm.state);

		// In MENU, Escape opens the quit panel and a second Escape closes it. A third opens it
		// again for Yes, which sets Engine.quit.
		Engine.Key(KeyCode.Escape);
		Assert.True(mm.panelQuit.isShow);
		Engine.Key(KeyCode.Escape);
		Assert.False(mm.panelQuit.isShow);
		Engine.Key(KeyCode.Escape);
		click("panelQuit/btYes");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void OptionsSwitchesSetTheVolumesAndKeepThem()
	{
		start();
		click("btOptions");
		Assert.True(mm.panelOptions.btMusic.isChecked);
		click("panelOptions/btMusic");
		// Each switch mutes only its own source.
		Assert.Equal(0, SoundManager.instance.audioSrcMusic.volume);
		Assert.Equal(1, SoundManager.instance.audioSrcSounds.volume);
		click("panelOptions/btSound");
		Assert.Equal(0, SoundManager.instance.audioSrcSounds.volume);
		// After the profile and the scene are reloaded, the music stays at 0 and both switches are
		// unchecked.
		Saves.load();
		Engine.LoadScene("main menu");
		Engine.Run(1);
		mm = Engine.Find("Main Camera").GetComponent<MainMenu>();
		Assert.Equal(0, SoundManager.instance.audioSrcMusic.volume);
		click("btOptions");
		Assert.False(mm.panelOptions.btMusic.isChecked || mm.panelOptions.btSound.isChecked);
	}

	[Fact]
	public void LanguagePanelRelabelsWithTheLanguagesFonts()
	{
		start();
		exSpriteFont play = mm.btPlay.GetComponent<exSpriteFont>();
		Assert.Equal("Play", play.text);
		// level 13 was played last: the hidden challenge panel relabels without reading a challenge
		Level.levelIndex = 12;
		Assert.DoesNotContain("Exception", console(() => { click("btLang"); click("panelLanguage/Russian"); }));
		Assert.Equal("Russian", PlayerPrefs.GetString("Language"));
		// Russian brings its own font, mouse Russian, and the translated label.
		Assert.Equal("mouse Russian", play.fontInfo.name);
		Assert.Equal("Играть", play.text);
		Assert.Equal(MainMenuState.MENU, mm.state);

		click("btLang");
		click("panelLanguage/Simplified Chinese");
		UILocalize label = play.GetComponent<UILocalize>();
		// For Simplified Chinese the sprite font is disabled, and the label's TextMeshPro mesh
		// shows the same text.
		Assert.False(play.enabled);
		Assert.Equal(play.text, label.text_mesh_pro.text_mesh.text);

		// The editor keys switch language and fonts, and every label takes them at once.
		Engine.Key(KeyCode.Alpha1);
		Assert.Equal("Play", play.text);
		Assert.Equal("mouse English", play.fontInfo.name);
		Assert.True(play.enabled);
		label.textLeft = "<";
		label.textRight = ">";
		label.replaceForXXX = "7";
		label.ForceUpperCase = true;
		label.SetKey("Level_XXX");
		// The expected string is built as textLeft + translation + textRight, with XXX replaced by
		// replaceForXXX and the whole upper-cased.
		Assert.Equal(("<" + Localization.Get("Level_XXX") + ">").Replace("XXX", "7").ToUpper(), play.text);
	}

	[Fact]
	public void SignInWaitsFiveSecondsAndTheErrorPanelReturnsToMenu()
	{
		start();
		click("btGPAchivementsSignIn");
		// Sign-in hides the button and shows the connecting text. At 3.5 s the button is still
		// hidden, and by 4.5 s it is back.
		Assert.True(mm.txtConnectingGPGS.activeSelf);
		Assert.False(mm.btGPAchivementsSignIn.gameObject.activeSelf);
		Engine.Run(3.5f);
		Assert.False(mm.btGPAchivementsSignIn.gameObject.activeSelf);
		Engine.Run(1);
		Assert.False(mm.txtConnectingGPGS.activeSelf);
		Assert.True(mm.btGPAchivementsSignIn.gameObject.activeSelf);
		// The achievements button must write something containing GPGS to the console.
		Assert.Contains("GPGS", console(() => mm.btGPAchivements.onClickHandler()));

		// The OK and close buttons are each tried after a fresh failure event, and each must go
		// back to MENU.
		foreach (string button in new[] { "btOk", "btClose" })
		{
			mm.SendMessage("GpgsAuthenticationFailedEvent", "no network");
			Assert.True(mm.panelGPGSError.isShow);
			Assert.Equal(MainMenuState.GPGS_ERROR, mm.state);
			click("panelGPGSError/" + button);
			Assert.False(mm.panelGPGSError.isShow);
			Assert.Equal(MainMenuState.MENU, mm.state);
		}
	}

	[Fact]
	public void DebugObjectsClearTheSaveAndOpenCongratulations()
	{
		start();
		// A saved star shows whether txtClearSaves wipes the stored profile. The old Achivements
		// instance must be destroyed, and a destroyed Unity object tests false.
		Saves.curSaves.stars[0] = 3;
		Saves.save();
		Achivements old = Achivements.instance;
		click("txtClearSaves");
		while (Application.loadedLevelName != "main menu")
			Engine.Frame();
		Engine.Run(1);
		Assert.False(old);
		Assert.Equal(0, Saves.curSaves.stars[0]);
		Assert.False(Saves.curSaves.GDRP_SHOWN);

		click("txtGotoCongratulations");
		Engine.Run(2);
		Assert.Equal("congratulations", Application.loadedLevelName);
	}

	[Fact]
	public void LoadingPanelShowsTheLeastShownHintAndFadesAround()
	{
		start();
		LoadingPanel panel = LoadingPanel.instance;
		UILocalize hint = panel.txtHint.GetComponent<UILocalize>();
		// After 0.6 s the hint shows a Hint key's translation and the line is fully opaque. Two
		// seconds later the scene is loaded, the panel hidden and the music at 0.
		panel.loadLevel("congratulations");
		Engine.Run(0.6f);
		string first = hint.key;
		Assert.StartsWith("Hint", first);
		Assert.Equal(Localization.Get(first), panel.txtHint.text);
		Assert.True(panel.line.color.a >= 1);
		Engine.Run(2);
		Assert.Equal("congratulations", Application.loadedLevelName);
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal(0, SoundManager.instance.audioSrcMusic.volume);

		panel.loadLevel("main menu");
		Engine.Run(0.2f);
		// The next load must pick a different hint from the one just shown.
		Assert.NotEqual(first, hint.key);
	}

	[Fact]
	public void SavesKeepTheProfileAndComputeTheFigures()
	{
		Engine.Reset();
		// The profile is loaded without running any scene.
		Saves.load();
		SavesProfile p = Saves.curSaves;
		Assert.Equal(24, p.achivGetted.Length);
		Assert.Equal(20, p.stars.Length);
		Assert.Equal(11, p.starsChallenge.Length);
		Assert.Equal(15, p.towerPointsRanks.Count);
		Assert.Equal(-1, p.getRangIndex());
		p.stars[0] = 3;
		p.stars[1] = 2;
		p.starsChallenge[4] = 1;
		p.towerPointsLevels = 500;
		p.towerPointsAch[3] = 100;
		p.towerPointsRanks[0] = 20;
		p.towerPointsSpend = 300;
		Saves.save();
		Saves.load();
		p = Saves.curSaves;
		// Saved and loaded back: levels 1 and 2 have stars, so calcLevelIndex gives 2, with one
		// gold tower and one challenge done. Points total 500 + 100 + 20 = 620, and 300 spent
		// leaves 320.
		Assert.Equal(2, p.calcLevelIndex());
		Assert.Equal(2, p.levelIndex);
		Assert.Equal(1, p.goldTowersCountCompaign);
		Assert.Equal(1, p.challengeLevelsCompleted());
		Assert.Equal(620, p.totalTowerPoints());
		Assert.Equal(320, p.currentTowerPoints);
		Assert.Equal(0, p.getRangIndex());
		// clear resets the stars and all the point sources to zero.
		p.clear();
		Assert.Equal(0, p.stars[0]);
		Assert.Equal(0, p.totalTowerPoints());
	}

	[Fact]
	public void KeyKWritesTheDevicesScreenshot()
	{
		start();
		string file = "c:/Screenshots/SteampunkTower_Android_";
		int i = 1;
		// Finds the first unused number so earlier screenshots are not overwritten, and the file
		// made here is deleted at the end.
		while (File.Exists(file + i + ".png"))
			i++;
		Engine.Key(KeyCode.K);
		Assert.True(File.Exists(file + i + ".png"));
		File.Delete(file + i + ".png");
	}
}
