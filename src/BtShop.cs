using UnityEngine;

/// <summary>
/// The level's shop button: opens the booster shop; the back key closes it.
/// </summary>
public class BtShop : MonoBehaviour
{
	public Level level;
	public PanelShopGame panelShopGame;

	void Update()
	{
		if (level.state == GameState.MENU && panelShopGame.gameObject.activeSelf && AndroidButtons.isBackDown())
		{
			panelShopGame.hide();
		}
	}

	void OnMouseUpAsButton()
	{
		if (level.state == GameState.GAME) panelShopGame.show(level);
	}
}
