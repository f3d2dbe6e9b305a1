using System.Collections;
using UnityEngine;

/// <summary>
/// The research screen's stats of a cannon level ("m2", "h3-1"), read from that cannon's own
/// upgrade data. A stat better than the level before it is green.
/// </summary>
public static class CannonInfo
{
	public static ArrayList getArr(string name)
	{
		string pref = name.Substring(0, 1);
		string n = name.Substring(1);
		int ind = System.Array.IndexOf(Upgrades.NODES, n);
		GameObject go = new GameObject();
		Cannon cannon;
		if (pref == "m") cannon = go.AddComponent<CannonMachineGun>();
		else if (pref == "h") cannon = go.AddComponent<CannonHeavyGun>();
		else if (pref == "s") cannon = go.AddComponent<CannonSawGun>();
		else cannon = go.AddComponent<CannonElectroGun>();
		cannon.initializeData();
		ArrayList cur = cannon.getUpgradeParams(ind);
		// the level each one follows in the tree
		ArrayList prev = cannon.getUpgradeParams(new int[] { 0, 0, 1, 1, 2, 3 }[ind]);
		Object.DestroyImmediate(go);
		int speed = (int)cur[3];
		int dist = (int)cur[6];
		string key = "MHES"["mhls".IndexOf(pref)] + "G " + n;
		ArrayList arr = new ArrayList();
		arr.Add(color(maxDamage(cur) > maxDamage(prev)));
		arr.Add(speed <= 300 ? "Very Fast" : speed <= 600 ? "Fast" : speed <= 900 ? "Medium" : "Slow");
		arr.Add(color(speed < (int)prev[3]));
		arr.Add(color((int)cur[4] > (int)prev[4]));
		arr.Add(dist >= 340 ? "Long" : dist >= 280 ? "Medium" : "Short");
		arr.Add(color(dist > (int)prev[6]));
		arr.Add(key);
		arr.Add(cur[1]);
		arr.Add(key + "_Description");
		arr.Add(cur[2]);
		arr.Add(cur[4]);
		return arr;
	}

	private static float maxDamage(ArrayList upgr)
	{
		return float.Parse(((string)upgr[2]).Split('-')[1]);
	}

	private static Color color(bool better)
	{
		return better ? new Color(0.55f, 1f, 0.3f) : new Color(1f, 1f, 1f);
	}
}
