using UnityEngine;

/// <summary>
/// An enemy in level coordinates (the tower stands at x 0 on the ground line GROUND): it comes
/// from its side, stops at the tower and wears its health down each second. Enemies made from
/// above the ground that are not aircraft (parachutists, dropped units) come down first.
/// </summary>
public class Enemy : MonoBehaviour
{
	public const float GROUND = -220;
	public const float FALL_SPEED = 60;

	public string enemyType;
	public Level level;
	public Transform target;
	public string side;
	public float x = 560, y = GROUND;
	public float speed, health, preHealth, armor, power, radius = 30;
	public int money;
	public bool isAir, isActive;
	// Factory, Carrier and Capsule let out unitName every unitInterval ms.
	public string unitName;
	public float unitInterval;

	public bool alive { get { return health > 0; } }
	public bool preAlive { get { return preHealth > 0; } }
	public float levelX { get { return x; } }
	public float levelY { get { return y; } }

	protected void set(string type, float speed, float health, float armor, int money, float power, float height = 0, bool isAir = false)
	{
		enemyType = type;
		this.speed = speed;
		this.health = preHealth = health;
		this.armor = armor;
		this.money = money;
		this.power = power;
		y = GROUND + height;
		this.isAir = isAir;
	}

	// x of the side facing the tower
	public float getForward()
	{
		return x < 0 ? x + radius : x - radius;
	}

	public void update()
	{
		float dt = Level.deltaTime / 1000;
		float stop = -Tower.X_OFFSET + radius;
		if (y > GROUND && !isAir)
			y = Mathf.Max(GROUND, y - FALL_SPEED * dt);
		else if (Mathf.Abs(x) > stop)
			x = Mathf.MoveTowards(x, x < 0 ? -stop : stop, speed * dt);
		else if (level.everyMs(1000))
		{
			level.health -= power;
			level.tower.addEffectRicoshet(this);
		}
		isActive = Mathf.Abs(x) < -level.leftBound.x;
		transform.localPosition = new Vector3(x, y, -2);

		if (unitName != null && isActive && level.everyMs(unitInterval))
			level.levelManager.createEnemy(unitName, side, y, 0, true).x = x;
	}

	/// <summary>
	/// kind: 0 a cannon's own shot (its damage already left preHealth), 1 splash, 2 chain, 3 other.
	/// A kill pays the enemy's money and counts in the save.
	/// </summary>
	public void hit(float damage, bool crit, int kind)
	{
		if (!alive)
			return;
		health -= damage;
		if (kind != 0)
			preHealth -= damage;
		if (alive)
			return;
		level.money += money;
		SavesProfile s = Saves.curSaves;
		s.enemiesCount++;
		if (kind == 1)
			s.enemiesCountSplash++;
		if (kind == 2)
			s.enemiesCountChain++;
		if (crit)
			s.enemiesCountCrit++;
		level.enemies.Remove(this);
		level.DestroyObject(gameObject);
	}
}
