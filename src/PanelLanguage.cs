using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A button per language, each named as Languages names it. Choosing one switches the fonts and
/// the language, which relabels every label; the menu waits under it (ANIMATION).
/// </summary>
public class PanelLanguage : SlidingPanel
{
	public List<exButton> btLanguages;
	public exButton btClose;

	void Start()
	{
		btClose.onClick += hide;
		foreach (exButton bt in btLanguages)
			bt.onClick += HandleBtLanguageonClick;
	}

	public void show(object sender, EventArgs e)
	{
		if (mainMenu.state == MainMenuState.MENU)
			slideIn(MainMenuState.ANIMATION);
	}

	public void hide(object sender, EventArgs e)
	{
		slideOut(MainMenuState.MENU);
	}

	void HandleBtLanguageonClick(object sender, EventArgs e)
	{
		string language = (sender as exButton).name;
		Languages.instance.updateLanguages(language);
		Localization.language = language;
		hide(sender, e);
	}
}
