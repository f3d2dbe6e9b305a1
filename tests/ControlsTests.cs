/*
 * Drives a started level through simulated clicks, pointer gestures, a key press and stepped game
 * time via Engine, and checks buying cannons from the bottom menu, upgrading and selling them,
 * dragging them between cells, swipes near the arrow, the eye and wave charges, the first-enemy
 * info panel, the shop and phone zoom. Each test calls start from LevelTest first, and most call
 * quiet before acting. HintPanels, Saves.curSaves, Utilites.currentDevice and Input.touches are
 * static, so the phone test puts the last two back in a finally block.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ControlsTests : LevelTest
{
	/// <summary>
	/// The arrow click opens the buy menu and the second click tries the purchase. LastOrDefault
	/// gives an older cannon or null when nothing was bought, so a caller checking for a failed buy
	/// compares cannon counts instead.
	/// </summary>
	Cannon buy(exButton bt)
	{
		Engine.Click(tower.btArrowUp.gameObject);
		Engine.Click(bt.gameObject);
		return tower.cannons.LastOrDefault();
	}

	static string price(exButton bt)
	{
		// Prices are read back as the text of the button's txtPrice child, so tests compare them
		// with the number's ToString.
		return bt.transform.Find("txtPrice").GetComponent<exSpriteFont>().text;
	}

	// Pointer actions at a point of the tower's or the scale container's space.
	static void mouse(Transform space, float x, float y, string action)
	{
		// Coordinates are given in the local space of the tower or scale container and turned into
		// world space, so they stay valid wherever that object sits.
		Vector3 p = space.TransformPoint(new Vector3(x, y, 0));
		Engine.Mouse(p.x, p.y, action);
	}

	[Fact]
	public void ArrowOffersTheCannonsAndBuyingLiftsOneIntoThePodval()
	{
		start(0);
		quiet();
		BottomMenu m = level.bottomMenu;
		level.money = 500;
		Engine.Click(tower.btArrowUp.gameObject);
		Assert.True(HintPanels.buyMenuShow);
		Assert.True(m.btSaws.gameObject.activeSelf);
		Assert.Equal(CannonSawGun.price.ToString(), price(m.btSaws));
		Engine.Click(m.btHeavyGun.gameObject);
		// Money drops by exactly the price, and totalMoney starts at that price, which the sell
		// refund later builds on.
		Assert.Equal(500 - CannonHeavyGun.price, level.money);
		Cannon c = Assert.IsType<CannonHeavyGun>(Assert.Single(tower.cannons));
		Assert.Equal(CannonHeavyGun.price, c.totalMoney);
		Assert.False(m.btMachineGun.gameObject.activeSelf);
		Assert.False(tower.btArrowUp.gameObject.activeSelf);
		// One second of game time is needed before the new cannon reaches the podval state and the
		// upgrade menu reaches state 2.
		Engine.Run(1);
		Assert.True(c.isPodval);
		Assert.Equal(2, level.bottomMenuUpgr.state);
	}

	[Fact]
	public void WithoutMoneyNothingIsBoughtAndAChallengeOffersOnlyItsCannons()
	{
		start(1, true);
		quiet();
		BottomMenu m = level.bottomMenu;
		int count = tower.cannons.Count;
		// One below the price is the boundary case: the buy must fail and leave the money
		// untouched.
		level.money = CannonHeavyGun.price - 1;
		buy(m.btHeavyGun);
		Assert.Equal(count, tower.cannons.Count);
		Assert.Equal(CannonHeavyGun.price - 1, level.money);
		Assert.True(m.btHeavyGun.gameObject.activeSelf);
		Assert.False(m.btLightning.gameObject.activeSelf || m.btSaws.gameObject.activeSelf);
		// The failed buy left the menu open, so this arrow click toggles it closed.
		Engine.Click(tower.btArrowUp.gameObject);
		Assert.False(m.btHeavyGun.gameObject.activeSelf);
	}

	[Fact]
	public void UpgradeTakesItsPriceAndSellingPaysHalfBack()
	{
		start(0, false, "2");
		quiet();
		BottomMenuUpgr u = level.bottomMenuUpgr;
		level.money = 1000;
		Cannon c = buy(level.bottomMenu.btMachineGun);
		Engine.Run(1);
		// Worked example: with mg 100 and p 61, money goes 1000 → 839 after the upgrade,
		// totalMoney is 161, the sell button shows 80 because integer division rounds down, and
		// money ends at 919.
		int p = c.getUpgradePrice(1), mg = CannonMachineGun.price;
		Assert.Equal(p.ToString(), price(u.btUpgr1));
		Assert.False(u.btUpgr2.gameObject.activeSelf);
		Engine.Click(u.btUpgr1.gameObject);
		Assert.Equal(1000 - mg - p, level.money);
		Assert.Equal(mg + p, c.totalMoney);
		Engine.Run(1.5f);
		Assert.Equal(1, c.upgradeInd);
		Assert.Equal(2, u.state);
		Assert.Equal(((mg + p) / 2).ToString(), price(u.btSell));
		Engine.Click(u.btSell.gameObject);
		Assert.Equal(1000 - mg - p + (mg + p) / 2, level.money);
		Assert.Empty(tower.cannons);
		Assert.Equal(0, u.state);
		Assert.True(tower.btArrowUp.gameObject.activeSelf);
		Engine.Run(1.5f);
		// The overloaded == of Object makes the destroyed cannon equal null once 1.5 s have
		// passed.
		Assert.True(c == null);
	}

	[Fact]
	public void TheForkOffersTheResearchedBranchToItsEndWithinTheLevelsLimit()
	{
		start(0, false, "2", "3-2", "4-2");
		quiet();
		BottomMenuUpgr u = level.bottomMenuUpgr;
		level.money = 5000;
		Cannon c = buy(level.bottomMenu.btMachineGun);
		Engine.Run(1);
		Engine.Click(u.btUpgr1.gameObject);
		Engine.Run(1.5f);
		Assert.False(u.btUpgr1.gameObject.activeSelf);
		Assert.Equal(c.getUpgradePrice(3).ToString(), price(u.btUpgr2));
		level.levelManager.maxUpgradeIndex2 = 2;
		// show is called again after each change to maxUpgradeIndex2, so the checks see the menu
		// under the new limit.
		u.show(c);
		Assert.False(u.btUpgr2.gameObject.activeSelf);
		level.levelManager.maxUpgradeIndex2 = 4;
		u.show(c);
		level.money = 0;
		// With no money the click must not start an upgrade, and the menu stays at state 2.
		Engine.Click(u.btUpgr2.gameObject);
		Assert.Equal(2, u.state);
		level.money = 5000;
		Engine.Click(u.btUpgr2.gameObject);
		Engine.Run(1.5f);
		Engine.Click(u.btUpgr1.gameObject);
		Engine.Run(1.5f);
		Assert.Equal(5, c.upgradeInd);
		Assert.Equal(2, u.state);
		// At the end of the branch both upgrade buttons are hidden, while the menu stays at state
		// 2.
		Assert.False(u.btUpgr1.gameObject.activeSelf || u.btUpgr2.gameObject.activeSelf);
	}

	[Fact]
	public void DraggingMovesACannonAlongItsPathAndATapSelectsIt()
	{
		start(0);
		quiet();
		level.money = 500;
		Cannon c = buy(level.bottomMenu.btMachineGun);
		Engine.Run(1);
		int children = tower.transform.childCount;
		// A press at (0, -30) of tower space and a drag to (-90, 30) move the cannon from row 0,
		// column 1 to row 1, column 0. Cell state 0 marks the freed cell and state 1 the taken
		// one; while dragging, the tower gains a child.
		mouse(tower.transform, 0, -30, "down");
		mouse(tower.transform, -90, 30, "move");
		Assert.True(tower.transform.childCount > children);
		mouse(tower.transform, -90, 30, "up");
		Engine.Run(2);
		Assert.Equal(new[] { 1, 0 }, new[] { c.row, c.col });
		Assert.Equal(0, tower.cells[0][1].state);
		Assert.Equal(1, tower.cells[1][0].state);
		Assert.False(c.isPodval);
		Assert.True(HintPanels.cannonDragged);
		Assert.Equal(0, level.bottomMenuUpgr.state);
		Assert.True(tower.btArrowUp.gameObject.activeSelf);
		// A press and release at the same point without moving counts as a tap and selects the
		// cannon.
		mouse(tower.transform, -90, 30, "down");
		mouse(tower.transform, -90, 30, "up");
		Assert.True(c.cannonSelect.gameObject.activeSelf);
	}

	[Fact]
	public void SwipesNearTheArrowShowAndHideTheBuyMenu()
	{
		start(0);
		quiet();
		Engine.Click(tower.btArrowUp.gameObject);
		// Two arrow clicks open and then close the menu, so the swipes start with it hidden.
		Engine.Click(tower.btArrowUp.gameObject);
		BottomMenu m = level.bottomMenu;
		Assert.False(m.btMachineGun.gameObject.activeSelf);
		// An upward swipe of 100 at x 0 opens the menu. A downward swipe at x 200 leaves it open,
		// and only the same swipe at x 0 closes it.
		mouse(level.scaleContainer, 0, -250, "down");
		mouse(level.scaleContainer, 0, -150, "up");
		Assert.True(m.btMachineGun.gameObject.activeSelf);
		mouse(level.scaleContainer, 200, -200, "down");
		mouse(level.scaleContainer, 200, -300, "up");
		Assert.True(m.btMachineGun.gameObject.activeSelf);
		mouse(level.scaleContainer, 0, -200, "down");
		mouse(level.scaleContainer, 0, -300, "up");
		Assert.False(m.btMachineGun.gameObject.activeSelf);
	}

	[Fact]
	public void EyeChargesFor60SecondsOrARedChargeStartsTheStrike()
	{
		start(3);
		level.health = 1e6f;
		BtEye eye = level.btEye;
		// After 30 of the 60 seconds, a click does nothing and progress is about 0.5. By 61 s the
		// eye is ready at state 4 with progress 1.
		Engine.Run(30);
		Engine.Click(eye.gameObject);
		Assert.Equal(0, tower.eyeState);
		Assert.InRange(eye.progress, 0.45f, 0.55f);
		Engine.Run(31);
		Assert.Equal(4, tower.eyeState);
		Assert.True(HintPanels.eyeReady);
		Assert.Equal(15, level.helps.currentHint);
		Assert.Equal(1f, eye.progress);
		Engine.Click(eye.gameObject);
		Assert.False(HintPanels.eyeReady);
		Engine.Run(1);
		Assert.Equal(2, tower.eyeState);
		Enemy e = level.enemies.First(en => en.alive);
		float health = e.health;
		Vector3 p = e.target.position;
		// Holding the pointer on a live enemy for half a second during state 2 must lower its
		// health.
		Engine.Mouse(p.x, p.y, "down");
		Engine.Run(0.5f);
		Assert.True(e.health < health);
		Engine.Mouse(p.x, p.y, "up");
		Engine.Run(10);
		Assert.Equal(0, tower.eyeState);
		Assert.InRange(eye.progress, 0f, 0.1f);
		Assert.Equal(0, level.helps.currentHint);
		// a red charge starts the charging eye at once
		level.rashCount1 = Saves.curSaves.rashCount1 = 1;
		Engine.Click(eye.gameObject);
		Assert.Equal(1, tower.eyeState);
		// Both counters go from 1 to 0, so the red charge is taken from the level and from the
		// saved game.
		Assert.Equal(0, level.rashCount1 + Saves.curSaves.rashCount1);
	}

	[Fact]
	public void WaveButtonSpendsAChargeAndItsWavesHurtEnemies()
	{
		start(7);
		quiet();
		Enemy e = level.levelManager.createEnemy("tank1", "right", 0, 0, false);
		level.rashCount2 = Saves.curSaves.rashCount2 = 2;
		GameObject bt = Engine.Find("Main Camera/btWave");
		int charges = level.rashCount2, saved = Saves.curSaves.rashCount2;
		Engine.Click(bt);
		Assert.True(level.isWaveActive);
		Engine.Run(1.2f);
		Assert.Equal(1f, tower.eyeLensEffMoln.getSp().color.a);
		Engine.Click(bt);
		// The counts are checked only after the second click, against values read before the
		// first, so one charge in total is taken from each counter.
		Assert.Equal(charges - 1, level.rashCount2);
		Assert.Equal(saved - 1, Saves.curSaves.rashCount2);
		Engine.Run(6);
		Assert.False(level.isWaveActive);
		// 150 is the value the info panel shows for this tank type in the next test.
		Assert.True(e.health < 150);
		level.rashCount2 = 0;
		// With no charges left, the button must not start a wave.
		Engine.Click(bt);
		Assert.False(level.isWaveActive);
	}

	[Fact]
	public void FirstEnemyOfATypeShowsItsInfoOnce()
	{
		start(0);
		UnitInfoPanel panel = level.unitInfoPanel;
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal("Rifleman", panel.txtName.text);
		quiet();
		LevelManager lm = level.levelManager;
		lm.createEnemy("tank1", "right", 0, 0, false);
		lm.createEnemy("unit1", "left", 0, 0, false);
		lm.createEnemy("tank1", "left", 0, 0, false);
		// Three enemies of two types are made. After 10.5 s the panel has moved on to the tank, is
		// fully opaque 0.3 s later, and is hidden 10.5 s after that.
		Engine.Run(10.5f);
		Assert.Equal("Light Tank", panel.txtName.text);
		Engine.Run(0.3f);
		Assert.Equal(1, panel.txtName.topColor.a);
		Assert.Equal("150", panel.txt1.text);
		Engine.Run(10.5f);
		Assert.False(panel.gameObject.activeSelf);
	}

	[Fact]
	public void ShopButtonOpensTheShopAndEscapeReturns()
	{
		start(0);
		Engine.Click(Engine.Find("Main Camera/btShop"));
		Assert.Equal(GameState.MENU, level.state);
		Assert.True(level.panelShopGame.gameObject.activeSelf);
		// Escape switches the state back at once, but the shop panel is only hidden a second
		// later.
		Engine.Key(KeyCode.Escape);
		Assert.Equal(GameState.PLAY, level.state);
		Engine.Run(1);
		Assert.False(level.panelShopGame.gameObject.activeSelf);
	}

	[Fact]
	public void OnAPhoneDoubleTapAndPinchZoom()
	{
		start(0);
		quiet();
		Utilites.currentDevice = CurrentDevice.ANDROID_PHONE;
		try
		{
			Engine.Mouse(0, 300, "down");
			Engine.Mouse(0, 300, "up");
			Engine.Mouse(0, 300, "down");
			Engine.Mouse(0, 300, "up");
			Engine.Run(0.7f);
			// A double tap is expected to zoom the main container to 1.4 within 0.7 s, compared to
			// three decimal places.
			Assert.Equal(1.4f, level.mainContainer.localScale.x, 3);
			Input.touches = new[] { new Touch { position = new Vector2(100, 100) }, new Touch { position = new Vector2(300, 100) } };
			// A frame runs with the two touches 200 apart before the second touch moves to 100
			// apart; the pinch must bring the scale back to 1.
			Engine.Frame();
			Input.touches[1].position = new Vector2(200, 100);
			Engine.Run(0.7f);
			Assert.Equal(1f, level.mainContainer.localScale.x, 3);
		}
		finally
		{
			// The device setting and the touches are static, so they are reset even when an
			// assertion fails, keeping the phone setup out of later tests.
			Utilites.currentDevice = CurrentDevice.ANDROID_TAB;
			Input.touches = new Touch[0];
		}
	}
}
