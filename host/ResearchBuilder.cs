/*
 * Builds the main menu's research screen and both shop panels. build creates the gears, background
 * lines and particle holders, lays out six upgrade buttons as a tree and fills the menu. It then
 * adds localization and decorations to the texts and tabs the fill pass made. The two shop
 * builders each fill their panel, add price texts and leave the panel inactive.
 */
using System.Collections.Generic;
using UnityEngine;

// The research screen and the two shops as their scenes hold them.
public static class ResearchBuilder
{
	public static void build(GlobalUpgradeMenu menu)
	{
		Transform t = menu.transform;
		menu.ipadGear1 = Scenes.add<GearsRotator>("ipadGear1", t).transform;
		menu.ipadGear2 = Scenes.add<GearsRotator>("ipadGear2", t).transform;
		menu.cornerH = Scenes.add<MeshRenderer>("cornerH", t).transform;
		menu.bgLineDamage = Scenes.add<MeshRenderer>("bgLineDamage", t).gameObject;
		menu.bgLineAmmo = Scenes.add<MeshRenderer>("bgLineAmmo", t).gameObject;
		menu.bgLineFireSpeed = Scenes.add<MeshRenderer>("bgLineFireSpeed", t).gameObject;
		menu.bgLineDistance = Scenes.add<MeshRenderer>("bgLineDistance", t).gameObject;
		menu.partsBigInst = Scenes.add<ParticleSystem>("partsBigInst", t).gameObject;
		menu.smallPartsInst = Scenes.add<ParticleSystem>("smallPartsInst", t).gameObject;
		// The cannons' tree layout; the tower tab moves the nodes itself.
		float[] x = { -300f, -180f, -40f, -40f, 100f, 100f };
		float[] y = { 0f, 0f, 70f, -70f, 70f, -70f };
		menu.buttonsUpgr = new UpgrButton[6];
		for (int i = 0; i < 6; i++)
		{
			UpgrButton b = menu.buttonsUpgr[i] = Scenes.add<UpgrButton>("upgr " + Upgrades.NODES[i], t);
			b.gameObject.AddComponent<MouseInteractive>();
			b.nDigits = Upgrades.NODES[i];
			// the cannons' links; selectTab sets them per tab
			b.prevButton = menu.buttonsUpgr[new int[] { 0, 0, 1, 1, 2, 3 }[i]];
			b.transform.localPosition = new Vector3(x[i], y[i], -5f);
			Scenes.fill(b);
		}
		Scenes.fill(menu);
		// no tab is selected before initialize
		Object.DestroyImmediate(menu.btCurSelected.gameObject);
		// These texts are children the fill pass created for the menu's fields.
		foreach (exSpriteFont f in new exSpriteFont[] { menu.txtCurrentResearch, menu.txtFeature1, menu.txtFeature2, menu.textUpgradeName1, menu.textUpgradeName2, menu.textUpgradeDescr, menu.txtFireSpeed, menu.txtDistance, menu.txtLockedMax })
		{
			f.gameObject.AddComponent<UILocalize>();
		}
		menu.textUpgradeDescr.gameObject.AddComponent<exSpriteFontAutoSize>();
		foreach (exCheckbox c in new exCheckbox[] { menu.btTower, menu.btMG, menu.btHG, menu.btEG, menu.btSG })
		{
			Scenes.obj("locked icon", c.transform);
		}
		foreach (exSpriteFont f in new exSpriteFont[] { menu.txtFeature1, menu.txtFeature2 })
		{
			Scenes.obj("borderLeft", f.transform);
			Scenes.obj("borderRight", f.transform);
		}
		// hintsCloud comes from the fill pass, and its cloud list holds one sprite, "well done".
		menu.hintsCloud.clouds = new GameObject[] { Scenes.add<AlphaController>("well done", menu.hintsCloud.transform).gameObject };
		menu.hintsCloud.clouds[0].AddComponent<exSprite>();
	}

	public static void buildShop(PanelShop shop)
	{
		shop.btTps = new List<exButton>();
		for (int i = 1; i <= 4; i++)
		{
			// Four shop buttons, btTps1..btTps4, each with a count text and a price text.
			exButton b = Scenes.add<exButton>("btTps" + i, shop.transform);
			Scenes.add<UILocalize>("txtCount", b.transform);
			Scenes.add<exSpriteFont>("txtPrice", b.transform);
			shop.btTps.Add(b);
		}
		Scenes.fill(shop);
		shop.gameObject.SetActive(false);
	}

	public static void buildShopGame(PanelShopGame shop)
	{
		// Filled first, because the eight ether buttons below are children that fill creates.
		Scenes.fill(shop);
		foreach (exButton b in new exButton[] { shop.btEtherRed1, shop.btEtherRed2, shop.btEtherBlue1, shop.btEtherBlue2, shop.btEtherYellow1, shop.btEtherYellow2, shop.btEtherRandom1, shop.btEtherRandom2 })
		{
			Scenes.add<exSpriteFont>("txtPrice", b.transform);
		}
		shop.gameObject.SetActive(false);
	}
}
