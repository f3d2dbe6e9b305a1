using UnityEngine;
using System;
using Holoville.HOTween;

/// <summary>
/// The way to the about panel. Slides in as PanelAbout does.
/// </summary>
public class PanelOptions : MonoBehaviour
{
	public exButton btAbout;
	public exButton btClose;
	public PanelAbout panelAbout;

	// 1 while the about panel is open; PanelAbout sets it back to 0.
	public int state;

	MainMenu mainMenu;

	public void initialize(MainMenu mainMenu)
	{
		this.mainMenu = mainMenu;
		btAbout.onClick += HandleBtAboutonClick;
		btClose.onClick += hide;
	}

	public void show(object sender, EventArgs e)
	{
		if (mainMenu.state != MainMenuState.MENU)
			return;
		mainMenu.state = MainMenuState.OPTIONS;
		SoundManager.playWindow();
		Utilites.setLocalPosY(transform, 800);
		Vector3 pos = transform.localPosition;
		pos.y = 0;
		HOTween.To(transform, 0.7f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// With the about panel open, closes that one only.
	/// </summary>
	public void hide(object sender, EventArgs e)
	{
		if (state == 1)
		{
			panelAbout.hide();
			return;
		}
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", new Vector3(0, 800, transform.position.z)));
		mainMenu.state = MainMenuState.MENU;
	}

	void HandleBtAboutonClick(object sender, EventArgs e)
	{
		state = 1;
		panelAbout.show(this);
	}
}
