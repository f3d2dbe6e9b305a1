/*
 * Drives the upgrade laboratory screen, where the player spends tower points on a tree of upgrades
 * for the tower and four cannon types. initialize wires the tab checkboxes, tree buttons and
 * action buttons to handlers. selectTab points pref and upgrIndex at the chosen category's list in
 * Saves.curSaves, lays out the button tree and selects its first node. A tree press fills the
 * detail panel via updateCurItem, and buying appends to upgrIndex. Saves.save runs when the menu
 * is hidden or a reset is confirmed, and Undo calls Saves.load. Update places the title labels,
 * runs a step-by-step tutorial until its flag is saved, and maps the back button to closing the
 * topmost panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class GlobalUpgradeMenu : MonoBehaviour
{
	/// <summary>
	/// One-letter prefix of the open tab: "b" for tower, otherwise "m", "h", "l" or "s". It is
	/// joined with a button's nDigits to form upgrade keys such as "m2".
	/// </summary>
	public string pref = "b";
	public bool isShow;
	public GameObject bgLineDamage;
	public GameObject bgLineAmmo;
	public GameObject bgLineFireSpeed;
	public GameObject bgLineDistance;
	public exSpriteFont txtCurrentResearch;
	public GameObject partsBigInst;
	public GameObject smallPartsInst;
	public exButton btShop;
	public PanelShop panelShop;
	public PanelInfo panelResetTp;
	public PanelInfo panelBuyMoreTp;
	public PanelYesNo panelYesNo;
	public exSpriteFont txtFeature1;
	public exSpriteFont txtFeature2;
	public exSpriteFont txtLockedMax;
	public Transform ipadGear1;
	public Transform ipadGear2;
	public Transform btSelector;
	public Transform containerTop;
	public Transform containerBottom;
	public exButtonText btDone;
	public exButtonText btUndo;
	public exButtonText btReset;
	public exCheckbox btCurSelected;
	public exCheckbox btTower;
	public exCheckbox btMG;
	public exCheckbox btHG;
	public exCheckbox btEG;
	public exCheckbox btSG;
	public exSprite iconHG;
	public exSprite iconEG;
	public exSprite iconSG;
	public Transform cornerH;
	public exSpriteBorder cornerB;
	/// <summary>
	/// Tree button whose details are shown. It is set by a press on an unlocked button and by
	/// selectTab.
	/// </summary>
	private UpgrButton curItem;
	public UpgrButton[] buttonsUpgr = new UpgrButton[15];
	public UpgrIcon upgr1Icon;
	public UpgrIcon upgr2Icon;
	public UpgrIcon upgr3Icon;
	public exSpriteFont txtTowerPoints;
	public exSpriteFont textUpgradeName1;
	public exSpriteFont textUpgradeName2;
	public exSpriteFont textUpgradeDescr;
	public exSpriteFont txtDamage;
	public exSpriteFont txtAmmo;
	public exSpriteFont txtFireSpeed;
	public exSpriteFont txtDistance;
	public exSpriteFont txtUDamage;
	public exSpriteFont txtUAmmo;
	public exSpriteFont txtUFireSpeed;
	public exSpriteFont txtUDistance;
	public btBuy btBuyUpgrade;
	/// <summary>
	/// The same List object as the open tab's index list in Saves.curSaves, so Add here records the
	/// purchase in the profile. selectTab reassigns it after reset or undo.
	/// </summary>
	public List<string> upgrIndex;
	public MainMenu mainMenu;
	/// <summary>
	/// Total of unseen, reachable upgrades across all tabs, shown as a badge on the map.
	/// </summary>
	public int countNew;
	/// <summary>
	/// btUpgrPos, btBuyPos and btDonePos hold positions saved when the tutorial starts, so its last
	/// step and btDoneClickHelp can put the raised buttons back.
	/// </summary>
	private Vector3 btUpgrPos;
	private Vector3 btBuyPos;
	private Vector3 btDonePos;
	private Vector3 linePos;
	public HintsCloud hintsCloud;
	public Transform bgUpgrade;
	public AlphaController hintYourMoney;
	/// <summary>
	/// Tutorial step, from 0 to 8, advanced by updateHelp.
	/// </summary>
	private int upgrState;
	/// <summary>
	/// Seconds counted by updateHelp, zeroed at some steps so later delays are measured from those
	/// steps.
	/// </summary>
	private float counter;

	public void updateAndroidInput()
	{
	}

	/// <summary>
	/// Must run once before show. calcNewCannonOpen runs before the first tab is selected, so
	/// locked tabs and free first levels are in place when the buttons read their state.
	/// </summary>
	public void initialize(MainMenu mm)
	{
		this.mainMenu = mm;
		// Phone layouts move the top and bottom containers closer to the center, with different
		// offsets for the two phone camera sizes.
		if (Utilites.isPhone)
		{
			if (Utilites.cameraSize == Utilites.cameraSizeIPhone)
			{
				Utilites.setLocalPosY(this.containerTop, -39f);
				Utilites.setLocalPosY(this.containerBottom, 45f);
			}
			else if (Utilites.cameraSize == Utilites.cameraSizeIPhone5)
			{
				Utilites.setLocalPosY(this.containerTop, -63f);
				Utilites.setLocalPosY(this.containerBottom, 65f);
			}
		}
		if (Utilites.isPhone)
		{
			this.ipadGear1.gameObject.SetActive(false);
			this.ipadGear2.gameObject.SetActive(false);
		}
		// Selecting the Machine Gun tab by hand works only while btCurSelected is still unset;
		// otherwise HandleTabCheckedChange ignores it as a reselect.
		this.btMG.isChecked = true;
		this.btTower.onCheckedChange += new EventHandler(this.HandleTabCheckedChange);
		this.btMG.onCheckedChange += new EventHandler(this.HandleTabCheckedChange);
		this.btHG.onCheckedChange += new EventHandler(this.HandleTabCheckedChange);
		this.btEG.onCheckedChange += new EventHandler(this.HandleTabCheckedChange);
		this.btSG.onCheckedChange += new EventHandler(this.HandleTabCheckedChange);
		this.calcNewCannonOpen();
		this.HandleTabCheckedChange(this.btMG, null);
		for (int i = 0; i < this.buttonsUpgr.Length; i++)
		{
			this.buttonsUpgr[i].GetComponent<MouseInteractive>().onMouseDown += new EventHandler(this.HandleUpgrButtonMouseDown);
		}
		this.btBuyUpgrade.onClick += new EventHandler(this.HandleBtBuyUpgradeonClick);
		this.btUndo.onClick += new EventHandler(this.HandleBtUndoonClick);
		this.btReset.onClick += new EventHandler(this.HandleBtResetonClick);
		// Done hides the menu. Update also triggers it through the back button when no panel is
		// open.
		this.btDone.onClick += new EventHandler(this.hide);
		this.panelBuyMoreTp.btOk.onClick += new EventHandler(this.showShop);
		this.btShop.onClick += new EventHandler(this.showShop);
		this.updateNewIcons();
	}

	/// <summary>
	/// Grants the free upgrades "m1" and "b0" on every call. It unlocks Heavy Cannon at level index
	/// 3, Lightning at 6 and Saws at 9 by recording their "1" once. Below each threshold the tab is
	/// locked. Example: level index 5 gives Heavy Cannon but locks Lightning and Saws.
	/// </summary>
	private void calcNewCannonOpen()
	{
		int levelIndex = Saves.curSaves.calcLevelIndex();
		Saves.curSaves.addBuyedUpgrade("m", "1");
		Saves.curSaves.addBuyedUpgrade("b", "0");
		if (levelIndex >= 3)
		{
			// The IndexOf check stops a second "1" from being added after a reload or a later
			// call, such as the one after a reset.
			if (Saves.curSaves.upgrHeavyGunIndex.IndexOf("1") == -1)
			{
				Saves.curSaves.addBuyedUpgrade("h", "1");
				Saves.curSaves.upgrHeavyGunIndex.Add("1");
			}
		}
		else
		{
			this.setLockedBt(this.btHG, this.iconHG);
		}
		if (levelIndex >= 6)
		{
			if (Saves.curSaves.upgrLightningIndex.IndexOf("1") == -1)
			{
				Saves.curSaves.addBuyedUpgrade("l", "1");
				Saves.curSaves.upgrLightningIndex.Add("1");
			}
		}
		else
		{
			this.setLockedBt(this.btEG, this.iconEG);
		}
		if (levelIndex >= 9)
		{
			if (Saves.curSaves.upgrSawsIndex.IndexOf("1") == -1)
			{
				Saves.curSaves.addBuyedUpgrade("s", "1");
				Saves.curSaves.upgrSawsIndex.Add("1");
			}
		}
		else
		{
			this.setLockedBt(this.btSG, this.iconSG);
		}
	}

	public void hide(object sender, EventArgs e)
	{
		this.isShow = false;
		base.StartCoroutine(this.hideCourutine());
	}

	/// <summary>
	/// Saves before the fade. The camera moves back to the origin and the state switches to MAP
	/// only after the 0.6 s shadow has covered the screen, and the map's cannon panel is then
	/// refreshed to show any purchases.
	/// </summary>
	private IEnumerator hideCourutine()
	{
		Saves.save();
		this.mainMenu.backBg.showShadowSolid();
		yield return new WaitForSeconds(0.6f);
		this.mainMenu.GetComponent<Camera>().transform.position = new Vector3(0f, 0f, this.mainMenu.GetComponent<Camera>().transform.position.z);
		this.mainMenu.backBg.hideShadowSolid();
		this.mainMenu.state = MainMenuState.MAP;
		this.mainMenu.map.panelEnc.containerCannons.GetComponent<PanelEncContainerCannons>().updateGUI();
	}

	/// <summary>
	/// The camera moves to this menu only after the 0.6 s shadow in showCourutine. The basement
	/// backdrop is moved here right away, at z 0.
	/// </summary>
	public void show()
	{
		this.isShow = true;
		base.StartCoroutine(this.showCourutine());
		this.hintYourMoney.gameObject.SetActive(false);
		Vector3 position = base.transform.position;
		position.z = 0f;
		this.mainMenu.bgPodval.position = position;
		this.updateNewIcons();
	}

	/// <summary>
	/// Locked tabs get a disabled checkbox and a grey lock sprite at 75% scale. Nothing here undoes
	/// this, so it lasts for the life of the object.
	/// </summary>
	private void setLockedBt(exCheckbox bt, exSprite icon)
	{
		Color color = new Color(150f / 255f, 150f / 255f, 150f / 255f, 1f);
		Vector2 scale = new Vector2(0.75f, 0.75f);
		bt.enabled = false;
		icon.SetSprite(icon.atlas, icon.atlas.GetIndexByName("lock"), false);
		icon.scale = scale;
		icon.color = color;
	}

	/// <summary>
	/// The sum over all five tabs drives the map badge. The badge's parent object is hidden when
	/// the sum is 0.
	/// </summary>
	private void updateNewIcons()
	{
		this.countNew = 0;
		this.countNew += this.processNewIcons(this.btMG, "m", Saves.curSaves.upgrMachineGunIndex);
		this.countNew += this.processNewIcons(this.btHG, "h", Saves.curSaves.upgrHeavyGunIndex);
		this.countNew += this.processNewIcons(this.btEG, "l", Saves.curSaves.upgrLightningIndex);
		this.countNew += this.processNewIcons(this.btSG, "s", Saves.curSaves.upgrSawsIndex);
		this.countNew += this.processNewIcons(this.btTower, "b", Saves.curSaves.upgrTowerIndex);
		this.mainMenu.map.txtCountNew.text = this.countNew.ToString();
		this.mainMenu.map.txtCountNew.transform.parent.gameObject.SetActive(this.countNew > 0);
	}

	/// <summary>
	/// Counts entries of openedUpgrades that begin with prefix, are not "b0" and are not in
	/// newUpgradesClicked. Only entries whose parent node appears in upgrIndex count. Example for
	/// "m": "m3-1" counts only if upgrIndex contains "2". The tab's "locked icon" child is shown
	/// when the count is above zero.
	/// </summary>
	private int processNewIcons(exCheckbox bt, string prefix, List<string> upgrIndex)
	{
		int count = 0;
		List<string> openedUpgrades = Saves.curSaves.openedUpgrades;
		List<string> newUpgradesClicked = Saves.curSaves.newUpgradesClicked;
		for (int i = 0; i < openedUpgrades.Count; i++)
		{
			if (openedUpgrades[i] != "b0")
			{
				if (openedUpgrades[i].IndexOf(prefix) == 0)
				{
					if (newUpgradesClicked.IndexOf(openedUpgrades[i]) == -1)
					{
						// The key minus its one-letter prefix, e.g. "3-1" from "m3-1". It is
						// compared with the entries of upgrIndex.
						string digits = openedUpgrades[i].Substring(1);
						bool unreachable = false;
						// Tower nodes "1" and "2" start two separate chains and have no parent. So
						// only the third and fourth tiers are checked, each against its own chain.
						if (prefix == "b")
						{
							if (digits == "3-1" && upgrIndex.IndexOf("1") == -1)
							{
								unreachable = true;
							}
							if (digits == "3-2" && upgrIndex.IndexOf("2") == -1)
							{
								unreachable = true;
							}
							if (digits == "4-1" && upgrIndex.IndexOf("3-1") == -1)
							{
								unreachable = true;
							}
							if (digits == "4-2" && upgrIndex.IndexOf("3-2") == -1)
							{
								unreachable = true;
							}
						}
						else
						{
							if (digits == "2" && upgrIndex.IndexOf("1") == -1)
							{
								unreachable = true;
							}
							if (digits == "3-1" && upgrIndex.IndexOf("2") == -1)
							{
								unreachable = true;
							}
							if (digits == "3-2" && upgrIndex.IndexOf("2") == -1)
							{
								unreachable = true;
							}
							if (digits == "4-1" && upgrIndex.IndexOf("3-1") == -1)
							{
								unreachable = true;
							}
							if (digits == "4-2" && upgrIndex.IndexOf("3-2") == -1)
							{
								unreachable = true;
							}
						}
						if (!unreachable)
						{
							count++;
						}
					}
				}
			}
		}
		bt.transform.Find("locked icon").gameObject.SetActive(count > 0);
		return count;
	}

	private IEnumerator showCourutine()
	{
		// The viewport-position components are turned off before the camera moves, and the GUI
		// refreshes only after the 0.6 s shadow.
		this.mainMenu.mainContainerTop.GetComponent<exViewportPosition>().enabled = false;
		this.mainMenu.mainContainerBottom.GetComponent<exViewportPosition>().enabled = false;
		this.mainMenu.backBg.showShadowSolid();
		yield return new WaitForSeconds(0.6f);
		this.updateGUI();
		this.mainMenu.GetComponent<Camera>().transform.position = new Vector3(base.transform.position.x, base.transform.position.y, this.mainMenu.GetComponent<Camera>().transform.position.z);
		this.mainMenu.backBg.hideShadowSolid();
	}

	/// <summary>
	/// Shows tower points, refreshes the new-item badges and dims Reset. Reset is disabled when
	/// nothing beyond the free state is owned: no tower upgrades and at most one entry per cannon
	/// list.
	/// </summary>
	public void updateGUI()
	{
		this.txtTowerPoints.text = Saves.curSaves.currentTowerPoints.ToString();
		this.txtTowerPoints.ForceUpdateMesh(this.txtTowerPoints.meshFilter.mesh);
		this.updateNewIcons();
		SavesProfile curSaves = Saves.curSaves;
		bool nothingToReset = curSaves.upgrTowerIndex.Count == 0 && curSaves.upgrMachineGunIndex.Count <= 1 && curSaves.upgrHeavyGunIndex.Count <= 1 && curSaves.upgrLightningIndex.Count <= 1 && curSaves.upgrSawsIndex.Count <= 1;
		this.btReset.enabled = !nothingToReset;
		Color topColor = this.btReset.GetComponent<exSpriteFont>().topColor;
		topColor.a = ((!nothingToReset) ? 1f : 0.3f);
		this.btReset.GetComponent<exSpriteFont>().topColor = topColor;
		this.btReset.GetComponent<exSpriteFont>().botColor = topColor;
	}

	/// <summary>
	/// Reset needs a level index above 1 and 500 tower points. A shortfall in points opens the
	/// buy-more panel, and a level index of 1 or less opens the reset info panel instead.
	/// </summary>
	private void HandleBtResetonClick(object sender, EventArgs e)
	{
		Saves.curSaves.calcLevelIndex();
		if (Saves.curSaves.levelIndex > 1)
		{
			if (Saves.curSaves.currentTowerPoints >= 500)
			{
				this.panelYesNo.show();
				this.panelYesNo.transform.position = base.transform.position;
				Utilites.setLocalPosZ(this.panelYesNo.transform, -70f);
				// Removing before adding keeps exactly one subscription, however many times Reset
				// is pressed before Yes.
				this.panelYesNo.btYes.onClick -= new EventHandler(this.HandlePanelYesNobtYesonClick);
				this.panelYesNo.btYes.onClick += new EventHandler(this.HandlePanelYesNobtYesonClick);
			}
			else
			{
				this.panelBuyMoreTp.show();
				this.panelBuyMoreTp.transform.position = new Vector3(0f, 0f, -60f);
				this.panelBuyMoreTp.transform.position = this.mainMenu.transform.position;
				Utilites.setPosZ(this.panelBuyMoreTp.transform, -60f);
			}
		}
		else
		{
			this.panelResetTp.show();
			this.panelResetTp.transform.position = this.mainMenu.transform.position;
			Utilites.setPosZ(this.panelResetTp.transform, -60f);
		}
	}

	private void showShop(object sender, EventArgs e)
	{
		this.panelShop.show(this.mainMenu);
	}

	/// <summary>
	/// The handler removes itself first, so Yes on a later, unrelated use of the panel does not
	/// reset again. calcNewCannonOpen runs after resetUpgrades to grant the free first levels
	/// again.
	/// </summary>
	private void HandlePanelYesNobtYesonClick(object sender, EventArgs e)
	{
		this.panelYesNo.btYes.onClick -= new EventHandler(this.HandlePanelYesNobtYesonClick);
		Saves.curSaves.towerPointsSpend += 500;
		Saves.curSaves.resetUpgrades();
		this.calcNewCannonOpen();
		// selectTab is called directly because HandleTabCheckedChange ignores a click on the tab
		// that is already selected.
		this.selectTab(this.btCurSelected);
		this.updateGUI();
		Saves.save();
	}

	/// <summary>
	/// Saves.load runs first, then the tab is rebuilt so upgrIndex and every button state are read
	/// again from Saves.curSaves.
	/// </summary>
	private void HandleBtUndoonClick(object sender, EventArgs e)
	{
		Saves.load();
		this.selectTab(this.btCurSelected);
		this.updateGUI();
	}

	/// <summary>
	/// A shortfall only opens the buy-more panel. Otherwise the price goes to towerPointsSpend.
	/// "unlocked" means the node itself is being bought. Any other buyable state buys the next
	/// sub-upgrade, whose icon gets the particle burst.
	/// </summary>
	private void HandleBtBuyUpgradeonClick(object sender, EventArgs e)
	{
		if (Saves.curSaves.currentTowerPoints < this.curItem.price)
		{
			this.panelBuyMoreTp.show();
			this.panelBuyMoreTp.transform.position = this.mainMenu.transform.position;
			Utilites.setPosZ(this.panelBuyMoreTp.transform, -60f);
			return;
		}
		SoundManager.playUpgradeCannonLaboratory();
		Saves.curSaves.towerPointsSpend += this.curItem.price;
		if (this.curItem.state == "unlocked")
		{
			// Only a node purchase goes through addBuyedUpgrade. Both paths then add onBuyIndex to
			// upgrIndex below.
			Saves.curSaves.addBuyedUpgrade(this.pref, this.curItem.onBuyIndex);
			GameObject parts = UnityEngine.Object.Instantiate<GameObject>(this.partsBigInst);
			parts.AddComponent<AutoRemoveParticleSystem>();
			parts.transform.position = this.curItem.transform.position;
			// One unit closer to the camera than the button or icon it sits on.
			Utilites.setLocalPosZ(parts.transform, parts.transform.localPosition.z - 1f);
			parts.GetComponent<ParticleSystem>().Play();
		}
		else
		{
			GameObject parts = UnityEngine.Object.Instantiate<GameObject>(this.smallPartsInst);
			parts.AddComponent<AutoRemoveParticleSystem>();
			if (!this.curItem.isUpgr1Bougth)
			{
				parts.transform.position = this.curItem.icon1.transform.position;
			}
			else if (!this.curItem.isUpgr2Bougth)
			{
				parts.transform.position = this.curItem.icon2.transform.position;
			}
			else
			{
				parts.transform.position = this.curItem.icon3.transform.position;
			}
			Utilites.setLocalPosZ(parts.transform, parts.transform.localPosition.z - 1f);
			parts.GetComponent<ParticleSystem>().Play();
		}
		// Every button is refreshed, not just this one, because a purchase can unlock the next
		// nodes in the tree.
		this.upgrIndex.Add(this.curItem.onBuyIndex);
		this.updateCurItem();
		for (int i = 0; i < this.buttonsUpgr.Length; i++)
		{
			this.buttonsUpgr[i].updateState(this);
		}
		this.updateGUI();
	}

	/// <summary>
	/// Presses on locked buttons are ignored. Otherwise the pressed button becomes curItem,
	/// selections fade over 0.3 s, and the stat rows show only on cannon tabs.
	/// </summary>
	private void HandleUpgrButtonMouseDown(object sender, EventArgs e)
	{
		UpgrButton button = (sender as MouseInteractive).GetComponent<UpgrButton>();
		if (button.state == "locked")
		{
			return;
		}
		this.curItem = button;
		this.updateCurItem();
		for (int i = 0; i < this.buttonsUpgr.Length; i++)
		{
			if (this.buttonsUpgr[i] != this.curItem)
			{
				this.buttonsUpgr[i].selection.hide(0.3f);
			}
		}
		this.curItem.selection.show(0.3f);
		bool isTower = this.pref == "b";
		this.txtAmmo.GetComponent<Renderer>().enabled = !isTower;
		this.txtDamage.GetComponent<Renderer>().enabled = !isTower;
		this.txtDistance.GetComponent<Renderer>().enabled = !isTower;
		this.txtFireSpeed.GetComponent<Renderer>().enabled = !isTower;
		this.txtUAmmo.GetComponent<Renderer>().enabled = !isTower;
		this.txtUDamage.GetComponent<Renderer>().enabled = !isTower;
		this.txtUDistance.GetComponent<Renderer>().enabled = !isTower;
		this.txtUFireSpeed.GetComponent<Renderer>().enabled = !isTower;
		this.txtAmmo.gameObject.SetActive(!isTower);
		this.txtDamage.gameObject.SetActive(!isTower);
		this.txtDistance.gameObject.SetActive(!isTower);
		this.txtFireSpeed.gameObject.SetActive(!isTower);
		this.txtUAmmo.gameObject.SetActive(!isTower);
		this.txtUDamage.gameObject.SetActive(!isTower);
		this.txtUDistance.gameObject.SetActive(!isTower);
		this.txtUFireSpeed.gameObject.SetActive(!isTower);
		this.bgLineAmmo.GetComponent<Renderer>().enabled = !isTower;
		this.bgLineDamage.GetComponent<Renderer>().enabled = !isTower;
		this.bgLineDistance.GetComponent<Renderer>().enabled = !isTower;
		this.bgLineFireSpeed.GetComponent<Renderer>().enabled = !isTower;
		if (isTower)
		{
			// The tower title reads "Tower Research <n>:" followed by the upgrade title in quotes.
			// The title comes from Upgrades, not from CannonInfo.
			Upgrade upgrade = Upgrades.getUpgrade(this.pref, this.curItem.nDigits);
			UILocalize nameLabel = this.textUpgradeName1.GetComponent<UILocalize>();
			nameLabel.textRight = " " + this.curItem.nDigits + ":";
			nameLabel.SetKey("Tower Research");
			UILocalize titleLabel = this.textUpgradeName2.GetComponent<UILocalize>();
			titleLabel.textLeft = "\"";
			titleLabel.textRight = "\"";
			titleLabel.SetKey(upgrade.title);
			this.textUpgradeDescr.GetComponent<UILocalize>().SetKey(upgrade.description);
		}
		else
		{
			// The CannonInfo key is prefix plus tier, e.g. "h3-1". Array slots used: 0, 2, 3 and 5
			// are colours; 1 fire speed; 4 distance; 9 damage text; 10 ammo as int; 6 the name
			// key; 8 the description key.
			string upgradeKey = this.pref + this.curItem.nDigits;
			ArrayList arr = CannonInfo.getArr(upgradeKey);
			this.txtFireSpeed.text = (arr[1] as string);
			this.txtFireSpeed.topColor = (Color)arr[2];
			this.txtFireSpeed.botColor = (Color)arr[2];
			this.txtFireSpeed.GetComponent<UILocalize>().SetKey(arr[1] as string);
			this.txtAmmo.text = ((int)arr[10]).ToString();
			this.txtAmmo.topColor = (Color)arr[3];
			this.txtAmmo.botColor = (Color)arr[3];
			this.txtDamage.text = (arr[9] as string);
			this.txtDamage.topColor = (Color)arr[0];
			this.txtDamage.botColor = (Color)arr[0];
			this.txtDistance.text = (arr[4] as string);
			this.txtDistance.topColor = (Color)arr[5];
			this.txtDistance.botColor = (Color)arr[5];
			this.txtDistance.GetComponent<UILocalize>().SetKey(arr[4] as string);
			// upgradeKey is reused to hold the name key from slot 6. "_Short" is then added for
			// the title label.
			upgradeKey = (arr[6] as string);
			string key = upgradeKey + "_Short";
			string cannonKey = string.Empty;
			if (this.pref == "m")
			{
				cannonKey = "Machine Gun";
			}
			else if (this.pref == "h")
			{
				cannonKey = "Heavy Cannon";
			}
			else if (this.pref == "s")
			{
				cannonKey = "Saw Launcher";
			}
			else
			{
				// Any prefix other than m, h or s lands here, which on a cannon tab is "l".
				cannonKey = "Lightning";
			}
			this.textUpgradeName1.GetComponent<UILocalize>().textRight = " " + this.curItem.nDigits + ":";
			this.textUpgradeName1.GetComponent<UILocalize>().SetKey(cannonKey);
			this.textUpgradeName2.GetComponent<UILocalize>().SetKey(key);
			this.textUpgradeDescr.GetComponent<UILocalize>().SetKey(arr[8] as string);
		}
		// Called at once so the description resizes to the new text in this frame.
		this.textUpgradeDescr.GetComponent<exSpriteFontAutoSize>().Update();
	}

	/// <summary>
	/// Marks curItem as seen only while its new icon is visible. It then lays out and locks the
	/// sub-upgrade icons, sets the buy button state and colours the price by affordability.
	/// </summary>
	public void updateCurItem()
	{
		if (Saves.curSaves.newUpgradesClicked.IndexOf(this.pref + this.curItem.nDigits) == -1 && this.curItem.newIcon.gameObject.activeSelf)
		{
			Saves.curSaves.newUpgradesClicked.Add(this.pref + this.curItem.nDigits);
		}
		this.curItem.updateState(this);
		string nDigits = this.curItem.nDigits;
		// First-tier nodes have two sub-upgrades, so the third icon is hidden and the other two
		// shift right, from x 55 and 155 to 100 and 200.
		bool isFirstTier = nDigits == "1";
		bool isTower = this.pref == "b";
		this.upgr1Icon.gameObject.SetActive(!isTower);
		this.upgr2Icon.gameObject.SetActive(!isTower);
		this.upgr3Icon.gameObject.SetActive(!isTower && !isFirstTier);
		Utilites.setLocalPosX(this.upgr1Icon.transform, (!isFirstTier) ? 55f : 100f);
		Utilites.setLocalPosX(this.upgr2Icon.transform, (!isFirstTier) ? 155f : 200f);
		if (!isTower)
		{
			// Sub-upgrades unlock in order. Icon 1 is locked until the node is bought. Icon 2 is
			// also locked until icon 1 is bought, and icon 3 until icon 2. Example: node bought,
			// only upgrade 1 bought, so icon 2 is open and icon 3 locked.
			bool isLocked = this.curItem.state == "locked" || this.curItem.state == "unlocked";
			this.upgr1Icon.setState(this.curItem.upgr1TextureName, this.curItem.isUpgr1Bougth, this.curItem.upgr1.price.ToString(), this.curItem.upgr1.description, this.curItem, isLocked);
			isLocked = (isLocked || !this.curItem.isUpgr1Bougth);
			this.upgr2Icon.setState(this.curItem.upgr2TextureName, this.curItem.isUpgr2Bougth, this.curItem.upgr2.price.ToString(), this.curItem.upgr2.description, this.curItem, isLocked);
			if (nDigits != "1")
			{
				isLocked = (isLocked || !this.curItem.isUpgr2Bougth);
				this.upgr3Icon.setState(this.curItem.upgr3TextureName, this.curItem.isUpgr3Bougth, this.curItem.upgr3.price.ToString(), this.curItem.upgr3.description, this.curItem, isLocked);
			}
		}
		string state = this.curItem.state;
		// A bought cannon node with sub-upgrades still left is shown as "upgrade", so the buy
		// button stays usable.
		if (state == "bought" && !isTower && !this.curItem.isAllBought)
		{
			state = "upgrade";
		}
		this.btBuyUpgrade.setState(state, this.curItem.price);
		// Red when the price exceeds current tower points, orange otherwise.
		Color color = (this.curItem.price > Saves.curSaves.currentTowerPoints) ? new Color(1f, 0.15294118f, 0f) : new Color(1f, 0.5647059f, 0f);
		Utilites.setColor(this.btBuyUpgrade.txtPrice, color);
		if (state == "locked")
		{
			this.txtLockedMax.GetComponent<UILocalize>().SetKey("Locked");
		}
		else
		{
			this.txtLockedMax.GetComponent<UILocalize>().SetKey("Max Upgrade");
		}
		this.updateNewIcons();
	}

	/// <summary>
	/// Ignores a repeat press on the open tab. Code that must rebuild the open tab calls selectTab
	/// directly.
	/// </summary>
	public void HandleTabCheckedChange(object sender, EventArgs e)
	{
		exCheckbox tab = sender as exCheckbox;
		if (tab == this.btCurSelected)
		{
			return;
		}
		this.selectTab(tab);
	}

	/// <summary>
	/// Rebuilds the whole screen for a tab. It checks the new checkbox, tweens the selector to its
	/// y in 0.5 s, sets pref and upgrIndex (tower by default), lays out the tree and selects button
	/// 0.
	/// </summary>
	private void selectTab(exCheckbox tab)
	{
		this.ipadGear1.GetComponent<GearsRotator>().addSpeed = 150f;
		this.ipadGear2.GetComponent<GearsRotator>().addSpeed = 150f;
		if (this.btCurSelected != null)
		{
			this.btCurSelected.isChecked = false;
		}
		this.btCurSelected = tab;
		this.btCurSelected.isChecked = true;
		Vector3 localPosition = this.btSelector.localPosition;
		localPosition.y = this.btCurSelected.transform.localPosition.y;
		HOTween.To(this.btSelector, 0.5f, new TweenParms().Prop("localPosition", localPosition));
		this.pref = "b";
		this.upgrIndex = Saves.curSaves.upgrTowerIndex;
		this.txtCurrentResearch.GetComponent<UILocalize>().SetKey("Tower Research");
		if (this.btCurSelected == this.btSG)
		{
			this.pref = "s";
			this.upgrIndex = Saves.curSaves.upgrSawsIndex;
			this.txtFeature1.GetComponent<UILocalize>().SetKey("splash wave");
			this.txtFeature2.GetComponent<UILocalize>().SetKey("more critical chance");
			this.txtCurrentResearch.GetComponent<UILocalize>().SetKey("Saw Launcher Research");
		}
		else if (this.btCurSelected == this.btEG)
		{
			this.pref = "l";
			this.upgrIndex = Saves.curSaves.upgrLightningIndex;
			this.txtFeature1.GetComponent<UILocalize>().SetKey("chain damage");
			this.txtFeature2.GetComponent<UILocalize>().SetKey("more shock chance");
			this.txtCurrentResearch.GetComponent<UILocalize>().SetKey("Lightning Coil Research");
		}
		else if (this.btCurSelected == this.btHG)
		{
			this.pref = "h";
			this.upgrIndex = Saves.curSaves.upgrHeavyGunIndex;
			this.txtFeature1.GetComponent<UILocalize>().SetKey("more damage");
			this.txtFeature2.GetComponent<UILocalize>().SetKey("splash damage");
			this.txtCurrentResearch.GetComponent<UILocalize>().SetKey("Heavy Cannon Research");
		}
		else if (this.btCurSelected == this.btMG)
		{
			this.pref = "m";
			this.upgrIndex = Saves.curSaves.upgrMachineGunIndex;
			this.txtFeature1.GetComponent<UILocalize>().SetKey("more fire speed");
			this.txtFeature2.GetComponent<UILocalize>().SetKey("more damage");
			this.txtCurrentResearch.GetComponent<UILocalize>().SetKey("Machine Gun Research");
		}
		bool isCannon = this.pref != "b";
		this.txtFeature1.gameObject.SetActive(isCannon);
		this.txtFeature2.gameObject.SetActive(isCannon);
		if (isCannon)
		{
			this.txtFeature1.ForceUpdateMesh(this.txtFeature1.meshFilter.mesh);
			this.txtFeature2.ForceUpdateMesh(this.txtFeature2.meshFilter.mesh);
			// Feature borders sit 20 units beyond each half of the text width. Example: width 100
			// puts them at -70 and 70.
			float borderX = this.txtFeature1.boundingRect.width / 2f + 20f;
			Utilites.setLocalPosX(this.txtFeature1.transform.Find("borderLeft"), -borderX);
			Utilites.setLocalPosX(this.txtFeature1.transform.Find("borderRight"), borderX);
			borderX = this.txtFeature2.boundingRect.width / 2f + 20f;
			Utilites.setLocalPosX(this.txtFeature2.transform.Find("borderLeft"), -borderX);
			Utilites.setLocalPosX(this.txtFeature2.transform.Find("borderRight"), borderX);
		}
		this.cornerB.GetComponent<Renderer>().enabled = false;
		this.cornerH.GetComponent<Renderer>().enabled = false;
		// Heavy Cannon uses its own corner sprite. Other tabs use cornerB, flipped vertically for
		// Saws and Lightning, with height 103 for Lightning and Machine Gun and 186 otherwise.
		if (this.btCurSelected == this.btHG)
		{
			this.cornerH.GetComponent<Renderer>().enabled = true;
		}
		else
		{
			this.cornerB.GetComponent<Renderer>().enabled = true;
			float flipY = 1f;
			if (this.btCurSelected == this.btSG || this.btCurSelected == this.btEG)
			{
				flipY = -1f;
			}
			if (this.btCurSelected == this.btEG || this.btCurSelected == this.btMG)
			{
				this.cornerB.height = 103f;
			}
			else
			{
				this.cornerB.height = 186f;
			}
			this.cornerB.scale = new Vector2(1f, 1f * flipY);
			this.cornerB.offset = new Vector2(10f, -10f * flipY);
		}
		// Tower tree: two parallel chains, 0→2→4 on top and 1→3→5 below, both starting from the
		// corner and set at fixed positions.
		if (this.pref == "b")
		{
			this.buttonsUpgr[0].prevButton = null;
			this.buttonsUpgr[1].prevButton = null;
			this.buttonsUpgr[2].prevButton = this.buttonsUpgr[0];
			this.buttonsUpgr[3].prevButton = this.buttonsUpgr[1];
			this.buttonsUpgr[4].prevButton = this.buttonsUpgr[2];
			this.buttonsUpgr[5].prevButton = this.buttonsUpgr[3];
			this.buttonsUpgr[0].transform.localPosition = new Vector3(-160f, 115f, -5f);
			this.buttonsUpgr[2].transform.localPosition = new Vector3(75f, 115f, -5f);
			this.buttonsUpgr[4].transform.localPosition = new Vector3(310f, 115f, -5f);
			this.buttonsUpgr[1].transform.localPosition = new Vector3(-60f, -115f, -5f);
			this.buttonsUpgr[3].transform.localPosition = new Vector3(155f, -115f, -5f);
			this.buttonsUpgr[5].transform.localPosition = new Vector3(370f, -115f, -5f);
			this.buttonsUpgr[0].rotateLineToObj(this.cornerB.transform);
			this.buttonsUpgr[1].rotateLineToObj(this.cornerB.transform);
			this.buttonsUpgr[2].rotateLineToObj(this.buttonsUpgr[0].transform);
			this.buttonsUpgr[3].rotateLineToObj(this.buttonsUpgr[1].transform);
			this.buttonsUpgr[4].rotateLineToObj(this.buttonsUpgr[2].transform);
			this.buttonsUpgr[5].rotateLineToObj(this.buttonsUpgr[3].transform);
		}
		else
		{
			// Cannon tree: 0→1, then 1 branches to 2 and 3, with 2→4 and 3→5. Buttons return to
			// their default positions via resetPos.
			this.buttonsUpgr[0].prevButton = null;
			this.buttonsUpgr[1].prevButton = this.buttonsUpgr[0];
			this.buttonsUpgr[2].prevButton = this.buttonsUpgr[1];
			this.buttonsUpgr[3].prevButton = this.buttonsUpgr[1];
			this.buttonsUpgr[4].prevButton = this.buttonsUpgr[2];
			this.buttonsUpgr[5].prevButton = this.buttonsUpgr[3];
			for (int i = 0; i < this.buttonsUpgr.Length; i++)
			{
				this.buttonsUpgr[i].resetPos();
			}
			this.buttonsUpgr[0].rotateLineToObj(this.cornerB.transform);
			this.buttonsUpgr[1].rotateLineToObj(this.buttonsUpgr[0].transform);
			this.buttonsUpgr[2].rotateLineToObj(this.buttonsUpgr[1].transform);
			this.buttonsUpgr[3].rotateLineToObj(this.buttonsUpgr[1].transform);
			this.buttonsUpgr[4].rotateLineToObj(this.buttonsUpgr[2].transform);
			this.buttonsUpgr[5].rotateLineToObj(this.buttonsUpgr[3].transform);
		}
		for (int j = 0; j < this.buttonsUpgr.Length; j++)
		{
			this.buttonsUpgr[j].selection.setAlpha(0f);
			this.buttonsUpgr[j].updateState(this);
		}
		// curItem is set before the simulated press so it is valid even if button 0 is locked and
		// the press returns early.
		this.curItem = this.buttonsUpgr[0];
		this.curItem.selection.setAlpha(1f);
		this.HandleUpgrButtonMouseDown(this.curItem.GetComponent<MouseInteractive>(), null);
	}

	/// <summary>
	/// The second title label is placed 10 units right of the first one's rendered width. Example:
	/// first at x 0 with width 120 puts the second at 130.
	/// </summary>
	private void Update()
	{
		Vector3 localPosition = this.textUpgradeName2.transform.localPosition;
		// With this language setting, width comes from the TextMeshPro mesh, since the sprite
		// font's bounding rect is not used for this text.
		if (Languages.instance.isXiaomiChineseLang() && this.textUpgradeName1.GetComponent<UILocalize>() != null && this.textUpgradeName1.GetComponent<UILocalize>().text_mesh_pro != null)
		{
			localPosition.x = this.textUpgradeName1.transform.localPosition.x + this.textUpgradeName1.GetComponent<UILocalize>().text_mesh_pro.text_mesh.renderedWidth + 10f;
		}
		else
		{
			localPosition.x = this.textUpgradeName1.transform.localPosition.x + this.textUpgradeName1.boundingRect.width + 10f;
		}
		this.textUpgradeName2.transform.localPosition = localPosition;
		// Until the tutorial flag is saved, the back button is not handled here. Afterwards it
		// closes the topmost panel in the order shop, yes/no, buy-more, reset, and otherwise
		// presses Done.
		if (!Saves.curSaves.helpUpgInMenuShows)
		{
			this.updateHelp();
		}
		else if (this.mainMenu.state == MainMenuState.SHOP && AndroidButtons.isBackDown())
		{
			if (this.panelShop.isShow)
			{
				this.panelShop.hide(this, null);
			}
			else if (this.panelYesNo.isShow)
			{
				this.panelYesNo.hide(this, null);
			}
			else if (this.panelBuyMoreTp.isShow)
			{
				this.panelBuyMoreTp.hide();
			}
			else if (this.panelResetTp.isShow)
			{
				this.panelResetTp.hide();
			}
			else
			{
				this.btDone.onClickHandler();
			}
		}
	}

	/// <summary>
	/// Tutorial state machine, run only while the menu is in SHOP state. It points at tree button
	/// 1, then at Buy twice, and ends when Machine Gun "2" and "2-1" are owned.
	/// </summary>
	private void updateHelp()
	{
		if (this.mainMenu.state != MainMenuState.SHOP)
		{
			return;
		}
		this.counter += Time.deltaTime;
		if (this.upgrState == 0)
		{
			// Step 0 runs once: it stores positions, hooks an extra Done handler and lifts button
			// 1 above the backdrop. The line's world position is restored so it stays put when its
			// button's z changes.
			this.upgrState = 1;
			this.bgUpgrade.localPosition = new Vector3(0f, 0f, -50f);
			this.btUpgrPos = this.buttonsUpgr[1].transform.localPosition;
			this.btBuyPos = this.btBuyUpgrade.transform.localPosition;
			this.btDonePos = this.btDone.transform.localPosition;
			// An extra Done handler removes the tutorial backdrop when leaving. It unsubscribes
			// itself in btDoneClickHelp.
			this.btDone.onClick += new EventHandler(this.btDoneClickHelp);
			this.mainMenu.map.help.hideHint();
			this.linePos = this.buttonsUpgr[1].line.position;
			Utilites.setLocalPosZ(this.buttonsUpgr[1].transform, -51f);
			this.buttonsUpgr[1].line.position = this.linePos;
		}
		if (this.upgrState == 1 && this.counter > 1f)
		{
			this.upgrState = 2;
			this.mainMenu.map.help.showHint(20);
		}
		if (this.upgrState == 2 && this.counter > 2f)
		{
			this.upgrState = 3;
			Vector3 position = this.buttonsUpgr[1].transform.position;
			position.y += 57f;
			position.z = -55f;
			this.mainMenu.map.help.showArrow(20, position.x, position.y, 180f, 0f);
			this.mainMenu.map.help.GetComponent<Animation>().Stop();
			this.hintYourMoney.gameObject.SetActive(true);
			this.hintYourMoney.show(0.8f, null, true);
		}
		// During steps 2 and 3, the help panel is kept at the menu's position plus (160, 113).
		// Selecting button 1 advances the tutorial even before the arrow shows.
		if (this.upgrState == 3 || this.upgrState == 2)
		{
			Vector3 localPosition = this.mainMenu.transform.localPosition;
			localPosition.x += 160f;
			localPosition.y += 113f;
			localPosition.z = -52f;
			this.mainMenu.map.help.transform.localPosition = localPosition;
			if (this.curItem == this.buttonsUpgr[1])
			{
				this.upgrState = 4;
				this.counter = 0f;
				this.mainMenu.map.help.hideArrow();
				Utilites.setLocalPosZ(this.btBuyUpgrade.transform, -55f);
			}
		}
		// counter was zeroed when step 4 began, so the arrow above Buy appears 0.5 s after button
		// 1 is selected.
		if (this.upgrState == 4 && this.counter > 0.5f)
		{
			this.upgrState = 5;
			Vector3 arrowPos = this.btBuyUpgrade.transform.position;
			arrowPos.y += 53f;
			arrowPos.z = -55f;
			this.mainMenu.map.help.showArrow(20, arrowPos.x, arrowPos.y, 180f, 0f);
		}
		// Advances once Machine Gun node "2" is owned. The next arrow, for its first sub-upgrade,
		// follows 1 s later.
		if (this.upgrState == 5 && Saves.curSaves.upgrMachineGunIndex.IndexOf("2") > -1)
		{
			this.upgrState = 6;
			this.counter = 0f;
			this.mainMenu.map.help.hideArrow();
		}
		if (this.upgrState == 6 && this.counter > 1f)
		{
			this.upgrState = 7;
			Vector3 arrowPos = this.btBuyUpgrade.transform.position;
			arrowPos.y += 53f;
			arrowPos.z = -55f;
			this.mainMenu.map.help.showArrow(20, arrowPos.x, arrowPos.y, 180f, 0f);
		}
		if (this.upgrState == 7 && Saves.curSaves.upgrMachineGunIndex.IndexOf("2-1") > -1)
		{
			this.upgrState = 8;
			this.hintsCloud.hide();
			this.btBuyUpgrade.transform.position = this.btUpgrPos;
			this.hintYourMoney.hide(1f);
		}
		// Final step: restores the saved positions, shows "well done" near Done and sets
		// helpUpgInMenuShows. Update then stops calling updateHelp.
		if (this.upgrState == 8)
		{
			this.mainMenu.map.help.hideArrow();
			this.upgrState = 7;
			this.hintsCloud.hide();
			this.buttonsUpgr[1].transform.localPosition = this.btUpgrPos;
			this.buttonsUpgr[1].line.position = this.linePos;
			this.btBuyUpgrade.transform.localPosition = this.btBuyPos;
			Vector3 cloudPos = this.btDone.transform.position - base.transform.position;
			cloudPos.y -= 25f;
			cloudPos.z = -55f;
			this.hintsCloud.show("well done", cloudPos);
			this.mainMenu.map.help.hideHint();
			Utilites.setLocalPosZ(this.btDone.transform, -51f);
			Saves.curSaves.helpUpgInMenuShows = true;
		}
	}

	/// <summary>
	/// The handler removes itself, so it runs only on the first Done after the tutorial. It puts
	/// Done back at its saved z and hides the backdrop and cloud.
	/// </summary>
	public void btDoneClickHelp(object sender, EventArgs e)
	{
		this.btDone.onClick -= new EventHandler(this.btDoneClickHelp);
		this.mainMenu.map.hideHelpUpgrade();
		Utilites.setLocalPosZ(this.btDone.transform, this.btDonePos.z);
		this.bgUpgrade.gameObject.SetActive(false);
		this.hintsCloud.hide();
	}
}
