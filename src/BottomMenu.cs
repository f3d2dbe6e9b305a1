using UnityEngine;
using System;

/// <summary>
/// The buy menu under the tower: a button per cannon type the level allows, with its price.
/// A bought cannon is lifted into the podval cell.
/// </summary>
public class BottomMenu : MonoBehaviour
{
	public Level level;
	public exButton btMachineGun, btHeavyGun, btLightning, btSaws;
	private bool shown;

	void Start()
	{
		btMachineGun.onClick += HandleBtMachineGunonClick;
		btHeavyGun.onClick += HandleBtHeavyGunonClick;
		btLightning.onClick += HandleBtLightningonClick;
		btSaws.onClick += HandleBtSawsonClick;
		hideAll();
	}

	/// <summary>
	/// The tower's arrow opens the menu, or closes it when it is open.
	/// </summary>
	public void showBuyButtons()
	{
		if (shown) hideAll();
		else showForce();
	}

	public void showForce()
	{
		shown = true;
		HintPanels.buyMenuShow = true;
		showButton(btMachineGun, CannonMachineGun.price, LevelChallengeSettings.machinegun);
		showButton(btHeavyGun, CannonHeavyGun.price, LevelChallengeSettings.heavygun);
		showButton(btLightning, CannonElectroGun.price, LevelChallengeSettings.lightning);
		showButton(btSaws, CannonSawGun.price, LevelChallengeSettings.saws);
	}

	private void showButton(exButton bt, int price, bool inChallenge)
	{
		bt.gameObject.SetActive(!Level.isChallenge || inChallenge);
		bt.transform.Find("txtPrice").GetComponent<exSpriteFont>().text = price.ToString();
	}

	public void hideAll()
	{
		shown = false;
		btMachineGun.gameObject.SetActive(false);
		btHeavyGun.gameObject.SetActive(false);
		btLightning.gameObject.SetActive(false);
		btSaws.gameObject.SetActive(false);
	}

	void HandleBtMachineGunonClick(object sender, EventArgs e)
	{
		buy<CannonMachineGun>(CannonMachineGun.price);
	}

	void HandleBtHeavyGunonClick(object sender, EventArgs e)
	{
		buy<CannonHeavyGun>(CannonHeavyGun.price);
	}

	void HandleBtLightningonClick(object sender, EventArgs e)
	{
		buy<CannonElectroGun>(CannonElectroGun.price);
	}

	void HandleBtSawsonClick(object sender, EventArgs e)
	{
		buy<CannonSawGun>(CannonSawGun.price);
	}

	private void buy<T>(int price) where T : Cannon
	{
		if (level.money < price) return;
		level.money -= price;
		hideAll();
		T cannon = level.InstantiateObject(level.tower.instCannon).AddComponent<T>();
		cannon.totalMoney = price;
		level.tower.addCannon(0, 1, cannon);
	}
}
