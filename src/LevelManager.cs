/*
 * Parses one level's XML and runs its waves. The constructor picks the text by the static level
 * index and challenge flag; initializeLevel then reads money, star thresholds, tower limits and
 * switches, builds one WaveGroup per group node and, for challenges, places preset cannons. After
 * startWaves, each Update advances the active groups and opens the next one when the current
 * group's time runs out or it ends, so groups can overlap. createEnemy builds enemies by type name
 * for the groups.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager
{
	public bool isChallenge;
	public bool gameStarted;
	public int infoImgLifeTime = 10000;
	public List<WaveGroup> waveGroups;
	private int curWaveGroupIndex;
	/// <summary>
	/// Groups that have been opened and have not yet ended.
	/// </summary>
	private List<WaveGroup> curWaveGroups;
	private XMLNode curLevelXml;
	public int maxFloorsCount = 2;
	public int maxCannonsCount = 4;
	
	
	public Level level;
	public int preStartMoney;
	
	public int healthStars2;
	public int healthStars3;
	public int towerPoints1;
	public int towerPoints2;
	public int towerPoints3;
	public int towerPointsDefeat;
	
	public bool isSwEyeOn;
	public bool isSwWaveOn;
	public bool isSwBombOn;
	
	public int maxUpgradeIndex1;
	public int maxUpgradeIndex2;
	
	public LevelManager(Level level)
	{
		this.level = level;
		
		var xmlObj = Level.isChallenge ? level.levelsChallengeText[Level.levelIndex] : level.levelsText[Level.levelIndex];
		XMLParser parser = new XMLParser();
		XMLNode root = parser.Parse(xmlObj.text);
		curLevelXml = root.GetNodeList("level")[0] as XMLNode;
		
		// Drops the level's references to both text lists once the needed one is parsed.
		level.levelsText = null;
		level.levelsChallengeText = null;
	}
	
	public int getWaveGroupIndex()
	{
		return curWaveGroupIndex;
	}
	
	public int totalWaveGroups()
	{
		return waveGroups.Count;
	}
	
	public void showFirstIcons()
	{	
		waveGroups[0].showFirstWaveIcons();
	}
	
	public void initializeLevel( int ind )
	{
		// Saves are reloaded first so every later read of Saves.curSaves uses the stored values.
		Saves.load();
		isChallenge = Level.isChallenge;
		
		level.initMoney = int.Parse(curLevelXml.GetValue("@money"));
		preStartMoney = int.Parse(curLevelXml.GetValue("@preStartMoney"));
		maxFloorsCount = int.Parse(curLevelXml.GetValue("@maxTower"));
		maxCannonsCount = maxFloorsCount*2;
		
		maxUpgradeIndex1 = int.Parse(curLevelXml.GetValue("@maxUpgrade1"));
		maxUpgradeIndex2 = int.Parse(curLevelXml.GetValue("@maxUpgrade2"));
		
		// Thresholds are percentages of the tower health 350 + 350 × health upgrade: 50 with
		// upgrade 2 gives floor(0.5 × 1050) = 525.
		healthStars2 = Mathf.FloorToInt(int.Parse(curLevelXml.GetValue("@healthStars2"))/100f*(350+Upgrades.getUpgr("TOWER", "health")*350));
		healthStars3 = Mathf.FloorToInt(int.Parse(curLevelXml.GetValue("@healthStars3"))/100f*(350+Upgrades.getUpgr("TOWER", "health")*350));
		towerPoints1 = int.Parse(curLevelXml.GetValue("@towerPoints1"));
		towerPoints2 = int.Parse(curLevelXml.GetValue("@towerPoints2"));
		towerPoints3 = int.Parse(curLevelXml.GetValue("@towerPoints3"));
		towerPointsDefeat = int.Parse(curLevelXml.GetValue("@towerPointsDefeat"));
				
		// A switch is on when the XML enables it, or on normal levels when the save has unlocked
		// it; challenges use only the XML.
		isSwEyeOn = curLevelXml.GetValue("@eye") == "on" || (!isChallenge && Saves.curSaves.isEyeOpen);
		isSwWaveOn = curLevelXml.GetValue("@wave") == "on" || (!isChallenge && Saves.curSaves.isWaveOpen);
		isSwBombOn = curLevelXml.GetValue("@airstrike") == "on" || (!isChallenge && Saves.curSaves.isBombOpen);
		
		if (!isChallenge)
		{
			// Normal levels take their tower height from the rank, not from maxTower: ranks 0–1
			// allow 3 floors, 2–4 allow 4, higher 5, so rank 3 gives 8 cannon slots.
			int rangInd = Saves.curSaves.getRangIndex();
			if (rangInd < 2)
				maxFloorsCount = 3;
			else if (rangInd < 5)
				maxFloorsCount = 4;
			else
				maxFloorsCount = 5;
			maxCannonsCount = maxFloorsCount*2;
		}
		
		// Groups from an earlier initialization are disposed before new ones replace them.
		if (waveGroups != null)
		{
			for (int i = 0; i < waveGroups.Count; i ++)
			{
				waveGroups[i].dispose();
			}
		}
		waveGroups = new List<WaveGroup>();
		gameStarted = false;
		// Only the first group is initialized now; each later one is initialized when Update opens
		// it, and at least one group node is needed.
		XMLNodeList xmlList = curLevelXml.GetNodeList("group");
		for (int n = 0; n < xmlList.Count; n ++)
		{
			WaveGroup group = new WaveGroup(this);
			waveGroups.Add(group);
		}
		curWaveGroupIndex = 0;
		if (curWaveGroups != null)
		{
			for (int i = 0; i < curWaveGroups.Count; i ++)
			{
				curWaveGroups[i].dispose();
			}
		}
		curWaveGroups = new List<WaveGroup>();
		curWaveGroups.Add( waveGroups[0] );
		waveGroups[0].initialize(curLevelXml.GetNodeList("group")[curWaveGroupIndex] as XMLNode);
		
		
		if (isChallenge)
		{
			towerPointsDefeat = 0;
			// Challenge settings go into LevelChallengeSettings and set the cannon limit, tower
			// floors and a percentage of the current health.
			XMLNode xml = curLevelXml.GetNodeList("settings")[0] as XMLNode;
			if (xml != null)
			{
				LevelChallengeSettings.towerLevel = int.Parse(xml.GetValue("@towerLevel"));
				LevelChallengeSettings.towerHealth = int.Parse(xml.GetValue("@towerHealth"));
				LevelChallengeSettings.globalUpgrades = int.Parse(xml.GetValue("@globalUpgrades"));
				LevelChallengeSettings.maxCannons = int.Parse(xml.GetValue("@maxCannons"));
				LevelChallengeSettings.machinegun = xml.GetValue("@machinegun") == "true";
				LevelChallengeSettings.heavygun = xml.GetValue("@heavygun") == "true";
				LevelChallengeSettings.lightning = xml.GetValue("@lightning") == "true";
				LevelChallengeSettings.saws = xml.GetValue("@saws") == "true";
				
				maxCannonsCount = LevelChallengeSettings.maxCannons;
				level.tower.setFloorsCount(LevelChallengeSettings.towerLevel);
				level.health = level.health*LevelChallengeSettings.towerHealth/100f;
				
				XMLNodeList xlist = xml.GetNodeList("cannon");
				if (xlist != null)
				{
					for (int n = 0; n < xlist.Count; n ++)
					{
						XMLNode item = xlist[n] as XMLNode;
						
						Cannon cannon;
						
						int row, col, upgr;
						row = int.Parse(item.GetValue("@row"));
						col = int.Parse(item.GetValue("@col"));
						upgr = int.Parse(item.GetValue("@upgr"));
						string name = item.GetValue("@name");
						
						// Names other than the first three give a saw cannon.
						if (name == "machinegun")
							cannon = level.InstantiateObject(level.tower.instCannon).AddComponent<CannonMachineGun>();
						else if (name == "heavygun")
							cannon = level.InstantiateObject(level.tower.instCannon).AddComponent<CannonHeavyGun>();
						else if (name == "lightning")
							cannon = level.InstantiateObject(level.tower.instCannon).AddComponent<CannonElectroGun>();
						else
							cannon = level.InstantiateObject(level.tower.instCannon).AddComponent<CannonSawGun>();
						
						cannon.upgradeInd = upgr;
						level.tower.addCannon(row, col, cannon);
						if (upgr > 0)
						{
							// The cannon's worth adds each upgrade step passed, with steps 2–3 and
							// 4–5 as separate paths after step 1: 3 adds prices 1+2+3, 5 adds
							// 1+4+5.
							int mon = cannon.totalMoney;
							if (upgr >= 1)
							{
								mon += cannon.getUpgradePrice(1);
							}
							if (upgr == 2 || upgr == 3)
							{
								mon += cannon.getUpgradePrice(2);
								if (upgr == 3)
								{
									mon += cannon.getUpgradePrice(3);
								}
							}
							if (upgr == 4 || upgr == 5)
							{
								mon += cannon.getUpgradePrice(4);
								if (upgr == 5)
								{
									mon += cannon.getUpgradePrice(5);
								}
							}
							
							cannon.totalMoney = mon;
						}
					}
				}
			}
		}
	}
	
	public void startWaves()
	{
		// Only the first call starts the level.
		if (!gameStarted)
		{
			gameStarted = true;
			level.onFirstWaveStart();
		}
	}
	
	/// <summary>
	/// Ended means every group has been opened and each active one reports ended.
	/// </summary>
	public bool isEnded()
	{
		if (gameStarted && curWaveGroupIndex >= waveGroups.Count)
		{
			for (int i = 0; i < curWaveGroups.Count; i ++)
			{
				if (!curWaveGroups[i].isEnded())
					return false;
			}
			return true;
		}
		return false;
	}
	
	public void Update()
	{
		if (!gameStarted)
			return;
		
		if (!isEnded())
		{
			bool isNext = false;
			// Walks backwards so RemoveAt does not skip the next group.
			for (int i = curWaveGroups.Count-1; i >= 0; i --)
			{
				WaveGroup group = curWaveGroups[i];
				group.update();
				if (group.isEnded())
					curWaveGroups.RemoveAt(i);
				
				if (group.isTimeEnded() || group.isEnded())
				{
					// Only the group at the current index opens the next one, so at most one group
					// opens per frame.
					if (waveGroups.IndexOf(group) == curWaveGroupIndex)
						isNext = true;
				}
			}
						
			if (isNext)
			{
				curWaveGroupIndex ++;
				if (curWaveGroupIndex < waveGroups.Count)
				{
					WaveGroup group = waveGroups[curWaveGroupIndex];
					curWaveGroups.Add(group);
					group.initialize(curLevelXml.GetNodeList("group")[curWaveGroupIndex] as XMLNode);
				}
			}
		}
	}
	
	public Enemy createEnemy(string name, string side, float ey, float ex, bool isFactory)
	{
		// Outside PLAY and HELP only factory spawns are allowed; other requests log a warning and
		// return null.
		if (level.state != GameState.PLAY && level.state != GameState.HELP && !isFactory)
		{
			Debug.LogWarning("создается враг вне игрового состояния");
			return null;
		}
		
		GameObject inst = level.InstantiateObject(level.rastFactory.getInstEnemy(name));
		Enemy enemy=null;
		switch (name)
		{
			case "airplane":
				enemy = inst.GetComponent<Airplane>();
				break;
			case "car":
				enemy = inst.GetComponent<Car>();
				break;
			case "heli":
				enemy = inst.GetComponent<Helicopter>();
				break;
			case "tank1":
				enemy = inst.GetComponent<Tank1>();
				break;
			case "tank2":
				enemy = inst.GetComponent<Tank2>();
				break;
			case "tank3":
				enemy = inst.GetComponent<Tank3>();
				break;
			case "tank4":
				enemy = inst.GetComponent<Tank4>();
				break;
			case "unit1":
				enemy = inst.GetComponent<Unit1>();
				break;
			case "unit2":
				enemy = inst.GetComponent<Unit2>();
				break;
			case "wheel":
				enemy = inst.GetComponent<Wheel>();
				break;
			case "walker1":
				enemy = inst.GetComponent<Walker1>();
				break;
			case "walker2":
				enemy = inst.GetComponent<Walker2>();
				break;
			case "aerostat":
				enemy = inst.GetComponent<Aerostat>();
				break;
			case "airship":
				enemy = inst.GetComponent<Airship>();
				break;
			case "parashut":
				enemy = inst.GetComponent<Parashutist>();
				break;
			case "tanket":
				enemy = inst.GetComponent<Tanket>();
				break;
			case "balloon":
				enemy = inst.GetComponent<Balloon>();
				break;
			case "mina":
				enemy = inst.GetComponent<Mina>();
				break;
			case "artillery":
				enemy = inst.GetComponent<Artillery>();
				break;
			case "teslacar":
				enemy = inst.GetComponent<TeslaCar>();
				break;
			case "armored bug":
				enemy = inst.GetComponent<ArmoredBug>();
				break;
			case "factory":
				enemy = inst.GetComponent<Factory>();
				break;
			case "carrier":
				enemy = inst.GetComponent<Carrier>();
				break;
			case "capsule":
				enemy = inst.GetComponent<Capsule>();
				break;
		}
		level.addEnemy( enemy );
		enemy.side = side;
		// Left-side enemies mirror x; a nonzero ex is added after that, so x 300 with ex 20 ends
		// at -280.
		if (side == "left"){
			enemy.x *= -1;
		}
		level.helps.enemyCreated(enemy.enemyType);
		
		// Zero ey or ex leaves the prefab's position.
		if (ey != 0)
			enemy.y = ey;
		if (ex != 0)
			enemy.x += ex;
		
		return enemy;
	}
	
	public void dispose()
	{
		for (int i = 0; i < waveGroups.Count; i ++)
		{
			waveGroups[i].dispose();
		}
		waveGroups = null;
		for (int i = 0; i < curWaveGroups.Count; i ++)
		{
			curWaveGroups[i].dispose();
		}
		curWaveGroups = null;
		level = null;
	}
}
