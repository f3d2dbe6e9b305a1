/*
 * The cheapest of the four cannon types: its table fixes each upgrade level's stats, and each shot
 * fires one plain bullet at the current enemy, with neither splash nor chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CannonMachineGun : Cannon
{
	public static int price = 100;

	// health, price, damage, ms between shots, bullets, reload ms, distance
	public override void initializeData()
	{
		// The first level's price reads the static price, so it matches what BottomMenu charges
		// for a new machine gun.
		upgr1 = new ArrayList {100, price, "8-12", 400, 6, 3000, 250};
		upgr2 = new ArrayList {100, 120, "12-16", 380, 8, 2800, 270};
		upgr3_1 = new ArrayList {100, 200, "16-22", 350, 10, 2600, 290};
		upgr3_2 = new ArrayList {100, 200, "14-18", 250, 12, 2600, 280};
		upgr4_1 = new ArrayList {100, 300, "24-32", 320, 12, 2400, 320};
		upgr4_2 = new ArrayList {100, 300, "18-24", 200, 16, 2400, 300};
		modifers1 = modifers2 = modifers3_2 = modifers4_2 = new Hashtable();
		modifers3_1 = new Hashtable {{"critical", 0.05f}};
		modifers4_1 = new Hashtable {{"critical", 0.1f}};
		xOffsets = new List<int> {20, 20, 22, 22, 24, 24};
	}

	protected override void shoot()
	{
		if (!curEnemy)
			return;
		new Bullet().initialize(level, this, curEnemy, getBulletPos(), getDamage(), isCrit);
		if (isCrit)
			Achivements.critFire = true;
	}
}
