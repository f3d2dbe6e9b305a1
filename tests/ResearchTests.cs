/*
 * xUnit tests that drive the research screen and the in-level booster shop through the Engine
 * harness. Each test restarts from the splash scene via menu(), writes profile data into
 * Saves.curSaves, reloads the scene and clicks real buttons. They assert both the UI fields and
 * the save, and often call Saves.load() to prove a change was persisted. Saves and
 * IAPManagerXiaomi.testPays are static and shared, which is why Play.cs turns off xUnit test
 * parallelization.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ResearchTests
{
	/// <summary>
	/// Set by open(); buy() and the assertions read them, so a test must call open() before using
	/// either.
	/// </summary>
	MainMenu mm;
	GlobalUpgradeMenu gum;

	// The main menu for a profile that won `won` levels and holds `points`, the research screen opened from the map.
	void open(int won, int points, bool tutorialDone = true)
	{
		menu();
		// Three stars on each of the first `won` level indexes count as wins; won = 0 leaves every
		// level unplayed.
		for (int i = 0; i < won; i++)
			Saves.curSaves.stars[i] = 3;
		Saves.curSaves.towerPointsLevels = points;
		Saves.curSaves.helpUpgInMenuShows = tutorialDone;
		// The save has to be written before the main menu reloads, or the menu would read the old
		// profile.
		Saves.save();
		Engine.LoadScene("main menu");
		Engine.Frame();
		// First() throws if no root object carries a MainMenu.
		mm = Engine.Roots().Select(g => g.GetComponent<MainMenu>()).First(m => m != null);
		// Jumps straight to the map state so its upgrade button can be clicked without navigating
		// menus.
		mm.state = MainMenuState.MAP;
		Engine.Click(mm.map.btUpgrade.gameObject);
		// Advances the engine by 1 so the click takes effect before upgrPanel is read.
		Engine.Run(1);
		gum = mm.upgrPanel;
	}

	static void menu()
	{
		Play.start("splash");
		while (Application.loadedLevelName != "main menu")
			Engine.Frame();
	}

	/// <summary>
	/// Buying acts on the selected node, so the node is clicked first.
	/// </summary>
	void buy(int node)
	{
		Engine.Click(gum.buttonsUpgr[node].gameObject);
		Engine.Click(gum.btBuyUpgrade.gameObject);
	}

	[Fact]
	public void ResearchBuysNodeThenItsSubUpgradesAndDoneSaves()
	{
		open(0, 1000);
		Assert.Equal(MainMenuState.SHOP, mm.state);
		Engine.Click(gum.buttonsUpgr[1].gameObject);
		Assert.Equal("Machine Gun", gum.textUpgradeName1.GetComponent<UILocalize>().key);
		Assert.Equal("MG 2_Description", gum.textUpgradeDescr.GetComponent<UILocalize>().key);
		Assert.Equal(300, gum.buttonsUpgr[1].price);
		Engine.Click(gum.btBuyUpgrade.gameObject);
		Assert.Equal(300, Saves.curSaves.towerPointsSpend);
		Assert.Contains("m2", Saves.curSaves.openedUpgrades);
		Assert.Equal("bought", gum.buttonsUpgr[1].state);
		Assert.Equal("unlocked", gum.buttonsUpgr[2].state);
		// With node 1 bought, a second buy adds "2-1". Points fall from 1000 to 700 after the
		// first buy and to the 500 shown after this one, so "2-1" cost 200.
		Engine.Click(gum.btBuyUpgrade.gameObject);
		Assert.Equal(new[] { "1", "2", "2-1" }, Saves.curSaves.upgrMachineGunIndex);
		Assert.Equal("500", gum.txtTowerPoints.text);
		Engine.Click(gum.btDone.gameObject);
		Engine.Run(1);
		Assert.Equal(MainMenuState.MAP, mm.state);
		// Reloading from disk shows that Done saved the points and the tree.
		Saves.load();
		Assert.Equal(500, Saves.curSaves.currentTowerPoints);
		Assert.Contains("2-1", Saves.curSaves.upgrMachineGunIndex);
	}

	[Fact]
	public void ShortOfPointsOpensBuyMoreWhoseOkOpensTheShop()
	{
		open(0, 100);
		buy(1);
		// 100 points are below the 300 price, so nothing is spent and the buy-more panel opens
		// instead.
		Assert.Equal(0, Saves.curSaves.towerPointsSpend);
		Assert.True(gum.panelBuyMoreTp.isShow);
		Engine.Click(gum.panelBuyMoreTp.btOk.gameObject);
		Assert.True(gum.panelShop.isShow);
		Engine.Key(KeyCode.Escape);
		Engine.Run(1);
		Assert.False(gum.panelShop.isShow);
		Assert.Equal(MainMenuState.SHOP, mm.state);
	}

	[Fact]
	public void UndoReloadsTheSaveAndResetAsksFromLevelTwoForFiveHundred()
	{
		open(1, 1000);
		buy(1);
		Engine.Click(gum.btUndo.gameObject);
		// Undo restores the saved profile, which holds only the base entry "1".
		Assert.Equal(new[] { "1" }, Saves.curSaves.upgrMachineGunIndex);
		Assert.Equal(0, Saves.curSaves.towerPointsSpend);
		buy(1);
		Engine.Click(gum.btBuyUpgrade.gameObject);
		// below level index 2 only the reset info shows
		Engine.Click(gum.btReset.gameObject);
		Assert.True(gum.panelResetTp.isShow);
		Assert.False(gum.panelYesNo.isShow);
		// A win on index 1 lets reset go on to the yes/no confirmation.
		Saves.curSaves.stars[1] = 3;
		Engine.Click(gum.btReset.gameObject);
		Engine.Click(gum.panelYesNo.btYes.gameObject);
		// After reset the spend reads 500, the amount the test name gives for a reset, while the
		// tree goes back to its base entry.
		Assert.Equal(500, Saves.curSaves.towerPointsSpend);
		Assert.Equal(new[] { "1" }, Saves.curSaves.upgrMachineGunIndex);
		Assert.Contains("b0", Saves.curSaves.openedUpgrades);
		Assert.Equal("unlocked", gum.buttonsUpgr[1].state);
	}

	[Fact]
	public void TabsOpenByLevelAndNewResearchIsMarked()
	{
		// Three wins open the HG tab but not EG, and SG still shows a lock.
		open(3, 0);
		Assert.True(gum.btHG.enabled);
		Assert.False(gum.btEG.enabled);
		Assert.Equal("lock", gum.iconSG.spriteName);
		Assert.Equal(new[] { "1" }, Saves.curSaves.upgrHeavyGunIndex);
		Assert.Equal("1", mm.map.txtCountNew.text);
		Assert.True(gum.btHG.transform.Find("locked icon").gameObject.activeSelf);
		Engine.Click(gum.btHG.gameObject);
		Assert.Equal("h", gum.pref);
		// Opening the HG tab clears the new-research badge on the map.
		Assert.False(mm.map.txtCountNew.transform.parent.gameObject.activeSelf);
		// a node after an unbought one stays unselectable
		Engine.Click(gum.buttonsUpgr[2].gameObject);
		Assert.Equal("locked", gum.buttonsUpgr[2].state);
		Assert.Equal("Heavy Cannon", gum.textUpgradeName1.GetComponent<UILocalize>().key);
	}

	[Fact]
	public void FirstVisitRunsTheTutorialToWellDone()
	{
		// Passing false leaves the tutorial flag unset, so the research tutorial starts.
		open(0, 1000, false);
		Engine.Run(2);
		Assert.True(mm.map.help.arrow.gameObject.activeSelf);
		buy(1);
		Engine.Run(1.5f);
		Engine.Click(gum.btBuyUpgrade.gameObject);
		Assert.True(Saves.curSaves.helpUpgInMenuShows);
		Assert.Equal(-55f, gum.hintsCloud.transform.localPosition.z);
	}

	[Fact]
	public void BoughtResearchChangesTheNextLevelsTowerAndCannons()
	{
		menu();
		// Research is written straight into the save, so the level reads it when it loads.
		Saves.curSaves.upgrMachineGunIndex.AddRange(new[] { "1-1", "2", "2-2", "3-1", "3-1-3" });
		Saves.curSaves.upgrTowerIndex.AddRange(new[] { "1", "3-1", "2" });
		Saves.save();
		Assert.Equal(1050f, Play.level(0).health);
		Cannon mg = new GameObject().AddComponent<CannonMachineGun>();
		Assert.Equal(-0.1f, mg.getUpgrParam("speed"));
		Assert.Equal(0f, mg.getUpgrParam("damage"));
		Assert.Equal(0.1f, Upgrades.getUpgr("MG 2", "damage"));
		Assert.Equal(1f, Upgrades.getUpgr("MG 3-1", "bullets"));
		Assert.Equal(0f, Upgrades.getUpgr("EG 1", "speed"));
		Assert.Equal(0.15f, Upgrades.getUpgr("TOWER", "speed"));
	}

	[Fact]
	public void ShopCreditsOnlyAPaidPurchase()
	{
		open(0, 0);
		try
		{
			for (int paid = 0; paid < 2; paid++)
			{
				// The first pass is unpaid and the second paid, so only one purchase should be
				// credited.
				IAPManagerXiaomi.testPays = paid == 1;
				Engine.Click(gum.btShop.gameObject);
				Engine.Run(1);
				Assert.Equal("$1.99", gum.panelShop.btTps[1].transform.Find("txtPrice").GetComponent<exSpriteFont>().text);
				Engine.Click(gum.panelShop.btTps[1].gameObject);
				Engine.Run(1);
				Assert.False(gum.panelShop.isShow);
			}
		}
		finally
		{
			// testPays is static, so it is reset even when an assertion fails, leaving later tests
			// unaffected.
			IAPManagerXiaomi.testPays = false;
		}
		// 5500 comes from the single paid purchase of btTps[1].
		Assert.Equal(5500, Saves.curSaves.towerPointsAdd);
		Assert.Equal("5500", gum.txtTowerPoints.text);
		Saves.load();
		Assert.Equal(5500, Saves.curSaves.towerPointsAdd);
	}

	[Fact]
	public void BoosterShopPausesTheLevelAndCreditsOnlyPaidBuys()
	{
		menu();
		Level level = Play.level(0);
		PanelShopGame shop = level.panelShopGame;
		// The baseline lets the check below count only this test's purchases.
		int had = level.rashCount1;
		try
		{
			for (int paid = 0; paid < 2; paid++)
			{
				IAPManagerXiaomi.testPays = paid == 1;
				Engine.Click(Engine.Find("Main Camera/btShop"));
				Assert.Equal(GameState.MENU, level.state);
				// locked colours show their image instead of the buttons
				Assert.True(shop.imgYellow.activeSelf);
				Assert.False(shop.btEtherBlue1.gameObject.activeSelf);
				Engine.Click(shop.btEtherRed2.gameObject);
				// The unpaid pass closes the shop, while the paid pass also buys the random pack.
				Engine.Click(paid == 1 ? shop.btEtherRandom1.gameObject : shop.btClose.gameObject);
				Assert.Equal(GameState.PLAY, level.state);
			}
		}
		finally
		{
			IAPManagerXiaomi.testPays = false;
		}
		// 12 red, and the random 4 all red while blue and yellow are locked
		Assert.Equal(had + 16, level.rashCount1);
		Assert.Equal(had + 16, Saves.curSaves.rashCount1);
		Assert.Equal((had + 16).ToString(), level.panelRight.txtRash1.text);
		// level 10 switches the wave on: the save opens it and the shop offers blue
		menu();
		// Index 9 is level 10.
		level = Play.level(9);
		Saves.load();
		Assert.True(Saves.curSaves.isWaveOpen && !Saves.curSaves.isBombOpen);
		Engine.Click(Engine.Find("Main Camera/btShop"));
		Assert.True(level.panelShopGame.btEtherBlue1.gameObject.activeSelf);
	}
}
