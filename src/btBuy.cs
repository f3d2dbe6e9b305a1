using UnityEngine;

/// <summary>
/// The research screen's buy button: shown with its price only while there is something to buy
/// ("unlocked" buys the node, "upgrade" its next sub-upgrade).
/// </summary>
public class btBuy : MouseInteractive
{
	public exSpriteFont txtPrice;
	public UILocalize txtLabel;

	public void setState(string state, int price)
	{
		base.gameObject.SetActive(state == "unlocked" || state == "upgrade");
		this.txtPrice.text = price.ToString();
		this.txtLabel.SetKey((state == "upgrade") ? "Upgrade" : "Buy");
	}
}
