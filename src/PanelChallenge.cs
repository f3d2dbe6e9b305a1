/*
 * Shows the conditions and reward for a challenge level. show parses the level's challenge XML
 * into the static LevelChallengeSettings fields, and InitializeGUI turns those fields into
 * localized lines. Play loads the scene named "fon" plus bgInd. state is 1 only between show and
 * hide; InitializeGUI also runs from the title's text-processing callback and returns early while
 * state is 0. show records the menu state, and hide restores it after the slide-up tween. The
 * background shadow is optional, and a click on it closes the panel once the slide-in finishes.
 */
using UnityEngine;
using System;
using Holoville.HOTween; 
using Holoville.HOTween.Core; 
using ArabicSupport; 

public class PanelChallenge : MonoBehaviour {
    /// <summary>
    /// This is 0 while the panel is hidden and 1 from show until hide; InitializeGUI does nothing
    /// at 0.
    /// </summary>
    public int state = 0;
    public GameObject rewardContainer;
    public exSpriteFont textTowerPoints;
    public exSpriteFont txtLevel;
	public exSpriteFont txtTowerHealth;
	public exSpriteFont txtTowerStoreys;
	public exSpriteFont txtMaxCannons;
	public exSpriteFont txtCannonsType;
	public exSpriteFont txtUpgradesLevel;
    public exSpriteFont txtSuperWeapon;
    public exSpriteFont txtCharges;
    
    public exSpriteFont txtRewardTowerPoints;
    public exSpriteFont txtRewardEtherium;
    public exButtonText btPlay;
    public exButton btClose;
    public GameObject spComplete;
    public exSprite line;
    
    int bgInd = 1;
    public TextAsset[] levelsChallengeText = new TextAsset[15];
    MainMenu mainMenu;
    /// <summary>
    /// This is the menu state captured in show, restored by setMainMenuStates when hide's tween
    /// completes, so the panel returns to whichever screen opened it.
    /// </summary>
    MainMenuState prevState;
	// Use this for initialization
    void Start()
    {
        btPlay.onClick += new EventHandler(HandleBtPlayonClick);
        btClose.onClick += new EventHandler(hide);
        state = 0;
        // Hooked here so that processing the title text reruns InitializeGUI; the state guard
        // keeps it idle before show.
        txtLevel.GetComponent<exSpriteFontAutoSize>().onProcessText = InitializeGUI; 
    }

	public void show(int levelInd, MainMenu mm, bool showBlackBg )
	{		       
		mainMenu = mm;		
        // The state is captured before it is switched to ANIMATION.
        prevState = mainMenu.state;
        mainMenu.state = MainMenuState.ANIMATION;
        // state is set before any text is localized, so the callback path already passes the
        // guard.
        state = 1;
        SoundManager.playWindow ();
        TextAsset levelBriefing = levelsChallengeText[Level.levelIndex];
        XMLParser parser = new XMLParser();
        XMLNode rootNode = parser.Parse(levelBriefing.text);

        XMLNode node = rootNode.GetNodeList("level")[0] as XMLNode;
        bgInd = int.Parse(node.GetValue("@bg"));
        XMLNode settings = node.GetNodeList("settings")[0] as XMLNode;

        // These fields are static, so they still hold when the level loads after Play; int.Parse
        // throws if an attribute is missing or is not an integer.
        LevelChallengeSettings.towerPoints = int.Parse(settings.GetValue("@towerPoints"));
        LevelChallengeSettings.charges1 = int.Parse(settings.GetValue("@charges1"));
        LevelChallengeSettings.charges2 = int.Parse(settings.GetValue("@charges2"));
        LevelChallengeSettings.charges3 = int.Parse(settings.GetValue("@charges3"));
        LevelChallengeSettings.eye = settings.GetValue("@eye");
        LevelChallengeSettings.towerLevel = int.Parse(settings.GetValue("@towerLevel"));
        LevelChallengeSettings.towerHealth = int.Parse(settings.GetValue("@towerHealth"));
        LevelChallengeSettings.globalUpgrades = int.Parse(settings.GetValue("@globalUpgrades"));
        LevelChallengeSettings.maxCannons = int.Parse(settings.GetValue("@maxCannons"));
        // Each flag is true only when its attribute is exactly the lowercase "true".
        LevelChallengeSettings.machinegun = settings.GetValue("@machinegun") == "true";
        LevelChallengeSettings.heavygun = settings.GetValue("@heavygun") == "true";
        LevelChallengeSettings.lightning = settings.GetValue("@lightning") == "true";
        LevelChallengeSettings.saws = settings.GetValue("@saws") == "true";
            
		
		// Any star count above 0 marks the challenge as passed, which shows the completion mark
		// and hides the reward.
		bool prevChallengePassed = Saves.curSaves.starsChallenge[Level.levelIndex] > 0;

        spComplete.gameObject.SetActive(prevChallengePassed);
        rewardContainer.SetActive(!prevChallengePassed);
        
		Utilites.setPosX(transform, 0);
		// With showBlackBg false no shadow is shown here, but hide still calls hideShadow.
		if (showBlackBg)
        	mainMenu.backBgForPanels.showShadow();
		Vector3 vec3 = new Vector3(0, 0, transform.position.z);
        HOTween.To(transform, 0.7f, new TweenParms().Prop("position", vec3).Ease(EaseType.EaseOutBack).OnComplete(onShow));

        txtLevel.GetComponent<UILocalize>().replaceForXXX = levelInd.ToString();
        txtLevel.GetComponent<UILocalize>().OnLocalize();  

        InitializeGUI();
        
    }

    /// <summary>
    /// Also runs through the level title's text callback set in Start, so the localized texts are
    /// rebuilt again when the text is processed while the panel is shown.
    /// </summary>
    void InitializeGUI() {
        if (state == 0)
            return;
        // The XML is parsed again because @maxTower is not kept in the settings.
        TextAsset levelBriefing = levelsChallengeText[Level.levelIndex];
        XMLParser parser = new XMLParser();
        XMLNode rootNode = parser.Parse(levelBriefing.text);

        XMLNode node = rootNode.GetNodeList("level")[0] as XMLNode;
        txtTowerHealth.GetComponent<UILocalize>().replaceForXXX = LevelChallengeSettings.towerHealth.ToString();
        txtTowerHealth.GetComponent<UILocalize>().SetKey("Tower_Health");        
        txtTowerStoreys.GetComponent<UILocalize>().textRight = " " + node.GetValue ("@maxTower");
        txtTowerStoreys.GetComponent<UILocalize>().SetKey("Max_Storeys");
        txtMaxCannons.GetComponent<UILocalize>().textRight = " " + LevelChallengeSettings.maxCannons;
        txtMaxCannons.GetComponent<UILocalize>().SetKey("Max_Turrets");
        
        // type counts the allowed turret kinds, from 0 to 4, and chooses how the text is phrased.
        int type = 0;
        if (LevelChallengeSettings.machinegun)
            type++;
        if (LevelChallengeSettings.heavygun)
            type++;
        if (LevelChallengeSettings.saws)
            type++;
        if (LevelChallengeSettings.lightning)
            type++;

        string text = string.Empty;
        string only = string.Empty;
        if (type == 0)
            text = Localization.Get("No_Turrets");
        else if (type == 1)
        {
            // With one kind allowed, e.g. machineguns only, the text reads "Only Machine Guns".
            only = Localization.Get("Only") + " ";
            if (LevelChallengeSettings.machinegun)
                text += only + Localization.Get("Machine Guns");
            if (LevelChallengeSettings.heavygun)
                text += only + Localization.Get("Heavy Cannons");
            if (LevelChallengeSettings.saws)
                text += only + Localization.Get("Saw Launchers");
            if (LevelChallengeSettings.lightning)
                text += only + Localization.Get("Lightnings");
        }
        else if (type == 2)
        {
            // Two kinds are joined with "And", e.g. heavy guns and saws give "Heavy Cannons And
            // Saw Launchers"; lightning, being checked last, is always the second name, so it
            // always takes the joiner.
            if (LevelChallengeSettings.machinegun)
                text += Localization.Get("Machine Guns");
            if (LevelChallengeSettings.heavygun)
                text += text == string.Empty ? Localization.Get("Heavy Cannons") : " " + Localization.Get("And") + " " + Localization.Get("Heavy Cannons");
            if (LevelChallengeSettings.saws)
                text += text == string.Empty ? Localization.Get("Saw Launchers") : " " + Localization.Get("And") + " " + Localization.Get("Saw Launchers");
            if (LevelChallengeSettings.lightning)
                text += " " + Localization.Get("And") + " " + Localization.Get("Lightnings");
        }
        else if (type == 3)
        {
            // With three kinds allowed, the text names the missing one, e.g. "No Saw Launchers".
            only = Localization.Get("No") + " ";
            if (!LevelChallengeSettings.machinegun)
                text += only + Localization.Get("Machine Guns");
            if (!LevelChallengeSettings.heavygun)
                text += only + Localization.Get("Heavy Cannons");
            if (!LevelChallengeSettings.saws)
                text += only + Localization.Get("Saw Launchers");
            if (!LevelChallengeSettings.lightning)
                text += only + Localization.Get("Lightnings");
        }
        else if (type == 4)
        {
            text = Localization.Get("All_turrets_type");
        }


        // setValue takes the composed text directly rather than a key.
        txtCannonsType.GetComponent<UILocalize>().setValue(text);
		
		txtUpgradesLevel.GetComponent<UILocalize>().textRight = " " + LevelChallengeSettings.globalUpgrades;
        txtUpgradesLevel.GetComponent<UILocalize>().SetKey("Upgrades_level");
		
        // The key is chosen by priority: all three charges above 0, then charges1 or eye set to
        // "always", then charges2, then charges3.
        string key = "";
        if (LevelChallengeSettings.charges1 > 0 && LevelChallengeSettings.charges2 > 0 && LevelChallengeSettings.charges3 > 0)
            key = "All_weapons";
        else if (LevelChallengeSettings.charges1 > 0 || LevelChallengeSettings.eye == "always")
            key = "The_Eye_only";
        else if (LevelChallengeSettings.charges2 > 0)
            key = "The _Lightning_wave";
        else if (LevelChallengeSettings.charges3 > 0)
            key = "The_Airstrike_only";
        else
            key = "No_super_weapons";
        
        // When all charges are zero this overrides the key to "No_super_weapons", even if eye is
        // "always".
        if (LevelChallengeSettings.charges1 == 0 && LevelChallengeSettings.charges2 == 0 && LevelChallengeSettings.charges3 == 0)
        {
            key = "No_super_weapons";
        }
        txtSuperWeapon.GetComponent<UILocalize>().SetKey(key);
        // The total of all three charges is shown, e.g. 2, 0 and 1 show 3.
        int charges = LevelChallengeSettings.charges1 + LevelChallengeSettings.charges2 + LevelChallengeSettings.charges3;
        txtCharges.GetComponent<UILocalize>().textRight = charges.ToString();
        txtCharges.GetComponent<UILocalize>().OnLocalize();  

        txtRewardTowerPoints.text = "+" + LevelChallengeSettings.towerPoints;
        // The etherium reward is always shown as "+1".
        txtRewardEtherium.text = "+1";
        
    }

    void onShow()
    {
        mainMenu.backBgForPanels.mouseInteractive.onClick += new EventHandler(hide);
        mainMenu.state = MainMenuState.CHALLENGE;
    }

    public void hide(object sender, EventArgs e)
    {
        // state drops to 0 first, so the title callback stops rebuilding the texts.
        state = 0;
        
        mainMenu.backBgForPanels.hideShadow(0); 
        Vector3 vec3 = new Vector3(0, 900, transform.position.z);
        HOTween.To(transform, 0.7f, new TweenParms().Prop("position", vec3).OnComplete(setMainMenuStates));
        // Removing a new delegate works because delegates compare equal by target and method.
        mainMenu.backBgForPanels.mouseInteractive.onClick -= new EventHandler(hide);
    }

    void setMainMenuStates()
    {
        mainMenu.state = prevState;
    }

    void HandleBtPlayonClick(object sender, EventArgs e)
    {
        // bgInd comes from the latest show, or is 1 before any show.
        LoadingPanel.instance.loadLevel("fon" + bgInd);
    }
}
