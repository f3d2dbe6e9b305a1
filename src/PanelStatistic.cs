/*
 * Fills the figures from the save, then tweens the panel from x 0 down to the origin over the
 * shadowed menu; hide tweens it up to y 900. While it moves in, the state is ANIMATION. onShow
 * sets STATISTIC and hooks the shadow's click to hide, and hide unhooks it. MAP returns only once
 * the panel is off screen.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

/// <summary>
/// The player's statistics, opened from the rank badge; it slides in as the briefing does.
/// </summary>
public class PanelStatistic : MonoBehaviour
{
	public exSpriteFont txtEnemies;
	public exSpriteFont txtTowerPoints;
	public exSpriteFont txtAchievements;
	public exButton btClose;
	
	MainMenu mainMenu;
	
	void Start()
	{
		btClose.onClick += hide;
	}
	
	public void show(MainMenu mm)
	{
		mainMenu = mm;
		mainMenu.state = MainMenuState.ANIMATION;
		txtEnemies.text = Saves.curSaves.enemiesCount.ToString();
		txtTowerPoints.text = Saves.curSaves.totalTowerPoints().ToString();
		txtAchievements.text = Achivements.totalOpened() + "/" + Achivements.TOTAL_ACHIEVEMENTS;
		
		Utilites.setPosX(transform, 0);
		mainMenu.backBgForPanels.showShadow();
		Vector3 pos = new Vector3(0, 0, transform.position.z);
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos).Ease(EaseType.EaseOutBack).OnComplete(onShow));
	}
	
	void onShow()
	{
		// Hooked only after the tween, so clicking the shadow during the slide cannot start hide
		// early.
		mainMenu.backBgForPanels.mouseInteractive.onClick += hide;
		mainMenu.state = MainMenuState.STATISTIC;
	}
	
	public void hide(object sender, EventArgs e)
	{
		mainMenu.backBgForPanels.hideShadow();
		mainMenu.backBgForPanels.mouseInteractive.onClick -= hide;
		Vector3 pos = new Vector3(0, 900, transform.position.z);
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos).OnComplete(setMainMenuStates));
	}
	
	void setMainMenuStates()
	{
		mainMenu.state = MainMenuState.MAP;
	}
}
