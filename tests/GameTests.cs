/*
 * Plays levels through the engine harness and checks the game rules: how a level starts, waves,
 * enemies reaching the tower, cannons, splash and chain bullets, winning and losing, screenshots
 * and achievements. LevelTest runs the splash up to the main menu, adds research to the saved
 * profile and then opens a level. Its quiet method stops the waves and removes the enemies, so a
 * test can spawn its own. GameTests adds helpers that spawn enemies, mount cannons on tower cells
 * and step frames while a condition holds, counting time at 60 frames a second. Saves.curSaves is
 * shared state, so tests read its counters before an action and compare them after it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A level opened as the map opens it, for the game and controls tests.
public class LevelTest
{
	protected Level level;
	protected Tower tower;
	/// <summary>
	/// Tower research node ids added to the profile on start; a test sets this before calling
	/// start.
	/// </summary>
	protected string[] towerResearch = new string[0];

	// A level (index from 0) or challenge from the main menu through "fon1"; research adds machine-gun nodes first.
	protected void start(int index, bool challenge = false, params string[] research)
	{
		Play.start("splash");
		// No frame limit: if the splash never reaches the menu, this loop never ends.
		while (Application.loadedLevelName != "main menu")
			Engine.Frame();
		Saves.curSaves.upgrMachineGunIndex.AddRange(research);
		Saves.curSaves.upgrTowerIndex.AddRange(towerResearch);
		// The profile is saved with the research before Play.level opens the level.
		Saves.save();
		level = Play.level(index, challenge);
		tower = level.tower;
	}

	// No more waves, no enemies: the test makes its own.
	protected void quiet()
	{
		level.levelManager.gameStarted = false;
		foreach (Enemy e in level.enemies)
			UnityEngine.Object.Destroy(e.gameObject);
		// Destroy does not take the enemies out of level.enemies, so the list is cleared by hand
		// and counts start from zero.
		level.enemies.Clear();
	}
}

public class GameTests : LevelTest
{
	/// <summary>
	/// The side defaults to right, so tests that need the left must pass it.
	/// </summary>
	Enemy spawn(string name, string side = "right")
	{
		return level.levelManager.createEnemy(name, side, 0, 0, false);
	}

	/// <summary>
	/// Adds the given component type to a copy of the tower's cannon prefab and mounts it at the
	/// row and column. The cast throws if type is not a Cannon.
	/// </summary>
	Cannon place(Type type, int row, int col)
	{
		Cannon c = (Cannon)level.InstantiateObject(tower.instCannon).AddComponent(type);
		tower.addCannon(row, col, c);
		return c;
	}

	/// <summary>
	/// Steps at most seconds * 60 frames and stops as soon as cond is false; 40 seconds gives up to
	/// 2400 frames. Callers assert afterwards, so a timeout shows up as a failed assertion rather
	/// than a hang.
	/// </summary>
	void runWhile(Func<bool> cond, float seconds)
	{
		for (int i = 0; i < seconds * 60 && cond(); i++)
			Engine.Frame();
	}

	[Fact]
	public void LevelStartsFromItsFileAndStartsTheWaves()
	{
		start(0);
		LevelManager lm = level.levelManager;
		Assert.Equal(GameState.PLAY, level.state);
		Assert.True(lm.gameStarted);
		// Figures for level 1: 275 money, also shown on the right panel, 350 health, three floors,
		// 315 health needed for three stars, and six cells.
		Assert.Equal(275, level.initMoney);
		Assert.Equal(level.initMoney.ToString(), level.panelRight.txtMoney.text);
		Assert.Equal(350f, level.health);
		Assert.Equal(3, lm.maxFloorsCount);
		Assert.Equal(315, lm.healthStars3);
		Assert.Equal(6, tower.cells.Count);
		Assert.True(level.waveIconLeft.gameObject.activeSelf);
		Assert.False(level.waveIconRight.gameObject.activeSelf);
		Assert.Same(level, Achivements.instance.level);
		Engine.Run(1);
		Assert.Equal(1, SoundManager.instance.audioSrcSounds.volume);
	}

	[Fact]
	public void EveryMsIsTrueOnceAPeriodAndSelectionMarksOneCannon()
	{
		start(0);
		int n = 0;
		// 60 frames at 60 a second make one second, so a 100 ms period should come true ten times.
		for (int i = 0; i < 60; i++)
		{
			Engine.Frame();
			n += level.everyMs(100) ? 1 : 0;
		}
		Assert.Equal(10, n);
		Cannon a = place(typeof(CannonMachineGun), 1, 0), b = place(typeof(CannonSawGun), 1, 2);
		// Selecting b after a must switch off a's selection marker.
		level.selectCannon(a);
		level.selectCannon(b);
		Assert.False(a.cannonSelect.gameObject.activeSelf);
		Assert.True(b.cannonSelect.gameObject.activeSelf);
	}

	[Fact]
	public void ChallengeStartSetsItsTowerAndCannons()
	{
		// The challenge settings are static and are set before start, so the level finds them when
		// it opens.
		LevelChallengeSettings.charges1 = 2;
		LevelChallengeSettings.globalUpgrades = 1;
		// three health nodes: only tier 1 counts at upgrades level 1
		towerResearch = new[] { "1", "3-1", "4-1" };
		start(1, true);
		Assert.Equal(3, tower.floorsCount);
		// Expected health is 700 * 0.75, that is 525.
		Assert.Equal(700 * 0.75f, level.health);
		Assert.Equal(2, level.rashCount1);
		Cannon c = Assert.Single(tower.cannons);
		Assert.IsType<CannonHeavyGun>(c);
		Assert.Equal(1, c.upgradeInd);
		Assert.Equal(c.getUpgradePrice(1), c.totalMoney);
	}

	[Fact]
	public void WavesCreateTheirEnemiesAndTheNextGroupFollows()
	{
		start(0);
		// 4.5 seconds lets level 1's first group appear: three unit1 enemies on the left side at
		// negative x.
		Engine.Run(4.5f);
		Assert.Equal(3, level.enemies.Count);
		Assert.All(level.enemies, e => Assert.True(e.enemyType == "unit1" && e.side == "left" && e.x < 0));
		foreach (Enemy e in level.enemies.ToArray())
			e.hit(1000, false, 3);
		Engine.Run(0.1f);
		Assert.Equal(1, level.levelManager.getWaveGroupIndex());
		Assert.Contains(level.enemies, e => e.side == "right");
	}

	[Fact]
	public void EnemyStopsAtTheTowerWearsItDownAndPaysWhenKilled()
	{
		start(0);
		quiet();
		Enemy e = spawn("car");
		Engine.Run(8);
		// After 8 seconds the car must stand at exactly -Tower.X_OFFSET + radius, having hurt the
		// tower and left ricoshet1Small effects among the tower's children.
		Assert.Equal(-Tower.X_OFFSET + e.radius, e.x);
		Assert.True(level.health < 350);
		Transform t = tower.transform;
		Assert.Contains(Enumerable.Range(0, t.childCount), i => t.GetChild(i).name.StartsWith("ricoshet1Small"));
		// Counters are read just before the kill, so the test compares differences and does not
		// depend on earlier saves.
		int money = level.money, count = Saves.curSaves.enemiesCount;
		e.hit(1000, false, 0);
		Assert.Equal(money + e.money, level.money);
		Assert.Equal(count + 1, Saves.curSaves.enemiesCount);
		Assert.Empty(level.enemies);
	}

	[Fact]
	public void ParachutistsComeDownAndFactoriesLetOutUnits()
	{
		start(0);
		quiet();
		Enemy p = spawn("parashut", "left");
		Enemy f = spawn("factory");
		// The left parachutist starts at x = -350 and keeps that x while it falls; after 12
		// seconds in all it is on the ground and has begun to move right.
		Assert.Equal(-350, p.x);
		Engine.Run(2);
		Assert.True(p.y < Enemy.GROUND + 500 && p.x == -350);
		Engine.Run(10);
		Assert.Equal(Enemy.GROUND, p.y);
		Assert.True(p.x > -350);
		// The factory on the right must have let out a right-side unit1 between x = 165 and just
		// past the factory's own x.
		Enemy u = level.enemies.First(e => e.enemyType == "unit1");
		Assert.Equal("right", u.side);
		Assert.True(u.x < f.x + 1 && u.x > 165);
	}

	// Every shot a crit: the lightning's sets critShock, the others' critFire, and their achievements fire.
	[Theory]
	[InlineData(typeof(CannonMachineGun), false)]
	[InlineData(typeof(CannonHeavyGun), false)]
	[InlineData(typeof(CannonElectroGun), true)]
	[InlineData(typeof(CannonSawGun), false)]
	public void EachCannonFiresAndKills(Type type, bool shock)
	{
		start(0);
		quiet();
		place(type, 1, 2).modifers = new System.Collections.Hashtable { { "critical", 1f } };
		Enemy e = spawn("tank1");
		int money = level.money, crits = Saves.curSaves.enemiesCountCrit;
		// Gives the cannon up to 40 seconds (2400 frames) and stops as soon as the tank dies.
		runWhile(() => e.alive, 40);
		Assert.False(e.alive);
		Assert.Equal(money + e.money, level.money);
		Assert.Equal(crits + 1, Saves.curSaves.enemiesCountCrit);
		Assert.Equal(shock, Achivements.critShock);
		// Achievement 12 for the shock crit, 11 for the others.
		Assert.True(Saves.curSaves.achivGetted[shock ? 12 : 11]);
	}

	[Fact]
	public void SplashAndChainHitTheEnemiesAround()
	{
		start(0);
		quiet();
		Enemy a = spawn("unit1"), b = spawn("unit1");
		// b stands 40 units from a, within the bullet's splash of 60.
		b.x += 40;
		Engine.Frame();
		int splash = Saves.curSaves.enemiesCountSplash, chain = Saves.curSaves.enemiesCountChain;
		// A bare Bullet with no cannon is fired at a; within one frame both units die, and the
		// splash kill counter rises by exactly one.
		new Bullet { splash = 60 }.initialize(level, null, a, a.target.position, 100, false);
		Engine.Frame();
		Assert.Empty(level.enemies);
		Assert.Equal(splash + 1, Saves.curSaves.enemiesCountSplash);
		a = spawn("unit1");
		b = spawn("unit1");
		b.x += 100;
		Enemy far = spawn("unit1");
		// b is 100 units from a and far is 300 units from a. A chain of 2 must reach b but not
		// far, and the chain counter rises by one.
		far.x += 300;
		Engine.Frame();
		new Bullet { chain = 2 }.initialize(level, null, a, a.target.position, 100, false);
		runWhile(() => b.alive, 1);
		Assert.False(a.alive || b.alive);
		Assert.True(far.alive);
		Assert.Equal(chain + 1, Saves.curSaves.enemiesCountChain);
	}

	[Fact]
	public void TowerInPlayGlowsBreaksGrowsAndCountsItsPipes()
	{
		start(0);
		quiet();
		// Minute hand angle: at 15 minutes it is 360 - 0.25 * 360 = 270. The modulo turns 360 at
		// minute 0 into 0. It is compared to 1 decimal place.
		Assert.Equal((360 - DateTime.Now.Minute / 60f * 360) % 360, tower.arrow_minute.localRotation.eulerAngles.z, 1);
		Assert.False(tower.healthGlow.activeSelf);
		// At 80 health the health glow should be on within half a second.
		level.health = 80;
		Engine.Run(0.5f);
		Assert.True(tower.healthGlow.activeSelf);
		Assert.False(tower.cornerLeftGlow.activeSelf);
		// Each floor's mid clip counts from frame 1, so the sum of currentFrame - 1 over all
		// floors is expected to be 8.
		Assert.Equal(8, tower.floors.Sum(f => f.Find("mid").GetComponent<MovieClip>().currentFrame - 1));
		// Clicking tb1 to tb5 must set the clearAllPipes flag.
		for (int i = 1; i <= 5; i++)
			Engine.Click(tower.transform.Find("tb" + i).gameObject);
		Assert.True(Achivements.clearAllPipes);
		// Four cannons on rows 0 to 2 must leave three floors, with floors[2] visible.
		place(typeof(CannonMachineGun), 1, 0);
		place(typeof(CannonMachineGun), 1, 2);
		place(typeof(CannonSawGun), 2, 0);
		place(typeof(CannonHeavyGun), 0, 1);
		Assert.Equal(3, tower.floorsCount);
		Assert.True(tower.floors[2].gameObject.activeSelf);
	}

	[Fact]
	public void WonLevelSavesStarsAndPointsAndReturnsToTheMap()
	{
		start(0);
		place(typeof(CannonMachineGun), 1, 0);
		place(typeof(CannonMachineGun), 1, 2);
		// Two machine guns and up to 90 seconds (5400 frames) of play should win level 1.
		runWhile(() => level.state == GameState.PLAY, 90);
		Assert.Equal(GameState.LEVEL_COMPLETE, level.state);
		SavesProfile s = Saves.curSaves;
		// The stars depend on the health left: 3 at or above healthStars3 (315), otherwise 2. The
		// points are then 100 or 75.
		int stars = level.health >= level.levelManager.healthStars3 ? 3 : 2;
		Assert.Equal(stars, s.stars[0]);
		Assert.Equal(stars == 3 ? 100 : 75, s.towerPointsLevels);
		// After the win, both completion animation fields are 0 and levelIndex has moved on to 1.
		Assert.Equal(0, s.aniCompleteLevel);
		Assert.Equal(0, s.aniCompleteLevelPrevStars);
		Assert.Equal(1, s.levelIndex);
		runWhile(() => Application.loadedLevelName != "main menu", 10);
		Assert.Equal("main menu", Application.loadedLevelName);
		// Loading again from storage shows the stars were saved, not only held in memory.
		Saves.load();
		Assert.Equal(stars, Saves.curSaves.stars[0]);
	}

	[Fact]
	public void LastLevelWonLeadsThroughTheMapToCongratulationsAndBack()
	{
		// start takes an index from 0, so this is the last campaign level.
		start(Utilites.TOTAL_LEVELS_ALL - 1);
		// Marked as shown, so the consent panel does not hold up the menu that follows.
		Saves.curSaves.GDRP_SHOWN = true;
		// every enemy falls as it comes
		while (level.state == GameState.PLAY)
		{
			// ToArray copies the list because a killed enemy leaves level.enemies while the loop
			// runs.
			foreach (Enemy e in level.enemies.ToArray())
				e.hit(e.health, false, 3);
			Engine.Frame();
		}
		Assert.Equal(GameState.GAME_COMPLETE, level.state);
		runWhile(() => Application.loadedLevelName != "main menu", 10);
		MainMenu mm = Engine.Find("Main Camera").GetComponent<MainMenu>();
		// the new ranks' popups first, each closed with OK
		for (int i = 0; i < 1800 && Application.loadedLevelName != "congratulations"; i++)
		{
			if (mm.state == MainMenuState.LEVEL_UP)
				Engine.Click(mm.map.panelRanks.btOk.gameObject);
			Engine.Frame();
		}
		Assert.False(Utilites.showGameComplete);
		Engine.Run(1);
		// Escape leaves congratulations. The menu that comes back is a new MainMenu, so it is
		// looked up again.
		Engine.Key(KeyCode.Escape);
		Engine.Run(3);
		mm = Engine.Find("Main Camera").GetComponent<MainMenu>();
		Assert.Equal(MainMenuState.MENU, mm.state);
		Engine.Click(mm.btPlay.gameObject);
		Engine.Run(5);
		Assert.Equal(MainMenuState.MAP, mm.state);
		Assert.Equal("main menu", Application.loadedLevelName);
	}

	[Fact]
	public void LostLevelPaysDefeatPointsOnly()
	{
		start(0);
		// Zero health ends the level within one frame, with 12 defeat points and no stars.
		level.health = 0;
		Engine.Frame();
		Assert.Equal(GameState.GAME_OVER, level.state);
		Assert.Equal(12, Saves.curSaves.towerPointsLevels);
		Assert.Equal(0, Saves.curSaves.stars[0]);
	}

	[Fact]
	public void KeyKWritesThreeScreenshots()
	{
		start(0);
		// The folder named c: is deleted before and after the test, so the file counts start from
		// zero.
		if (Directory.Exists("c:"))
			Directory.Delete("c:", true);
		// A txtFPS object made here must be active again after the capture.
		GameObject fps = new GameObject("txtFPS");
		Engine.Key(KeyCode.K);
		Assert.Equal(3, Directory.GetFiles("c:/Screenshots", "*.png").Length);
		Assert.True(fps.activeSelf);
		// a second capture on another device takes the next number
		CurrentDevice device = Utilites.currentDevice;
		// The device is switched for the second capture and restored right after; three more files
		// make six.
		Utilites.currentDevice = CurrentDevice.IPAD;
		Engine.Key(KeyCode.K);
		Utilites.currentDevice = device;
		Assert.Equal(6, Directory.GetFiles("c:/Screenshots", "*.png").Length);
		Directory.Delete("c:", true);
	}

	[Fact]
	public void StarAchievementWantsThreeStarsOnEveryLevel()
	{
		start(0);
		// Array.Fill sets the stars of every level. One frame later achievement 13 must be given
		// only once all of them are 3.
		Array.Fill(Saves.curSaves.stars, 1);
		Engine.Frame();
		Assert.False(Saves.curSaves.achivGetted[13]);
		Array.Fill(Saves.curSaves.stars, 3);
		Engine.Frame();
		Assert.True(Saves.curSaves.achivGetted[13]);
	}
}
