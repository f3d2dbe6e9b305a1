/*
 * Runs the main menu scene from the camera object it sits on. Start bootstraps the game when the
 * scene is opened without the loading panel, then sizes the camera, applies saved volumes and
 * initializes the options panel, upgrades and map, passing this instance to them. After that it
 * adjusts the layout for phones and wires the button handlers, and it can jump straight to the map
 * when returning from a level. The state field records which screen or panel is in front, and
 * Update uses it to route the Android back button. hide and showMainMenu slide the menu containers
 * off and back on screen, while updateGPGSButtons switches the sign-in and achievement buttons
 * every frame.
 */
using UnityEngine;
using Holoville;
using Holoville.HOTween;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Needs a Camera on the same GameObject, because Start and leftBound read it through GetComponent.
/// </summary>
public class MainMenu : MonoBehaviour
{
	public exButton btLang;
	public PanelLanguage panelLanguage;
    
	public PanelYesNo panelQuit;
    
    //google play game services
    public exButton btGamecenter;
    public exButtonText btGPAchivements;
    public MouseInteractive btGPAchivementsSignIn;
    public GameObject txtConnectingGPGS;
    /// <summary>
    /// Connecting flag and countdown in seconds, both driven by updateGPGSButtons. Sign-in resets
    /// the countdown to 5, and the buttons come back once it runs out.
    /// </summary>
    bool isGPGSConnecting = false;
    float connectingTime = 5f;
    public PanelInfo panelGPGSError;

    public CannonImages cannonImages;
    
    public Transform mainContainerTop;
    public Transform mainContainerBottom;
    public Transform containerFon;
    public Transform gearsBottom1;
    public Transform gearsBottom2;
    public Transform gearsTop;

    
    /// <summary>
    /// Written directly and through the state property. HandleBtPlayonClick acts only while it is
    /// MENU, and Update picks its back-button action from it.
    /// </summary>
    MainMenuState _state;
    
    
    public BackBg backBg;
    public BackBg backBgForPanels;
    
    public MouseInteractive btPlay;
    public MouseInteractive btCredits;
    public exButton btOptions;
    public exButton btOptionsClose;
    public exButton btOptionsEula;
    public Transform containerTop;
    public Transform containerBottom;
    public Transform containerTitle;
    public PanelOptions panelOptions;
    public Transform btOptionContainer;
    public Map map;
    public exButton btMenuSelLevel;
    
    public Transform bgPodval;
    
    public GlobalUpgradeMenu upgrPanel;
    
    public PanelCredits panelCredits;
    public PanelGDRP panelGDRP;

    /// <summary>
    /// World position of the screen's bottom-left corner. Each read calls GetComponent and
    /// ScreenToWorldPoint again.
    /// </summary>
    public Vector3 leftBound { get { return GetComponent<Camera>().ScreenToWorldPoint(new Vector3(0, 0, 0)); } }

    public MainMenuState state
    {
        get { return _state; }
        set { _state = value; }
    }

    void Start()
    {
        // A null loading panel means this scene was started directly. Utilities and saves are
        // loaded and splash is requested, and the rest of Start still runs this frame because
        // LoadLevel completes later.
        if (LoadingPanel.instance == null)
        {
            //если start level
            Utilites.initialize();
            Saves.load();
            Application.LoadLevel("splash");
        }

        // Android tablets keep the orthographic size set on the camera; every other device takes
        // the shared camera size.
        if (Utilites.currentDevice != CurrentDevice.ANDROID_TAB)
            GetComponent<Camera>().orthographicSize = Utilites.cameraSize;

        //set music volume
        SoundManager.instance.audioSrcMusic.volume = Saves.curSaves.musicVol;
        SoundManager.instance.audioSrcSounds.volume = Saves.curSaves.soundVol;

        panelOptions.initialize(this);

        Upgrades.initialize();
        upgrPanel.initialize(this);

        map.initialize(this);

        if (Utilites.isPhone)
        {
            // Phones get one of two button layouts, chosen by whether the camera size equals the
            // iPhone size. The gears are dimmed to alpha 70/255, about 0.27.
            if (Utilites.cameraSize == Utilites.cameraSizeIPhone)
            {
                btPlay.transform.setLocalPosY(15);

                btCredits.transform.setLocalPosY(-70);
            }
            else
            {
                btPlay.transform.setLocalPosY(30);

                btCredits.transform.setLocalPosY(-60);
            }

            gearsBottom1.GetComponent<AlphaController>().setAlpha(70f/255);
            gearsBottom2.GetComponent<AlphaController>().setAlpha(70f / 255);

            containerFon.setLocalPosY( -10);
            containerTitle.setLocalPosY(-365);
        }

        btPlay.onClick += HandleBtPlayonClick;
        btCredits.onClick += HandleBtCreditsonClick;
        btOptions.onClick += panelOptions.show;

        // Returning from a level can ask for the map at once. A null sender makes
        // HandleBtPlayonClick hide the menu with a zero-length tween. showGameComplete is not
        // cleared here: the map clears it as it opens the congratulations scene.
        if (Utilites.showSelectLevel || Utilites.showUpgradeMenu || Utilites.showGameComplete)
        {
            Utilites.showSelectLevel = false;
            HandleBtPlayonClick(null, null);

            if (Utilites.showUpgradeMenu)
                Utilites.showUpgradeMenu = false;
        }

        // These buttons are found by object name. When no such object exists in the scene, no
        // handler is attached.
        GameObject obj = GameObject.Find("txtClearSaves");
        if (obj != null)
            obj.GetComponent<MouseInteractive>().onClick += clearSavesClick;

        obj = GameObject.Find("txtGotoCongratulations");
        if (obj != null)
			obj.GetComponent<MouseInteractive>().onClick += gotoGongrat;

		if(Achivements.instance != null)
            Achivements.instance.gamecenterCheckAch();


		// Only the yes button is wired here, so it quits the application.
		panelQuit.btYes.onClick += closeApp;
  

        //flurry - отправитель кода канала распространения для Андроид - Google Play
        if (!Saves.curSaves.isAndroidChannelSent)
        {
            Saves.curSaves.isAndroidChannelSent = true;
            FlurryManagerMy.logEventWithParameter("Channel", "channel", "Google Play");
            Saves.save();
        }

        #region Google Play Game Services

        // Both achievement buttons start visible and the connecting text hidden. For under-age
        // users both buttons are hidden, and updateGPGSButtons never shows them again because its
        // whole body is skipped for them.
        txtConnectingGPGS.gameObject.SetActive(false);

        btGamecenter.gameObject.SetActive(false);
        btGPAchivements.gameObject.SetActive(true);
        btGPAchivementsSignIn.gameObject.SetActive(true);

        if (Utilites.isUserUnderAge)
        {
            btGPAchivements.gameObject.SetActive(false);
            btGPAchivementsSignIn.gameObject.SetActive(false);
        } 

        btGPAchivements.onClick += HandleBtGPAchivementsonClick;
        btGPAchivementsSignIn.onClick += HandleBtGPAchivementsSignInonClick;

        // OK and close both return state to MENU, so the next back press opens the quit panel
        // instead of hiding the error panel.
        panelGPGSError.btOk.onClick += HandlePanelGPGSErrorbtOkonClick;
        panelGPGSError.btClose.onClick += HandlePanelGPGSErrorbtOkonClick;

        #endregion

        // The consent panel is shown at every start while this save flag is false.
        if (!Saves.curSaves.GDRP_SHOWN)
        {
            panelGDRP.show();
        }
		
		btLang.onClick += HandleBtLangonClick;
    }

	void HandleBtLangonClick (object sender, EventArgs e)
	{
		panelLanguage.show(sender , e);
	}

    void HandlePanelGPGSErrorbtOkonClick(object sender, EventArgs e)
    {
        state = MainMenuState.MENU;
    }

    void OnEnable()
    {
        
    }

    void OnDisable()
    {
       
    }        

    #region Google Play Game Services
  
    //ответ статуса аутентификации из GPGSManager
    void GpgsAuthenticationSucceededEvent(string param)
    {
        isGPGSConnecting = false;
        txtConnectingGPGS.gameObject.SetActive(false);
        Debug.Log("GPGS authenticationSucceededEvent: " + param);
    }

    /// <summary>
    /// Besides ending the connecting phase, it shows the error panel and sets GPGS_ERROR so the
    /// back button closes that panel.
    /// </summary>
    void GpgsAuthenticationFailedEvent(string error)
    {
        isGPGSConnecting = false;
        txtConnectingGPGS.gameObject.SetActive(false);
        Debug.Log("GPGS authenticationFailedEvent: " + error);
        panelGPGSError.show();

        state = MainMenuState.GPGS_ERROR;
    }

     
    /// <summary>
    /// Hides both buttons and shows the connecting text for a 5-second window. If nothing ends it
    /// sooner, updateGPGSButtons brings the sign-in button back when the window runs out.
    /// </summary>
    void HandleBtGPAchivementsSignInonClick(object sender, System.EventArgs e)
    {
        txtConnectingGPGS.gameObject.SetActive(true);
        btGPAchivementsSignIn.gameObject.SetActive(false);
        btGPAchivements.gameObject.SetActive(false);
        isGPGSConnecting = true;
        connectingTime = 5;
        Debug.Log("CONNECTING GPGS");
    }

    void HandleBtGPAchivementsonClick(object sender, System.EventArgs e)
    {
        GPGSManager.Instance.showAchievements();
    }

    #endregion

    void closeApp(object sender, System.EventArgs e )
    {
        Application.Quit();
    }
    
    void HandleBtGamecenteronClick (object sender, EventArgs e)
    {
        

    }
    
    void gotoGongrat(object sender, System.EventArgs e )
    {
        LoadingPanel.instance.loadLevel("congratulations");
    }
    void clearSavesClick(object sender, EventArgs e)
    {
        // The emptied save is written before splash reloads, so the reload reads it.
        Saves.curSaves.clear();
        Saves.save();

        // Achievements, where the splash made them, are cleared and their object destroyed before
        // splash is reloaded with the emptied save.
        if (Achivements.instance != null)
        {
            Achivements.instance.clear();
            Destroy(Achivements.instance.gameObject);
        }

        Application.LoadLevel("splash");

    }

    
    void HandleBtCreditsonClick(object sender, EventArgs e)
    {
        panelCredits.show();
    }

    /// <summary>
    /// Acts only from MENU. Switching to ANIMATION makes further play clicks do nothing until
    /// showMainMenu restores MENU. A null sender, as sent from Start, gives t = 0 and so an instant
    /// slide instead of 0.7 seconds.
    /// </summary>
    void HandleBtPlayonClick(object sender, EventArgs e)
    {
        if (state == MainMenuState.MENU)
        {
            state = MainMenuState.ANIMATION;

            map.show();

            float t = 0.7f;
            if (sender == null) t = 0;

            hide(t);
        }
    }

    public void hide(float t)
    {
        // Only x changes, to -1000 world units, while y and z are kept. The alpha fade always
        // takes 0.4 seconds, even when t is 0.
        Vector3 pos = new Vector3(-1000, containerBottom.position.y, containerBottom.position.z);
        HOTween.To(containerBottom, t, new TweenParms().Prop("position", pos));
        containerBottom.GetComponent<AlphaController>().hide(0.4f);

        pos = new Vector3(-1000, containerTitle.transform.position.y, containerTitle.transform.position.z);
        HOTween.To(containerTitle, t, new TweenParms().Prop("position", pos));
        containerTitle.GetComponent<AlphaController>().hide(0.4f);

        // Disabling the exButton component leaves the options button visible.
        btOptions .enabled = false;
    }

    /// <summary>
    /// Reverses hide: the containers slide back to world x 0 over 0.7 seconds and fade to full
    /// alpha. State returns to MENU, so play clicks work again.
    /// </summary>
    public void showMainMenu()
    {
        state = MainMenuState.MENU;

        Vector3 pos = new Vector3(0, containerBottom.position.y, containerBottom.position.z);
        HOTween.To(containerBottom, 0.7f, new TweenParms().Prop("position", pos));
        containerBottom.GetComponent<AlphaController>().show(1f); 

        pos = new Vector3(0, containerTitle.transform.position.y, containerTitle.transform.position.z);
        HOTween.To(containerTitle, 0.7f, new TweenParms().Prop("position", pos));
        containerTitle.GetComponent<AlphaController>().show(1f);

        btOptions.enabled = true;
    }

    /// <summary>
    /// Turns the background container and all three gear transforms on or off together.
    /// </summary>
    public void showHideFon(bool isShow)
    {
        containerFon.gameObject.SetActive(isShow);
        gearsBottom1.gameObject.SetActive(isShow);
        gearsBottom2.gameObject.SetActive(isShow);
        gearsTop.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// On a back press in MENU the quit panel is toggled, and in most other states the panel
    /// belonging to that state is closed. LEVEL_UP ignores the press, and SHOP passes it to the
    /// upgrade panel's own input handler. The GPGS buttons are updated every frame whether or not
    /// back was pressed.
    /// </summary>
    void Update()
    {
        if (AndroidButtons.isBackDown())
        {
            if (state == MainMenuState.MENU)
            {
                if (panelQuit.isShow) panelQuit.hide(null, null);
                else panelQuit.show();
            }
            else if (state == MainMenuState.CREDITS)
            {
                panelCredits.hide(null, null);
            }
            else if (state == MainMenuState.MAP)
            {
                map.hide(null, null);
            }
            else if (state == MainMenuState.OPTIONS)
            {
                panelOptions.hide(null, null);
            }
            else if (state == MainMenuState.ENCICLOPEDIA)
            {
                map.panelEnc.hide(null, null);
            }
            else if (state == MainMenuState.ACHIEVEMENTS)
            {
                map.panelAchievements.hide(null, null);
            }
            else if (state == MainMenuState.BRIEFING)
            {
                map.panelBriefing.hide(null, null);
            }
            else if (state == MainMenuState.CHALLENGE)
            {
                map.panelChallenge.hide(null, null);
            }
            else if (state == MainMenuState.STATISTIC)
            {
                map.panelRanksCurrent.panelStatistic.hide(null, null);
            }
            else if (state == MainMenuState.LEVEL_UP)
            {
                
            }
            else if(state == MainMenuState.CHALLENGE_SELECT)
            {
                map.panelChallengeSelect.hide(null, null);
            }
            else if (state == MainMenuState.SHOP)
            {
				map.panelUpgrade.updateAndroidInput();
            }
            else if (state == MainMenuState.GPGS_ERROR)
            {
                panelGPGSError.hide();
            }
        }

        updateGPGSButtons();
    }


    /// <summary>
    /// Each frame the countdown shrinks by the frame time. At 60 frames per second, the 5 seconds
    /// from a sign-in click last about 300 frames.
    /// </summary>
    void updateGPGSButtons()
    {

        if (!Utilites.isUserUnderAge)
        {
            bool isAuthenticated = false;
            if (isAuthenticated)//если уже подключен
            {
                if (!btGPAchivements.gameObject.activeSelf) btGPAchivements.gameObject.SetActive(true);
                if (btGPAchivementsSignIn.gameObject.activeSelf) btGPAchivementsSignIn.gameObject.SetActive(false);
                if (txtConnectingGPGS.gameObject.activeSelf) txtConnectingGPGS.gameObject.SetActive(false);
            }
            else
            {
                // Once the countdown reaches zero or below, the connecting text is hidden and the
                // flag cleared. The value then stays at or below zero, so this block does nothing
                // until a new sign-in click resets it.
                if (connectingTime > 0)
                {
                    connectingTime -= Time.deltaTime;
                    if (connectingTime <= 0)
                    {
                        txtConnectingGPGS.gameObject.SetActive(false);
                        isGPGSConnecting = false;
                    }
                }

                // Outside the connecting window the sign-in button is shown and the achievements
                // button hidden. Each SetActive is guarded by activeSelf, so a call is made only
                // when the state actually changes.
                if (!isGPGSConnecting)
                {
                    if (btGPAchivements.gameObject.activeSelf) btGPAchivements.gameObject.SetActive(false);
                    if (!btGPAchivementsSignIn.gameObject.activeSelf) btGPAchivementsSignIn.gameObject.SetActive(true);
                    if (txtConnectingGPGS.gameObject.activeSelf) txtConnectingGPGS.gameObject.SetActive(false);
                }
            }
        } 
    }
    
    /// <summary>
    /// Public wrapper around Unity's Destroy for callers holding a MainMenu reference.
    /// </summary>
    public void DestroyObject(GameObject obj)
    {
        Destroy(obj);
    }
      
	public void postFacebook(string rankName)
	{
		if (Utilites.isDebug)
            Debug.Log("sending facebook");
        
        string linkUrl = "https://store.example/app/game-ios";
        // Android builds ROWG and AJAGPLAY each get their own store link. Every other platform and
        // build keeps the first link.
        if (Utilites.currentPlatform == CurrentPlatform.ANDROID)
        {
            if (Utilites.CURRENT_ANDROID_BUILD == CurrentAndroidBuild.ROWG)
            {
                linkUrl = "https://store.example/app/game-android-rowg";
            }
            else if (Utilites.CURRENT_ANDROID_BUILD == CurrentAndroidBuild.AJAGPLAY)
            {
                linkUrl = "https://store.example/app/game-android-ajag";
            }
        }

        // The caption joins the rank name and the save's total tower points. For example, rank
        // "Captain" with 120 points gives "Rank: Captain, Tower Points spent = 120".
        Dictionary<string, object> defaultParams = new Dictionary<string, object>(){
            {"link", linkUrl},
            {"name", "Steampunk Tower"},
            {"picture", "http://game.example/ranks/st_icon_300.jpg"},
            {"caption", "Rank: " + rankName + ", Tower Points spent = " + Saves.curSaves.totalTowerPoints()},
            {"description", "I achieved the rank of " + rankName + " in Steampunk Tower. Come give it a go yourself!"},
          };
    }

	/// <summary>
	/// Maps the saved rank index to one of 15 image addresses, so index 0 gives the first and 14
	/// the last. Any index outside 0 to 14 gives string.Empty.
	/// </summary>
	string getRangImgUrl()
    {
        int i = Saves.curSaves.getRangIndex();
        string[] imgs = { "http://game.example/ranks/1.png",
        "http://game.example/ranks/2.png",
        "http://game.example/ranks/3.png",
        "http://game.example/ranks/4.png",
        "http://game.example/ranks/5.png",
        "http://game.example/ranks/6.png",
        "http://game.example/ranks/7.png",
        "http://game.example/ranks/8.png",
        "http://game.example/ranks/9.png",
        "http://game.example/ranks/10.png",
        "http://game.example/ranks/11.png",
        "http://game.example/ranks/12.png",
        "http://game.example/ranks/13.png",
        "http://game.example/ranks/14.png",
        "http://game.example/ranks/15.png" };

        if (i >= 0 && i < imgs.Length)
            return imgs[i];
        else
            return string.Empty;
    }
	
	/// <summary>
	/// Writes both parameters to the debug log, one line each.
	/// </summary>
	private void completionHandler(string param1, object param2)
	{
		Debug.Log("param1 = " + param1);
        Debug.Log("param2 = " + param2);
	}
	
}
