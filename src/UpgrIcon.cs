using UnityEngine;

/// <summary>
/// One sub-upgrade of the selected research node: its picture, price (hidden once bought),
/// description and the bought and locked marks.
/// </summary>
public class UpgrIcon : MonoBehaviour
{
	public exSprite icon;
	public exSpriteFont txtPrice;
	public UILocalize txtDescription;
	public GameObject imgBought;
	public GameObject imgLocked;

	public void setState(string textureName, bool isBought, string priceText, string description, UpgrButton item, bool isLocked)
	{
		this.icon.SetSprite(this.icon.atlas, this.icon.atlas.GetIndexByName(textureName));
		this.txtPrice.text = priceText;
		this.txtPrice.gameObject.SetActive(!isBought);
		this.txtDescription.SetKey(description);
		this.imgBought.SetActive(isBought);
		this.imgLocked.SetActive(isLocked);
	}
}
