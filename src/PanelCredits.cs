using UnityEngine;
using System;
using Holoville.HOTween;

/// <summary>
/// Drops in from above over the main menu, as PanelAbout does, and slides back up on close.
/// </summary>
public class PanelCredits : MonoBehaviour
{
	public exButton btClose;
	public MainMenu mainMenu;

	void Start()
	{
		btClose.onClick += hide;
	}

	public void show()
	{
		if (mainMenu.state != MainMenuState.MENU)
			return;
		mainMenu.state = MainMenuState.CREDITS;
		SoundManager.playWindow();
		Utilites.setLocalPosY(transform, 800);
		Vector3 pos = transform.localPosition;
		pos.y = 0;
		HOTween.To(transform, 0.7f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutBack));
	}

	public void hide(object sender, EventArgs e)
	{
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", new Vector3(0, 800, transform.position.z)));
		mainMenu.state = MainMenuState.MENU;
	}
}
