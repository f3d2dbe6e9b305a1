/*
 * Builds the game scene on one camera object carrying Level: the level and challenge text lists,
 * two nested containers, the tower, the prefab factory, the side panels, the info panel, the shop
 * and the controls. The builders assign the fields they need, and Scenes.fill then touches only
 * public references that are still empty. Level is filled last, so everything set above keeps its
 * value and fill creates children only for the rest.
 */
using System;
using UnityEngine;

// "game": the Level on "Main Camera" with the tower, the prefabs of rastFactory and the level's panels.
public static class GameScene
{
	public static void build()
	{
		Level level = Scenes.add<Level>("Main Camera");
		Transform cam = level.transform;
		cam.gameObject.AddComponent<Camera>().orthographicSize = Utilites.cameraSize;
		cam.gameObject.AddComponent<HiResScreenShots>();
		level.levelsText = texts("Levels/level", Utilites.TOTAL_LEVELS_ALL);
		level.levelsChallengeText = texts("Challenges/challenge", Utilites.TOTAL_LEVELS_CHALLENGE);
		level.mainContainer = Scenes.obj("mainContainer", cam).transform;
		level.scaleContainer = Scenes.obj("scaleContainer", level.mainContainer).transform;
		buildTower(level);
		buildFactory(level);
		level.panelLeft = make("panelLeft", cam, typeof(exViewportPosition)).transform;
		// panelRight sits one level down, under a "right" child carrying exViewportPosition.
		level.panelRight = Scenes.add<PanelRight>("panelRight", make("right", cam, typeof(exViewportPosition)).transform);
		Scenes.fill(level.panelRight);
		level.unitInfoPanel = make("unitInfoPanel", cam, typeof(UnitInfoPanel), typeof(AlphaController), typeof(exSpriteBorder)).GetComponent<UnitInfoPanel>();
		Scenes.fill(level.unitInfoPanel);
		level.unitInfoPanel.gameObject.SetActive(false);
		level.panelShopGame = Scenes.add<PanelShopGame>("panelShopGame", cam);
		ResearchBuilder.buildShopGame(level.panelShopGame);
		ControlsBuilder.build(level);
		Scenes.fill(level);
	}

	static void buildTower(Level level)
	{
		// Tower goes under scaleContainer at ground height. Its public fields are set here first,
		// and Scenes.fill near the end creates the rest.
		Tower tower = level.tower = Scenes.add<Tower>("tower", level.scaleContainer);
		Transform t = tower.transform;
		t.localPosition = new Vector3(0, Enemy.GROUND, 0);
		tower.gameObject.AddComponent<AudioSource>();
		tower.healthGlow = make("healthGlow", t, typeof(Animation));
		tower.cornerLeftGlow = make("cornerLeftGlow", t, typeof(Animation), typeof(exScreenPosition));
		tower.cornerRightGlow = make("cornerRightGlow", t, typeof(Animation), typeof(exScreenPosition));
		tower.podvalLight = make("podvalLight", t, typeof(Animation));
		tower.podvalLightStatic = make("podvalLightStatic", t, typeof(exSprite));
		tower.eyeEye = make("eyeEye", t, typeof(exSprite)).transform;
		tower.eyeLensEffMoln = clip("eyeLensEffMoln", t, 1);
		make("moln", tower.eyeLensEffMoln.transform, typeof(exSprite));
		tower.btArrowUp = make("btArrowUp", t, typeof(exButton), typeof(exSprite)).GetComponent<exButton>();
		tower.headGear = make("headGear", t, typeof(MouseInteractive)).transform;
		tower.floorGear = make("floorGear", t, typeof(MouseInteractive)).transform;
		for (int i = 0; i < tower.eyeSegments.Length; i++)
			tower.eyeSegments[i] = clip("eyeSegment" + i, t, 10);
		// Tower reads a tube's number from its name after two letters.
		for (int i = 1; i <= 5; i++)
		{
			AnimHelper tube = make("tb" + i, t, typeof(AnimHelper), typeof(MouseInteractive)).GetComponent<AnimHelper>();
			Scenes.fill(tube);
			// Each tube is stored through reflection in the public field named tube1..tube5, so
			// those fields must exist on Tower.
			typeof(Tower).GetField("tube" + i).SetValue(tower, tube);
		}
		for (int i = 0; i < tower.floors.Length; i++)
		{
			Transform floor = tower.floors[i] = Scenes.obj("floor" + (i + 1), t).transform;
			// Floors stack upward one Cannon.HEIGHT apart: index 2, named "floor3", sits at y = 2
			// * HEIGHT.
			floor.localPosition = new Vector3(0, i * Cannon.HEIGHT, 0);
			clip("mid", floor, 6);
			foreach (string n in new string[] { "polka gear left", "polka gear right", "polka left", "polka right", "destr1", "destr2", "destr3", "destr4", "destr5" })
				make(n, floor, typeof(exSprite));
			// Only the first floorsCount floors start active; with floorsCount 3, floor1 to floor3
			// show and the rest stay hidden.
			floor.gameObject.SetActive(i < tower.floorsCount);
		}
		tower.instCannon = Scenes.obj("instCannon", t);
		foreach (string n in new string[] { "reloadArrow", "bar ammo", "bar ammo bg", "exp_upgr1", "exp_upgr2", "exp_upgr3", "cannon select" })
			make(n, tower.instCannon.transform, typeof(exSprite));
		foreach (string n in new string[] { "instPathCircle", "instPathAng", "instPathAng2", "instPathHor", "instPathHorHalf", "instPathVert", "instPathVertHalf" })
			typeof(Tower).GetField(n).SetValue(tower, make(n, t, typeof(exSprite), typeof(exSpriteAnimation)));
		// This must run before the hiding loop below: eyeMG, eyeLensEff and eyeProgress are not
		// made above, so they exist only as children that fill creates under those field names.
		Scenes.fill(tower);
		// Hidden at the start, as Tower.reset leaves them: the glows and the eye's parts.
		foreach (string n in new string[] { "healthGlow", "cornerLeftGlow", "cornerRightGlow", "eyeEye", "eyeMG", "eyeLensEff", "eyeLensEffMoln", "eyeProgress" })
			t.Find(n).gameObject.SetActive(false);
		// No cannon is dragged at the start.
		UnityEngine.Object.DestroyImmediate(tower.dragBlock.gameObject);
		// The later fill of Level does not revisit the tower, because that field is already set,
		// so dragBlock stays null.
		tower.dragBlock = null;
	}

	// The prefabs: a turret per cannon level ("MG 1".."SG 4-2") and an enemy per type, named as createEnemy asks.
	static void buildFactory(Level level)
	{
		// The factory sits under the camera object at y = 3000, and buildFactory calls fill on
		// none of its objects.
		RastFactory f = level.rastFactory = Scenes.add<RastFactory>("rastFactory", level.transform);
		Transform t = f.transform;
		t.localPosition = new Vector3(0, 3000, 0);
		f.instRicoshet1Small = clip("ricoshet1Small", t, 6).gameObject;
		f.instRicoshet4 = make("ricoshet4", t, typeof(exSprite));
		foreach (char c in "MHES")
			foreach (string node in Upgrades.NODES)
			{
				// The char and the string join as text, so 'M' with a node "1" gives "MG 1"; this
				// makes one turret per letter of "MHES" and per node.
				Transform cannon = Scenes.obj(c + "G " + node, t).transform;
				make("bg", cannon, typeof(exSprite));
				make("floor", cannon, typeof(exSprite));
				MovieClip turr = clip("turr", cannon, 8);
				Scenes.obj("bullet pos", turr.transform).transform.localPosition = new Vector3(30, 0, 0);
			}
		foreach (Type type in typeof(Enemy).Assembly.GetTypes())
			if (type.IsSubclassOf(typeof(Enemy)))
			{
				Enemy e = (Enemy)Scenes.obj("enemy", t).AddComponent(type);
				// The object is renamed after the enemyType value the new component holds.
				e.name = e.enemyType;
				e.gameObject.AddComponent<exSprite>();
				e.target = Scenes.obj("target", e.transform).transform;
				e.target.localPosition = new Vector3(0, 20, 0);
			}
	}

	/// <summary>
	/// Creates a named child and adds the given components in order.
	/// </summary>
	static GameObject make(string name, Transform parent, params Type[] types)
	{
		GameObject g = Scenes.obj(name, parent);
		foreach (Type type in types)
			g.AddComponent(type);
		return g;
	}

	static MovieClip clip(string name, Transform parent, int frames)
	{
		// A clip is a MovieClip plus an exSprite on one object, with its frame count set.
		MovieClip m = make(name, parent, typeof(MovieClip), typeof(exSprite)).GetComponent<MovieClip>();
		m.totalFrames = frames;
		return m;
	}

	static TextAsset[] texts(string path, int count)
	{
		// Loads path1..pathN from Resources: "Levels/level" with count 3 loads level1 to level3,
		// and Resources.Load gives null for a missing asset.
		TextAsset[] list = new TextAsset[count];
		for (int i = 0; i < count; i++)
			list[i] = Scenes.text(path + (i + 1));
		return list;
	}
}
