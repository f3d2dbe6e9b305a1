using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One &lt;group time="s"&gt; of a level: its waves start with it; each makes count enemies from its
/// side, the first after delay s, then one every interval s. The time is up time s after the start.
/// </summary>
public class WaveGroup
{
	class Wave
	{
		public string name, side;
		public int count, created;
		public float interval, delay;
	}

	private LevelManager levelManager;
	private float time, elapsed;
	private List<Wave> waves = new List<Wave>();
	private List<Enemy> enemies = new List<Enemy>();

	public WaveGroup(LevelManager levelManager)
	{
		this.levelManager = levelManager;
	}

	static float num(XMLNode node, string attr)
	{
		return float.Parse(node.GetValue(attr), CultureInfo.InvariantCulture);
	}

	public void initialize(XMLNode node)
	{
		time = num(node, "@time") * 1000;
		XMLNodeList list = node.GetNodeList("wave");
		for (int i = 0; i < list.Count; i++)
		{
			XMLNode w = list[i] as XMLNode;
			waves.Add(new Wave { name = w.GetValue("@name"), side = w.GetValue("@side"), count = (int)num(w, "@count"),
				interval = num(w, "@interval") * 1000, delay = num(w, "@delay") * 1000 });
		}
	}

	public void showFirstWaveIcons()
	{
		Level level = levelManager.level;
		level.waveIconLeft.gameObject.SetActive(waves.Exists(w => w.side == "left"));
		level.waveIconRight.gameObject.SetActive(waves.Exists(w => w.side != "left"));
	}

	public void update()
	{
		elapsed += Level.deltaTime;
		foreach (Wave w in waves)
		{
			if (w.created < w.count && elapsed >= w.delay + w.created * w.interval)
			{
				enemies.Add(levelManager.createEnemy(w.name, w.side, 0, 0, false));
				w.created++;
			}
		}
	}

	public bool isTimeEnded()
	{
		return elapsed >= time;
	}

	public bool isEnded()
	{
		return waves.TrueForAll(w => w.created == w.count) && enemies.TrueForAll(e => !e.alive);
	}

	public void dispose()
	{
		waves.Clear();
		enemies.Clear();
	}
}
