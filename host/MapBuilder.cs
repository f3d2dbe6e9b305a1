/*
 * Fills a Map with its parts. The help, upgrade button, rank panel and the level and challenge
 * buttons go under the map's transform, while the encyclopedia and achievements pages go to the
 * scene root. Fields assigned here come first, and the fill pass then creates the rest, such as
 * panelRanks, panelBriefing, panelChallenge and their text fields. Only after that does the code
 * add localization, keys and auto sizing to those texts. Level buttons are chained through
 * nextButton, and each keeps its road as a sibling under the map.
 */
using System.Collections.Generic;
using UnityEngine;

// The map of the "main menu" scene: level and challenge buttons with their roads, and its panels.
public static class MapBuilder
{
	public static void build(Map map)
	{
		Transform t = map.transform;
		map.help = Scenes.add<MapHelp>("help", t);
		map.help.gameObject.AddComponent<Animation>();
		map.help.arrow = Scenes.obj("arrow", t).transform;
		map.btUpgrade = Scenes.add<MouseInteractive>("btUpgrade", t);
		// The counter text sits under an intermediate countNew object on the upgrade button.
		map.txtCountNew = Scenes.add<exSpriteFont>("txtCountNew", Scenes.obj("countNew", map.btUpgrade.transform).transform);
		map.yellowCircle = Scenes.add<AlphaController>("yellowCircle", t).transform;
		map.yellowCircle.gameObject.AddComponent<exSprite>();
		map.yellowCircle.gameObject.AddComponent<Animation>();
		map.yellowCircle.gameObject.SetActive(false);
		PanelRanksCurrent rc = map.panelRanksCurrent = Scenes.add<PanelRanksCurrent>("panelRanksCurrent", t);
		rc.transform.localPosition = new Vector3(-1300, 300, -10);
		rc.mcCurrentRank = Scenes.add<MovieClip>("mcCurrentRank", rc.transform);
		rc.mcCurrentRank.gameObject.AddComponent<MouseInteractive>();
		rc.bgName = Scenes.add<MouseInteractive>("bgName", rc.transform).transform;
		PanelMaxStoreys ms = rc.panelMaxStoreys = Scenes.add<PanelMaxStoreys>("panelMaxStoreys", rc.transform);
		map.txtStoreysCount = ms.txtStoreysCount = Scenes.add<exSpriteFont>("txtStoreysCount", ms.transform);
		// The camera moves onto these two pages, so they stand at the scene's root, not under it.
		PanelEnc enc = map.panelEnc = Scenes.add<PanelEnc>("panelEnc");
		enc.transform.localPosition = new Vector3(0, -3000, 0);
		PanelEncContainerCannons cannons = Scenes.add<PanelEncContainerCannons>("containerCannons", enc.transform);
		enc.containerCannons = cannons.transform;
		PanelAchievements ach = map.panelAchievements = Scenes.add<PanelAchievements>("panelAchievements");
		ach.transform.localPosition = new Vector3(0, 3000, 0);
		ach.slideLimitYTop = Scenes.obj("slideLimitYTop", ach.transform).transform;
		ach.slideLimitYTop.localPosition = new Vector3(0, 250, 0);
		ach.slideLimitYBottom = Scenes.obj("slideLimitYBottom", ach.transform).transform;
		ach.slideLimitYBottom.localPosition = new Vector3(0, -250, 0);
		ach.matGray = new Material { name = "matGray" };
		ach.matNormal = new Material { name = "matNormal" };
		// Children are filled before the map, so an empty field of type Map, or of another type an
		// ancestor carries, takes that ancestor. enc and ach stand at the root, so they get new
		// children instead.
		foreach (Component c in new Component[] { map.help, ms, rc, cannons, enc, ach, map })
			Scenes.fill(c);
		PanelBriefing br = map.panelBriefing;
		PanelChallenge ch = map.panelChallenge;
		// These panels, made by the fill pass, are moved to y = 900, z = -20.
		foreach (Component c in new Component[] { map.panelRanks, br, ch, rc.panelStatistic })
			c.transform.localPosition = new Vector3(0, 900, -20);
		// Texts the fill pass created get UILocalize; four of them get a key below, and the others
		// get no key here.
		foreach (exSpriteFont f in new exSpriteFont[] { rc.txtRank, map.panelRanks.congrText, br.txtCurLevel, br.txtLord, ch.txtLevel, ch.txtTowerHealth,
			ch.txtTowerStoreys, ch.txtMaxCannons, ch.txtCannonsType, ch.txtUpgradesLevel, ch.txtSuperWeapon, ch.txtCharges })
			f.gameObject.AddComponent<UILocalize>();
		br.txtCurLevel.GetComponent<UILocalize>().key = "Level_XXX";
		map.panelRanks.congrText.GetComponent<UILocalize>().key = "New_Rank_XXX";
		ch.txtLevel.GetComponent<UILocalize>().key = "Challenge_XXX";
		ch.txtCharges.GetComponent<UILocalize>().key = "Charges";
		foreach (exSpriteFont f in new exSpriteFont[] { rc.txtRank, ms.txtMaxStoreys, br.txtLord, ch.txtLevel })
			f.gameObject.AddComponent<exSpriteFontAutoSize>();
		map.panelRanks.xml = Scenes.text("ranks");
		ms.txtMaxStoreys.gameObject.AddComponent<UILocalize>().key = "Max_Storeys";
		map.panelRanks.textAddStorey.gameObject.AddComponent<UILocalize>().key = "Add_Storey";
		Scenes.add<ParticleSystem>("part_ach", br.starAch.transform);
		GameObject item = Scenes.add<exSprite>("intelligence", br.transform).gameObject;
		Scenes.add<exSpriteFontAutoSize>("txt", item.transform).gameObject.AddComponent<UILocalize>();
		br.ints = new List<GameObject> { item };
		br.levelsText = texts("Levels/level", Utilites.TOTAL_LEVELS_ALL);
		ch.levelsChallengeText = texts("Challenges/challenge", Utilites.TOTAL_LEVELS_CHALLENGE);
		// 24 achievements, four to a page.
		ach.xml = Scenes.text("achievements");
		ach.btPages = new List<exButton>();
		for (int i = 1; i <= 6; i++)
			ach.btPages.Add(Scenes.add<exButton>("btPage" + i, ach.transform));
		for (int i = 1; i <= 24; i++)
		{
			// Entries go under ach.buttons, which the fill pass created.
			Transform a = Scenes.obj("ach" + i, ach.buttons).transform;
			// Each page of four is a column 1000 units wide, with rows 100 apart from y = 150:
			// ach6 gives (5 / 4 * 1000, 150 - 5 % 4 * 100) = (1000, 50).
			a.localPosition = new Vector3((i - 1) / 4 * 1000, 150 - (i - 1) % 4 * 100, 0);
			Scenes.add<exSprite>("icon", a);
			Scenes.add<UILocalize>("txtName", a);
			Scenes.add<UILocalize>("txtDescription", a).gameObject.AddComponent<exSpriteFontAutoSize>();
		}
		
		// Levels run in rows of ten; challenge k stands beside level 2k-1, the last beside level 20.
		GameObject parts = Scenes.add<ParticleSystem>("smallPartsInst", t).gameObject;
		LevelButton[] levels = new LevelButton[Utilites.TOTAL_LEVELS_ALL];
		for (int i = 0; i < levels.Length; i++)
			levels[i] = button("level" + (i + 1), t, parts, -405 + i % 10 * 90, i < 10 ? 60 : -140);
		for (int i = 0; i < levels.Length - 1; i++)
			levels[i].nextButton = levels[i + 1];
		for (int k = 1; k <= Utilites.TOTAL_LEVELS_CHALLENGE; k++)
		{
			// Index 2k - 2 holds level 2k - 1, so k = 3 goes beside level5; the final challenge
			// takes the last level's button.
			LevelButton lb = levels[k < Utilites.TOTAL_LEVELS_CHALLENGE ? 2 * k - 2 : levels.Length - 1];
			// A challenge button stands 70 units above its level's button and shares the same
			// particle object.
			lb.chaButton = button("challenge" + k, t, parts, lb.transform.localPosition.x, lb.transform.localPosition.y + 70);
		}
	}
	
	static TextAsset[] texts(string path, int count)
	{
		TextAsset[] a = new TextAsset[count];
		for (int i = 0; i < count; i++)
			a[i] = Scenes.text(path + (i + 1));
		return a;
	}
	
	/// <summary>
	/// Every button shares the one particle object passed in, and has circle, shadow and a hidden
	/// aniGrow child.
	/// </summary>
	static LevelButton button(string name, Transform map, GameObject parts, float x, float y)
	{
		LevelButton b = Scenes.add<LevelButton>(name, map);
		b.gameObject.AddComponent<exSprite>();
		b.transform.localPosition = new Vector3(x, y, 0);
		b.smallPartsInst = parts;
		b.circle = Scenes.add<exSprite>("circle", b.transform);
		b.shadow = Scenes.add<exSprite>("shadow", b.transform);
		b.aniGrow = Scenes.add<exSpriteAnimation>("aniGrow", b.transform);
		b.aniGrow.gameObject.AddComponent<exSprite>();
		b.aniGrow.gameObject.SetActive(false);
		// The road sits beside its button, so a hidden button can still show its faded road.
		b.road = Scenes.add<MapRoad>("road " + name, map);
		for (int i = 0; i < 3; i++)
			Scenes.add<exSprite>("dot" + i, b.road.transform).transform.localPosition = new Vector3(x - 60 + i * 20, y, 0);
		return b;
	}
}
