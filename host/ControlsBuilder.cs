using UnityEngine;

/// <summary>
/// The level's controls: the buy and upgrade menus with their buttons and price texts,
/// the eye, wave and shop buttons, the hints, and the swipe reader on the level's camera.
/// </summary>
public static class ControlsBuilder
{
	public static void build(Level level)
	{
		level.gameObject.AddComponent<SwipeDrag>();
		BottomMenu menu = level.bottomMenu = make<BottomMenu>("bottomMenu", level);
		BottomMenuUpgr upgr = level.bottomMenuUpgr = make<BottomMenuUpgr>("bottomMenuUpgr", level);
		foreach (exButton bt in new exButton[] { menu.btMachineGun, menu.btHeavyGun, menu.btLightning, menu.btSaws, upgr.btUpgr1, upgr.btUpgr2, upgr.btSell })
		{
			Scenes.add<exSpriteFont>("txtPrice", bt.transform);
		}
		level.btEye = make<BtEye>("btEye", level);
		level.helps = make<Helps>("helps", level);
		make<BtWave>("btWave", level);
		make<BtShop>("btShop", level);
	}

	static T make<T>(string name, Level level) where T : Component
	{
		T c = Scenes.add<T>(name, level.transform);
		Scenes.fill(c);
		return c;
	}
}
