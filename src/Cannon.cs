/*
 * Runs one tower cannon: Unity's Update moves it between grid cells, picks and tracks a target,
 * refills ammo and fades the upgrade icons, while UpdateCannon runs once per turret animation
 * frame (subscribed in setUpgrade) and drives the firing cycle through the state field. initialize
 * must run once after cell is set; it finds the child sprites and calls setUpgrade, which builds
 * the turret prefab, reads that upgrade's stat table and resets ammo. Damage is charged to the
 * target's preHealth when a shot starts and refunded whenever the shot is cancelled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using System.Linq;


/// <summary>
/// Base cannon; subtypes such as CannonHeavyGun, CannonElectroGun and CannonSawGun are told apart
/// by type checks here and can override initializeData, shoot and the bullet position getters.
/// </summary>
public class Cannon: MonoBehaviour {

	// Объекты из обычного префаба
	protected Transform reload_arrow;
	protected Transform bar_bullets;
	protected Transform bar_bullets_bg;
	protected exSprite exp_upgr1;
	protected exSprite exp_upgr2;
	protected exSprite exp_upgr3;
	public exSprite cannonSelect;

	/// <summary>
	/// type 2 skips air enemies in findEnemy; type 4 makes the last turret frame the shooting frame
	/// in setUpgrade.
	/// </summary>
	public int totalMoney, type = 1;

	/// <summary>
	/// Grid cell size: used for move targets, the click rectangle and the 1.5-cell margin added to
	/// the firing distance.
	/// </summary>
	public static float WIDTH = 90;
	public static float HEIGHT = 63;

	public Cell cell;

	public bool isAnimating;
	public Vector2 animDir = new Vector2();

	/// <summary>
	/// Upgrade stars shown (0 to 3), set per upgrade index in setUpgrade; the second and third icon
	/// need values above 0 and 1.
	/// </summary>
	protected int upgradeCount = -1;

	public bool isPodval;

	public MovieClip twr;
	public Transform twr_base;
	protected Transform bulletPos1;
	protected Transform bulletPos21;
	protected Transform bulletPos2;
	protected Transform bulletPos22;

	public float health = 100;		// здоровье (не используется)
	public float money = 100;			// цена
	public float minDmg =  1;			// минимальный урон
	public float maxDmg =  2;			// максимальный урон
	public float reload = 3000;		// время перезарядки (мс)
	protected int _bullets = 3;		// количество патронов в обойме
	protected int _bulletsAdd = 3;	// модификатор количества патронов в обойме
	protected float _speed = 2000;    // время между между выстрелами (scalable)
	protected float _distance = 500;  // дистанция, с которой стреляет пушка

	protected int damage;
	protected bool isCrit;

	// Доп параметры для деревянных пушек (в уровнях 1-3)
	protected ArrayList upgr;
	/// <summary>
	/// Stat tables read by readParams by position: [0] health, [1] price, [2] damage as "min-max",
	/// [3] shot interval, [4] clip size, [5] full reload time, [6] distance. Elements 1 and 4 are
	/// unboxed with (int), so they must stay boxed ints.
	/// </summary>
	protected ArrayList upgr1 = new ArrayList {100, 100, "50-70", 2000, 3, 3000, 200, 111};
	protected ArrayList upgr2 = new ArrayList {100, 100, "50-70", 2000, 3, 3000, 200, 222};
	protected ArrayList upgr3_1 = new ArrayList {100, 100, "50-70", 2000, 3, 3000, 200, 333};
	protected ArrayList upgr4_1 = new ArrayList {100, 100, "50-70", 2000, 3, 3000, 200, 444};
	protected ArrayList upgr3_2 = new ArrayList {100, 100, "50-70", 2000, 3, 3000, 200, 333};
	protected ArrayList upgr4_2 = new ArrayList {100, 100, "50-70", 2000, 3, 3000, 200, 444};

	// Эффекты для деревянных пушек
	public Hashtable modifers; 
	/// <summary>
	/// Per-upgrade effect tables copied into modifers by setUpgrade; getIsCrit reads a "critical"
	/// entry as a boxed float.
	/// </summary>
	protected Hashtable modifers1; 
	protected Hashtable modifers2; 
	protected Hashtable modifers3_1; 
	protected Hashtable modifers4_1; 
	protected Hashtable modifers3_2; 
	protected Hashtable modifers4_2; 

	/// <summary>
	/// 0 = shot animation playing, 1 = waiting out the shot interval, 2 = full reload of an empty
	/// clip, 3 = ready, waiting for aim and a target.
	/// </summary>
	public int state;			// текущее состояние пушки
	protected int speedCounter = 0;	// счетчик задержки между выстрелами (scalable)
	public int bulletsCounter; // счетчик патронов в обойме
	protected int reloadCounter;	// таймер перезарядки
	protected float maxHealth;   // (не используется)
	
	protected float rotationSpeed = 8; 	// speed of twr rotation
	protected bool canFire;			// можно вести огонь
	
	protected float maxDtAng = 5; 	// угловая дельта, при которой весрятно попадание в цель
	protected float minAng = -75; 	// минимальный угол поворота, который может принимать дуло
	protected float maxAng = 75; 		// максимальный
	
	protected int oneBulletReloadCounter = 0;	// перезарядка в режиме двух пушек
	protected int oneBulletReloadTime;       	// время пополнения одной обоймы в режиме двух пушек
	protected int oneBulletReloadSlow = 3; 	// замедление пополнения обоймы для центральной пушки
	
	/// <summary>
	/// Indexed by upgradeInd when the cannon sits in the middle column.
	/// </summary>
	protected List<int> xOffsets;
	/// <summary>
	/// initialize prefixes each entry with a type letter, e.g. "G 1" becomes "MG 1", "HG 1", "EG 1"
	/// or "SG 1"; index 2 is the 3-1 branch and index 3 the 3-2 branch, matching getUpgradeParams.
	/// </summary>
	protected List<string> upgradesNames = new List<string> { "G 1", "G 2", "G 3-1", "G 3-2", "G 4-1", "G 4-2" };
	protected string upgradeName = "MG 1";
	public int upgradeInd;
	public float nextUpgrMinPrice;
	public bool canNextUpgrade;
	
	public Transform mcCannon;
	
	/// <summary>
	/// Starts at -1 so updateMove sees a column change on the first frame.
	/// </summary>
	protected int prevCol = -1; 		// prev col cell
	
	// Состояния
	protected int shootFrame = 3;		// кадр отсрисовывания выстрела (scalable)
	protected int readyShootFrame = 1; // кадр готовности к выстрелу
	protected int reloadFrame = 1;		// кадр перезарядки
	
	protected float animTime;           			// длина строя на строну
	protected float timeToShoot; 	// длина строя до выстрела 
	protected float timeAfterShoot; // длина строя после выстрела
	
	public Level level;           // ссылка на менеджер уровня
	public Enemy curEnemy;        // текущий враг
	/// <summary>
	/// Far edge of the firing range on the cannon's side: negative for column 0, positive
	/// otherwise; set in changeCol.
	/// </summary>
	public float minEnemyX;       //

	public virtual void initializeData() {}

	private float upgrIconsAlpha;
	private int upgrIconsAnimDir = 1;

	/// <summary>
	/// Bonus for the current upgrade name from the Upgrades table, e.g. "dist", "speed", "bullets",
	/// "damage".
	/// </summary>
	public float getUpgrParam(string n) { return Upgrades.getUpgr(upgradeName, n); }

	/// <summary>
	/// Example: _distance 500 with a "dist" bonus of 50 gives 550; _speed 2000 with a "speed" bonus
	/// of 0.1 gives 2200; _bullets 3 plus _bulletsAdd 3 gives a clip of 6.
	/// </summary>
	public float distance { get { return _distance + getUpgrParam("dist"); } }
	protected float speed { get { return _speed + getUpgrParam("speed") * _speed; } }
	public int bullets { get { return Mathf.FloorToInt(_bullets + _bulletsAdd); } }

	/// <summary>
	/// After the target is lost the barrel keeps its aim for this many milliseconds before turning
	/// back to rest.
	/// </summary>
	const float timeToRotate = 3000;
	float timeToRotateCounter = 0;
	protected float deltaTime;
	protected float targetAngle;
	/// <summary>
	/// The barrel must be within this many degrees of the target angle for canFire to become true.
	/// </summary>
	protected float dtFireAngle = 3;  // сектор стрельбы

	public virtual Vector3 getBulletPos() { return bulletPos1.position; }
	protected virtual Vector3 getBulletPos2() { return bulletPos2.position; }

	public float getDamage() { return damage; }
	/// <summary>
	/// Crit chance is the upgrade bonus plus the current modifier entry, compared with a random
	/// number from 0 to 1; a sum of 0.3 crits about three shots in ten.
	/// </summary>
	public bool getIsCrit() {
		float crit = getUpgrParam("critical"); 
		if (modifers.ContainsKey("critical")) crit += (float)modifers["critical"];
		return Utilites.randomNumber(0,1) < crit; 
	}

	public float getScaleX() { return twr.scaleX; }

	/// <summary>
	/// Maps upgrade index 0..5 to its stat table; any other index gives null.
	/// </summary>
	public ArrayList getUpgradeParams(int ind) {
		if (ind == 0) return upgr1;
		if (ind == 1) return upgr2;
		if (ind == 2) return upgr3_1;
		if (ind == 3) return upgr3_2;
		if (ind == 4) return upgr4_1;
		if (ind == 5) return upgr4_2;
		return null;
	}
	/// <summary>
	/// Table price plus the upgrade's "price" bonus, e.g. 100 + 20 = 120; an unknown index gives 0.
	/// </summary>
	public int getUpgradePrice(int ind) {
		if (ind == 0) return (int)upgr1[1] + (int)Upgrades.getUpgr(upgradesNames[0], "price");
		if (ind == 1) return (int)upgr2[1] + (int)Upgrades.getUpgr(upgradesNames[1], "price");
		if (ind == 2) return (int)upgr3_1[1] + (int)Upgrades.getUpgr(upgradesNames[2], "price");
		if (ind == 3) return (int)upgr3_2[1] + (int)Upgrades.getUpgr(upgradesNames[3], "price");
		if (ind == 4) return (int)upgr4_1[1] + (int)Upgrades.getUpgr(upgradesNames[4], "price");
		if (ind == 5) return (int)upgr4_2[1] + (int)Upgrades.getUpgr(upgradesNames[5], "price");
		return 0;
	}

	///////////////////////////////////////////////////////////////////////////////////
	//  init and update
	///////////////////////////////////////////////////////////////////////////////////

	// Применяется один раз при создании пушки 
	public virtual void initialize(Level level)
	{
		// Each of these children must exist on the cannon prefab under these names.
		reload_arrow = transform.Find("reloadArrow").transform;
		bar_bullets = transform.Find("bar ammo").transform;
		bar_bullets_bg = transform.Find("bar ammo bg").transform;
		exp_upgr1 = transform.Find("exp_upgr1").GetComponent<exSprite>();
		exp_upgr2 = transform.Find("exp_upgr2").GetComponent<exSprite>();
		exp_upgr3 = transform.Find("exp_upgr3").GetComponent<exSprite>();
		cannonSelect = transform.Find("cannon select").GetComponent<exSprite>();
		cannonSelect.gameObject.SetActive(false);

		// читаем значения для апгрейда в дереве
		initializeData();

		// initializeData has already run at this point, before level and tower are assigned below.
		this.level = level;
		tower = level.tower;
		
		// оформляем названия пушек
		string ch = "M";
		if (this is CannonHeavyGun) ch = "H";
		else if (this is CannonElectroGun) ch = "E";
		else if (this is CannonSawGun) ch = "S";
		for (int i = 0; i < upgradesNames.Count; i++) upgradesNames[i] = ch + upgradesNames[i];
		upgradeName = upgradesNames[0];
		
		// setUpgrade needs level (for the prefab factory) and cell (through changeCol), so both
		// must be set before this call.
		setUpgrade(upgradeInd);
		bulletsCounter = bullets;
		
		// Frames run at 25 per second: 37 frames give 1480 ms.
		animTime = twr.totalFrames / 25f * 1000;
		// With shootFrame 3 the shot fires 120 ms into the animation; timeAfterShoot is the rest
		// of the loop.
		timeToShoot = shootFrame / 25f * 1000;
		timeAfterShoot = animTime - timeToShoot;
		changeCol();
	}

	private void showStateInfo() {
		bar_bullets.GetComponent<Renderer>().enabled = true;
		bar_bullets_bg.GetComponent<Renderer>().enabled = true;
	}

	/// <summary>
	/// The ammo bars stay visible while this cannon is the tower's dragBlock.
	/// </summary>
	public void hideStateInfo() {
		if (level.tower.dragBlock != this) {
			bar_bullets.GetComponent<Renderer>().enabled = false;
			bar_bullets_bg.GetComponent<Renderer>().enabled = false;
		}
	}

	/// <summary>
	/// In GAME_OVER and HELP the cannon still finishes moves and returns the barrel to rest,
	/// halting at the ready frame, but then exits because the state is not PLAY.
	/// </summary>
	public virtual void Update() {

		if (level.state == GameState.GAME_OVER || level.state == GameState.HELP) {
			updateMove();
			rotateToZero();
			if (twr.currentFrame == readyShootFrame) twr.stop();
		}
		if (level.state != GameState.PLAY) return;

		// Runs first so a column change reaches changeCol before targeting uses minEnemyX.
		updateMove();

		// если пушка не стреляет и не перезаряжается, ищем и обновляем цель
		if (state != 2 && state != 0)
			if (!curEnemy || !curEnemy.alive || !curEnemy.preAlive) {
				// Retargeting happens only in states 1 and 3, so a shot in progress or a reload
				// keeps its current target.
				curEnemy = null;
				findEnemy();
			}

		// если цель вышла за дистанцию стрельбы, ищем новую
		if (curEnemy != null && state != 0)
			if (cell.col == 0 && curEnemy.levelX < this.minEnemyX ||
				cell.col == 2 && curEnemy.levelX > this.minEnemyX) {
					curEnemy = null;
					findEnemy();
			}

		updateRotation();
		updateState();
		drawBullets();
		updateUpgradeIcons();
	}
	
	// Обновляем состояние пушки
	public void updateState() {
		// Three cases: full reload after an empty clip, steady refill in the middle column, or
		// timed one-bullet refill elsewhere.
		float deltaTime = 0;
		reload_arrow.GetComponent<Renderer>().enabled = false;
		
		// если пушка в режиме перезарядки, перезаряжаем пушку
		if (state == 2) {
				// The middle column reloads twice as fast and the tower "speed" upgrade adds on
				// top, e.g. a bonus of 0.5 turns a 20 step into 30.
				deltaTime = Level.deltaTime;
				if (cell.col == 1) deltaTime *= 2;    // пополнение обоймы в 2 раза ускоряется для центральной пушки
				deltaTime += deltaTime * Upgrades.getUpgr("TOWER", "speed");  // модификатор скорости
				
				reloadCounter -= (int)deltaTime;

				reload_arrow.GetComponent<Renderer>().enabled = true;
				reload_arrow.Rotate(0, 0, -deltaTime / 2);  // анимируем стрелку перезарядки
				
				// Shows partial ammo during reload: reload 3000 with 1500 left gives 0.5, so a
				// clip of 6 shows 3.
				float reloadProc = 1-(float)reloadCounter / reload; 
				bulletsCounter = Mathf.FloorToInt(bullets * reloadProc); 	
				if (reloadCounter <= 0) {
					state = 1;
					// The first wait after a reload is capped at 1000, e.g. a 2200 interval
					// becomes 1000.
					speedCounter = (int)(1000 < speed ? 1000 : speed);
					bulletsCounter = bullets;
				}
			} else 
			// если пушка в центральной колонке. обойма заполняется в два раза быстрее.
			// определенное время пополняем по одному патрону
			if (cell.col == 1 && bulletsCounter < bullets) {
				// Slowed by oneBulletReloadSlow, e.g. a step of 30 becomes 10; with
				// oneBulletReloadTime 500 one bullet comes back every 50 such steps.
				deltaTime = Level.deltaTime / oneBulletReloadSlow;
				deltaTime += deltaTime * Upgrades.getUpgr("TOWER", "speed");		
						
				oneBulletReloadCounter += (int)deltaTime;
				reload_arrow.GetComponent<Renderer>().enabled = true;
				reload_arrow.Rotate(0, 0, -deltaTime / 2);
						
				if (oneBulletReloadCounter >= oneBulletReloadTime) {
					bulletsCounter += 1;
					oneBulletReloadCounter = 0;
				}
			 } else {
						
				// в остальны случае Одна пуля пополняется на определенное время для всех пушек
				if (level.everySeconds(getUpgrParam("reload")) && bulletsCounter < bullets) { 
					bulletsCounter++;
					if (bulletsCounter > bullets) bulletsCounter = bullets;
				}
						
				reload_arrow.GetComponent<Renderer>().enabled = false;
				oneBulletReloadCounter = 0;
			} 
	}

	/// <summary>
	/// Runs only when there is no target. Candidates must be active, alive, in angle range and on
	/// the cannon's side (negative levelX for column 0, positive for column 2); the one whose
	/// getForward is closest to the tower wins. A middle-column cannon matches neither side and
	/// finds nothing.
	/// </summary>
	public void findEnemy() {
		if (!curEnemy) {
			Enemy foundEnemyAir = null;	  // enemy found in air
			Enemy foundEnemyGround = null;	// enemy found on ground
			// Starting from the range edge means enemies beyond it never beat the initial value.
			float currEnemyX = this.minEnemyX;  // will coordinate X for find nearest enemy
			float currEnemyXg = this.minEnemyX;

			for (int i = 0;i < level.enemies.Count; i++) {
				Enemy e = level.enemies[i];
				if (!e.isActive) continue;
				
				bool bAst = (this.type == 2 && e.isAir);  // cannons of type 2 ignore air enemies
				if (!bAst) // Find enemy
					if (e.alive && e.preAlive) {
						if (canShootEnemy(e))
							if (e.levelX < 0 && this.cell.col == 0 || e.levelX > 0 && this.cell.col == 2) {
								float enemyX = e.getForward();  // get enemy x coordinate
								
								if (this.cell.col == 0 && enemyX > currEnemyX || this.cell.col == 2 && enemyX < currEnemyX) {
									foundEnemyAir = e;
									currEnemyX = enemyX;
								}
								
								// optimal enemy catch
								if (!(e is Parashutist)) {
									if (this.cell.col == 0 && enemyX > currEnemyXg || this.cell.col == 2 && enemyX < currEnemyXg) {
										foundEnemyGround = e;
										currEnemyXg = enemyX;
									}
								}
							}
					}
			}

			// If the overall best is a Parashutist and a non-parachutist was also found, the
			// non-parachutist wins.
			if (foundEnemyGround != null && foundEnemyAir is Parashutist) curEnemy = foundEnemyGround;
			else if (foundEnemyAir != null) curEnemy = foundEnemyAir;
		}
	}
		
	// return true if enemy alive and cannon can shoot
	protected bool canShootEnemy(Enemy e) {
		// Parachutists above a height tied to level.leftBound.y are rejected; everyone else must
		// lie within the barrel's minAng..maxAng arc.
		float ang = 0;

		// fix for parachutist
		if (e is Parashutist && e.y > level.leftBound.y * -1 -180) return false;

		ang = getAngToEnemy(e);
		return ang >= minAng && ang <= maxAng;
	}

	// обновляем состояние пушки!!!
	// основной цикл (пушек)
	public virtual void UpdateCannon(object sender, System.EventArgs e) {
		// Called through twr.onEnterFrame once per turret frame; deltaTime here is seconds per
		// frame, e.g. 0.04 at 25 fps.
		if (level.state != GameState.PLAY) return;

		deltaTime = 1f / twr.fps;
		// если пушка в состоянии перезарядки
		if (state == 0) {
			// если прошла перезарядка пушки, уменьшаем обойму на единицу
			if (twr.currentFrame == reloadFrame) {
				twr.stop();
				if (bulletsCounter <= 0) {
					state = 2;
					reloadCounter = (int)reload;
				} else {
					state = 1;
					speedCounter = (int)(speed - animTime);
				}
			}
			
			// стреляем, если отсчитало отдельный кадр анимации
			if (twr.currentFrame == shootFrame) {
				shoot();
				bulletsCounter--;
			}
		}
		
		// период ожидания пока пройдет время одного выстрела
		if (state == 1) {
			// At 25 fps each frame removes 0.04 * 1100 = 44, so a 520 wait lasts 12 frames.
			speedCounter -= Mathf.FloorToInt(deltaTime * 1100);
			if (speedCounter <= 0) 
			{
				state = 3;
				twr.play();
			}
		}
		
		// пушка ждет когда переведется в стрельбу
		if (state == 3) {
				// Side cannons play forward until the animation wraps to the ready frame; the
				// middle cannon steps back one frame at a time down to frame 1.
				if (cell.col != 1) twr.play();
				else if (twr.currentFrame>1) twr.prevFrame(); // if currentFrame is 1...no previous frame
				
				if (twr.currentFrame == readyShootFrame) {
					twr.stop();
					// Fires only when aimed, not in the middle column, not moving, and the target
					// is alive; damage is rolled and charged before the animation starts.
					if (canFire && cell.col != 1 && !isAnimating && curEnemy && curEnemy.alive) {
						state = 0;
						generateDamage();
						twr.gotoAndPlay(readyShootFrame+1);
					}
				}
		}
	}

	// Rotate cannon to curEnemy
	protected virtual void updateRotation() {
		// A moving side cannon keeps its angle; the middle column and a reloading cannon turn back
		// to rest.
		if (isAnimating && cell.col != 1) return;
		
		if (cell.col == 1 || state == 2) {
			rotateToZero();
		} else if (curEnemy) {
			// The hold timer restarts every frame a target exists, so the 3000 ms count starts
			// only once the target is gone.
			timeToRotateCounter = timeToRotate;
			rotateToPoint(curEnemy.target.position.x, curEnemy.target.position.y, rotationSpeed);
			
			// had found desired angle and can`t`t turn anything
			if (targetAngle < minAng || targetAngle > maxAng) {
				if (curEnemy && curEnemy.alive && twr.currentFrame>this.	readyShootFrame && twr.currentFrame<=this.shootFrame) {
					curEnemy.preHealth += damage;	// cancel shoot
				}

				curEnemy = null;
			}
		}
		else if (timeToRotateCounter > 0) {
			timeToRotateCounter -= Time.deltaTime * 1000;
		}
		else {
			rotateToZero();
		}
	}
		
	/// <summary>
	/// Aims at a point 5 units ahead in the facing direction, which gives a target angle of 0, at a
	/// third of the normal turn speed.
	/// </summary>
	protected void rotateToZero() {
		Vector3 pos = twr.transform.position;
		pos.x += 5 * twr.scaleX;
		rotateToPoint(pos.x, pos.y, rotationSpeed/3);
	}

	/// <summary>
	/// Steps the barrel toward the target angle, mirrored by scaleX. Example: target 40, current
	/// 10, speed 8 at 60 fps gives a step of 8, so the new angle is 18. The step is cut to avoid
	/// overshoot and the result is held within minAng..maxAng.
	/// </summary>
	protected void rotateToPoint(float toX, float toY, float maxRotationSpeed) {
		targetAngle = getAngToPoint(toX, toY) * twr.scaleX;

		// calculate shortest way to desired angle
		float curAng = twr.transform.localRotation.eulerAngles.z;
		// Euler z comes back as 0..360; mapping it to -180..180 keeps the difference on the short
		// side.
		if (curAng > 180) curAng-=360;

		float dAng = targetAngle - curAng;
		// canFire is judged before the step, against the angle the barrel had at the start of the
		// frame.
		canFire = Mathf.Abs(dAng) <= dtFireAngle;
		dAng = Utilites.clamp(dAng, -maxRotationSpeed, maxRotationSpeed) * Time.deltaTime * 60;

		if (dAng < 0 && curAng+dAng<targetAngle) dAng = targetAngle - curAng;
		if (dAng > 0 && curAng+dAng>targetAngle) dAng = targetAngle - curAng;

		float twrAng = Utilites.clamp(curAng + dAng, minAng, maxAng);

		// Resetting to identity first makes the rotation absolute rather than added to the
		// previous one.
		twr.transform.rotation = Quaternion.identity;
		twr.transform.Rotate(0, 0, twrAng); // smooth turn
	}

	protected float getAngToEnemy(Enemy e) {
		return getAngToPoint( e.target.position.x, e.target.position.y);
	}

	//  Находим угол c точкой
	protected float getAngToPoint(float toX, float toY) {
		// dx is multiplied by scaleX so a mirrored turret measures its angle from its own facing
		// direction, in the same units as minAng and maxAng.
		Vector3 selfPos = twr.transform.position;
		float dy = toY - selfPos.y;
		float dx = (toX - selfPos.x) * twr.scaleX;
		return Mathf.Atan2(dy, dx) / Utilites.RAD_TO_DEG;
	}

	protected void drawBullets() {
		// Bar width is the clip fill fraction, clamped to 0..1.
		float bulletsProc = Utilites.clamp((float)bulletsCounter / (float)bullets, 0, 1);
		bar_bullets.GetComponent<exSprite>().scale = new Vector2(bulletsProc, 1);
	}

	///////////////////////////////////////////////////////////////////////////////////
	//  states
	///////////////////////////////////////////////////////////////////////////////////
	
	public virtual void setUpgrade(int ind) {
		// Replaces the turret prefab for the new upgrade, rebinds the frame handler and bullet
		// points, works out which later upgrades are allowed and their cheapest price, then
		// reloads stats with a full clip in the ready state.
		upgradeInd = ind;
		upgradeName = upgradesNames[ind];

		float twrScaleX = 1;
		// The old turret's facing is read before it is destroyed so the new one can be mirrored
		// the same way below.
		if (mcCannon != null) {
			twrScaleX = twr.scaleX;
			Destroy(mcCannon.gameObject);
		}
		GameObject newCannon = (GameObject)Object.Instantiate(level.rastFactory.getInstCannon(upgradeName));
		mcCannon = newCannon.transform;
		mcCannon.parent = transform;
		mcCannon.localScale = new Vector3(1, 1, 1);
		mcCannon.localPosition = new Vector3(45, -32, -1);
		mcCannon.Find("bg").gameObject.SetActive(false);
		twr = mcCannon.Find("turr").GetComponent<MovieClip>();
		twr.initialize();
		Utilites.roundPosition(twr.transform);
		twr_base = mcCannon.Find("floor").transform;
		Utilites.roundPosition(twr_base);

		// The new turret's frames now drive UpdateCannon.
		twr.onEnterFrame += UpdateCannon;

		bulletPos1 = twr.transform.Find("bullet pos").transform;
		if (twr.transform.Find("bullet pos 2") != null) bulletPos2 = twr.transform.Find("bullet pos 2").transform;
		if (twr.transform.Find("bullet pos 21") != null) {
			bulletPos21 = twr.transform.Find("bullet pos 21").transform;
			bulletPos22 = twr.transform.Find("bullet pos 22").transform;
		}

		if (twrScaleX == -1) setMcCannonScaleX(false);
		changeCol();
		stopFire();
		
		speedCounter = 0;
		// For type 4 the shot fires on the last turret frame.
		if (type == 4) shootFrame = twr.totalFrames;

		// для тренировки; получаем максимальные апгрейды в каждом поздереве
		int maxUpgradeIndex1 = level.levelManager.maxUpgradeIndex1;
		int maxUpgradeIndex2 = level.levelManager.maxUpgradeIndex2;
		if (!Level.isChallenge) {
			List<string> dep;
			if (this is CannonMachineGun) dep = Saves.curSaves.upgrMachineGunIndex;
			else if (this is CannonHeavyGun) dep = Saves.curSaves.upgrHeavyGunIndex;
			else if (this is CannonSawGun) dep = Saves.curSaves.upgrSawsIndex;
			else dep = Saves.curSaves.upgrLightningIndex;

			if (dep.IndexOf("4-2") > -1) maxUpgradeIndex2 = 4;
			else if (dep.IndexOf("3-2") > -1) maxUpgradeIndex2 = 3;
			else if (dep.IndexOf("2") > -1) maxUpgradeIndex2 = 2;
			else if (dep.IndexOf("1") > -1) maxUpgradeIndex2 = 1;
			else maxUpgradeIndex2 = 0;

			if (dep.IndexOf("4-1") > -1) maxUpgradeIndex1 = 4;
			else if (dep.IndexOf("3-1") > -1) maxUpgradeIndex1 = 3;
			else if (dep.IndexOf("2") > -1) maxUpgradeIndex1 = 2;
			else if (dep.IndexOf("1") > -1) maxUpgradeIndex1 = 1;
			else maxUpgradeIndex1 = 0;
		}

		// Деревянные пушки
		if (upgradeInd == 0) {
			upgr = upgr1;
			modifers = modifers1;
			nextUpgrMinPrice = getUpgradePrice(1 );	// price for upgrade 
			canNextUpgrade = (maxUpgradeIndex1 > 1 || maxUpgradeIndex2 > 1);
			upgradeCount = 0;
		} else if (upgradeInd == 1) {
			upgr = upgr2;
			modifers = modifers2;
			nextUpgrMinPrice = getUpgradePrice(2 );
			float price2 = getUpgradePrice(3 );
			canNextUpgrade = (maxUpgradeIndex1 > 2 || maxUpgradeIndex2 > 2);
			// From upgrade 2 the next step is 3-1 or 3-2; the 3-2 price is used when it is cheaper
			// or when branch 1 stops at 2, e.g. 300 against 250 gives 250.
			if (price2 < nextUpgrMinPrice || maxUpgradeIndex1 <= 2) nextUpgrMinPrice = price2;
			upgradeCount = 1;
		} else if (upgradeInd == 2) {
			upgr = upgr3_1;
			modifers = modifers3_1;
			nextUpgrMinPrice = getUpgradePrice(4 );
			canNextUpgrade = (maxUpgradeIndex1 > 3);
			upgradeCount = 2;
		} else if (upgradeInd == 3) {
			upgr = upgr3_2;
			modifers = modifers3_2;
			nextUpgrMinPrice = getUpgradePrice(5 );
			canNextUpgrade = (maxUpgradeIndex2 > 3);
			upgradeCount = 2;
		} else if (upgradeInd == 4) {
			upgr = upgr4_1;
			modifers = modifers4_1;
			nextUpgrMinPrice = 0;
			canNextUpgrade = false;
			upgradeCount = 3;
		} else if (upgradeInd == 5) {
			upgr = upgr4_2;
			modifers = modifers4_2;
			nextUpgrMinPrice = 0;
			canNextUpgrade = false;
			upgradeCount = 3;
		}

		readParams();
		state = 3;	// ready to shoot
		bulletsCounter = bullets;
		updateUpgradeIcons();
		updateState();
	}

	private void updateUpgradeIcons() {
		// Icons show while the next upgrade is allowed and affordable, or while a fade is still
		// running; alpha swings between 0 and 1 at 2 per second, so half a second each way.
		bool visible = canNextUpgrade && level.money >= nextUpgrMinPrice && upgradeInd < 4 || upgrIconsAlpha > 0;
		exp_upgr1.GetComponent<Renderer>().enabled = visible;
		exp_upgr2.GetComponent<Renderer>().enabled = visible && upgradeCount > 0;
		exp_upgr3.GetComponent<Renderer>().enabled = visible && upgradeCount > 1;

		if (visible) {
			upgrIconsAlpha += upgrIconsAnimDir * 2 * Time.deltaTime;
			if (upgrIconsAnimDir == 1 && upgrIconsAlpha >= 1) upgrIconsAnimDir = -1;
			if (upgrIconsAnimDir == -1 && upgrIconsAlpha <= 0) upgrIconsAnimDir = 1;
			if (upgrIconsAlpha < 0) upgrIconsAlpha = 0;
			exp_upgr1.color = new Color(exp_upgr1.color.r, exp_upgr1.color.g, exp_upgr1.color.b, upgrIconsAlpha);
			exp_upgr2.color = exp_upgr1.color;
			exp_upgr3.color = exp_upgr1.color;
		}
	}

	/// <summary>
	/// Copies the current table into the live stats; the damage string "50-70" gives minDmg 50 and
	/// maxDmg 70.
	/// </summary>
	protected void readParams() {
		health = System.Convert.ToSingle(upgr[0]);
		maxHealth = health;
		money = (int)upgr[1];
		_speed = System.Convert.ToSingle(upgr[3]);
		
		_bullets = (int)upgr[4];
		// Floored "bullets" upgrade bonus; the clip is _bullets plus this.
		_bulletsAdd = Mathf.FloorToInt(getUpgrParam("bullets"));
		bulletsCounter = bullets;
		
		reload = System.Convert.ToSingle(upgr[5]);
		_distance = System.Convert.ToSingle(upgr[6]);

		string[] dmg = ((string)upgr[2]).Split('-');
		minDmg = float.Parse(dmg[0]);
		maxDmg = float.Parse(dmg[1]);
		
		// Time to restore one bullet in the middle column, e.g. 3000 / 6 = 500.
		oneBulletReloadTime = Mathf.FloorToInt(reload / bullets);
	}

	/// <summary>
	/// Reused by getRect for each hit test.
	/// </summary>
	private Rect bounds = new Rect(0f, 0f, WIDTH * 1f, HEIGHT);
	
	///////////////////////////////////////////////////////////////////////////////////
	//  shot
	///////////////////////////////////////////////////////////////////////////////////

	// новая версия - генерит дамаг и назначает таргету "предудар"
	protected void generateDamage() {
		// Example: a roll of 60 with a damage bonus of 0.25 adds 15 for 75; a crit doubles it to
		// 150; armor 10 with an armor bonus of -0.5 removes 5, leaving 145, and negative results
		// stop at 0. The target's preHealth is lowered right away, and updateRotation and
		// changeCol add it back if the shot is cancelled.
		damage = Utilites.randomInt(minDmg, maxDmg+1);
		damage += Mathf.CeilToInt(damage * getUpgrParam("damage"));
		
		isCrit = getIsCrit();
		if (isCrit) damage*=2;
		
		damage -= (int)(curEnemy.armor + curEnemy.armor * getUpgrParam("armor"));
		if (damage <0) damage = 0;
		if (curEnemy) curEnemy.preHealth -= damage;
	}
		
	protected virtual void shoot() {}

	///////////////////////////////////////////////////////////////////////////////////
	//  animation
	///////////////////////////////////////////////////////////////////////////////////
	
	// change cannon gid col
	protected void changeCol() {
		// Records the column, cancels a shot in its wind-up frames, recomputes range and slides
		// the turret to the side that faces outward.
		prevCol = cell.col;	// prev col cell
		
		// если стреляет - преостанавливаем
		if (state != 2) state = 3;  // ready to shoot
		
		if (twr.currentFrame > readyShootFrame && twr.currentFrame <= shootFrame) {
			 twr.gotoAndStop(readyShootFrame);
			 if (curEnemy && curEnemy.alive) {
			 	 curEnemy.preHealth += damage; // cancel shoot	
			 }
		}
		
		// With distance 500: column 0 gives -635, other columns give 635.
		minEnemyX = cell.col == 0 ? -distance -WIDTH*1.5f : distance + WIDTH*1.5f;

		// инвертируем, если не в вертунальном положении
		if (cell.col == 0) {
		 
		 // The left column faces left; the turret shifts left by 45 + base x - 17 over 0.3 s, e.g.
		 // base x 20 moves it 48 units, and the icons and reload arrow move to x 72.
		 setMcCannonScaleX(false);
		  
		  // set twr center position contrary the turret
			float newX = 45 + twr_base.localPosition.x - 17;
			Vector3 pos = mcCannon.localPosition;
			pos.x -= newX;
			HOTween.To (mcCannon.transform, 0.3f, "localPosition", pos);
			Utilites.setLocalPosX( exp_upgr1.transform, 72);
			Utilites.setLocalPosX( exp_upgr2.transform, 72);
			Utilites.setLocalPosX( exp_upgr3.transform, 72);
			// переубиваем стрелку перезарядки
			pos = reload_arrow.localPosition;
			pos.x = 72;
			reload_arrow.localPosition = pos;
			
		 // трансформируем пушку направо
		 } else if (cell.col == 2) {
			// The right column faces right; the shift is 73 - (45 + base x), and the icons and
			// reload arrow move to x 18.
			setMcCannonScaleX(true);
			
			// set twr center position contrary the turret
			float newX = 73 - (45 + twr_base.localPosition.x);
			Vector3 pos = mcCannon.localPosition;
			pos.x += newX;
			HOTween.To (mcCannon.transform, 0.3f, "localPosition", pos);
			Utilites.setLocalPosX( exp_upgr1.transform, 18);
			Utilites.setLocalPosX( exp_upgr2.transform, 18);
			Utilites.setLocalPosX( exp_upgr3.transform, 18);
			// переубиваем стрелку перезарядки
			pos = reload_arrow.localPosition;
			pos.x = 18;
			reload_arrow.localPosition = pos;
		 } else {
		 	// if in midle position
		 	curEnemy = null;
		 	
			int newX = xOffsets[ upgradeInd ];
			if (mcCannon.transform.localScale.x == 1) {
				newX = (int) (WIDTH - newX);
			}
			
			// The middle cannon drops its target and slides back to x 45.
			Vector3 pos = mcCannon.localPosition;
			pos.x = 45; // set default
			HOTween.To (mcCannon.transform, 0.3f, "localPosition", pos);
		 }
	}

	/// <summary>
	/// Plays the turret animation from its current frame.
	/// </summary>
	public void fire() {
		twr.play();
	}

	/// <summary>
	/// Parks the turret animation on frame 1.
	/// </summary>
	public void stopFire() {
		twr.gotoAndStop(1);
	}
	
	public void dispose() { level.DestroyObject(gameObject); }

	//--------------------------------------------------

	public void setMcCannonScaleX(bool toRight) {
		if (toRight && twr.scaleX == -1 || !toRight && twr.scaleX == 1) {
			Utilites.setScale(twr.transform, new Vector2(-1, 1));
			Utilites.setScale(twr_base.transform, new Vector2(-1, 1));

			Utilites.flipLocalX(bulletPos1);

			if (bulletPos2 != null) Utilites.flipLocalX(bulletPos2);
			if (bulletPos21 != null) {
				Utilites.flipLocalX(bulletPos21);
				Utilites.flipLocalX(bulletPos22);
			}
		}
	}

	/// <summary>
	/// Screen rectangle one cell in size, hanging down HEIGHT from the cannon's position.
	/// </summary>
	public Rect getRect() {
		bounds.x = transform.position.x;
		bounds.y = transform.position.y - Cannon.HEIGHT;
		return bounds;
	}

	public bool containPoint(Vector3 point) {
		return getRect().Contains(point);
	}

	public Tower tower;
	public bool isMoving;
	List<int> movePath;
	private float moveSpeed = 400;
	public Transform bg;
	public int row, col;

	/// <summary>
	/// path is a flat list of row, col pairs starting with the current cell, e.g. [1,0, 1,1, 2,1];
	/// updateMove consumes it one pair at a time.
	/// </summary>
	public void moveTo(List<int> path) {
		movePath = path;
		isMoving = true;
		isAnimating = true;
	}

	protected void updateMove() {
		// if col changed
		if (prevCol != cell.col) changeCol();
		
		if (isMoving) {
			// Target position for the current row and col; each axis moves at moveSpeed units per
			// second.
			float newX = tower.offsetX + col * WIDTH;
			float newY = tower.offsetY + row * HEIGHT;
			Vector3 p = transform.localPosition;
			p.x = Mathf.MoveTowards(p.x, newX, moveSpeed * Time.deltaTime);
			p.y = Mathf.MoveTowards(p.y, newY, moveSpeed * Time.deltaTime);
			transform.localPosition = p;

			if (p.x == newX && p.y == newY) {
				// On reaching a cell, the cannon waits there while the next cell in the path is
				// taken (state not 0).
				if (movePath.Count == 2 || tower.cells[movePath[2]][movePath[3]].state == 0) {
					movePath.RemoveRange(0, 2);
					if (movePath.Count > 0) {
						// Leaving row 0, column 1 tells the tower the cannon has left podval.
						if (row == 0 && col == 1) {
							isPodval = false;
							tower.onCannonLeavePodval();
						}
						// Frees the old cell and claims the next, so two cannons can't enter the
						// same cell.
						tower.cells[row][col].state = 0;
						row = movePath[0];
						col = movePath[1];
						tower.cells[row][col].state = 1;
						cell = tower.cells[row][col];

						// if move to podval
						if (row == 0 && col == 1) {
							isPodval = true;
							tower.onCannonEnterPodval(this);
						}
					}
					else {
						isMoving = false;
						isAnimating = false;

						// The path is used up, so the tower places the cannon in its final cell.
						tower.moveBlockToCell(this, row, col);
					}
				}
			}
		}
	}
}
