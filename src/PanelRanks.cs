/*
 * Shows the level-up popup for ranks read from an XML list of item nodes; each item gives a
 * tower-point threshold, an image frame, a name key and a tower-point award. initialize parses the
 * XML, refreshes the current-rank badge and runs calcNewRang. calcNewRang advances curRangsIndex
 * by at most one rank and sets isShow when the saved total passes the next threshold. show slides
 * the popup in, saveTP stores the award once the slide ends, and hide slides it out and swaps the
 * badge. When the slide-out ends, setMainMenuStates runs calcNewRang again, so several earned
 * ranks are shown one after another.
 */
using UnityEngine;
using Holoville.HOTween;

public class PanelRanks : MonoBehaviour {

    public exButtonScale btFacebook;

    public bool isShow;
    /// <summary>
    /// -1 means no rank reached yet; calcNewRang then tests the first item and leaves the popup
    /// content unfilled.
    /// </summary>
    public int curRangsIndex = 0;
    public MovieClip spImg;
    public exSpriteFont congrText;
    public exSpriteFont textAddTP;
    public exSpriteFont textAddStorey;
    public exButtonText btOk;


    [HideInInspector] public string rankNameKey;
    public string rankName {
        get {
            return Localization.Get(rankNameKey);
        }
    }

    public int nextRankTP = 0;
    public TextAsset xml;
    XMLNode itemNode = null;

    MainMenu mainMenu;

    XMLNode mainNode = null;

    /// <summary>
    /// Award of the rank at curRangsIndex, set by calcNewRang and written into the saves by saveTP.
    /// </summary>
    int addTP = 0;

    public void initialize(Map map){
        this.mainMenu = map.mainMenu;

        btOk.onClick += hide;
        spImg.stop();

        XMLParser parser = new XMLParser();
        XMLNode n = parser.Parse(xml.text);
        mainNode = n.GetNodeList("ranks")[0] as XMLNode;

        curRangsIndex = Saves.curSaves.getRangIndex();

        // The badge is refreshed from the saved index before calcNewRang may advance it, so it
        // shows the rank already held.
        updateRanksCurrent(curRangsIndex);

        calcNewRang();

        btFacebook.onClick += HandleBtFacebookonClick;

        // Players flagged as under age get no Facebook share button.
        if (Utilites.isUserUnderAge){
            btFacebook.gameObject.SetActive(false);
        }

    }

    void HandleBtFacebookonClick (object sender, System.EventArgs e)
    {
        // Shares the localized name of the rank currently shown in the popup.
        mainMenu.postFacebook(rankName);
    }

    void calcNewRang(){
        XMLNodeList xnl = mainNode.GetNodeList ("item");
        int count = Saves.curSaves.towerPointsRanks.Count;

        // A next rank is tested only while an item after curRangsIndex still has a save slot and
        // the last slot of towerPointsRanks is 0. For example, with 8 slots, indices up to 6 pass,
        // so item 7 is the last one tested.
        if (curRangsIndex <= count - 2 && Saves.curSaves.towerPointsRanks[count - 1] == 0){
            nextRankTP = int.Parse ((xnl[curRangsIndex + 1] as XMLNode).GetValue ("@towerPoints"));
            // The comparison is strict, so a total equal to the threshold does not earn the rank:
            // a threshold of 500 needs 501 points.
            if (nextRankTP < Saves.curSaves.totalTowerPoints ()){
                isShow = true;
                curRangsIndex ++;
            }
        }
        
        if (curRangsIndex > -1){
            XMLNode itemNode = mainNode.GetNodeList ("item")[curRangsIndex] as XMLNode;
            int count2 = int.Parse (itemNode.GetValue ("@img"));
            rankNameKey = itemNode.GetValue ("@name");
            addTP = int.Parse (itemNode.GetValue ("@awardTowerPoints"));

            textAddTP.text = "+" + addTP;

            congrText.GetComponent<UILocalize>().replaceForXXXKey = rankNameKey;
            congrText.GetComponent<UILocalize>().OnLocalize();

            spImg.gotoAndStop (count2);

            // The extra-storey note appears only for indices 2 and 5, the points where storeyCount
            // below steps up.
            textAddStorey.gameObject.SetActive(curRangsIndex == 2 || curRangsIndex == 5);
        }

        // Storeys by rank index: below 2 (including -1) gives 3, 2 to 4 gives 4, and 5 or more
        // gives 5.
        int storeyCount = 5;
        if (curRangsIndex < 2){
            storeyCount = 3;
        } else if (curRangsIndex < 5){
            storeyCount = 4;
        }
        mainMenu.map.txtStoreysCount.text = storeyCount.ToString();
    }

    void updateRanksCurrent(int rankIndex){
        if (rankIndex < 0){
            return;
        }
        XMLNode itemNode = mainNode.GetNodeList ("item")[rankIndex] as XMLNode;
        int count2 = int.Parse (itemNode.GetValue ("@img"));
        rankNameKey = itemNode.GetValue ("@name");
        mainMenu.map.panelRanksCurrent.mcCurrentRank.gotoAndStop (count2);
        mainMenu.map.panelRanksCurrent.txtRank.GetComponent<UILocalize>().SetKey(rankNameKey);
    }

    public void show(){
        // Cleared here so that only a later calcNewRang can queue another popup.
        isShow = false;
        // ANIMATION makes hide return early until saveTP switches the state to LEVEL_UP.
        mainMenu.state = MainMenuState.ANIMATION;
        Utilites.setPosX(transform, 0);
        Utilites.setLocalPosY(transform, 920 );

        mainMenu.backBgForPanels.showShadow();

        Vector3 posEnd = new Vector3(0, 0, transform.position.z);
        HOTween.To(transform, 0.7f, new TweenParms().Prop("position", posEnd).Ease(EaseType.EaseOutBack).OnComplete(saveTP));
    }

    void saveTP(){
        mainMenu.state = MainMenuState.LEVEL_UP;
        // A click on the shadow also closes the popup; hide removes this handler again, so
        // repeated popups do not stack it.
        mainMenu.backBgForPanels.mouseInteractive.onClick += hide;
        // The award goes into the slot of the new rank; once the last slot is nonzero, calcNewRang
        // stops testing further ranks.
        Saves.curSaves.towerPointsRanks[curRangsIndex] = addTP;
        Saves.save();
    }

    public void hide(object sender, System.EventArgs e){
        // Like the shadow, OK closes the panel only once the slide-in has ended.
        if (mainMenu.state != MainMenuState.LEVEL_UP)
            return;
        mainMenu.backBgForPanels.hideShadow();
        Vector3 posEnd = new Vector3(0, 900, transform.position.z);
        HOTween.To(transform, 0.7f, new TweenParms().Prop("position", posEnd).OnComplete(setMainMenuStates));


        mainMenu.backBgForPanels.mouseInteractive.onClick -= hide;

        // The badge slides out first, and its hide callback refreshes it to curRangsIndex before
        // sliding it back in.
        mainMenu.map.panelRanksCurrent.hide(showRanksCurrent);
    }

    void showRanksCurrent(){
        updateRanksCurrent(curRangsIndex);
        mainMenu.map.panelRanksCurrent.show(mainMenu);
    }

    void setMainMenuStates(){
        mainMenu.state = MainMenuState.MAP;
        // Rechecking after every close is what chains the popups when the total has passed more
        // than one threshold.
        calcNewRang();
        if (isShow){
            show();
        }
    }

    void Update(){
    }

}
