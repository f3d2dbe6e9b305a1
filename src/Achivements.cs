/*
 * Loads each achievement's name key, platform ID, description key, icon name and tower-point
 * reward from an XML asset into parallel lists indexed by achievement number. Every frame it
 * checks save data, the current Level and static flags against the rules for indices 0–23. When a
 * rule holds for an achievement not yet recorded, it records it in Saves.curSaves, saves, and
 * queues the index. Queued entries are shown one at a time: a panel slides in, holds for four
 * seconds, slides out, and then the next entry starts.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class Achivements : MonoBehaviour
{
	/// <summary>
	/// Bounds the loop in totalOpened; initAchIDsAndroid and Update use indices up to 23, so the
	/// XML must supply at least that many items.
	/// </summary>
	public static int TOTAL_ACHIEVEMENTS=24;

	/// <summary>
	/// Filled together in Awake, one entry per XML item, so index i in each list refers to the same
	/// achievement.
	/// </summary>
	private List<string > names = new List<string>(); 	// имена
	private List<string > achievementIDs = new List<string>(); 	// ID
	private List<string > descriptions = new List<string>(); 	// описания
	private List<string > imgs= new List<string>(); 	// img
	/// <summary>
	/// Copied into Saves.curSaves.towerPointsAch at the matching index when the achievement is
	/// earned.
	/// </summary>
	private List<int > towerPoints = new List<int >(); 	// очки
	/// <summary>
	/// FIFO queue of achievement indices waiting for display; showAchivement appends and showAch
	/// removes from the front.
	/// </summary>
	private List<int> achToShow = new List<int >();


	public TextAsset xml;

	public Transform particlesR;
	public Transform particlesR2;
	public Transform particlesL;

	public Transform container;

	public GameObject achPartsPrefab;

	public exSpriteFont txtName;
	public exSpriteFont txtDescription;
	public exSprite icon;
	
	/// <summary>
	/// 0 means no panel is animating. showAch sets it to 1 and afterShow resets it, so a newly
	/// earned achievement starts the display only when the panel is idle.
	/// </summary>
	private int state =0;


	public Level level;

	//флаги достижений игрока
	public static bool eyeActive =false;
	/// <summary>
	/// Within this class, Update reads only clockActive, critFire, critShock, clearAllPipes,
	/// speedGears, readBreafing and openDG; clear() resets all of these flags.
	/// </summary>
	public static bool bombActive =false;
	public static bool waveActive =false;
	public static bool clockActive =false;
	
	public static bool machBuyed = false;
	public static bool heavyBuyed=false;
	public static bool sawsBuyed=false;
	public static bool lightBuyed=false;
	
	public static bool critFire=false;
	public static bool critShock=false;
	public static bool clearAllPipes=false;
	public static bool speedGears = false;

	public static bool readBreafing = false;
	public static bool openDG = false;

	public static bool gearMaxSpeed=false;

	public static bool rankLeitenant=false;
	public static bool rankBrigadier=false;
	public static bool rankFieldMarshal=false;

	/// <summary>
	/// Keeps the level-based checks in Update off until initialize has supplied a Level.
	/// </summary>
	private bool initialized=false;

	public static Achivements instance;
	// Use this for initialization
	public void initialize(Level level)
	{
		this.level = level;
		initialized=true;
		// Resets the static flags so that flags left over from an earlier run cannot trigger
		// achievements for this level.
		clear ();

		initializeGamecenter ();
	}

	private void initializeGamecenter()
	{

	}

	/// <summary>
	/// Counts true entries in the first TOTAL_ACHIEVEMENTS slots of achivGetted; if only 0, 3 and 7
	/// are set, it returns 3.
	/// </summary>
	public static int totalOpened()
	{
		int value =0;
		for(int i=0; i<TOTAL_ACHIEVEMENTS; i++)
		{
			if(Saves.curSaves.achivGetted[i])
			{
				value++;
			}
		}

		return value;
	}

	//очистить все флаги
	public void clear()
	{
		eyeActive =false;
		waveActive =false;
		bombActive =false;
		clockActive =false;
		
		machBuyed = false;
		heavyBuyed=false;
		sawsBuyed=false;
		lightBuyed=false;
		
		critFire=false;
		critShock=false;
		clearAllPipes=false;
		speedGears = false;

		readBreafing = false;
		openDG = false;

		gearMaxSpeed=false;

		rankLeitenant=false;
		rankBrigadier=false;
		rankFieldMarshal=false;
	}

	void Awake ()
	{
		instance = this;

		// Keeps this object, and any queued display, alive across scene loads, which lets Update
		// switch between its "game" and "main menu" checks.
		DontDestroyOnLoad (this.gameObject);

		XMLParser parser = new XMLParser ();
		
		XMLNode xmlNode = parser.Parse (xml.text);
		
		XMLNode langNode = xmlNode.GetNodeList ("achivements") [0] as XMLNode;
		
		XMLNodeList list = langNode.GetNodeList ("item");

		
		// Each item needs img and towerPoints attributes plus name, achievementID and
		// descriptionEarned child elements; int.Parse throws if towerPoints is not an integer.
		for (int i=0; i<list.Count; i++) {

			XMLNode tempNode = list [i] as XMLNode;
			imgs.Add(tempNode.GetValue ("@img"));
			towerPoints.Add(int.Parse(tempNode.GetValue ("@towerPoints")));
		

			names.Add ((tempNode.GetNodeList ("name") [0] as XMLNode)["_text"].ToString ());
			achievementIDs.Add ((tempNode.GetNodeList ("achievementID") [0] as XMLNode)["_text"].ToString ());
			descriptions.Add ((tempNode.GetNodeList ("descriptionEarned") [0] as XMLNode)["_text"].ToString ());
		}

		if (Utilites.currentDevice == CurrentDevice.IPAD) {
			transform.localScale = new Vector3(0.9f,0.9f,1f);
		}

		// Must run after the XML load, because it overwrites list entries by index.
		initAchIDsAndroid ();
	}

	private void initAchIDsAndroid()
	{
		// Only these two Android build values replace IDs 0–23; any other build keeps the IDs read
		// from the XML.
		if (Utilites.CURRENT_ANDROID_BUILD == CurrentAndroidBuild.AJAGPLAY) {
			//ПРОД
			achievementIDs[0]="PROD_ACHIEVEMENT_ID_00";
			achievementIDs[1]="PROD_ACHIEVEMENT_ID_01";
			achievementIDs[2]="PROD_ACHIEVEMENT_ID_02";
			achievementIDs[3]="PROD_ACHIEVEMENT_ID_03";
			achievementIDs[4]="PROD_ACHIEVEMENT_ID_04";
			achievementIDs[5]="PROD_ACHIEVEMENT_ID_05";
			achievementIDs[6]="PROD_ACHIEVEMENT_ID_06";
			achievementIDs[7]="PROD_ACHIEVEMENT_ID_07";
			achievementIDs[8]="PROD_ACHIEVEMENT_ID_08";
			achievementIDs[9]="PROD_ACHIEVEMENT_ID_09";
			achievementIDs[10]="PROD_ACHIEVEMENT_ID_10";
			achievementIDs[11]="PROD_ACHIEVEMENT_ID_11";
			achievementIDs[12]="PROD_ACHIEVEMENT_ID_12";
			achievementIDs[13]="PROD_ACHIEVEMENT_ID_13";
			achievementIDs[14]="PROD_ACHIEVEMENT_ID_14";
			achievementIDs[15]="PROD_ACHIEVEMENT_ID_15";
			achievementIDs[16]="PROD_ACHIEVEMENT_ID_16";
			achievementIDs[17]="PROD_ACHIEVEMENT_ID_17";
			achievementIDs[18]="PROD_ACHIEVEMENT_ID_18";
			achievementIDs[19]="PROD_ACHIEVEMENT_ID_19";
			achievementIDs[20]="PROD_ACHIEVEMENT_ID_20";
			achievementIDs[21]="PROD_ACHIEVEMENT_ID_21";
			achievementIDs[22]="PROD_ACHIEVEMENT_ID_22";
			achievementIDs[23]="PROD_ACHIEVEMENT_ID_23";
		} else if (Utilites.CURRENT_ANDROID_BUILD == CurrentAndroidBuild.GOOGLEPLAY) {
			//ТЕСТ
			achievementIDs[0]="TEST_ACHIEVEMENT_ID_00";
			achievementIDs[1]="TEST_ACHIEVEMENT_ID_01";
			achievementIDs[2]="TEST_ACHIEVEMENT_ID_02";
			achievementIDs[3]="TEST_ACHIEVEMENT_ID_03";
			achievementIDs[4]="TEST_ACHIEVEMENT_ID_04";
			achievementIDs[5]="TEST_ACHIEVEMENT_ID_05";
			achievementIDs[6]="TEST_ACHIEVEMENT_ID_06";
			achievementIDs[7]="TEST_ACHIEVEMENT_ID_07";
			achievementIDs[8]="TEST_ACHIEVEMENT_ID_08";
			achievementIDs[9]="TEST_ACHIEVEMENT_ID_09";
			achievementIDs[10]="TEST_ACHIEVEMENT_ID_10";
			achievementIDs[11]="TEST_ACHIEVEMENT_ID_11";
			achievementIDs[12]="TEST_ACHIEVEMENT_ID_12";
			achievementIDs[13]="TEST_ACHIEVEMENT_ID_13";
			achievementIDs[14]="TEST_ACHIEVEMENT_ID_14";
			achievementIDs[15]="TEST_ACHIEVEMENT_ID_15";
			achievementIDs[16]="TEST_ACHIEVEMENT_ID_16";
			achievementIDs[17]="TEST_ACHIEVEMENT_ID_17";
			achievementIDs[18]="TEST_ACHIEVEMENT_ID_18";
			achievementIDs[19]="TEST_ACHIEVEMENT_ID_19";
			achievementIDs[20]="TEST_ACHIEVEMENT_ID_20";
			achievementIDs[21]="TEST_ACHIEVEMENT_ID_21";
			achievementIDs[22]="TEST_ACHIEVEMENT_ID_22";
			achievementIDs[23]="TEST_ACHIEVEMENT_ID_23";
		}
	}

	public void Update()
	{
		// Level-based checks need the "game" scene, a completed initialize call and a non-null
		// level; the menu checks below need only the "main menu" scene.
		bool checkLevel = Application.loadedLevelName == "game" && initialized && level != null;
		// True only while the level is in LEVEL_COMPLETE or GAME_COMPLETE, so rules that use it
		// fire on the results state.
		bool checkLevelComplete = checkLevel && (level.state == GameState.LEVEL_COMPLETE || level.state == GameState.GAME_COMPLETE);
		bool checkMenu=Application.loadedLevelName == "main menu";
		bool checkChallenge = Level.isChallenge;

		// The achivGetted guard in every check stops each rule from firing again once it has been
		// recorded.
		if (checkLevel && !checkChallenge && !Saves.curSaves.achivGetted [0] && Saves.curSaves.enemiesCount >= 100) {
			showAchivement(0);
		}

		if (checkLevel  && !checkChallenge &&!Saves.curSaves.achivGetted [1] && Saves.curSaves.enemiesCount >= 3000) {
			showAchivement(1);
		}

		// Needs health to equal exactly 350 at completion, and a levelIndex above 1.
		if (checkLevel  && !checkChallenge && !Saves.curSaves.achivGetted [2] && Level.levelIndex>1 && checkLevelComplete &&  level.health == 350f ) {
			showAchivement(2);
		}

		if (checkLevel  && !checkChallenge &&  !Saves.curSaves.achivGetted [3] && checkLevelComplete &&  level.money  >= 10000) {
			showAchivement(3);
		}

		if (checkLevel  && !checkChallenge &&  !Saves.curSaves.achivGetted [4] && checkLevelComplete && level.money >= 50000) {
			showAchivement(4);
		}

		if (checkLevel && !Saves.curSaves.achivGetted [5] && clockActive) {
			showAchivement(5);
		}

		if (checkLevel && !checkChallenge && !Saves.curSaves.achivGetted [6] &&  level.tower.cannons.Count >= 10) {
			showAchivement(6);
		}

		if (checkLevel  && !Saves.curSaves.achivGetted [7] && Saves.curSaves.enemiesCountSplash >= 100) {
			showAchivement(7);
		}

		if (checkLevel  && !Saves.curSaves.achivGetted [8] && Saves.curSaves.enemiesCountChain >= 100) {
			showAchivement(8);
		}
		
		if (checkLevel && !Saves.curSaves.achivGetted [9] && Saves.curSaves.enemiesCountCrit>=100) {
			showAchivement(9);
		}

		// Fires when health is at most 5% of 350, that is at most 17.5: health 17 qualifies, while
		// 18 gives about 0.0514 and does not.
		if (checkLevel && !checkChallenge &&  !Saves.curSaves.achivGetted [10] && checkLevelComplete && (level.health/350f <= 0.05)) {
			showAchivement(10);
		}

		if (checkLevel && !Saves.curSaves.achivGetted [11] && critFire) {
			showAchivement(11);
		}

		if (checkLevel  && !Saves.curSaves.achivGetted [12] && critShock) {
			showAchivement(12);
		}

		// Earned once every level below TOTAL_LEVELS_ALL has three stars.
		if (checkLevel && !Saves.curSaves.achivGetted [13]) {
			bool hasAll3Stars=true;
			// Stops at the first level below three stars; levels 0 to TOTAL_LEVELS_ALL-1 are
			// checked.
			for(int i=0; i<Utilites.TOTAL_LEVELS_ALL; i++){

				if(Saves.curSaves.stars[i]<3){
					hasAll3Stars=false;
					break;
				}
			}

			if(hasAll3Stars){
				showAchivement(13);
			}
		}
		
		if (checkLevel && !Saves.curSaves.achivGetted [14]) {
			int completes = Saves.curSaves.challengeLevelsCompleted ();
			if(completes >= Utilites.TOTAL_LEVELS_CHALLENGE){
				showAchivement(14);
			}
		}
		
		if (checkLevel && !Saves.curSaves.achivGetted [15] && clearAllPipes) {
			showAchivement(15);
		}
		
		if (checkMenu && !Saves.curSaves.achivGetted [16] && speedGears) {
			showAchivement(16);
		}

		// The rank thresholds are 5, 10 and 13. A save that jumps straight to 13 fires all three
		// in the same frame, and they are queued in the order 17, 18, 19.
		if (checkMenu && !Saves.curSaves.achivGetted [17] && (Saves.curSaves.getRangIndex() >=5)) {
			showAchivement(17);
		}

		if (checkMenu && !Saves.curSaves.achivGetted [18] && (Saves.curSaves.getRangIndex() >=10)) {
			showAchivement(18);
		}

		if (checkMenu && !Saves.curSaves.achivGetted [19] && (Saves.curSaves.getRangIndex() >=13)) {
			showAchivement(19);
		}

		int countGoldRecords = Saves.curSaves.goldTowersCountCompaign;

		if (checkMenu && !Saves.curSaves.achivGetted [20] && countGoldRecords >= 5) {
			showAchivement(20);
		}

		if (checkMenu && !Saves.curSaves.achivGetted [21] && countGoldRecords >= Utilites.TOTAL_LEVELS_ALL) {
			showAchivement(21);
		}
		

		if (checkMenu && !Saves.curSaves.achivGetted [22] && readBreafing) {
			showAchivement(22);
		}
		
		if (checkMenu && !Saves.curSaves.achivGetted [23] && openDG) {
			showAchivement(23);
		}
	}

	private void showAchivement(int ind)
	{
		// The IndexOf test also keeps an index from being queued twice.
		if (!Saves.curSaves.achivGetted [ind] && achToShow.IndexOf(ind)==-1) {

			Saves.curSaves.achivGetted[ind]=true;
			Saves.curSaves.towerPointsAch [ind]= towerPoints[ind];

			// Saves before the panel is shown, so the achievement stays recorded even if the
			// display never finishes.
			Saves.save ();

			gamecenterSubmitAch( achievementIDs[ind]);
			GPGSubmitAch(achievementIDs[ind]);

			achToShow.Add (ind);
			// When a panel is already animating, the index waits in the queue until afterShow
			// reaches it.
			if(state==0){
				showAch();
			}
		}
	}

	private void showAch()
	{
		container.gameObject.SetActive (true);

		state = 1;

		int ind = achToShow [0];
		achToShow.RemoveAt (0);

		txtName.GetComponent<UILocalize>().SetKey(names[ind]);
		txtDescription.GetComponent<UILocalize>().SetKey(descriptions[ind]);

		// When the auto-size component reports three lines, both texts sit higher (62 and 84) than
		// the defaults (48 and 75).
		bool isTwoLinesDescr =(txtDescription.GetComponent<exSpriteFontAutoSize>().linesCount==3);

		Utilites.setLocalPosY(txtDescription.transform,isTwoLinesDescr?62f:48);
		Utilites.setLocalPosY(txtName.transform,isTwoLinesDescr?84f:75);

		// The icon sprite is looked up in the atlas by the name "Achievement_" followed by the
		// item's img attribute.
		icon.SetSprite (icon.atlas, icon.atlas.GetIndexByName ("Achievement_" + imgs [ind]), false);
		icon.UpdateMesh (icon.meshFilter.mesh);

		// The root object is placed off-screen first; only the container moves, and it moves
		// toward the target picked below.
		setInitPosition ();

		Vector3 position;
		if(Application.loadedLevelName=="main menu"){
			position = new Vector3(0,-100,0);
		}
		else{
			// In the game scene the panel slides to x 370, or 400 on iPad; in the main menu it
			// drops to y -100.
			position = new Vector3(370,0,0);
			if(Utilites.currentDevice == CurrentDevice.IPAD){
				position.x+=30;
			}
		}
		HOTween.To (container, 0.7f, new TweenParms ().Prop ("localPosition", position)
		                                            .Ease (EaseType.EaseOutBack)
		                                            .OnComplete (hidePanel));

		addParts (particlesR);
		addParts (particlesR2);
		addParts (particlesL);

		SoundManager.playAchivementOpen ();
	}

	/// <summary>
	/// Converts the screen's top-left corner to world space and uses it as the root's local
	/// position. The menu layout centres on x 0 and sits 10 above the top edge; the game layout
	/// shifts 190 left and fixes y at 100.
	/// </summary>
	public void setInitPosition ()
	{
		Vector3 pos;
		if(Application.loadedLevelName=="main menu"){
			pos = Camera.main.ScreenToWorldPoint(new Vector2(0,Screen.height));
			pos.x = 0;
			pos.y+=10;
		}
		else{
			pos = Camera.main.ScreenToWorldPoint (new Vector2(0,Screen.height));
			pos.x -=190;
			pos.y = 100;
		}
	
		Utilites.setLocalPosXY (transform, pos.x, pos.y);
	}

	private void addParts(Transform parts)
	{
		// Each marker only supplies a local position and rotation; the spawned copy is parented to
		// this object and gets AutoRemoveParticleSystem.
		Transform t =(Instantiate (achPartsPrefab) as GameObject).transform;
		t.parent = transform;
		t.localPosition =  parts.localPosition;
		t.localRotation = parts.localRotation;
		t.gameObject.AddComponent<AutoRemoveParticleSystem> ();
	}

	private void hidePanel()
	{
		// Holds for 4 seconds, then returns the container to its local origin over 0.7 seconds and
		// calls afterShow.
		HOTween.To (container, 0.7f, new TweenParms ().Prop ("localPosition", new Vector3 ())
		                                             .OnComplete (afterShow)
		                                             .Delay(4));
	}
	
	private void afterShow()
	{
		state = 0;
		container.gameObject.SetActive (false);

		// Chains the next queued achievement, so several earned in one frame play one after
		// another.
		if (achToShow.Count > 0) {
			showAch();
		}
	}

	public void gamecenterCheckAch()
	{

	}

	private void gamecenterAchievementsInfoLoaded()
	{
	}

	private void gamecenterSubmitAch(string achievementID)
	{
	}

	private void GPGSubmitAch(string achievementID)
	{
	}

	public void submitAllAchAndroid()
	{
		// Loops over the ID count and reads achivGetted at the same index; nothing is submitted
		// when curSaves is null.
		int countAch = achievementIDs.Count;
		for(int ii=0; ii<countAch; ii++)
		{
			if(Saves.curSaves!=null && Saves.curSaves.achivGetted[ii])
			{
				GPGSubmitAch(achievementIDs[ii]);
			}
		}
	}
}
