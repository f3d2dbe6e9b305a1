using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The player's progress as Saves keeps it. The tower point figures, the rank and the level index
/// are computed from the stored ones.
/// </summary>
public class SavesProfile
{
	public float musicVol = 1;
	public float soundVol = 1;
	public bool isAndroidChannelSent;
	public bool GDRP_SHOWN;
	public bool userHasBoughtSomething;
	public bool helpUpgInMenuShows;

	public int[] stars = new int[Utilites.TOTAL_LEVELS_ALL];
	public int[] starsChallenge = new int[Utilites.TOTAL_LEVELS_CHALLENGE];
	public int levelIndex;
	// The level just won, for the map to animate; -1 when there is none.
	public int aniCompleteLevel = -1;
	public bool aniCompleteLevelIsChallenge;
	public int aniCompleteLevelPrevStars;

	public bool[] achivGetted = new bool[Achivements.TOTAL_ACHIEVEMENTS];
	public int[] towerPointsAch = new int[Achivements.TOTAL_ACHIEVEMENTS];
	// The award paid for each rank, ranks 0 to TOTAL_RANKS; nonzero once reached.
	public List<int> towerPointsRanks = new List<int>(new int[Utilites.TOTAL_RANKS + 1]);
	// Earned in levels, bought in the shop, spent on research.
	public int towerPointsLevels;
	public int towerPointsAdd;
	public int towerPointsSpend;

	public int enemiesCount;
	public int enemiesCountSplash;
	public int enemiesCountChain;
	public int enemiesCountCrit;

	public int rashCount1;
	public int rashCount2;
	public int rashCount3;
	public bool isEyeOpen;
	public bool isWaveOpen;
	public bool isBombOpen;

	// Bought research per tab; the machine gun has its node "1" from the start, the other cannons
	// get theirs as their tabs open.
	public List<string> upgrTowerIndex = new List<string>();
	public List<string> upgrMachineGunIndex = new List<string>() { "1" };
	public List<string> upgrHeavyGunIndex = new List<string>();
	public List<string> upgrLightningIndex = new List<string>();
	public List<string> upgrSawsIndex = new List<string>();
	public List<string> openedUpgrades = new List<string>();
	public List<string> newUpgradesClicked = new List<string>();

	public int currentTowerPoints
	{
		get { return totalTowerPoints() - towerPointsSpend; }
	}

	// Levels won with three stars.
	public int goldTowersCountCompaign
	{
		get { return System.Array.FindAll(stars, s => s == 3).Length; }
	}

	public int totalTowerPoints()
	{
		int total = towerPointsLevels + towerPointsAdd;
		foreach (int tp in towerPointsAch)
			total += tp;
		foreach (int tp in towerPointsRanks)
			total += tp;
		return total;
	}

	/// <summary>
	/// The highest rank paid, -1 before the first.
	/// </summary>
	public int getRangIndex()
	{
		return towerPointsRanks.FindLastIndex(tp => tp != 0);
	}

	/// <summary>
	/// The first level not yet won, also kept in levelIndex.
	/// </summary>
	public int calcLevelIndex()
	{
		levelIndex = 0;
		while (levelIndex < stars.Length && stars[levelIndex] > 0)
			levelIndex++;
		return levelIndex;
	}

	public int challengeLevelsCompleted()
	{
		return System.Array.FindAll(starsChallenge, s => s > 0).Length;
	}

	/// <summary>
	/// Records a research node as opened, e.g. "m" and "3-1" as "m3-1", once.
	/// </summary>
	public void addBuyedUpgrade(string prefix, string index)
	{
		if (openedUpgrades.IndexOf(prefix + index) == -1)
			openedUpgrades.Add(prefix + index);
	}

	/// <summary>
	/// Back to the research of a new profile, paying back what it cost. The lists are emptied in
	/// place, as the research screen holds them.
	/// </summary>
	public void resetUpgrades()
	{
		refund("b", upgrTowerIndex);
		refund("m", upgrMachineGunIndex);
		refund("h", upgrHeavyGunIndex);
		refund("l", upgrLightningIndex);
		refund("s", upgrSawsIndex);
		openedUpgrades.Clear();
		upgrMachineGunIndex.Add("1");
	}

	void refund(string prefix, List<string> bought)
	{
		foreach (string index in bought)
			towerPointsSpend -= Upgrades.getUpgrade(prefix, index).price;
		bought.Clear();
	}

	public void clear()
	{
		SavesProfile fresh = new SavesProfile();
		foreach (FieldInfo field in typeof(SavesProfile).GetFields())
			field.SetValue(this, field.GetValue(fresh));
	}
}
