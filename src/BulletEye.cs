using UnityEngine;

/// <summary>
/// A shot of the eye's laser: from the eye to its target, hurting the enemies there.
/// </summary>
public class BulletEye : Bullet
{
	public BulletEye(Level level)
	{
		initialize(level, null, null, level.tower.eyeEye.position, 4, false);
		dest = level.tower.eyeTarget.transform.position;
		speed = 3000;
	}

	protected override void hit()
	{
		foreach (Enemy e in level.getEnemiesInRadius(dest.x, dest.y, 20, true))
			e.hit(damage, false, 3);
	}
}
