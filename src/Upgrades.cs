using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The research tree. Keys are the prefix (b tower, m, h, l, s cannons) and the digits: nodes
/// "1", "2", "3-1", "3-2", "4-1", "4-2", and each cannon node's sub-upgrades "2-1".."2-3"
/// ("1" has two). Tower nodes carry their own modifier, cannon nodes only open their level.
/// </summary>
public static class Upgrades
{
	public static readonly string[] NODES = { "1", "2", "3-1", "3-2", "4-1", "4-2" };
	private static Dictionary<string, Upgrade> tree;

	public static void initialize()
	{
		tree = new Dictionary<string, Upgrade>();
		int[] towerPrices = { 300, 300, 800, 800, 1500, 1500 };
		int[] cannonPrices = { 0, 300, 700, 700, 1200, 1200 };
		for (int i = 0; i < NODES.Length; i++)
		{
			// The tower's chains: 1, 3-1, 4-1 add health (350 each), 2, 3-2, 4-2 reload speed.
			bool health = NODES[i].EndsWith("1");
			add("b" + NODES[i], towerPrices[i], health ? "health" : "speed", health ? 1f : 0.15f, health ? "Tower Health" : "Tower Speed", health ? "+350 tower health" : "+15% reload speed");
			addCannon("m", i, cannonPrices[i], new object[] { "speed", -0.1f, "-10% shot delay", "damage", 0.1f, "+10% damage", "bullets", 1f, "+1 ammo" });
			addCannon("h", i, cannonPrices[i], new object[] { "damage", 0.15f, "+15% damage", "armor", -0.25f, "pierces 25% armour", "dist", 30f, "+30 range" });
			addCannon("l", i, cannonPrices[i], new object[] { "damage", 0.1f, "+10% damage", "critical", 0.05f, "+5% shock chance", "reload", 4f, "1 ammo every 4 s" });
			addCannon("s", i, cannonPrices[i], new object[] { "damage", 0.1f, "+10% damage", "critical", 0.05f, "+5% critical chance", "price", -20f, "upgrade 20 cheaper" });
		}
	}

	private static void addCannon(string pref, int i, int price, object[] subs)
	{
		add(pref + NODES[i], price, null, 0f, null, null);
		int tier = NODES[i][0] - '0';
		for (int k = 0; k < (i == 0 ? 2 : 3); k++)
		{
			add(pref + NODES[i] + "-" + (k + 1), 100 * tier + 50 * k, (string)subs[k * 3], (float)subs[k * 3 + 1], (string)subs[k * 3 + 2], (string)subs[k * 3 + 2]);
		}
	}

	private static void add(string key, int price, string param, float val, string title, string descr)
	{
		Hashtable modifer = new Hashtable();
		if (param != null)
		{
			modifer[param] = val;
		}
		tree[key] = new Upgrade(price, modifer, "upgr " + param, title, param, descr);
	}

	/// <summary>
	/// null when the tree has no such entry (the tower's nodes have no sub-upgrades).
	/// </summary>
	public static Upgrade getUpgrade(string pref, string nDigits)
	{
		Upgrade upgrade;
		tree.TryGetValue(pref + nDigits, out upgrade);
		return upgrade;
	}

	private static List<string> getList(string pref)
	{
		SavesProfile s = Saves.curSaves;
		return pref == "m" ? s.upgrMachineGunIndex : pref == "h" ? s.upgrHeavyGunIndex : pref == "l" ? s.upgrLightningIndex : pref == "s" ? s.upgrSawsIndex : s.upgrTowerIndex;
	}

	/// <summary>
	/// "TOWER" sums every bought tower node; a cannon level ("MG 2", "EG 3-1") sums the bought
	/// sub-upgrades of that node in its cannon's research. A challenge counts only the nodes of tier
	/// 1 to its upgrade level (the node's first digit).
	/// </summary>
	public static float getUpgr(string name, string param)
	{
		string pref = "b";
		string subs = "";
		if (name != "TOWER")
		{
			pref = "mhls"["MHES".IndexOf(name[0])].ToString();
			subs = name.Substring(name.IndexOf(' ') + 1) + "-";
		}
		float sum = 0f;
		foreach (string n in getList(pref))
		{
			Upgrade upgrade = getUpgrade(pref, n);
			bool inForce = !Level.isChallenge || n[0] - '0' <= LevelChallengeSettings.globalUpgrades;
			if (inForce && n.StartsWith(subs) && upgrade != null && upgrade.modifer.ContainsKey(param))
			{
				sum += (float)upgrade.modifer[param];
			}
		}
		return sum;
	}
}
