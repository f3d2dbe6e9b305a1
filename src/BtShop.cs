using UnityEngine;

/// <summary>
/// The level's shop button: opens the booster shop; the back key closes it.
/// </summary>
public class BtShop : MonoBehaviour
{
	public Level level;

	void Update()
	{
		if (level.state == GameState.MENU && level.panelShopGame.gameObject.activeSelf && AndroidButtons.isBackDown())
		{
			level.panelShopGame.hide();
		}
	}

	void OnMouseUpAsButton()
	{
		if (level.state == GameState.GAME) level.panelShopGame.show(level);
	}
}
