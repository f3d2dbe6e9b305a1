/*
 * Shows achievement cards on horizontal pages and moves the main camera to and from them.
 * initialize must be called first: it shifts the layout for the two phone camera sizes, wires the
 * page buttons, selects the first page and reads default text colors from the first card. show
 * fills every card from the XML list and the save data, then a coroutine covers the screen with a
 * shadow, moves the camera onto the panel and sets the ACHIEVEMENTS state. hide saves and moves
 * the camera back to the origin in MAP state. Pages change through the page buttons or through
 * horizontal swipes handled in Update.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using ArabicSupport;
using System.Collections.Generic; 

public class PanelAchievements : MonoBehaviour
{
    public List<exButton> btPages;
    public TextAsset xml;    
    public exButtonText btBack;
    public Transform buttons;
    public exSpriteFont txtCount;
    public Transform containerTop;
    public Transform containerBottom;

	public Transform slideLimitYTop;
	public Transform slideLimitYBottom;
	
	MainMenu mainMenu;
	/// <summary>
	/// These are read from card ach1 in initialize; earned cards are painted with them and locked
	/// cards with flat gray.
	/// </summary>
	Color deafultNameColor;
	Color deafultDescrColor;	
	float toMoveY;
	exButton curBt;
	/// <summary>
	/// These are taken from the first page button and restored on whichever button loses selection;
	/// the selected button shows textureOver as its normal look.
	/// </summary>
	string textureNormal;
	string textureOver;
	public Material matGray;
	public Material matNormal;
	
	public void initialize(MainMenu mm)
	{
		if (Utilites.isPhone) {
			if (Utilites.cameraSize == Utilites.cameraSizeIPhone) {						
				Utilites.setLocalPosY (containerTop, -39);
				Utilites.setLocalPosY (containerBottom.transform, 20);
				Utilites.setLocalPosY (buttons, -15);
			} else if (Utilites.cameraSize == Utilites.cameraSizeIPhone5) {
				Utilites.setLocalPosY (containerTop, -63);
				Utilites.setLocalPosY (containerBottom.transform, 40);
				Utilites.setLocalPosY (buttons, -15);
			}
		}
		
	
		mainMenu = mm;
		btBack.onClick+=new EventHandler(hide);
		// curBt must be set before showPage, which restores the previous button's textures before
		// it takes the sender.
		curBt = btPages[0];
		textureNormal = curBt.normalTexture;
		textureOver = curBt.overTexture;
		for (int i = 0; i < btPages.Count; i++)
		{
			btPages[i].initialize();
			btPages[i].onClick+=new EventHandler(showPage);
		}
		// Selecting the first page tweens the card strip to x 0.
		showPage(curBt, null);
				
		deafultNameColor = buttons.Find ("ach1").Find ("txtName").GetComponent<exSpriteFont>().topColor;
		deafultDescrColor = buttons.Find ("ach1").Find ("txtDescription").GetComponent<exSpriteFont>().topColor;
		if (Utilites.isPhone) {
			// Cards are named ach1 onward, four to a page; on phones each group of four is spread
			// apart, e.g. i = 1 moves ach5 to ach8 by -30, -10, 10 and 30.
			for (int i = 0; i < 6; i++)
			{
				setY(i * 4 + 1, -30);
				setY(i * 4 + 2, -10);
				setY(i * 4 + 3, 10);
				setY(i * 4 + 4, 30);
			}
		}
	}

	void setY(int ind, float addY)
	{
		Transform tr = buttons.Find ("ach" + ind).transform;
		Utilites.setLocalPosY(tr, tr.localPosition.y + addY);
	}

	void initAchievements()
	{
		// This counts earned achievements and is shown as "earned/total" in txtCount.
		int countSeted = 0;
		XMLParser parser = new XMLParser();		
		XMLNode rootNode = parser.Parse(xml.text);
		
		XMLNode node = rootNode.GetNodeList("achivements")[0] as XMLNode;
		XMLNodeList levels = node.GetNodeList("item");
		
		for (int i = 0; i < levels.Count; i++)
		{
			// Index i pairs the i-th XML item with save slot i and card ach(i+1), so the XML must
			// not list more items than there are slots or cards.
			bool getted = Saves.curSaves.achivGetted[i];
			XMLNode lineNode = levels[i] as XMLNode;				
			Transform el = buttons.Find("ach" + (i + 1));
			exSprite icon = el.Find("icon").GetComponent<exSprite>();			
			string texName = lineNode.GetValue("@img");
			icon.SetSprite(icon.atlas, icon.atlas.GetIndexByName("Achievement_" + texName), false);
			exSpriteFont txtName = el.Find("txtName").GetComponent<exSpriteFont>();
			exSpriteFont txtDescription = el.Find("txtDescription").GetComponent<exSpriteFont>(); 
						
			// The text is initialized before SetKey and updated after it, so that linesCount is
			// measured for the new localized text.
			txtDescription.GetComponent<exSpriteFontAutoSize>().initialize();		
			txtName.GetComponent<UILocalize>().SetKey("Ach_Name" + (i + 1));

         
            if (getted){           
				txtDescription.GetComponent<UILocalize>().SetKey("Ach_Earned" + (i + 1));
            }
            else{				
               txtDescription.GetComponent<UILocalize>().SetKey("Ach_Descr" + (i + 1));		
            }
            
			txtDescription.GetComponent<exSpriteFontAutoSize>().Update();

		    // Three-line descriptions sit at 62 with the name at 84; shorter ones sit at 48 and
		    // 75.
		    bool is3lines = txtDescription.GetComponent<exSpriteFontAutoSize>().linesCount == 3;
			Utilites.setLocalPosY(txtDescription.transform, is3lines ? 62 : 48);
			Utilites.setLocalPosY(txtName.transform, is3lines ? 84 : 75);

            if (getted)
                countSeted++;

			Utilites.setColor(txtName, getted ? deafultNameColor : new Color(0.6f, 0.6f, 0.6f, 1));
			Utilites.setColor(txtDescription, getted ? deafultDescrColor : new Color(0.6f, 0.6f, 0.6f, 1));
			icon.GetComponent<Renderer>().material = getted ? matNormal : matGray;
			
		}
		txtCount.text = ("" + countSeted) + "/" + levels.Count;
	}
	
	float touchTime;
	void showPage(System.Object sender, System.EventArgs e)
	{
		// touchTime blocks swipes in Update for one second after any page change, which is the
		// length of the tween.
		touchTime = Time.timeSinceLevelLoad;	
		
		curBt.enabled = true;	
		curBt.normalTexture = textureNormal;		
		curBt.overTexture = textureOver;
		// Pages are 1000 units apart, so selecting the button at index 2 moves the strip to x
		// -2000; the selected button is disabled so it can't be picked again.
		curBt = sender as exButton;
		curBt.normalTexture = textureOver;
		curBt.enabled = false;
		int ind = btPages.IndexOf(curBt);
		Vector3 pos = new Vector3(-ind * 1000, buttons.localPosition.y, buttons.localPosition.z);
		HOTween.To(buttons, 1, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutSine));
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Time.timeSinceLevelLoad - touchTime > 1)
		{
			// A swipe counts only while the first touch is moving inside the band between the two
			// limit markers; a delta x over 5 goes to the previous page and under -5 to the next,
			// with no wrap past either end.
			if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Moved)
			{
				if (MousePos.pos.y < slideLimitYTop.position.y)
				{
					if (MousePos.pos.y > slideLimitYBottom.position.y)
					{
						int ind = btPages.IndexOf(curBt);
						if (ind > 0)
						{
							if (Input.touches[0].deltaPosition.x > 5)
							{
								showPage(btPages[ind - 1], null);
							}
						}
						if (ind < btPages.Count - 1)
						{
							if (Input.touches[0].deltaPosition.x < -5)
							{
								showPage(btPages[ind + 1], null);
							}
						}
					}
				}
			}
		}
	}
	
	public void show()
	{
		// Cards are filled right away, while the camera moves here only after the coroutine's 0.7
		// second wait behind the shadow.
		StartCoroutine(showCourutine());
		initAchievements ();		
		Vector3 vec3 = transform.position;
		vec3.z = 0;
		mainMenu.bgPodval.position = vec3;
	}
	
	IEnumerator showCourutine()
	{
		mainMenu.state = MainMenuState.ANIMATION;
		mainMenu.mainContainerTop.GetComponent<exViewportPosition>().enabled = false;
		mainMenu.mainContainerBottom.GetComponent<exViewportPosition>().enabled = false;
		
		mainMenu.backBg.showShadowSolid();
		yield return new WaitForSeconds(0.7f);
		mainMenu.GetComponent<Camera>().transform.position = new Vector3(transform.position.x, transform.position.y, mainMenu.GetComponent<Camera>().transform.position.z);
		mainMenu.backBg.hideShadowSolid();
		mainMenu.state = MainMenuState.ACHIEVEMENTS;
	}
	
	public void hide(System.Object sender, System.EventArgs e)
	{
		StartCoroutine(hideCourutine());
	}
	
	IEnumerator hideCourutine()
	{
		// Progress is saved before the panel is left.
		Saves.save();
		mainMenu.backBg.showShadowSolid();
		yield return new WaitForSeconds(0.6f);
		// The camera returns to x 0 and y 0, keeping its z, while the solid shadow covers the
		// move.
		mainMenu.GetComponent<Camera>().transform.position = new Vector3(0, 0, mainMenu.GetComponent<Camera>().transform.position.z);
		mainMenu.backBg.hideShadowSolid();
		mainMenu.state = MainMenuState.MAP;
	}
}
