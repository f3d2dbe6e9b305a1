/*
 * Builds the map from its named child buttons, shows how far the save has reached, and plays the
 * won-level animation before the map takes clicks. initialize must run first: it fills the level
 * and challenge lists, hides every button and wires the clicks. show lays the buttons out from
 * Saves.curSaves. After the menu slides away, it sets the MAP state and either opens a rank panel
 * or calls onRankPanelHide, which starts animateComplete. That animation works through the toGrow
 * queue one button at a time in growNext. isAnimation and the menu state together gate the clicks,
 * and hide stops whatever is running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The map of levels and challenges: children named level1..levelN and challenge1..challengeN,
/// its panels and the animation after a won level.
/// </summary>
public class Map : MonoBehaviour
{
	public MainMenu mainMenu;
	/// <summary>
	/// True from animateComplete until the grow queue empties or hide runs; while true, canClick
	/// refuses level, upgrade, achievements and encyclopedia clicks.
	/// </summary>
	public bool isAnimation;
	public Transform yellowCircle;
	public PanelRanks panelRanks;
	public PanelRanksCurrent panelRanksCurrent;
	public PanelAchievements panelAchievements;
	public PanelBriefing panelBriefing;
	public PanelChallenge panelChallenge;
	public PanelEnc panelEnc;
	public PanelChallengeSelect panelChallengeSelect;
	public MapHelp help;
	public exSpriteFont txtCountNew;
	public exSpriteFont txtStoreysCount;
	public MouseInteractive btUpgrade;
	public MouseInteractive btAchievements;
	public MouseInteractive btEnc;
	public MouseInteractive btBack;
	
	/// <summary>
	/// Position i holds child level(i+1), matching the zero-based positions show reads from
	/// Saves.curSaves.stars.
	/// </summary>
	List<LevelButton> levels = new List<LevelButton>();
	List<LevelButton> challenges = new List<LevelButton>();
	/// <summary>
	/// Buttons still waiting to grow, taken front first by growNext; growButton is the one growing
	/// now.
	/// </summary>
	List<LevelButton> toGrow = new List<LevelButton>();
	LevelButton growButton;
	
	public GlobalUpgradeMenu panelUpgrade { get { return mainMenu.upgrPanel; } }
	
	public void initialize(MainMenu mm)
	{
		mainMenu = mm;
		for (int i = 1; i <= Utilites.TOTAL_LEVELS_ALL; i++)
			levels.Add(transform.Find("level" + i).GetComponent<LevelButton>());
		for (int i = 1; i <= Utilites.TOTAL_LEVELS_CHALLENGE; i++)
			challenges.Add(transform.Find("challenge" + i).GetComponent<LevelButton>());
		
		foreach (LevelButton bt in levels)
			initButton(bt);
		foreach (LevelButton bt in challenges)
			initButton(bt);
		
		panelRanks.initialize(this);
		panelAchievements.initialize(mm);
		
		btUpgrade.onClick += HandleBtUpgradeonClick;
		btAchievements.onClick += HandleBtAchievementsonClick;
		btEnc.onClick += HandleBtEnconClick;
		btBack.onClick += HandleBtBackonClick;
	}
	
	void initButton(LevelButton bt)
	{
		bt.initialize(this);
		bt.onClick += HandleLevelonClick;
		bt.hide();
	}
	
	/// <summary>
	/// Shows the reached levels; after a first win the new level stays hidden until it grows.
	/// </summary>
	public void show()
	{
		int cur = Saves.curSaves.levelIndex;
		// True only after a first win (no stars before) of a campaign level. Example: cur 3 and
		// opensNext true, so levels 0 to 2 show, levels 3 and 4 are hidden with showFade, and
		// level 3 gets the circle.
		bool opensNext = isCompleteAnimation() && !Saves.curSaves.aniCompleteLevelIsChallenge && Saves.curSaves.aniCompleteLevelPrevStars == 0;
		for (int i = 0; i < levels.Count; i++)
		{
			LevelButton bt = levels[i];
			if (i < cur || (i == cur && !opensNext))
				bt.show(Saves.curSaves.stars[i] > 0);
			else
			{
				bt.hide();
				if (i == cur + 1 || (i == cur && opensNext))
					bt.showFade();
			}
			bt.circle.gameObject.SetActive(i == cur);
		}
		StartCoroutine(showCourutine());
	}
	
	IEnumerator showCourutine()
	{
		// The menu slides away for 0.7 s first.
		yield return new WaitForSeconds(0.7f);
		mainMenu.state = MainMenuState.MAP;
		// A won level animates once the rank popups and the rank badge are in place.
		if (panelRanks.isShow)
			panelRanks.show();
		else if (Saves.curSaves.getRangIndex() > -1)
			panelRanksCurrent.show(mainMenu);
		else
			onRankPanelHide();
	}
	
	bool isCompleteAnimation()
	{
		return Saves.curSaves.aniCompleteLevel > -1;
	}
	
	void animateComplete()
	{
		isAnimation = true;
		// The pending level is cleared and saved before anything animates, so the animation plays
		// once even if hide interrupts it.
		int ind = Saves.curSaves.aniCompleteLevel;
		Saves.curSaves.aniCompleteLevel = -1;
		Saves.save();
		LevelButton bt = Saves.curSaves.aniCompleteLevelIsChallenge ? challenges[ind] : levels[ind];
		// Only a first win of a campaign level grows new buttons: the following level, then the
		// attached challenge.
		if (!bt.isChallenge && Saves.curSaves.aniCompleteLevelPrevStars == 0)
		{
			if (bt.nextButton)
				toGrow.Add(bt.nextButton);
			if (bt.chaButton)
				toGrow.Add(bt.chaButton);
		}
		bt.prepareLevelComplete();
		bt.animateComplete(growNext);
	}
	
	void growNext()
	{
		if (toGrow.Count == 0)
		{
			isAnimation = false;
			showGameComplete();
			return;
		}
		growButton = toGrow[0];
		toGrow.RemoveAt(0);
		// growNext is passed back in, so each grown button hands on to the next until the queue is
		// empty.
		growButton.animateRoad(onCompleteRoad, growNext);
	}
	
	void onCompleteRoad()
	{
		if (growButton.nextButton)
			growButton.nextButton.animateRoadFade();
		StartCoroutine(growCourutine(growButton));
	}
	
	IEnumerator growCourutine(LevelButton bt)
	{
		// the length of the grow animation
		yield return new WaitForSeconds(1);
		// hide stops the animation meanwhile
		if (isAnimation)
			bt.onCompleteGrowAni();
	}
	
	public void showRedCircle()
	{
		levels[Saves.curSaves.levelIndex].circle.gameObject.SetActive(true);
	}
	
	public void onRankPanelHide()
	{
		if (isCompleteAnimation())
			animateComplete();
		else
			showGameComplete();
	}
	
	// Once the last level's animation is over, or was stopped by a back press, the map leads to the
	// congratulations scene.
	void showGameComplete()
	{
		if (Utilites.showGameComplete)
		{
			Utilites.showGameComplete = false;
			LoadingPanel.instance.loadLevel("congratulations");
		}
	}
	
	public void hideHelpUpgrade()
	{
		help.hideArrow();
		help.hideHint();
	}
	
	public void hide(object sender, EventArgs e)
	{
		// Emptying the queue and clearing isAnimation first means a later growNext finds nothing
		// to grow, and a pending growCourutine skips onCompleteGrowAni.
		toGrow.Clear();
		isAnimation = false;
		foreach (LevelButton bt in levels)
			bt.stopAnimation();
		foreach (LevelButton bt in challenges)
			bt.stopAnimation();
		mainMenu.showMainMenu();
	}
	
	bool canClick()
	{
		return mainMenu.state == MainMenuState.MAP && !isAnimation;
	}
	
	void HandleLevelonClick(object sender, EventArgs e)
	{
		if (!canClick())
			return;
		LevelButton bt = sender as LevelButton;
		// The choice is kept in Level's static fields; the panels take a one-based number, so
		// button index 0 shows as level 1.
		Level.levelIndex = bt.index;
		Level.isChallenge = bt.isChallenge;
		if (bt.isChallenge)
			panelChallenge.show(bt.index + 1, mainMenu, true);
		else
			panelBriefing.show(bt.index + 1, mainMenu);
	}
	
	void HandleBtBackonClick(object sender, EventArgs e)
	{
		// Unlike the other buttons this ignores isAnimation, so back works mid-animation and hide
		// stops it.
		if (mainMenu.state == MainMenuState.MAP)
			hide(sender, e);
	}
	
	void HandleBtUpgradeonClick(object sender, EventArgs e)
	{
		if (!canClick())
			return;
		mainMenu.state = MainMenuState.SHOP;
		panelUpgrade.show();
	}
	
	void HandleBtAchievementsonClick(object sender, EventArgs e)
	{
		if (canClick())
			panelAchievements.show();
	}
	
	void HandleBtEnconClick(object sender, EventArgs e)
	{
		if (canClick())
			panelEnc.show(mainMenu);
	}
}
