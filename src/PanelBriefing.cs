/*
 * Shows the briefing for the chosen level before it starts. show reads the level's XML by
 * Level.levelIndex and stores the background index that Play uses to load the scene named "fon"
 * plus that index. It also sets the lord text and rebuilds a row of intelligence icons by cloning
 * the first entry in ints. The panel tweens to the origin over a shadow, and onShow then lets a
 * click on the shadow close it. hide tweens the panel up and puts the menu back in MAP state. On
 * level 7 a separate button sets the Achivements.readBreafing flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween; 
using Holoville.HOTween.Core; 

public class PanelBriefing : MonoBehaviour {
    public GameObject starAch;
    public MouseInteractive btBreafingAch;
    public exSpriteFont txtReconnaissance;
    public exSpriteFont txtCurLevel;
    public exButtonText btPlay;
    public exButton btClose;
	public exSpriteFont txtLord;
	public exSpriteFont txtIntelligence;
    /// <summary>
    /// ints[0] is a template kept in the scene; every other entry is a clone made in show.
    /// </summary>
    public List<GameObject> ints = new List<GameObject>();
    int bgInd;
    /// <summary>
    /// The array is indexed by Level.levelIndex, not by show's level argument.
    /// </summary>
    public TextAsset[] levelsText = new TextAsset[15];
    MainMenu mainMenu;
	// Use this for initialization
	void Start () {
		btPlay.onClick+=new EventHandler(HandleBtPlayonClick);
        btClose.onClick+=new EventHandler(hide);
        btBreafingAch.onClick += new EventHandler(HandleBtBreafingAchonClick);
	}

    void HandleBtBreafingAchonClick (object sender, EventArgs e)
    {
        starAch.gameObject.SetActive(true);
        starAch.transform.Find("part_ach").GetComponent<ParticleSystem>().Play();
        btBreafingAch.gameObject.SetActive(false);
        Achivements.readBreafing = true;
    }

	void HandleBtPlayonClick (object sender, EventArgs e)
	{		
        LoadingPanel.instance.loadLevel("fon" + bgInd);
	}

    public void show(int level, MainMenu mm)
	{		       
		mainMenu = mm;
        mainMenu.state = MainMenuState.ANIMATION;
        SoundManager.playWindow ();
        // On level 7 exactly one of the button or the star is active, chosen by save slot 22; on
        // any other level neither is.
        btBreafingAch.gameObject.SetActive(level == 7 && !Saves.curSaves.achivGetted[22]);
        starAch.gameObject.SetActive(level == 7 && Saves.curSaves.achivGetted[22]);
        // The level number replaces the XXX placeholder in the localized title.
        txtCurLevel.GetComponent<UILocalize>().replaceForXXX = level.ToString();
        txtCurLevel.GetComponent<UILocalize>().OnLocalize();  
             
		// x jumps to 0 here, while y is left for the tween, which eases the whole position to the
		// origin.
		Utilites.setPosX(transform, 0);
		mainMenu.backBgForPanels.showShadow();
		Vector3 vec3 = new Vector3(0, 0, transform.position.z);
        HOTween.To(transform, 0.7f, new TweenParms().Prop("position", vec3).Ease(EaseType.EaseOutBack).OnComplete(onShow));
		
		TextAsset levelBriefing = levelsText[Level.levelIndex];
		XMLParser parser = new XMLParser();		
		XMLNode rootNode = parser.Parse(levelBriefing.text);

		XMLNode node = rootNode.GetNodeList("level")[0] as XMLNode;
		bgInd = int.Parse(node.GetValue("@bg"));
		
        XMLNodeList lordEls = node.GetNodeList("lordText");

    
        if (lordEls != null && lordEls.Count > 0)
        {

            // The lordText element's text is used as a localization key, not as display text.
            string names = (lordEls[0] as XMLNode)["_text"].ToString();
                   
            txtLord.GetComponent<UILocalize>().SetKey(names);
            txtLord.ForceUpdateMesh(txtLord.meshFilter.mesh);    
            txtLord.GetComponent<exSpriteFontAutoSize>().Update();
                  
        }
        
        // This destroys the clones left from the previous show, from the end down to index 1, so
        // that only the template ints[0] stays in the list.
        for (int i = ints.Count - 1; i > 0; i--)
        {
            GameObject go = ints[i];
            ints.RemoveAt(i);
            GameObject.Destroy(go);
        }
        XMLNodeList intEls = node.GetNodeList("intelligence");
        if (intEls != null && intEls.Count > 0)
        {
            XMLNodeList intElsItined = (intEls[0] as XMLNode).GetNodeList("item");
            for (int i = 0; i < intElsItined.Count; i++)
            {
                string type = (intElsItined[i] as XMLNode).GetValue("@type");
                string name = (intElsItined[i] as XMLNode)["_text"].ToString();
                // The first item reuses the template; each later item is a clone that is placed
                // beside it under the same parent and then added to ints.
                GameObject el = i == 0 ? ints[0] : (GameObject)Instantiate(ints[0]);
                exSprite sp = el.GetComponent<exSprite>();
                sp.SetSprite(sp.atlas, sp.atlas.GetIndexByName(type), false);
                sp.UpdateMesh(sp.meshFilter.mesh);
              
                exSpriteFont txtInt = el.transform.Find("txt").GetComponent<exSpriteFont>();
                txtInt.text = "unit prototype ";
                txtInt.ForceUpdateMesh(txtInt.meshFilter.mesh);                
                txtInt.GetComponent<exSpriteFontAutoSize>().initialize();

				if (name == "Reconnaissance1") {
					Debug.Log("dsad" + Localization.Get(name));
				}

				txtInt.GetComponent<UILocalize>().SetKey(name);

				if (name == "Reconnaissance1") {
					Debug.Log("dsad2" + txtInt.text);
				}

                el.transform.parent = ints[0].transform.parent;
                el.transform.localPosition = ints[0].transform.localPosition;

                if (i > 0)
                    ints.Add(el);
            }
            // txtReconnaissance renders only when there are fewer than three items; a level with
            // no intelligence element leaves the template and this flag as they were.
            txtReconnaissance.GetComponent<Renderer>().enabled =  intElsItined.Count < 3;
        }

        // This centers the row: with 3 icons the start is -135, giving x positions -135, 0 and
        // 135.
        float space = 135;
        float stStart = -(ints.Count - 1) * space / 2;
        for (int i = 0; i < ints.Count; i++)
        {
            Utilites.setLocalPosX(ints[i].transform, stStart);
            Utilites.roundPosition(ints[i].transform);
            stStart += space;
        }
        
            
    }

    void onShow()
    {
        // The shadow is subscribed only after the tween ends, so a click during the slide-in can't
        // close the panel.
        mainMenu.backBgForPanels.mouseInteractive.onClick += new EventHandler(hide);
        mainMenu.state = MainMenuState.BRIEFING;
    }

    public void hide(object sender, EventArgs e)
    {    
        mainMenu.backBgForPanels.hideShadow(0);
        Vector3 vec3 = new Vector3(0, 900, transform.position.z);
        HOTween.To(transform, 0.7f, new TweenParms().Prop("position", vec3).OnComplete(setMainMenuStates));
        // Removing a new delegate works because delegates compare equal by target and method.
        mainMenu.backBgForPanels.mouseInteractive.onClick -= new EventHandler(hide);
    }

    void setMainMenuStates()
    {
        mainMenu.state = MainMenuState.MAP;
    }
}
