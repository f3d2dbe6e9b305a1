using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game scene's controller on its camera: starts the level, runs the waves, enemies and
/// bullets in play, and ends the level in victory or defeat.
/// </summary>
public class Level : MonoBehaviour
{
	public static int levelIndex;
	public static bool isChallenge;
	public static float deltaTime;		// ms of the current frame

	public GameState state;
	public bool isWaveActive;
	public int money, initMoney;
	public float health;
	public int rashCount1, rashCount2, rashCount3;

	public Transform mainContainer, scaleContainer, panelLeft;
	public float mainContainerY;
	public Tower tower;
	public RastFactory rastFactory;
	public PanelRight panelRight;
	public UnitInfoPanel unitInfoPanel;
	public exSprite waveIconLeft, waveIconRight;
	public BottomMenu bottomMenu;
	public BottomMenuUpgr bottomMenuUpgr;
	public BtEye btEye;
	public Helps helps;
	public PanelShopGame panelShopGame;
	public TextAsset[] levelsText, levelsChallengeText;

	public LevelManager levelManager;
	public List<Enemy> enemies = new List<Enemy>();
	public List<Bullet> bullets = new List<Bullet>();

	private float time, shakeTime, shakePower;
	private Cannon selectedCannon;

	public Vector3 leftBound { get { return GetComponent<Camera>().ScreenToWorldPoint(new Vector3(0, 0, 0)); } }

	void Start()
	{
		// The loading panel muted both sources; the level sets them again as MainMenu.Start does.
		SoundManager.instance.audioSrcMusic.volume = Saves.curSaves.musicVol;
		SoundManager.instance.audioSrcSounds.volume = Saves.curSaves.soundVol;
		levelManager = new LevelManager(this);
		Achivements.instance.initialize(this);
		health = 350 + Upgrades.getUpgr("TOWER", "health") * 350;
		tower.initialize(this);
		levelManager.initializeLevel(levelIndex);
		if (!isChallenge)
		{
			// A super weapon that a level's file switches on stays open in later levels and the shop.
			Saves.curSaves.isEyeOpen = levelManager.isSwEyeOn;
			Saves.curSaves.isWaveOpen = levelManager.isSwWaveOn;
			Saves.curSaves.isBombOpen = levelManager.isSwBombOn;
			Saves.save();
		}
		money = initMoney;
		rashCount1 = isChallenge ? LevelChallengeSettings.charges1 : Saves.curSaves.rashCount1;
		rashCount2 = isChallenge ? LevelChallengeSettings.charges2 : Saves.curSaves.rashCount2;
		rashCount3 = isChallenge ? LevelChallengeSettings.charges3 : Saves.curSaves.rashCount3;
		mainContainerY = mainContainer.position.y;
		levelManager.showFirstIcons();
		state = GameState.PLAY;
		levelManager.startWaves();
	}

	void Update()
	{
		deltaTime = Time.deltaTime * 1000;
		time += deltaTime;
		if (shakeTime > 0)
		{
			shakeTime -= deltaTime;
			float s = shakeTime > 0 ? shakePower : 0;
			scaleContainer.localPosition = new Vector3(Random.Range(-s, s), Random.Range(-s, s), 0);
		}
		if (state != GameState.PLAY)
			return;

		levelManager.Update();
		for (int i = enemies.Count - 1; i >= 0; i--)
			enemies[i].update();
		for (int i = bullets.Count - 1; i >= 0; i--)
			if (bullets[i].update())
				bullets.RemoveAt(i);

		if (health <= 0)
			endLevel(GameState.GAME_OVER);
		else if (levelManager.isEnded() && enemies.Count == 0)
			endLevel(!isChallenge && levelIndex == Utilites.TOTAL_LEVELS_ALL - 1 ? GameState.GAME_COMPLETE : GameState.LEVEL_COMPLETE);
		updateGUI();
	}

	/// <summary>
	/// A win keeps the better star count (1, or 2 and 3 from the health thresholds) and pays the
	/// tower points it adds, a challenge's points on its first win; a defeat pays towerPointsDefeat.
	/// </summary>
	void endLevel(GameState result)
	{
		state = result;
		SavesProfile s = Saves.curSaves;
		if (result == GameState.GAME_OVER)
			s.towerPointsLevels += levelManager.towerPointsDefeat;
		else
		{
			int stars = health >= levelManager.healthStars3 ? 3 : health >= levelManager.healthStars2 ? 2 : 1;
			int[] saved = isChallenge ? s.starsChallenge : s.stars;
			int prev = saved[levelIndex];
			if (isChallenge)
				stars = 1;
			if (stars > prev)
				s.towerPointsLevels += isChallenge ? LevelChallengeSettings.towerPoints : towerPoints(stars) - towerPoints(prev);
			saved[levelIndex] = Mathf.Max(prev, stars);
			s.aniCompleteLevel = levelIndex;
			s.aniCompleteLevelIsChallenge = isChallenge;
			s.aniCompleteLevelPrevStars = prev;
			s.calcLevelIndex();
			Utilites.showGameComplete = result == GameState.GAME_COMPLETE;
		}
		Saves.save();
		Utilites.showSelectLevel = true;
		StartCoroutine(leave());
	}

	int towerPoints(int stars)
	{
		return stars == 3 ? levelManager.towerPoints3 : stars == 2 ? levelManager.towerPoints2 : stars == 1 ? levelManager.towerPoints1 : 0;
	}

	IEnumerator leave()
	{
		yield return new WaitForSeconds(3);
		levelManager.dispose();
		LoadingPanel.instance.loadLevel("game to main menu");
	}

	public void onFirstWaveStart()
	{
		StartCoroutine(hideWaveIcons());
	}

	IEnumerator hideWaveIcons()
	{
		yield return new WaitForSeconds(5);
		waveIconLeft.gameObject.SetActive(false);
		waveIconRight.gameObject.SetActive(false);
	}

	public void updateGUI()
	{
		panelRight.txtMoney.text = money.ToString();
		panelRight.txtHealth.text = Mathf.CeilToInt(Mathf.Max(health, 0)).ToString();
		panelRight.txtRash1.text = rashCount1.ToString();
		panelRight.txtRash2.text = rashCount2.ToString();
		panelRight.txtRash3.text = rashCount3.ToString();
	}

	// true on the frames that cross a multiple of ms of level time
	public bool everyMs(float ms)
	{
		return Mathf.FloorToInt(time / ms) != Mathf.FloorToInt((time - deltaTime) / ms);
	}

	public bool everySeconds(float s)
	{
		return everyMs(s * 1000);
	}

	// shakes the level's container by up to power units for ms
	public void shake(float power, float ms)
	{
		shakePower = power;
		shakeTime = ms;
	}

	/// <summary>
	/// The enemies whose aim point is within r of (x, y) plus their own radius; aircraft only
	/// withAir.
	/// </summary>
	public List<Enemy> getEnemiesInRadius(float x, float y, float r, bool withAir)
	{
		List<Enemy> list = new List<Enemy>();
		foreach (Enemy e in enemies)
		{
			Vector3 p = e.target.position;
			if ((withAir || !e.isAir) && Utilites.DistBetweenPoints(x, y, p.x, p.y) <= r + e.radius)
				list.Add(e);
		}
		return list;
	}

	public GameObject InstantiateObject(GameObject obj)
	{
		return Instantiate(obj);
	}

	public void DestroyObject(GameObject obj)
	{
		Destroy(obj);
	}

	public void addEnemy(Enemy enemy)
	{
		enemy.level = this;
		enemy.transform.parent = scaleContainer;
		enemies.Add(enemy);
	}

	public void selectCannon(Cannon cannon)
	{
		if (selectedCannon)
			selectedCannon.cannonSelect.gameObject.SetActive(false);
		selectedCannon = cannon;
		cannon.cannonSelect.gameObject.SetActive(true);
	}
}
