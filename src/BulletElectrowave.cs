using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sweeps out from the tower to its side's screen edge, hurting each enemy it passes once.
/// </summary>
public class BulletElectrowave : Bullet
{
	public const float DAMAGE = 60;
	public string side;
	private List<Enemy> passed = new List<Enemy>();

	public override bool update()
	{
		float dir = side == "left" ? -1 : 1;
		pos.x += dir * 600 * Level.deltaTime / 1000;
		foreach (Enemy e in level.enemies.ToArray())
		{
			float ex = e.target.position.x * dir;
			if (ex > 0 && ex <= pos.x * dir && !passed.Contains(e))
			{
				passed.Add(e);
				e.hit(DAMAGE, false, 3);
			}
		}
		return pos.x * dir > -level.leftBound.x;
	}
}
