using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Its lightning jumps on from the hit enemy to the nearest others.
/// </summary>
public class CannonElectroGun : Cannon
{
	public static int price = 200;

	// health, price, damage, ms between shots, bullets, reload ms, distance
	public override void initializeData()
	{
		upgr1 = new ArrayList {100, price, "20-30", 800, 4, 3000, 280};
		upgr2 = new ArrayList {100, 220, "26-36", 750, 4, 2900, 300};
		upgr3_1 = new ArrayList {100, 320, "34-46", 700, 5, 2800, 320};
		upgr3_2 = new ArrayList {100, 320, "28-38", 550, 6, 2700, 310};
		upgr4_1 = new ArrayList {100, 450, "45-60", 650, 6, 2600, 350};
		upgr4_2 = new ArrayList {100, 450, "36-48", 450, 8, 2500, 330};
		modifers1 = modifers2 = modifers3_1 = modifers4_1 = new Hashtable();
		modifers3_2 = new Hashtable {{"critical", 0.05f}};
		modifers4_2 = new Hashtable {{"critical", 0.1f}};
		xOffsets = new List<int> {22, 22, 24, 24, 26, 26};
	}

	protected override void shoot()
	{
		if (!curEnemy)
			return;
		new Bullet { chain = upgradeInd < 2 ? 2 : 3, speed = 3000 }.initialize(level, this, curEnemy, getBulletPos(), getDamage(), isCrit);
		if (isCrit)
			Achivements.critShock = true;
	}
}
