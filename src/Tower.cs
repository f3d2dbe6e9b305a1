/*
 * Drives the player's tower: a grid of cells where cannons sit, floor growth, the eye laser
 * ability, the electro wave, damage visuals tied to level.health, and the cosmetic tubes, gears
 * and clock. initialize(level) must run first, because Update returns at once while level is null;
 * it builds the cells, hooks the click and swipe handlers and adds the TowerCannonPath used for
 * dragging. Each frame Update runs the clock and glows, then zoom on phones, cannon dragging in
 * GAME or HELP, and in GAME only the buy arrow, animations, the eye state machine and destruction.
 * Cell (0,1) is special: a cannon placed there rises from below on the lift and opens the upgrade
 * menu. eyeState is shared by updateEye, mover and isEyeActive.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using System;
using Debug = UnityEngine.Debug;
using Holoville.HOTween;
using UnityEngine.UI;

public class Tower : MonoBehaviour {
	/// <summary>
	/// Sizes floors and clearedTubes; cells gets one more row than this, because initialize loops
	/// up to and including TOTAL_FLOORS, with row 0 being the cell below the first floor.
	/// </summary>
	public const int TOTAL_FLOORS = 5;

	public GameObject cornerLeftGlow, cornerRightGlow, healthGlow;
	public GameObject podvalLightStatic, podvalLight;
	public ParticleSystem particlesPodval, particlesDestr;

	public Transform arrow_minute;
	public Transform arrow_hours;
	public Transform arrow_second;

	public Antenna antenna;

	public MovieClip eyeLensEff, eyeLensEffMoln;
	public Transform eyeEyeParent, eyeEye, eyeMG;
	public exSprite eyeRay, eyeBzz, eyeIskr, eyeTarget, eyeProgress;
	public Vector3 eyeTargetDeafultPos;
	public AlphaController eyeLaserMoveHint;

	/// <summary>
	/// Only eyeSegments[0] is stepped; every other segment copies its current frame via
	/// gotoAndStop, so all ten must share the same frame count.
	/// </summary>
	public MovieClip[] eyeSegments = new MovieClip[10];

	/// <summary>
	/// Indexed [row][col], with rows 0 to TOTAL_FLOORS and COL_COUNT columns; setUpCells rewrites
	/// the connection flags of rows 0 to floorsCount.
	/// </summary>
	public List<List<Cell>> cells = new List<List<Cell>>();
	public List<Cannon> cannons = new List<Cannon>();

	public const float X_OFFSET = -135f;
	public const float Y_OFFSET = 0f;

	/// <summary>
	/// Number of built floors; it is also the highest valid cell row, as cellExists and setUpCells
	/// use rows 0 to floorsCount inclusive.
	/// </summary>
	public int floorsCount = 2;

	private Level level;

	/// <summary>
	/// 0 charging, 4 charged and waiting, 1 opening, 2 firing, 3 closing. updateEye has no branch
	/// for 4, so the eye stays there until startEyeStrike sets 1.
	/// </summary>
	public int eyeState = 0;
	private int smokeTime = 2000;
	/// <summary>
	/// Charge and firing durations, compared with counters that accumulate Level.deltaTime.
	/// </summary>
	private float eyeAddTime = 60000;
	private float eyeActiveTime = 8000;
	private float eyeAddCounter = 0;
	private float eyeActiveCounter = 0;

	public AnimHelper tube1;
	public AnimHelper tube2;
	public AnimHelper tube3;
	public AnimHelper tube4;
	public AnimHelper tube5;

	public Transform headGear;
	public Transform floorGear;

	/// <summary>
	/// Remaining spin time of each gear; the gear rotates only while this is above zero.
	/// </summary>
	private float headGearTime;
	private float floorGearTime;

	/// <summary>
	/// Periods passed to level.everyMs for starting an idle gear spin; they are re-rolled after
	/// each spin starts.
	/// </summary>
	private int headGearCounter;
	private int floorGearCounter;

	public bool isAnimating = false;

	public Cannon dragBlock;
	private Cannon rCannon;
	/// <summary>
	/// Set in startEyeStrike when the upgrade menu was open (state 2), so closing the eye in state
	/// 3 can reopen it for the cannon at (0,1).
	/// </summary>
	private bool restoreUpgrades = false;

	/// <summary>
	/// Hold the cannon and upgrade index across the tween, because funishAnimUpgradeCannon and
	/// showUpgrade run later as tween callbacks with no arguments.
	/// </summary>
	private Cannon upgrCannon;
	private int upgrInd;

	public Transform[] floors = new Transform[TOTAL_FLOORS];

	private int ricoshetCount = 0;

	/// <summary>
	/// While 1, growUp returns at once; animPolki sets it back to 0 when the head tween ends.
	/// </summary>
	public int state = 0; // 0 - game, 1 - growUp

	public Transform lift;

	/// <summary>
	/// One flag per tube, indexed from the tube's name in tubeSmoke; all true sets the pipe
	/// achievement.
	/// </summary>
	private bool[] clearedTubes = new bool[TOTAL_FLOORS];

	/// <summary>
	/// Last time read by updateClock, used to detect an hour change between frames.
	/// </summary>
	DateTime prevDate = DateTime.Now;
	public GameObject instPathCircle;
	public GameObject instPathAng;
	public GameObject instPathAng2;
	public GameObject instPathHor, instPathHorHalf;
	public GameObject instPathVert, instPathVertHalf;
	public GameObject instCannon;

	private Transform curFloorGrow;

	public GameObject head;
	public GameObject basement;
	public exButton btArrowUp;

	public TowerCannonPath cannonPath;
	/// <summary>
	/// Cell where a drag started, as the tower row and column passed to cannonPath.drawPath.
	/// </summary>
	private int downRow, downCol;

	public float offsetX = X_OFFSET;
	public float offsetY = 0f;

	public const int ROW_COUNT = 6;
	public const int COL_COUNT = 3;
	private Cannon cannonToMove;

	/// <summary>
	/// Double-tap and pinch state: scaleState is nonzero while a zoom tween runs, and deafultDist
	/// is the finger distance at the last zoom step.
	/// </summary>
	private float currentTime = 0f, lastClickTime = 0f;
	private float clickTime = 0.2f;

	private bool zoomed = false;
	private int lastTouchCount = 0;
	private float deafultDist;
	int scaleState = 0; // 1 - zoom, -1 - unzoom
	float minScale = 1f;
	float maxScale = 1.4f;	

	/// <summary>
	/// The coroutine keeps level.isWaveActive true for the whole sequence: eye open, storm effect
	/// fade-in, three waves, fade-out, eye close and a 2 s tail. Waves are counted only while the
	/// level is in GAME; in any other state it re-checks once a second without using up a wave, so
	/// a pause stretches the sequence instead of skipping waves.
	/// </summary>
	public IEnumerator startElectroWave() {
		level.isWaveActive = true;
		StartCoroutine(openEye());
		yield return new WaitForSeconds(0.5f);

		var effSp = eyeLensEffMoln.getSp();
		effSp.color = new Color(effSp.color.r, effSp.color.g, effSp.color.b, 0);
		eyeLensEffMoln.gameObject.SetActive(true);
		StartCoroutine(Utilites.showSprite(effSp, 0.5f));
		effSp = eyeLensEffMoln.transform.GetChild(0).GetComponent<exSprite>();
		effSp.color = new Color(effSp.color.r, effSp.color.g, effSp.color.b, 0);
		StartCoroutine(Utilites.showSprite(effSp, 0.5f));
		eyeLensEffMoln.transform.GetChild(0).gameObject.SetActive(true);

		yield return new WaitForSeconds(0.5f);
		int count = 3;
		while (count > 0) {
			if (level.state != GameState.GAME) {
				yield return new WaitForSeconds(1);
			} else {
				count--;
				StartCoroutine(addElectroWave());
				yield return new WaitForSeconds(0.5f);
			}
		}
		// effSp still refers to the child sprite here, so the child fades first and the main
		// sprite is fetched again on the next line.
		StartCoroutine(Utilites.hideSprite(effSp, 0.5f));
		effSp = eyeLensEffMoln.getSp();
		StartCoroutine(Utilites.hideSprite(effSp, 0.5f));
		yield return new WaitForSeconds(0.5f);
		eyeLensEffMoln.gameObject.SetActive(false);
		eyeLensEffMoln.transform.GetChild(0).gameObject.SetActive(false);
		StartCoroutine(closeEye());
		yield return new WaitForSeconds(2.0f);
		level.isWaveActive = false;
	}

	/// <summary>
	/// Fires one wave to each side, at x -50 and x 50, then pulses the storm sprite: its scale
	/// grows by 0.12 every 0.02 s until it reaches at least 1, then shrinks by the same step until
	/// it is at most 0.4.
	/// </summary>
	IEnumerator addElectroWave() {
		SoundManager.playElectroWave();
		BulletElectrowave b;
		b = new BulletElectrowave();
		b.side = "left";
		b.initialize(level, null, null, new Vector3(-50, 0, 0), 0, false);

		b = new BulletElectrowave();
		b.side = "right";
		b.initialize(level, null, null, new Vector3(50, 0, 0), 0, false);

		var sp = eyeLensEffMoln.GetComponent<exSprite>();
		float sc = sp.scale.x;
		float d = 0.12f;
		while (sc < 1) {
			sc += d;
			sp.scale = new Vector2(sc, sc);
			yield return new WaitForSeconds(0.02f);
		}
		while (sc > 0.4f) {
			sc -= d;
			sp.scale = new Vector2(sc, sc);
			yield return new WaitForSeconds(0.02f);
		}
	}

	/// <summary>
	/// Builds all TOTAL_FLOORS + 1 rows of cells up front, whatever floorsCount is, so that later
	/// growth only changes connection flags and visibility. For example, the cell at row 2, column
	/// 1 gets pos (X_OFFSET + Cannon.WIDTH, 2 * Cannon.HEIGHT).
	/// </summary>
	public void initialize(Level level) {


		headGearCounter = UnityEngine.Random.Range(3000, 5000);
		floorGearCounter = UnityEngine.Random.Range(5000, 8000);
		this.offsetX = X_OFFSET;
		this.offsetY = 0f;

		this.level = level;

		for (int i = 0; i <= TOTAL_FLOORS; i++) {
			List<Cell> row = new List<Cell>();
			cells.Add(row);
			for (int k = 0; k < COL_COUNT; k++) {
            
				Cell c = new Cell();
				c.pos.x = X_OFFSET + k * Cannon.WIDTH;
				c.pos.y = i * Cannon.HEIGHT;
				c.row = i;
				c.col = k;
				row.Add(c);
			}
		}

		// setUpCells reads floorsCount, which still holds its field default here; reset later
		// calls setFloorsCount(2).
		setUpCells();
		eyeAddCounter = 0;

		initializeTrubes();

		cannonPath = gameObject.AddComponent<TowerCannonPath>();
		cannonPath.initialize(this);

		// A zero duration moves the lift to its hidden position without the lift sound.
		hideLift(0f);

		btArrowUp.onClick += showBuyMenu;
		level.GetComponent<SwipeDrag>().onSwipe += HandleonSwipe;

		// Only the y of this saved position stays fixed; updateEye overwrites x with the money
		// button's x while the eye opens.
		eyeTargetDeafultPos = eyeTarget.transform.localPosition;
		eyeLaserMoveHint.gameObject.SetActive(false);
	}

	/// <summary>
	/// Works only while the buy arrow is visible and HintPanels.buyMenuShow is set. The touch is
	/// converted to scaleContainer local space: a swipe up near the centre (|x| &lt; 65) below y
	/// -220 forces the bottom menu open, and a swipe down in the wider band below y -150 hides it.
	/// </summary>
	void HandleonSwipe(string swipeType, TouchInfo touchInfo) {
		if (level.state != GameState.GAME && level.state != GameState.HELP) {
			return;
		}
		if (btArrowUp.gameObject.activeSelf && HintPanels.buyMenuShow) {
			var touchW = level.GetComponent<Camera>().ScreenToWorldPoint(touchInfo.touchPosition);
			touchW = level.scaleContainer.InverseTransformPoint(touchW);
			if (swipeType == "up") {
				if (Mathf.Abs(touchW.x) < 65 && touchW.y < -220) {
					level.bottomMenu.showForce();
				}
			} else if (swipeType == "down") {
				if (Mathf.Abs(touchW.x) < 65 && touchW.y < -150) {
					level.bottomMenu.hideAll();
				}
			}
		}
	}

	private void initializeTrubes() {
		tube1.GetComponent<MouseInteractive>().onClick += tubeSmoke;
		tube2.GetComponent<MouseInteractive>().onClick += tubeSmoke;
		tube3.GetComponent<MouseInteractive>().onClick += tubeSmoke;
		tube4.GetComponent<MouseInteractive>().onClick += tubeSmoke;
		tube5.GetComponent<MouseInteractive>().onClick += tubeSmoke;

		headGear.GetComponent<MouseInteractive>().onClick += addHeadGearTime;
		floorGear.GetComponent<MouseInteractive>().onClick += addFloorGearTime;
	}

	/// <summary>
	/// Each click adds 1000 to 2000 only while under 5000, so clicks can push the spin time up to
	/// just under 7000.
	/// </summary>
	private void addHeadGearTime(object sender, EventArgs e) {
		if (headGearTime < 5000) headGearTime += Utilites.randomNumber(1000, 2000);
	}

	private void addFloorGearTime(object sender, EventArgs e) {
		if (floorGearTime < 5000) floorGearTime += Utilites.randomNumber(1000, 2000);
	}

	/// <summary>
	/// Clicks raise a tube's pending animation count up to 3. The tube index is the number after
	/// the first two characters of its name minus one, so the name must parse as an int from 1 to
	/// TOTAL_FLOORS. Only the first click per tube adds smoke and marks it cleared; the achievement
	/// flag becomes true once all five are cleared.
	/// </summary>
	private void tubeSmoke(object sender, EventArgs e) {
		AnimHelper tube = ((MouseInteractive) sender).GetComponent<AnimHelper>();
		if (tube.animCount < 3) tube.animCount++;

		var tubeId = int.Parse(tube.name.Substring(2)) - 1;

		if (!clearedTubes[tubeId]) {
			tube.addSmoke();
			clearedTubes[tubeId] = true;
			var allClear = true;
			for (var i = 0; i < clearedTubes.Length; i++) {
				allClear = allClear && clearedTubes[i];
			}
			Achivements.clearAllPipes = allClear;
		}
	}

	/// <summary>
	/// Returns the tower to its starting look with two floors, an empty eye charge and closed
	/// menus.
	/// </summary>
	public void reset() {
		hideLaser();
		healthGlow.SetActive(false);
		cornerLeftGlow.SetActive(false);
		cornerRightGlow.SetActive(false);
		eyeLensEff.gameObject.SetActive(false);
		eyeEye.gameObject.SetActive(false);
		eyeMG.gameObject.SetActive(false);
		eyeLensEffMoln.gameObject.SetActive(false);
		eyeLensEffMoln.transform.GetChild(0).gameObject.SetActive(false);
		eyeProgress.gameObject.SetActive(false);

		for (int i = 0; i < eyeSegments.Length; i++) {
			eyeSegments[i].gotoAndStop(1);
		}
		eyeAddCounter = 0;

		eyeState = 0;
		setFloorsCount(2);

		level.bottomMenu.hideAll();
		level.bottomMenuUpgr.hideAll();

		hideLift(0f);

		// Walks backwards because removeCannon removes the cannon from this same list.
		for (int n = cannons.Count - 1; n >= 0; n--) {
			removeCannon(cannons[n]);
		}

		for (int i = 0; i < clearedTubes.Length; i++) {
			clearedTubes[i] = false;
		}
	}

	public int cannonsCount() {
		return cannons.Count;
	}

	/// <summary>
	/// The head sits (v - 2) floor heights up, so 4 floors put it at 2 * Cannon.HEIGHT. Each floor
	/// transform must have children named mid, polka gear left/right and polka left/right, or Find
	/// returns null and the next call throws. Floors above the count are rewound to frame 1 and
	/// hidden, which updateDistruction relies on when it sums frames over all floors.
	/// </summary>
	public void setFloorsCount(int v) {
		floorsCount = v;
		Vector3 pos = head.transform.localPosition;
		pos.y = (floorsCount - 2) * Cannon.HEIGHT;
		head.transform.localPosition = pos;

		setUpCells();

		for (int i = 0; i < floors.Length; i++) {
			if (i < floorsCount) {
				Transform tf = floors[i];
				tf.gameObject.SetActive(true);

				Transform mid = tf.Find("mid");
				mid.gameObject.SetActive(true);
				mid.GetComponent<MovieClip>().initialize();
				mid.GetComponent<MovieClip>().gotoAndStop(1);
				tf.Find("polka gear left").gameObject.SetActive(true);
				tf.Find("polka gear right").gameObject.SetActive(true);
				tf.Find("polka left").gameObject.SetActive(true);
				tf.Find("polka right").gameObject.SetActive(true);
			} else {
				floors[i].Find("mid").GetComponent<MovieClip>().gotoAndStop(1);
				floors[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The buy buttons open only while the cell below the first floor, (0,1), is empty.
	/// </summary>
	private void showBuyMenu(object sender, System.EventArgs e) {
		if (level.state != GameState.GAME && level.state != GameState.HELP) {
			return;
		}

		if (cells[0][1].state == 0) {
			level.bottomMenu.showBuyButtons();
		}
	}

	/// <summary>
	/// Adds one floor with an animated rise, limited by TOTAL_FLOORS and the level's maxFloorsCount
	/// unless force is set. floorsCount is raised before the tween, so cellExists and later code
	/// see the new floor at once, while the shelves appear only in animPolki.
	/// </summary>
	public void growUp(bool force) {
		if (state == 1) return;

		if ((floorsCount < TOTAL_FLOORS && floorsCount < level.levelManager.maxFloorsCount) || force) {
			state = 1;
			floorsCount++;

			tube1.animCount += 2;
			tube2.animCount += 2;
			tube3.animCount += 2;
			tube4.animCount += 2;
			tube5.animCount += 2;

			headGearTime = Utilites.randomNumber(1500, 2000);
			floorGearTime = Utilites.randomNumber(1500, 2000);

			headGearCounter += 2000;
			floorGearCounter += 2000;

			curFloorGrow = floors[floorsCount - 1];
			curFloorGrow.gameObject.SetActive(true);

			for (int i = 0; i < curFloorGrow.transform.childCount; i++) {
				Transform child = curFloorGrow.transform.GetChild(i);

				// Shelves and any destr children stay hidden; the shelves are enabled by animPolki
				// after the head tween finishes.
				if (child.name != "polka left" && child.name != "polka right" && child.name.IndexOf("destr") == -1) {
					child.gameObject.SetActive(true);
				}
			}

			Vector3 endPos = head.transform.localPosition;
			endPos.y = (floorsCount - 2) * Cannon.HEIGHT;
			HOTween.To(head.transform, 1.5f, new TweenParms().Prop("localPosition", endPos).OnComplete(animPolki));
			level.shake(2f, 2200f);

			SoundManager.playTowerUp();
		}
	}

	/// <summary>
	/// In row 0 the side cells connect to nothing and the middle cell connects only up. In rows
	/// above it, the side cells connect toward the middle and the middle connects in all directions
	/// except up on the top row. With floorsCount 2, rows 0 to 2 are set and row 2's middle has
	/// connectUp false.
	/// </summary>
	private void setUpCells() {
		for (int i = 0; i <= floorsCount; i++) {
			cells[i][0].connectRight = (i > 0);
			cells[i][2].connectLeft = (i > 0);

			cells[i][1].connectUp = (i < floorsCount);
			cells[i][1].connectRight = (i > 0);
			cells[i][1].connectDown = (i > 0);
			cells[i][1].connectLeft = (i > 0);
		}
	}

	/// <summary>
	/// Registers the cannon, marks its cell occupied (state 1) and places it at offsetX + col *
	/// WIDTH, offsetY + row * HEIGHT with z -4. cannon.Update runs once right away, before row and
	/// col are assigned.
	/// </summary>
	public void addCannon(int row, int col, Cannon cannon) {
		if (cannon is CannonMachineGun) {
			Achivements.machBuyed = true;
		}

		if (cannon is CannonHeavyGun) {
			Achivements.heavyBuyed = true;
		}

		if (cannon is CannonSawGun) {
			Achivements.sawsBuyed = true;
		}

		if (cannon is CannonElectroGun) {
			Achivements.lightBuyed = true;
		}

		cannons.Add(cannon);
		cannon.transform.parent = transform;
		cannon.transform.localScale = new Vector3(1f, 1f, 1f);

		Cell cell = cells[row][col];
		cannon.cell = cell;
		cell.state = 1;

		Vector3 pos = cannon.transform.localPosition;
		pos.x = offsetX + col * Cannon.WIDTH;
		pos.y = offsetY + row * Cannon.HEIGHT;
		pos.z = -4f;
		cannon.transform.localPosition = pos;

		cannon.initialize(level);
		cannon.Update();
		cannon.row = row;
		cannon.col = col;

		// A cannon bought into (0,1) starts one floor lower and is tweened up with the lift;
		// showUpgrade runs when it arrives. A new floor is added once the count reaches two per
		// floor, for example the 4th cannon with 2 floors.
		if (row == 0 && col == 1) {

			addPar();
			showLift(0.7f, false, true);

			btArrowUp.gameObject.SetActive(false);

			pos.y -= Cannon.HEIGHT;
			cannon.transform.localPosition = pos;

			pos.y += Cannon.HEIGHT;

			if (cannons.Count >= floorsCount * 2) {
				growUp(false);
			}

			upgrCannon = cannon;
			upgrCannon.isPodval = true;
			HOTween.To(cannon.transform, 0.7f, new TweenParms().Prop("localPosition", pos).OnComplete(showUpgrade));

			podvalLight.gameObject.SetActive(true);
			podvalLight.GetComponent<Animation>().Play();
			HOTween.To(podvalLightStatic.GetComponent<exSprite>(), 0.5f, "color", new Color(1,1,1, 0.5f));

			SoundManager.playSteam();
		}

		// The buy arrow stays hidden once the level's cannon limit is reached; removeCannon shows
		// it again below the limit.
		if (cannons.Count >= level.levelManager.maxCannonsCount) {
			btArrowUp.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Frees the cell at once. A cannon at (0,1) slides down one floor over 1.2 s and is disposed
	/// only when that tween completes, while the lift hides over the same 1.2 s.
	/// </summary>
	public void removeCannon(Cannon c) {
		cannons.Remove(c);
		c.cell.state = 0;
		if (c.isPodval) {
			c.isPodval = false;
			Vector3 pos = c.transform.localPosition;
			pos.y -= Cannon.HEIGHT;
			HOTween.To(c.transform, 1.2f, new TweenParms().Prop("localPosition", pos).OnComplete(c.dispose));
			hideLift(1.2f);
			addPar();

			podvalLight.gameObject.SetActive(true);
			podvalLight.GetComponent<Animation>().Play();
			SoundManager.playSteam();
			SoundManager.playBuy();
			HOTween.To(podvalLightStatic.GetComponent<exSprite>(), 0.5f, "color", new Color(1, 1, 1, 0));
		} else {
			c.dispose();
		}

		if (cannons.Count < level.levelManager.maxCannonsCount) {
			btArrowUp.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Looks up by the cannon's cell, not its row and col fields; returns the first match or null.
	/// </summary>
	private Cannon getCannonByCell(int row, int col) {
		for (int i = 0; i < cannons.Count; i++) {
			Cannon ba = cannons[i];
			if ((ba.cell.col == col) && (ba.cell.row == row)) {
				return ba;
			}
		}
		return null;
	}

	public Cannon getPodvalCannon() {
		for (int i = 0; i < cannons.Count; i++) {
			if (cannons[i].isPodval) {
				return cannons[i];
			}
		}
		return null;
	}

	public void Update() {
		if (level == null) return;

		updateClock();

		// The light is shown by enabling it and playing its animation; it is switched off here
		// once that animation ends.
		if (podvalLight.activeSelf && !podvalLight.GetComponent<Animation>().isPlaying) {
			podvalLight.SetActive(false);
		}

		// The health glow and corner glows are switched on once when health drops under the
		// thresholds and are not switched off here; reset does that.
		if (!healthGlow.activeSelf && level.health / 350 < 0.25f) {
			healthGlow.SetActive(true);
			healthGlow.GetComponent<Animation>().Play();
		}

		if (!cornerLeftGlow.activeSelf && level.health / 350 < 0.1f && !level.levelManager.isChallenge) {
			cornerLeftGlow.SetActive(true);
			cornerLeftGlow.GetComponent<Animation>().Play();

			cornerRightGlow.SetActive(true);
			cornerRightGlow.GetComponent<Animation>().Play();
		}

		if (Utilites.isPhone) {
			if (level.state == GameState.HELP || (level.state == GameState.GAME)) {
				updateDoubleTap();
				updateZoom();
			}
		}

		// Dragging runs in HELP and GAME; in GAME it is reached after the state check below, so it
		// runs once per frame in either state.
		if (level.state == GameState.HELP) {
			updateCannonsMove();
		}

		if (level.state != GameState.GAME) return;
		updateCannonsMove();

		if (HintPanels.buyMenuShow) {
			// The arrow looks enabled when money covers at least one cannon type, and in a
			// challenge only types that LevelChallengeSettings allows.
			if (
				level.money >= CannonMachineGun.price && (!Level.isChallenge || LevelChallengeSettings.machinegun) 
				|| level.money >= CannonHeavyGun.price && (!Level.isChallenge || LevelChallengeSettings.heavygun) 
				|| level.money >= CannonElectroGun.price && (!Level.isChallenge || LevelChallengeSettings.lightning) 
				|| level.money >= CannonSawGun.price && (!Level.isChallenge || LevelChallengeSettings.saws)	
			) {
				enableArrow();
			} else {
				disableArrow();
			}
		} else {
			disableArrow();
		}

		updateAnimation();
		updateEye();
		updateDistruction();
	}

	public void enableArrow() {
		// The textures are assigned only when they differ, so calling this every frame does no
		// repeated work.
		if (btArrowUp.normalTexture != "btn_keller0001_small") {
			btArrowUp.normalTexture = "btn_keller0001_small";
			btArrowUp.overTexture = "btn_keller0001_smallOver";
		}
	}

	public void disableArrow() {
		if (btArrowUp.normalTexture != "btn_keller0003_small") {
			btArrowUp.normalTexture = "btn_keller0003_small";
			btArrowUp.overTexture = "btn_keller0003_smallOver";
		}
	}

	/// <summary>
	/// Each floor has five damage frames after frame 1, so full damage is floorsCount * 5 steps.
	/// With 2 floors and 3 steps done, the expected health fraction is 0.7; at health 210 (0.6) one
	/// more step is applied. At most one step is applied per frame, until the damage matches
	/// health.
	/// </summary>
	private void updateDistruction() {
		int totalCount = floorsCount * 5;
		int destroyedCount = 0;
		for (int i = 0; i < floors.Length; i++) {
			// This sums over all floors, not just active ones; setFloorsCount puts inactive
			// floors back on frame 1.
			destroyedCount += (floors[i].Find("mid").GetComponent<MovieClip>().currentFrame - 1);
		}
		float normalDistr = 1f - (float) destroyedCount / (float) totalCount;
		float curDistr = level.health / 350f;
		if (normalDistr > curDistr) {
			int destroyingFloorInd = Utilites.randomInt(0, floorsCount - 1);
			// The random start is replaced by any built floor with a lower frame, so the least
			// damaged floor takes the hit.
			for (int i = 0; i < floorsCount; i++) {
				if (floors[i].Find("mid").GetComponent<MovieClip>().currentFrame < floors[destroyingFloorInd].Find("mid").GetComponent<MovieClip>().currentFrame) {
					destroyingFloorInd = i;
				}
			}

			MovieClip clip = floors[destroyingFloorInd].Find("mid").GetComponent<MovieClip>();
			clip.gotoAndStop(clip.currentFrame + 1);

			// After moving from frame n to n + 1, the debris spawns at the child named destr plus
			// n, for example destr1 for the first step.
			Transform tr = floors[destroyingFloorInd].Find("destr" + (clip.currentFrame - 1));
			GameObject rast = level.InstantiateObject(level.rastFactory.instRicoshet4);
			rast.transform.parent = tr.parent;
			Vector3 pos = tr.transform.localPosition;
			pos.z -= 1;
			rast.transform.localPosition = pos;
			rast.AddComponent<AutoRemoveObject>();

			GameObject particle = GameObject.Instantiate(particlesDestr.gameObject);
			particle.transform.parent = tr.parent;
			particle.transform.localPosition = tr.localPosition;
			particle.GetComponent<ParticleSystem>().Play();
			GameObject.Destroy(particle, 3f);

			level.shake(2f, 200f);

			SoundManager.playTowerDestruction();
		}
	}

	/// <summary>
	/// Starts the opening state only in GAME: the pupil fades in, the progress bar fills and
	/// openEye steps the lids. updateEye moves to state 2 once the lids reach their last frame.
	/// </summary>
	public void startEyeStrike() {
		if (level.state == GameState.GAME) {
			eyeState = 1;
			eyeEye.gameObject.SetActive(true);
			eyeEye.GetComponent<exSprite>().color = new Color(1, 1, 1, 0);
			HOTween.To(eyeEye.GetComponent<exSprite>(), 0.8f, "color", new Color(1, 1, 1, 1));

			eyeMG.gameObject.SetActive(true);
			eyeProgress.gameObject.SetActive(true);
			eyeProgress.scale = new Vector2(1, 1);

			StartCoroutine(openEye());

			level.bottomMenu.hideAll();
			restoreUpgrades = (level.bottomMenuUpgr.state == 2);
			level.bottomMenuUpgr.hideAll();
		}
	}

	public void hideLaser() {
		eyeRay.GetComponent<Renderer>().enabled = false;
		eyeBzz.GetComponent<Renderer>().enabled = false;
		eyeIskr.GetComponent<Renderer>().enabled = false;
		eyeTarget.GetComponent<Renderer>().enabled = false;
	}

	public void stopEyeSound() {
		GetComponent<AudioSource>().Stop();
	}

	/// <summary>
	/// Steps at half of 1 / fps per frame, so opening plays at twice the clip's rate; onComplete
	/// runs after the last frame.
	/// </summary>
	private IEnumerator openEye(Action onComplete = null) {
		SoundManager.playEyeOpen();
		var eyeSeg = eyeSegments[0];
		while (eyeSeg.currentFrame != eyeSeg.totalFrames) {
			eyeSeg.nextFrame();
			for (int i = 1; i < eyeSegments.Length; i++) {
				eyeSegments[i].gotoAndStop(eyeSeg.currentFrame);
			}
			yield return new WaitForSeconds(0.5f / eyeSeg.fps);
		}
		if (onComplete != null) onComplete();
	}

	/// <summary>
	/// Plays at the clip's own rate, down to frame 1.
	/// </summary>
	private IEnumerator closeEye() {
		stopEyeSound();
		SoundManager.playEyeClose();
		var eyeSeg = eyeSegments[0];
		while (eyeSeg.currentFrame != 1) {
			eyeSeg.prevFrame();
			for (int i = 1; i < eyeSegments.Length; i++) {
				eyeSegments[i].gotoAndStop(eyeSeg.currentFrame);
			}
			yield return new WaitForSeconds(1f / eyeSeg.fps);
		}

	}

	/// <summary>
	/// mover runs first every frame, even outside GAME. In a challenge with the eye set to always,
	/// the charge is held full and the firing timer at zero, so the eye fires without end and
	/// restarts whenever it is not opening or firing.
	/// </summary>
	private void updateEye() {
		mover();

		if (level.levelManager.isChallenge && LevelChallengeSettings.eye == "always") {
			if (eyeState == 0) {
				eyeAddCounter = eyeAddTime;
			}

			if (eyeState == 2) {
				eyeActiveCounter = 0;
			}

			if (eyeState != 1 && eyeState != 2 && level.levelManager.gameStarted) {
				startEyeStrike();
			}
		}

		if (level.state == GameState.GAME && level.levelManager.gameStarted) {
			if (eyeState == 0) {
				if (!level.levelManager.isSwEyeOn) return;
				// Charging counts only while the level's eye switch is on. When full, the state
				// stops at 4 and HintPanels.eyeReady is set; the strike waits for startEyeStrike.
				eyeAddCounter += Level.deltaTime;
				if (eyeAddCounter >= eyeAddTime) {
					eyeState = 4; // Waiting
					eyeAddCounter = eyeAddTime;
					HintPanels.eyeReady = true;
				}
			} else if (eyeState == 1) {
				eyeTarget.GetComponent<Renderer>().enabled = true;
				Vector3 moneyPos = level.panelRight.bt1.position;
				moneyPos = level.scaleContainer.InverseTransformPoint(moneyPos);
				eyeTargetDeafultPos.x = moneyPos.x;
				eyeTarget.transform.localPosition = eyeTargetDeafultPos;
				// State 1 ends when openEye has brought segment 0 to its last frame.
				if (eyeSegments[0].currentFrame == eyeSegments[0].totalFrames) {
					eyeState = 2;
					for (int i = 0; i < eyeSegments.Length; i++) {
						eyeSegments[i].stop();
					}
					eyeActiveCounter = 0;
					eyeLensEff.gameObject.SetActive(true);
				}
			} else if (eyeState == 2) {
				showLaserHint();
				// Firing happens only while the button is held, but the timer below advances
				// either way.
				if (Input.GetMouseButton(0)) {
					hideLaserHint();
					eyeRay.GetComponent<Renderer>().enabled = true;
					eyeBzz.GetComponent<Renderer>().enabled = true;

					eyeTarget.transform.position = new Vector3(MousePos.pos.x, MousePos.pos.y, eyeTarget.transform.position.z);
					eyeRay.transform.position = new Vector3(eyeEye.position.x, eyeEye.position.y, eyeRay.transform.position.z);

					float dx = eyeRay.transform.localPosition.x - (eyeTarget.transform.localPosition.x + eyeBzz.transform.localPosition.x);
					float dy = eyeRay.transform.localPosition.y - (eyeTarget.transform.localPosition.y + eyeBzz.transform.localPosition.y);
					float angleRad = Mathf.Atan2(dy, dx);
					float dist = Mathf.Sqrt(dx * dx + dy * dy);

					eyeRay.transform.rotation = Quaternion.identity;
					// The ray sprite is stretched so that 145 units match a scale of 1; a target
					// 290 units away gives scale 2.
					eyeRay.scale = new Vector2(dist / 145, 1);
					eyeRay.transform.Rotate(0, 0, angleRad / Utilites.RAD_TO_DEG + 180);

					Vector3 pos = level.tower.eyeBzz.transform.position;
					pos = level.transform.InverseTransformPoint(pos);
					// Sparks show only if an enemy of one of the listed types is within radius 1
					// of the beam's end.
					List<Enemy> enemies = level.getEnemiesInRadius(pos.x, pos.y, 1f, true);
					eyeIskr.GetComponent<Renderer>().enabled = false;
					for (int n = 0; n < enemies.Count; n++) {
						Enemy ee = enemies[n];
						if (ee is Tank1 || ee is Tank2 || ee is Tank3 || ee is Tank4 || ee is Artillery || 
							ee is Helicopter || ee is Balloon || ee is Aerostat || ee is Walker1 || ee is Walker2 || ee is Airship) {
							eyeIskr.GetComponent<Renderer>().enabled = true;
							break;
						}
					}

					if (!GetComponent<AudioSource>().isPlaying) {
						GetComponent<AudioSource>().Play();
					}
					GetComponent<AudioSource>().volume = Saves.curSaves.soundVol;

					level.shake(2f, 50f);

					// One BulletEye is created every 50 ms of firing.
					if (level.everyMs(50)) {
						new BulletEye(level);
					}

					if (tube1.animCount == 0) {
						tube1.animCount++;
					}
					if (level.everyMs(500)) {
						if (tube2.animCount == 0) {
							tube2.animCount++;
						}
					}
					if (level.everyMs(300)) {
						if (tube5.animCount == 0) {
							tube5.animCount++;
						}
					}
				} else {
					GetComponent<AudioSource>().Stop();
					eyeRay.GetComponent<Renderer>().enabled = false;
					eyeBzz.GetComponent<Renderer>().enabled = false;
					eyeIskr.GetComponent<Renderer>().enabled = false;
				}

				// The bar shrinks as the firing time runs out: after 4000 of 8000 it shows 0.5.
				float procent = 1 - Utilites.clamp(eyeActiveCounter / eyeActiveTime, 0f, 1f);
				eyeProgress.scale = new Vector2(procent, 1);

				eyeActiveCounter += Level.deltaTime;
				if (eyeActiveCounter >= eyeActiveTime) {
					eyeState = 3;
					eyeRay.GetComponent<Renderer>().enabled = false;
					eyeBzz.GetComponent<Renderer>().enabled = false;
					eyeIskr.GetComponent<Renderer>().enabled = false;
					eyeTarget.GetComponent<Renderer>().enabled = false;
					eyeLensEff.gameObject.SetActive(false);
					eyeLensEffMoln.gameObject.SetActive(false);
					eyeLensEffMoln.transform.GetChild(0).gameObject.SetActive(false);
					eyeProgress.gameObject.SetActive(false);
					SoundManager.playEyeClose();
					HOTween.To(eyeEye.GetComponent<exSprite>(), 0.8f, "color", new Color(1, 1, 1, 0));

				}
			} else if (eyeState == 3) {
				stopEyeSound();

				hideLaserHint();

				// Closes by stepping back one frame about every 41 ms (24 per second) until frame
				// 1, then returns to charging from zero.
				if (level.everyMs(Mathf.FloorToInt(1000f/24f))) {
					eyeSegments[0].prevFrame();
					for (int i = 1; i < eyeSegments.Length; i++) {
						eyeSegments[i].gotoAndStop(eyeSegments[0].currentFrame);
					}
				}

				if (eyeSegments[0].currentFrame == 1) {
					eyeEye.gameObject.SetActive(false);
					eyeMG.gameObject.SetActive(false);
					if (restoreUpgrades) {
						Cannon cn = getCannonByCell(0, 1);
						if (cn != null) {
							level.bottomMenuUpgr.show(cn);
						}
					}
					eyeState = 0;
					eyeAddCounter = 0;
					level.btEye.progress = 0;
				}

				if (level.helps.currentHint == 15) {
					level.helps.hideHint();
				}
			}

			// While the eye is ready, opening or firing, the gear timers are held at 500 so both
			// gears keep spinning.
			if (eyeState == 1 || eyeState == 2 || eyeState == 4) {
				headGearTime = 500;
				floorGearTime = 500;
				if (level.everyMs(1000)) {
					if (tube3.animCount == 0) tube3.animCount++;
				}

				if (level.everyMs(1500)) {
					if (tube4.animCount == 0) tube4.animCount++;
				}
			}
		}
	}

	/// <summary>
	/// Called every frame of state 2 until the first press. hideLaserHint destroys the hint and
	/// clears the field, so after that both methods do nothing.
	/// </summary>
	private void showLaserHint() {
		if (eyeLaserMoveHint != null) {
			var pos = new Vector3(eyeTargetDeafultPos.x, eyeTargetDeafultPos.y, 0);
			Utilites.setLocalPosXY(eyeLaserMoveHint.transform, pos.x - 18, pos.y + 75);
			eyeLaserMoveHint.gameObject.SetActive(true);
			eyeLaserMoveHint.show(0.5f, null, true);
		}
	}

	private void hideLaserHint() {
		if (eyeLaserMoveHint != null) {
			eyeLaserMoveHint.hideAndDestroy(0.5f);
			eyeLaserMoveHint = null;
		}
	}

	/// <summary>
	/// Every smokeTime ms one of the five tubes is picked and started only if idle; smokeTime is
	/// re-rolled to 2000 to 3000 each time.
	/// </summary>
	public void updateAnimation() {
		if (level.everyMs(smokeTime)) {
			smokeTime = Utilites.randomInt(2000f, 3000f);
			int r = Utilites.randomInt(1, 5);

			if (r == 1) {
				// start tube1 anim
				if (tube1.animCount == 0) {
					tube1.animCount++;
				}
			} else if (r == 2) {
				// start tube2 anim
				if (tube2.animCount == 0) {
					tube2.animCount++;
				}
			} else if (r == 3) {
				// start tube3 anim
				if (tube3.animCount == 0) {
					tube3.animCount++;
				}
			} else if (r == 4) {
				// start tube4 anim
				if (tube4.animCount == 0) {
					tube4.animCount++;
				}
			} else if (r == 5) {
				// start tube5 anim
				if (tube5.animCount == 0) {
					tube5.animCount++;
				}
			}
		}

		// Timers count down in Level.deltaTime, while rotation uses Time.deltaTime at 80 degrees
		// per second (head, clockwise) and 100 (floor, counterclockwise).
		if (headGearTime > 0) {
			headGearTime -= Level.deltaTime;
			headGear.Rotate(0, 0, -80 * Time.deltaTime);
		}

		if (floorGearTime > 0) {
			floorGearTime -= Level.deltaTime;
			floorGear.Rotate(0, 0, 100 * Time.deltaTime);
		}

		// A periodic spin starts only if the gear is not already spinning.
		if (level.everyMs(headGearCounter)) {
			if (headGearTime <= 0) {
				headGearTime = Utilites.randomInt(1500, 2000);
				headGearCounter = Utilites.randomInt(7000, 10000);
			}
		}

		if (level.everyMs(floorGearCounter)) {
			if (floorGearTime <= 0) {
				floorGearTime = Utilites.randomInt(1500, 2000);
				floorGearCounter = Utilites.randomInt(8000, 9000);
			}
		}
	}

	/// <summary>
	/// Valid rows run from 0 to floorsCount inclusive, and columns from 0 to COL_COUNT - 1.
	/// </summary>
	private bool cellExists(int r, int c) {
		return c < COL_COUNT && c > -1 && (r > -1 && r <= floorsCount);
	}

	/// <summary>
	/// Moving into (0,1) marks the cannon as isPodval and opens its upgrade menu. The hint flag is
	/// set when the cannon's current cell is a side column.
	/// </summary>
	public void moveBlockToCell(Cannon cannon, int r, int c) {
		if (c == 1 && r == 0) {
			cannon.isPodval = true;
			level.bottomMenu.hideAll();
			level.bottomMenuUpgr.show(cannon);
		}

		if (cannon.cell.col == 0 || cannon.cell.col == 2) {
			HintPanels.cannonDragged = true;
		}
	}

	void updateClock() {
		DateTime time = System.DateTime.Now;

		// The chime plays on the first frame whose hour differs from the previous frame's.
		if (prevDate.Hour != time.Hour) {
			SoundManager.playClockChime();
			Achivements.clockActive = true;
		}
		prevDate = time;

		// The hour hand moves smoothly using the minute fraction.
		float mp = (float) time.Minute / 60.0f;
		float arrow1Angle = mp * 360;
		// For example, at 3:30 the hour hand turns (3.5 / 12) * 360 = 105 degrees; the angles are
		// negated so the hands turn clockwise.
		float arrow2Angle = (((time.Hour + mp) % 12.0f) / 12.0f) * 360;
		float arrow3Angle = (((float) time.Second) / 60.0f) * 360;

		arrow_minute.localRotation = Quaternion.identity;
		arrow_minute.Rotate(0, 0, -arrow1Angle);
		arrow_hours.localRotation = Quaternion.identity;
		arrow_hours.Rotate(0, 0, -arrow2Angle);
		arrow_second.localRotation = Quaternion.identity;
		arrow_second.Rotate(0, 0, -arrow3Angle);
	}

	/// <summary>
	/// Snaps the lift two floors below and tweens it up to one floor below; isBuy only picks the
	/// sound.
	/// </summary>
	private void showLift(float time, bool isBuy, bool playSound) {
		Vector3 pos = lift.transform.localPosition;
		pos.y = -Cannon.HEIGHT * 2;
		lift.transform.localPosition = pos;
		pos.y = -Cannon.HEIGHT;

		HOTween.To(lift.transform, time, "localPosition", pos);
		if (playSound) {
			if (isBuy) {
				SoundManager.playLiftUp();
			} else {
				SoundManager.playLiftDown();
			}
		}
	}

	/// <summary>
	/// A time of zero moves it without sound.
	/// </summary>
	public void hideLift(float time) {
		Vector3 pos = lift.transform.localPosition;
		pos.y = -150f;
		HOTween.To(lift.transform, time, "localPosition", pos);

		if (time > 0f) {
			SoundManager.playLiftDown();
		}
	}

	/// <summary>
	/// Drops the cannon two floors over 0.5 s with the lift hiding; isAnimating stays true until
	/// funishAnimUpgradeCannon applies the upgrade.
	/// </summary>
	public void upgradeCannon(Cannon cannon, int upgrInd) {
		upgrCannon = cannon;
		this.upgrInd = upgrInd;
		Vector3 pos = cannon.transform.localPosition;
		pos.y -= Cannon.HEIGHT * 2;
		HOTween.To(cannon.transform, 0.5f, new TweenParms().Prop("localPosition", pos).OnComplete(funishAnimUpgradeCannon));

		hideLift(0.5f);
		isAnimating = true;
	}

	/// <summary>
	/// Applies the upgrade while the cannon is hidden, then tweens it back to its cell's stored
	/// position and reopens the menu if it is at (0,1).
	/// </summary>
	private void funishAnimUpgradeCannon() {

		SoundManager.playUpgradeCannon();

		isAnimating = false;
		upgrCannon.setUpgrade(upgrInd);

		Vector3 pos = new Vector3(upgrCannon.cell.pos.x, upgrCannon.cell.pos.y, upgrCannon.transform.localPosition.z);
		HOTween.To(upgrCannon.transform, 0.5f, new TweenParms().Prop("localPosition", pos));

		showLift(0.5f, false, false);
		SoundManager.playSteam();
		addPar();

		showUpgrade();
	}

	private void showUpgrade() {
		if (upgrCannon.isPodval) {
			level.bottomMenu.hideAll();
			level.bottomMenuUpgr.show(upgrCannon);
		}
	}

	private void addPar() {
		particlesPodval.Play();
	}

	/// <summary>
	/// State 4 (charged but not started) and 0 count as inactive.
	/// </summary>
	public bool isEyeActive() {
		return eyeState == 1 || eyeState == 2 || eyeState == 3;
	}

	private void mover() {
		if (eyeState == 0) {
			return; // not active
		}

		// Outside state 2 the target is the eye's own position, so dx and dy are zero and the
		// pupil drifts back to the centre.
		var pos = head.transform.InverseTransformPoint(MousePos.pos);

		if (eyeState != 2) {
			pos = eyeEyeParent.localPosition;
		}

		float dy = pos.y - eyeEyeParent.localPosition.y;
		float dx = pos.x - eyeEyeParent.localPosition.x;
		float a = Mathf.Atan2(dy, dx) / Utilites.RAD_TO_DEG;
		eyeEyeParent.eulerAngles = new Vector3(0f, 0f, a);
		Vector3 eyeLocalPosition = eyeEye.localPosition;
		Vector2 curEyeScale = new Vector2(1f, 1f);

		float r = 20f;

		float d = Mathf.Abs(Mathf.Sqrt(dx * dx + dy * dy));
		// The pupil's x moves a tenth of the way toward the distance each frame, capped at radius
		// 20. Its width scale goes from 1 at the centre to 0.5 at the edge; at x 10 the scale is
		// 0.75.
		if (d > r) {
			eyeLocalPosition.x = eyeLocalPosition.x + ((r - eyeLocalPosition.x) / 10f);
			curEyeScale.x = 0.5f;
		} else {
			eyeLocalPosition.x = eyeLocalPosition.x + ((d - eyeLocalPosition.x) / 10f);
			curEyeScale.x = 0.5f + (r - eyeLocalPosition.x) / r / 2;
		}

		eyeEye.localPosition = eyeLocalPosition;
		eyeEye.GetComponent<exSprite>().scale = curEyeScale;

		// The lens effect follows the pupil's world position but keeps its own z.
		eyeLocalPosition = eyeEye.position;
		eyeLocalPosition.z = eyeLensEff.transform.position.z;
		eyeLensEff.transform.position = eyeLocalPosition;
    }

	/// <summary>
	/// At most four ricochet marks exist at once; the count falls again in onRicoshetRemove when
	/// each mark removes itself.
	/// </summary>
	public void addEffectRicoshet(Enemy en) {
		if (ricoshetCount >= 4) return;

		ricoshetCount++;
		var ricoshetEnd = Instantiate(level.rastFactory.instRicoshet1Small).GetComponent<MovieClip>();

		float m_y = 0;
		float M_Y = m_y + (floorsCount + 1) * Cannon.HEIGHT;

		float d_x = Utilites.randomNumber(10f, 40f);
		if (en.side == "left") {
			d_x = -d_x;
		}

		float d_y = Utilites.randomNumber(m_y, M_Y);

		// The first matching type sets the height; enemies of no listed type keep a random height
		// over the whole tower. The result is then clamped to the tower from 0 to (floorsCount +
		// 1) * HEIGHT.
		if ((en is Unit1) || (en is Unit2) || (en is Tanket) || (en is Tank1) || (en is Tank2) || (en is Car) || (en is TeslaCar) || (en is ArmoredBug)) {
			d_y = Utilites.randomNumber(0, Cannon.HEIGHT * 1f) + en.levelY - (transform.localPosition.y) + 60;
		} else if (en is Car) {
			d_y = Utilites.randomNumber((Cannon.HEIGHT), Cannon.HEIGHT * 2.5f) + en.levelY - (transform.localPosition.y) + 100;
		} else if (en is Tank3) {
			d_y = Utilites.randomNumber((Cannon.HEIGHT), Cannon.HEIGHT * 2.5f) + en.levelY - (transform.localPosition.y) + 60;
		} else if (en is Tank4) {
			d_y = Utilites.randomNumber((Cannon.HEIGHT * 2f), Cannon.HEIGHT * 3f) + en.levelY - (transform.localPosition.y) + 60;
		} else if (en is Walker1) {
			d_y = Utilites.randomNumber(Cannon.HEIGHT * 2f, Cannon.HEIGHT * 3f);
		} else if (en is Walker2) {
			d_y = Utilites.randomNumber(Cannon.HEIGHT * 2f + 50, Cannon.HEIGHT * 3f + 50);
		} else if (en is Artillery) {
			d_y = Utilites.randomNumber((Cannon.HEIGHT  * 1.2f), Cannon.HEIGHT * 2.5f) + en.levelY - (transform.localPosition.y) + 70;
		} else if (en is Airplane) {
			d_y = transform.InverseTransformPoint(en.transform.position).y - Utilites.randomNumber(-50, -20);
		} else if (en is Helicopter) {
			d_y = Utilites.randomNumber(en.y - 30, en.y + 30) - transform.localPosition.y;
		} else if (en is Balloon || en is Aerostat) {
			d_y = Utilites.randomNumber(en.y + 20, en.y + 40) - transform.localPosition.y - 40;
		} else if (en is Airship) {
			d_y = Utilites.randomNumber(en.y - 50, en.y - 80) - transform.localPosition.y;
		}

		d_y = Utilites.clamp(d_y, m_y, M_Y);

		ricoshetEnd.transform.parent = transform;
		ricoshetEnd.transform.localPosition = new Vector3(d_x, d_y, -5f);
		ricoshetEnd.gameObject.AddComponent<AutoRemoveObject>().onComplete = onRicoshetRemove;
	}

    void onRicoshetRemove() {
		ricoshetCount--;
	}

	/// <summary>
	/// Tween callback that ends growUp: it shows the new floor's shelves and allows the next
	/// growth.
	/// </summary>
	private void animPolki() {
		curFloorGrow.transform.Find("polka left").gameObject.SetActive(true);
		curFloorGrow.transform.Find("polka right").gameObject.SetActive(true);

		state = 0;
	}

	private void updateCannonsMove() {
		Vector3 mouse = transform.InverseTransformPoint(MousePos.pos);
		// Here row holds the column index from x, and col holds the tower row from y shifted up by
		// one; the comparisons below pair cannon.row with col and cannon.col with row to match.
		int row = Mathf.FloorToInt((mouse.x - offsetX) / Cannon.WIDTH);
		int col = Mathf.FloorToInt((mouse.y - offsetY) / Cannon.HEIGHT) + 1;

		float panelWidth = 30;
		// Within 30 units of the middle column at the lowest level, or just below the first floor
		// in the middle, the pointer snaps to the middle bottom cell.
		if (col == 0 && row == 0 && mouse.x + panelWidth >= offsetX + Cannon.WIDTH) {
			col = 0;
			row = 1;
		} else if (col == 0 && row == 2 && mouse.x - panelWidth <= offsetX + Cannon.WIDTH * 2) {
			col = 0;
			row = 1;
		} else if (col == -1 && row == 1 && mouse.y + panelWidth >= offsetY - Cannon.HEIGHT) {
			col = 0;
			row = 1;
		}

		// During a drag the target is clamped to columns 0 to 2 and rows up to floorsCount, and
		// side columns cannot go below row 1.
		if (cannonToMove != null) {
			if (row < 0) {
				row = 0;
			} else if (row > COL_COUNT - 1) {
				row = COL_COUNT - 1;
			}

			if (col > floorsCount) {
				col = floorsCount;
			} else if (col < 1) {
				if (row == 0 || row == 2) {
					col = 1;
				}
			}
		}

		if (col == floorsCount + 1) {
			col = floorsCount;
		} else if (col == 0) {
			if (row == 0 || row == 2) {
				col = 1;
			}
		}

		// A drag starts only on a press over a cannon, with exactly one touch on touch devices.
		if (Input.GetMouseButtonDown(0) && cannonToMove == null) {
			if (!Utilites.isTouchDevice || Input.touchCount == 1) {
				for (int i = 0; i < cannons.Count; i++) {
					Cannon cannon = cannons[i];
					if ((cannon.row == col) && (cannon.col == row)) {
						downRow = col;
						downCol = row;
						cannonToMove = cannon;
						break;
					}
				}
			}
		} else if (cannonToMove != null) {
			if (Input.GetMouseButtonUp(0)) {
				// If drawPath returns null on release, the press counts as a tap and selects the
				// cannon; otherwise the cannon follows the path. The path is redrawn every frame
				// while held.
				List<int> path = cannonPath.drawPath(downRow, downCol, col, row);
				if (path != null) {
					cannonToMove.moveTo(path);
				} else {
					level.selectCannon(cannonToMove);
				}
				cannonToMove = null;
				cannonPath.clearPath();
			} else {
				cannonPath.drawPath(downRow, downCol, col, row);
			}
		}
	}

	/// <summary>
	/// Two presses within 0.2 s toggle the zoom; the scaleState checks skip a toggle in the same
	/// direction as a running tween.
	/// </summary>
	void updateDoubleTap() {
		if (Input.GetMouseButtonDown(0)) {
			if (Input.touchCount == 1 || Utilites.currentPlatform == CurrentPlatform.STANDALONE_AND_EDITOR) {
				currentTime = Time.time;
				if (currentTime - lastClickTime < clickTime) {
					if (scaleState != 1 && !zoomed) {
						zoomIn();
					} else if (scaleState != -1) {
						zoomOut();
					}
				}
				lastClickTime = currentTime;
			}
		}
	}

	/// <summary>
	/// The baseline distance is taken when a second finger arrives; a change of more than 5 pixels
	/// zooms once and resets the baseline, so each further 5 pixels can zoom again.
	/// </summary>
	void updateZoom() {
		if (Input.touchCount >= 2) {
			Vector2 t1 = Input.GetTouch(0).position;
			Vector2 t2 = Input.GetTouch(1).position;
			float dist = Vector2.Distance(t1, t2);
			if (lastTouchCount < 2) {
				deafultDist = dist;
			}
			float deltaDist = dist - deafultDist;
			if (deltaDist > 5 && scaleState != 1) {
				zoomIn();
				deafultDist = dist;
			}
			if (deltaDist < -5 && scaleState != -1) {
				zoomOut();
				deafultDist = dist;
			}
		}

		lastTouchCount = Input.touchCount;
	}

	/// <summary>
	/// Scales the main container to 1.4 and moves it to y 80; scaleState clears when the tween
	/// ends.
	/// </summary>
	void zoomIn() {
		zoomed = true;
		scaleState = 1;
		Vector3 endScale = new Vector3(maxScale, maxScale, 1);
		Vector3 endPos = new Vector3(0, 80f, level.mainContainer.transform.position.z);
		HOTween.To(level.mainContainer, 0.5f, new TweenParms().Prop("localScale", endScale).Prop("position", endPos).OnComplete(resetScaleState).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// Returns the container to scale 1 and the level's stored y.
	/// </summary>
	void zoomOut() {
		zoomed = false;
		scaleState = -1;
		Vector3 endScale = new Vector3(minScale, minScale, 1);
		Vector3 endPos = new Vector3(0, level.mainContainerY, level.mainContainer.transform.position.z);
		HOTween.To(level.mainContainer, 0.5f, new TweenParms().Prop("localScale", endScale).Prop("position", endPos).OnComplete(resetScaleState).Ease(EaseType.EaseOutBack));
	}

	void resetScaleState() {
		scaleState = 0;
	}
	/// <summary>
	/// Dims the light, hides the lift and shows the buy arrow only while below the cannon limit.
	/// </summary>
	public void onCannonLeavePodval() {
		HOTween.To(podvalLightStatic.GetComponent<exSprite>(), 0.5f, "color", new Color(1, 1, 1, 0));
		hideLift(0.5f);
		btArrowUp.gameObject.SetActive(level.levelManager.maxCannonsCount > level.tower.cannons.Count);
		level.bottomMenuUpgr.hideAll();
	}

	/// <summary>
	/// Lights the cell below the first floor, brings up the lift and hides the buy arrow while a
	/// cannon occupies it.
	/// </summary>
	public void onCannonEnterPodval(Cannon c) {
		HOTween.To(podvalLightStatic.GetComponent<exSprite>(), 0.5f, "color", new Color(1, 1, 1, 0.5f));
		showLift(0.2f, false, true);
		btArrowUp.gameObject.SetActive(false);
	}

}
