using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A node of the research tree. Its state comes from the tab's list: "bought", "unlocked" when the
/// node before it is bought, else "locked". A bought cannon node next sells its sub-upgrades in
/// order, so price and onBuyIndex then name the first one not yet bought.
/// </summary>
public class UpgrButton : MonoBehaviour
{
	public string nDigits;
	public UpgrButton prevButton;
	public Transform line;
	public Transform icon1;
	public Transform icon2;
	public Transform icon3;
	public Transform newIcon;
	public AlphaController selection;
	public string state;
	public int price;
	public string onBuyIndex;
	public Upgrade upgr1;
	public Upgrade upgr2;
	public Upgrade upgr3;
	public string upgr1TextureName;
	public string upgr2TextureName;
	public string upgr3TextureName;
	public bool isUpgr1Bougth;
	public bool isUpgr2Bougth;
	public bool isUpgr3Bougth;
	public bool isAllBought;
	private Vector3 startPos;

	private void Awake()
	{
		this.startPos = base.transform.localPosition;
	}

	public void resetPos()
	{
		base.transform.localPosition = this.startPos;
	}

	/// <summary>
	/// Points the connector line from this node to obj and stretches it over the distance.
	/// </summary>
	public void rotateLineToObj(Transform obj)
	{
		Vector3 d = obj.position - base.transform.position;
		this.line.position = base.transform.position;
		this.line.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(d.y, d.x) * 180f / Mathf.PI);
		this.line.localScale = new Vector3(Mathf.Sqrt(d.x * d.x + d.y * d.y), 1f, 1f);
	}

	public void updateState(GlobalUpgradeMenu menu)
	{
		List<string> list = menu.upgrIndex;
		string key = menu.pref + this.nDigits;
		this.upgr1 = Upgrades.getUpgrade(menu.pref, this.nDigits + "-1");
		this.upgr2 = Upgrades.getUpgrade(menu.pref, this.nDigits + "-2");
		this.upgr3 = Upgrades.getUpgrade(menu.pref, this.nDigits + "-3");
		this.isUpgr1Bougth = list.IndexOf(this.nDigits + "-1") > -1;
		this.isUpgr2Bougth = list.IndexOf(this.nDigits + "-2") > -1;
		this.isUpgr3Bougth = list.IndexOf(this.nDigits + "-3") > -1;
		this.isAllBought = this.isUpgr1Bougth && this.isUpgr2Bougth && (this.upgr3 == null || this.isUpgr3Bougth);
		if (this.upgr1 != null)
		{
			this.upgr1TextureName = this.upgr1.iconName;
			this.upgr2TextureName = this.upgr2.iconName;
			this.upgr3TextureName = (this.upgr3 == null) ? null : this.upgr3.iconName;
		}
		bool reachable = this.prevButton == null || list.IndexOf(this.prevButton.nDigits) > -1;
		this.state = (list.IndexOf(this.nDigits) > -1) ? "bought" : (reachable ? "unlocked" : "locked");
		this.onBuyIndex = this.nDigits;
		this.price = Upgrades.getUpgrade(menu.pref, this.nDigits).price;
		if (this.state == "bought" && this.upgr1 != null && !this.isAllBought)
		{
			this.onBuyIndex = this.nDigits + (!this.isUpgr1Bougth ? "-1" : (!this.isUpgr2Bougth ? "-2" : "-3"));
			this.price = Upgrades.getUpgrade(menu.pref, this.onBuyIndex).price;
		}
		// Marked new as the screen counts it: opened, reachable and not clicked yet.
		this.newIcon.gameObject.SetActive(reachable && Saves.curSaves.openedUpgrades.IndexOf(key) > -1 && Saves.curSaves.newUpgradesClicked.IndexOf(key) == -1);
		this.icon1.gameObject.SetActive(this.isUpgr1Bougth);
		this.icon2.gameObject.SetActive(this.isUpgr2Bougth);
		this.icon3.gameObject.SetActive(this.isUpgr3Bougth);
	}
}
