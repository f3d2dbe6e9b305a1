using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The menu of the cannon in the podval cell: its next upgrades (two at the fork after upgrade 1)
/// with their prices, and its sale for half the money spent on it. state is 2 while shown.
/// </summary>
public class BottomMenuUpgr : MonoBehaviour
{
	public Level level;
	public exButton btUpgr1, btUpgr2, btSell;
	public int state;
	private Cannon cannon;
	private int upgr1, upgr2;

	void Start()
	{
		btUpgr1.onClick += HandleBtUpgr1onClick;
		btUpgr2.onClick += HandleBtUpgr2onClick;
		btSell.onClick += HandleBtSellonClick;
		hideAll();
	}

	public void show(Cannon c)
	{
		cannon = c;
		state = 2;
		// Upgrade indexes: 1 is level 2, then the fork: 2 and 4 on branch 1, 3 and 5 on branch 2.
		upgr1 = c.upgradeInd < 2 ? c.upgradeInd + 1 : c.upgradeInd + 2;
		upgr2 = c.upgradeInd == 1 ? 3 : -1;
		showButton(btUpgr1, upgr1);
		showButton(btUpgr2, upgr2);
		btSell.gameObject.SetActive(true);
		setPrice(btSell, c.totalMoney / 2);
	}

	private void showButton(exButton bt, int ind)
	{
		bool allowed = canUpgrade(ind);
		bt.gameObject.SetActive(allowed);
		if (allowed) setPrice(bt, cannon.getUpgradePrice(ind));
	}

	/// <summary>
	/// An upgrade is offered when the cannon can go on, the level's limit of its branch allows the
	/// cannon level it reaches ((ind + 4) / 2: 2, 3, 3, 4, 4) and, outside challenges, its node is
	/// researched.
	/// </summary>
	private bool canUpgrade(int ind)
	{
		if (ind < 0 || !cannon.canNextUpgrade || cannon.getUpgradeParams(ind) == null) return false;
		LevelManager lm = level.levelManager;
		int max = ind == 1 ? Mathf.Max(lm.maxUpgradeIndex1, lm.maxUpgradeIndex2) : ind % 2 == 0 ? lm.maxUpgradeIndex1 : lm.maxUpgradeIndex2;
		if (max < (ind + 4) / 2) return false;
		if (Level.isChallenge) return true;
		SavesProfile s = Saves.curSaves;
		List<string> dep = cannon is CannonMachineGun ? s.upgrMachineGunIndex : cannon is CannonHeavyGun ? s.upgrHeavyGunIndex : cannon is CannonSawGun ? s.upgrSawsIndex : s.upgrLightningIndex;
		return dep.Contains(Upgrades.NODES[ind]);
	}

	private void setPrice(exButton bt, int price)
	{
		bt.transform.Find("txtPrice").GetComponent<exSpriteFont>().text = price.ToString();
	}

	public void hideAll()
	{
		state = 0;
		btUpgr1.gameObject.SetActive(false);
		btUpgr2.gameObject.SetActive(false);
		btSell.gameObject.SetActive(false);
	}

	void HandleBtUpgr1onClick(object sender, EventArgs e)
	{
		upgrade(upgr1);
	}

	void HandleBtUpgr2onClick(object sender, EventArgs e)
	{
		upgrade(upgr2);
	}

	private void upgrade(int ind)
	{
		int price = cannon.getUpgradePrice(ind);
		if (level.money < price) return;
		level.money -= price;
		cannon.totalMoney += price;
		hideAll();
		level.tower.upgradeCannon(cannon, ind);
	}

	void HandleBtSellonClick(object sender, EventArgs e)
	{
		level.money += cannon.totalMoney / 2;
		hideAll();
		level.tower.removeCannon(cannon);
	}
}
