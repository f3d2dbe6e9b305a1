using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// A main menu panel that drops in from above and slides back up, as PanelAbout does, setting the
/// menu state that MainMenu.Update reads.
/// </summary>
public class SlidingPanel : MonoBehaviour
{
	public MainMenu mainMenu;

	protected void slideIn(MainMenuState state)
	{
		mainMenu.state = state;
		SoundManager.playWindow();
		Utilites.setLocalPosY(transform, 800);
		Vector3 pos = transform.localPosition;
		pos.y = 0;
		HOTween.To(transform, 0.7f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutBack));
	}

	protected void slideOut(MainMenuState state)
	{
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", new Vector3(0, 800, transform.position.z)));
		mainMenu.state = state;
	}
}
