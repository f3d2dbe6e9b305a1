using UnityEngine;
using System;
using Holoville.HOTween;

/// <summary>
/// The data consent panel. The menu waits under it (ANIMATION) until Accept, which saves
/// GDRP_SHOWN so later starts skip it.
/// </summary>
public class PanelGDRP : MonoBehaviour
{
	public exButton btAccept;
	public MainMenu mainMenu;

	MainMenuState prevState;

	void Start()
	{
		btAccept.onClick += HandleBtAcceptonClick;
	}

	public void show()
	{
		prevState = mainMenu.state;
		mainMenu.state = MainMenuState.ANIMATION;
		SoundManager.playWindow();
		Utilites.setLocalPosY(transform, 800);
		Vector3 pos = transform.localPosition;
		pos.y = 0;
		HOTween.To(transform, 0.7f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutBack));
	}

	void HandleBtAcceptonClick(object sender, EventArgs e)
	{
		Saves.curSaves.GDRP_SHOWN = true;
		Saves.save();
		mainMenu.state = prevState;
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", new Vector3(0, 800, transform.position.z)));
	}
}
