/*
 * Checks the map screen of the main menu for a given saved profile: level and challenge buttons,
 * the unlock animation, the briefing and challenge panels, ranks, the achievements list and
 * achievement popups. menu runs the splash up to the main menu, edits the current profile through
 * a callback and loads the menu scene again, so the new MainMenu is built from that profile. open
 * then presses Play and waits two seconds. find and sprite read objects by path below Main
 * Camera/map. xUnit disposes the class after each test, so Dispose resets two static achievement
 * flags between tests.
 */
using System;
using UnityEngine;
using Xunit;

public class MapTests : IDisposable
{
	// The flags the briefing and the popup tests set would earn their achievements in any later menu.
	public void Dispose()
	{
		Achivements.readBreafing = Achivements.openDG = false;
	}

	// Splash, then the main menu again with the profile as setup leaves it.
	static MainMenu menu(Action<SavesProfile> setup = null)
	{
		Play.start("splash");
		// At most 600 frames for the splash to reach the main menu.
		for (int i = 0; i < 600 && Application.loadedLevelName != "main menu"; i++)
			Engine.Frame();
		// Consent marked as shown, so its panel does not stay in front of the menu.
		Saves.curSaves.GDRP_SHOWN = true;
		if (setup != null)
			setup(Saves.curSaves);
		// The scene is loaded again after setup, so the new menu reads the edited profile.
		Engine.LoadScene("main menu");
		Engine.Frame();
		return Engine.Find("Main Camera").GetComponent<MainMenu>();
	}

	static void open(MainMenu mm)
	{
		Engine.Click(mm.btPlay.gameObject);
		Engine.Run(2);
	}

	static GameObject find(string path)
	{
		return Engine.Find("Main Camera/map/" + path);
	}

	static string sprite(string path)
	{
		return find(path).GetComponent<exSprite>().spriteName;
	}

	[Fact]
	public void MapShowsReachedLevelsAndReturnsToMenu()
	{
		// Level 1 gold (3 stars), level 2 bronze (1 star), level 3 reached but not yet played,
		// challenge 1 won. Level 4 stays hidden while its road is shown.
		MainMenu mm = menu(s => { s.stars[0] = 3; s.stars[1] = 1; s.levelIndex = 2; s.starsChallenge[0] = 1; });
		open(mm);
		Assert.Equal(MainMenuState.MAP, mm.state);
		Assert.Equal(new[] { "tw_gold", "tw_bronz", "tw_red", "tw_challenge_win" }, new[] { sprite("level1"), sprite("level2"), sprite("level3"), sprite("challenge1") });
		Assert.True(find("level3/circle").activeSelf);
		Assert.True(find("challenge1").activeSelf);
		Assert.False(find("challenge2").activeSelf);
		Assert.False(find("level4").activeSelf);
		Assert.True(find("road level4").activeSelf);
		Assert.False(find("road level5").activeSelf);

		// Upgrade opens the shop and Done closes it. A second passes before the encyclopedia
		// button is pressed.
		Engine.Click(mm.map.btUpgrade.gameObject);
		Assert.Equal(MainMenuState.SHOP, mm.state);
		Assert.True(mm.upgrPanel.isShow);
		Engine.Click(mm.upgrPanel.btDone.gameObject);
		Engine.Run(1);
		Engine.Click(mm.map.btEnc.gameObject);
		Assert.Equal(MainMenuState.ENCICLOPEDIA, mm.state);
		PanelEncContainerCannons cannons = mm.map.panelEnc.containerCannons.GetComponent<PanelEncContainerCannons>();
		// In the encyclopedia the machine gun is drawn at full red and the heavy gun darker.
		Assert.Equal(1f, cannons.machineGun.color.r);
		Assert.True(cannons.heavyGun.color.r < 1);
		// Escape goes back one state at a time: encyclopedia to map, then map to menu.
		Engine.Key(KeyCode.Escape);
		Assert.Equal(MainMenuState.MAP, mm.state);
		Engine.Key(KeyCode.Escape);
		Assert.Equal(MainMenuState.MENU, mm.state);
	}

	[Fact]
	public void WonLevelGrowsTheNextButton()
	{
		// aniCompleteLevel 0 makes the map play the completion animation when it opens, and the
		// field is reset to -1 at once.
		MainMenu mm = menu(s => { s.stars[0] = 2; s.levelIndex = 1; s.aniCompleteLevel = 0; });
		open(mm);
		Map map = mm.map;
		Assert.True(map.isAnimation);
		Assert.Equal(-1, Saves.curSaves.aniCompleteLevel);
		Engine.Run(6);
		Assert.False(map.isAnimation);
		Assert.True(find("level2").activeSelf);
		Assert.True(find("level2/circle").activeSelf);
		Assert.True(find("challenge1").activeSelf);
		// After 6 s the next level and challenge 1 are shown, and a dot on the road to level 3 has
		// alpha 0.3, to two places.
		Assert.Equal(0.3f, find("road level3/dot0").GetComponent<exSprite>().color.a, 2);
	}

	[Fact]
	public void HidingTheMapStopsTheAnimation()
	{
		MainMenu mm = menu(s => { s.stars[0] = 1; s.levelIndex = 1; s.aniCompleteLevel = 0; });
		open(mm);
		Engine.Run(0.5f);
		// Escape half a second into the animation stops it, and the level 2 circle and challenge 1
		// stay hidden afterwards.
		Engine.Key(KeyCode.Escape);
		Assert.False(mm.map.isAnimation);
		Engine.Run(6);
		Assert.False(find("level2/circle").activeSelf);
		Assert.False(find("challenge1").activeSelf);
		Assert.Equal(MainMenuState.MENU, mm.state);
	}

	[Fact]
	public void BriefingReadsTheLevelAndPlays()
	{
		// Six levels with one star each and levelIndex 6 unlock level7, whose button sets
		// Level.levelIndex to 6.
		MainMenu mm = menu(s => { for (int i = 0; i < 6; i++) s.stars[i] = 1; s.levelIndex = 6; });
		open(mm);
		Engine.Click(find("level7"));
		Engine.Run(1);
		Assert.Equal(MainMenuState.BRIEFING, mm.state);
		Assert.Equal(6, Level.levelIndex);
		Assert.False(Level.isChallenge);
		PanelBriefing br = mm.map.panelBriefing;
		Assert.Equal("Lord7", br.txtLord.GetComponent<UILocalize>().key);
		// The first entry of ints shows the walker1 sprite with the key Reconnaissance8.
		Assert.Equal("walker1", br.ints[0].GetComponent<exSprite>().spriteName);
		Assert.Equal("Reconnaissance8", br.ints[0].transform.Find("txt").GetComponent<UILocalize>().key);

		// a level button does nothing while the briefing is open
		Engine.Click(find("level2"));
		Assert.Equal(6, Level.levelIndex);

		// The briefing achievement button earns achievement 22.
		Engine.Click(br.btBreafingAch.gameObject);
		Assert.True(Saves.curSaves.achivGetted[22]);
		Engine.Click(br.btPlay.gameObject);
		bool fon = false;
		// Up to 300 frames for Play to load fon2; each check comes before its frame.
		for (int i = 0; i < 300 && !fon; i++, Engine.Frame())
			fon = Application.loadedLevelName == "fon2";
		Assert.True(fon);
	}

	[Fact]
	public void ChallengeReadsItsSettings()
	{
		// One star on level 1 is enough to reach challenge 1.
		MainMenu mm = menu(s => { s.stars[0] = 1; s.levelIndex = 1; });
		open(mm);
		Engine.Click(find("challenge1"));
		Engine.Run(1);
		Assert.Equal(MainMenuState.CHALLENGE, mm.state);
		Assert.True(Level.isChallenge);
		Assert.Equal(0, Level.levelIndex);
		// Clicking the button puts the challenge's settings into the static
		// LevelChallengeSettings: 100 tower health, machine guns on, saws off.
		Assert.Equal(100, LevelChallengeSettings.towerHealth);
		Assert.True(LevelChallengeSettings.machinegun && !LevelChallengeSettings.saws);
		PanelChallenge pc = mm.map.panelChallenge;
		Assert.Equal("Challenge 1", pc.txtLevel.text);
		Assert.Equal("Charges: 0", pc.txtCharges.text);
		// The maximum cannon count sits in textRight, with a leading space.
		Assert.Equal(" 6", pc.txtMaxCannons.GetComponent<UILocalize>().textRight);
		Assert.Equal("No_super_weapons", pc.txtSuperWeapon.GetComponent<UILocalize>().key);
		Assert.Equal("+100", pc.txtRewardTowerPoints.text);
		Assert.True(pc.rewardContainer.activeSelf);
		Assert.False(pc.spComplete.activeSelf);
		Engine.Key(KeyCode.Escape);
		Engine.Run(1);
		Assert.Equal(MainMenuState.MAP, mm.state);

		// a won challenge shows the complete mark instead of the reward
		Saves.curSaves.starsChallenge[0] = 1;
		// The star is set on the live profile, and the panel reads it again on this click, with no
		// scene reload.
		Engine.Click(find("challenge1"));
		Assert.True(pc.spComplete.activeSelf);
		Assert.False(pc.rewardContainer.activeSelf);
	}

	[Fact]
	public void RankNeedsMoreThanItsThreshold()
	{
		// 50 points equal the first rank's threshold, which is not enough: the rank index stays -1
		// and the current-rank panel sits at x = -1300.
		MainMenu mm = menu(s => s.towerPointsLevels = 50);
		Assert.False(mm.map.panelRanks.isShow);
		open(mm);
		Assert.Equal(MainMenuState.MAP, mm.state);
		Assert.Equal(-1, Saves.curSaves.getRangIndex());
		Assert.Equal(-1300, mm.map.panelRanksCurrent.transform.localPosition.x);
	}

	[Fact]
	public void RanksPromoteOneAtATimeAndPayTheAward()
	{
		// 250 points pass the thresholds of the first two ranks (50, 200) but not the third (400).
		MainMenu mm = menu(s => s.towerPointsLevels = 250);
		PanelRanks ranks = mm.map.panelRanks;
		// Before the map opens, curRangsIndex is 0 and the storeys text reads 3.
		Assert.Equal(0, ranks.curRangsIndex);
		Assert.Equal("3", mm.map.txtStoreysCount.text);
		open(mm);
		Assert.Equal(MainMenuState.LEVEL_UP, mm.state);
		// Opening the map shows the first promotion and pays 20 points into towerPointsRanks[0].
		// Clicking the backdrop moves on to the second, which pays 30.
		Assert.Equal(20, Saves.curSaves.towerPointsRanks[0]);
		Engine.Click(mm.backBgForPanels.mouseInteractive.gameObject);
		Engine.Run(2);
		Assert.Equal(1, ranks.curRangsIndex);
		Assert.Equal(30, Saves.curSaves.towerPointsRanks[1]);
		Engine.Click(mm.backBgForPanels.mouseInteractive.gameObject);
		Engine.Run(2);
		Assert.Equal(MainMenuState.MAP, mm.state);
		// After both promotions the rank index is 1, and the statistics show 250 + 20 + 30 = 300
		// tower points.
		Assert.Equal(1, Saves.curSaves.getRangIndex());
		Assert.Equal("Rank2", mm.map.panelRanksCurrent.txtRank.GetComponent<UILocalize>().key);

		Engine.Click(mm.map.panelRanksCurrent.bgName.gameObject);
		Engine.Run(1);
		Assert.Equal(MainMenuState.STATISTIC, mm.state);
		Assert.Equal("300", mm.map.panelRanksCurrent.panelStatistic.txtTowerPoints.text);
		Engine.Key(KeyCode.Escape);
		Engine.Run(1);
		Assert.Equal(MainMenuState.MAP, mm.state);
	}

	[Fact]
	public void AchievementsListShowsEarnedOnes()
	{
		// Entries 0 and 5 of 24 are earned, so the count reads 2/24. ach1 is earned, while ach2
		// shows its description and a name tinted to 0.6 red.
		MainMenu mm = menu(s => { s.achivGetted[0] = true; s.achivGetted[5] = true; });
		open(mm);
		Engine.Click(mm.map.btAchievements.gameObject);
		Engine.Run(1);
		Assert.Equal(MainMenuState.ACHIEVEMENTS, mm.state);
		PanelAchievements pa = mm.map.panelAchievements;
		// The panel is placed at the menu camera's position.
		Assert.Equal(pa.transform.position, mm.transform.position);
		Assert.Equal("2/24", pa.txtCount.text);
		Transform ach1 = pa.buttons.Find("ach1"), ach2 = pa.buttons.Find("ach2");
		Assert.Equal("Ach_Earned1", ach1.Find("txtDescription").GetComponent<UILocalize>().key);
		Assert.Equal("Ach_Descr2", ach2.Find("txtDescription").GetComponent<UILocalize>().key);
		Assert.Equal(0.6f, ach2.Find("txtName").GetComponent<exSpriteFont>().topColor.r, 3);
		Assert.NotEqual(0.6f, ach1.Find("txtName").GetComponent<exSpriteFont>().topColor.r);
		// Page button 2 scrolls the buttons to x = -2000 within 1.2 s.
		Engine.Click(pa.btPages[2].gameObject);
		Engine.Run(1.2f);
		Assert.Equal(-2000, pa.buttons.localPosition.x, 1);
		Engine.Key(KeyCode.Escape);
		Engine.Run(1);
		Assert.Equal(MainMenuState.MAP, mm.state);
	}

	[Fact]
	public void EarnedAchievementsPopUpInTurn()
	{
		menu();
		// Both flags earn achievements 22 and 23 within one frame, and 23 pays 50 points. Their
		// popups show Ach_Name23 and then Ach_Name24, each for about 5.6 s, and after that the
		// container hides.
		Achivements.readBreafing = true;
		Achivements.openDG = true;
		Engine.Frame();
		Assert.True(Saves.curSaves.achivGetted[22] && Saves.curSaves.achivGetted[23]);
		Assert.Equal(50, Saves.curSaves.towerPointsAch[23]);
		Achivements a = Achivements.instance;
		Assert.True(a.container.gameObject.activeSelf);
		Assert.Equal("Ach_Name23", a.txtName.GetComponent<UILocalize>().key);
		Engine.Run(5.6f);
		Assert.Equal("Ach_Name24", a.txtName.GetComponent<UILocalize>().key);
		Assert.True(a.container.gameObject.activeSelf);
		Engine.Run(5.6f);
		Assert.False(a.container.gameObject.activeSelf);
	}
}
