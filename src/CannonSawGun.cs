using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Throws a saw on the last frame of its animation (type 4).
/// </summary>
public class CannonSawGun : Cannon
{
	public static int price = 180;

	// health, price, damage, ms between shots, bullets, reload ms, distance
	public override void initializeData()
	{
		type = 4;
		upgr1 = new ArrayList {100, price, "25-35", 900, 4, 3000, 230};
		upgr2 = new ArrayList {100, 200, "32-44", 850, 4, 2900, 250};
		upgr3_1 = new ArrayList {100, 300, "42-56", 800, 5, 2800, 270};
		upgr3_2 = new ArrayList {100, 300, "36-48", 650, 6, 2700, 260};
		upgr4_1 = new ArrayList {100, 420, "55-72", 750, 6, 2600, 300};
		upgr4_2 = new ArrayList {100, 420, "44-58", 500, 8, 2500, 280};
		modifers1 = modifers2 = modifers3_2 = modifers4_2 = new Hashtable();
		modifers3_1 = new Hashtable {{"critical", 0.05f}};
		modifers4_1 = new Hashtable {{"critical", 0.1f}};
		xOffsets = new List<int> {24, 24, 26, 26, 28, 28};
	}

	protected override void shoot()
	{
		if (!curEnemy)
			return;
		new Bullet { speed = 700 }.initialize(level, this, curEnemy, getBulletPos(), getDamage(), isCrit);
		if (isCrit)
			Achivements.critFire = true;
	}
}
