using UnityEngine;

/// <summary>
/// A shot in world coordinates, flying to its target's aim point (updated by Level while it
/// flies). On arrival it hits the target; splash hurts the others around it, chain jumps to
/// that many more enemies nearby.
/// </summary>
public class Bullet
{
	public Level level;
	public Enemy target;
	public Vector3 pos, dest;
	public float damage, speed = 1500, splash;
	public bool isCrit;
	public int chain;
	private int kind;
	private Enemy from;

	public void initialize(Level level, Cannon cannon, Enemy target, Vector3 pos, float damage, bool isCrit)
	{
		this.level = level;
		this.target = target;
		this.pos = dest = pos;
		this.damage = damage;
		this.isCrit = isCrit;
		level.bullets.Add(this);
	}

	// true when spent
	public virtual bool update()
	{
		if (target && target.alive)
			dest = target.target.position;
		Vector3 d = dest - pos;
		float step = speed * Level.deltaTime / 1000;
		if (d.magnitude > step)
		{
			pos = pos + d / d.magnitude * step;
			return false;
		}
		pos = dest;
		hit();
		return true;
	}

	protected virtual void hit()
	{
		if (splash > 0)
			foreach (Enemy e in level.getEnemiesInRadius(pos.x, pos.y, splash, false))
				if (e != target)
					e.hit(damage, isCrit, 1);
		if (chain > 0)
		{
			Enemy next = null;
			foreach (Enemy e in level.getEnemiesInRadius(pos.x, pos.y, 150, true))
				if (e != target && e != from && (next == null || Vector3.Distance(e.target.position, pos) < Vector3.Distance(next.target.position, pos)))
					next = e;
			if (next != null)
			{
				Bullet b = new Bullet { chain = chain - 1, kind = 2, from = target };
				b.initialize(level, null, next, pos, damage, isCrit);
			}
		}
		if (target)
			target.hit(damage, isCrit, kind);
	}
}
