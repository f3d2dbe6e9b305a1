using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Ground targets only (type 2); its shells splash the enemies around the hit.
/// </summary>
public class CannonHeavyGun : Cannon
{
	public static int price = 150;

	// health, price, damage, ms between shots, bullets, reload ms, distance
	public override void initializeData()
	{
		type = 2;
		upgr1 = new ArrayList {100, price, "30-45", 1200, 3, 3500, 300};
		upgr2 = new ArrayList {100, 180, "40-55", 1150, 3, 3300, 320};
		upgr3_1 = new ArrayList {100, 280, "55-75", 1100, 4, 3200, 340};
		upgr3_2 = new ArrayList {100, 280, "45-60", 900, 4, 3000, 330};
		upgr4_1 = new ArrayList {100, 400, "75-100", 1000, 4, 3000, 370};
		upgr4_2 = new ArrayList {100, 400, "55-70", 700, 5, 2800, 350};
		modifers1 = modifers2 = modifers3_2 = modifers4_2 = new Hashtable();
		modifers3_1 = new Hashtable {{"critical", 0.05f}};
		modifers4_1 = new Hashtable {{"critical", 0.1f}};
		xOffsets = new List<int> {26, 26, 28, 28, 30, 30};
	}

	protected override void shoot()
	{
		if (!curEnemy)
			return;
		new Bullet { splash = 60, speed = 900 }.initialize(level, this, curEnemy, getBulletPos(), getDamage(), isCrit);
		if (isCrit)
			Achivements.critFire = true;
	}
}
