/*
 * Runs the current-rank badge on the map: a rank clip and a name that open the statistics panel
 * when clicked, and that slide on and off screen horizontally. show slides the badge in after a
 * short delay unless no rank is held. hide slides it left and runs a callback once it is off
 * screen, which PanelRanks uses to refresh the badge and show it again. setPositions recomputes
 * the layout whenever the rank text or the max-storeys text reports processed text, so the name
 * background spans the wider of the two.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PanelRanksCurrent : MonoBehaviour {

    public exSpriteFont txtRank;
    public MovieClip mcCurrentRank;
    public Transform bgName;

    MainMenu mainMenu;
    System.Action onHideFunc;

    public PanelStatistic panelStatistic;
    public PanelMaxStoreys panelMaxStoreys;



    void Start(){
        // Both the name background and the rank clip act as one button with shared handlers.
        bgName.GetComponent<MouseInteractive>().onClick += HandleonClick;
        mcCurrentRank.GetComponent<MouseInteractive>().onClick += HandleonClick;

        bgName.GetComponent<MouseInteractive>().onMouseDown += HandleonMouseDown;
        mcCurrentRank.GetComponent<MouseInteractive>().onMouseDown += HandleonMouseDown;

        bgName.GetComponent<MouseInteractive>().onMouseOut += HandleonMouseOut;
        mcCurrentRank.GetComponent<MouseInteractive>().onMouseOut += HandleonMouseOut;
        // Releasing the press restores the normal colour, the same as moving the pointer away.
        bgName.GetComponent<MouseInteractive>().onMouseUp += HandleonMouseOut;
        mcCurrentRank.GetComponent<MouseInteractive>().onMouseUp += HandleonMouseOut;

        txtRank.GetComponent<exSpriteFontAutoSize>().onProcessText = onRankNameChange;
        panelMaxStoreys.txtMaxStoreys.GetComponent<exSpriteFontAutoSize>().onProcessText = onRankNameChange;
    }

    void onRankNameChange(){
        setPositions();
    }

    public void disableButton(){
        bgName.GetComponent<MouseInteractive>().enabled = false;
        mcCurrentRank.GetComponent<MouseInteractive>().enabled = false;

    }

    public void enableButton(){
        bgName.GetComponent<MouseInteractive>().enabled = true;
        mcCurrentRank.GetComponent<MouseInteractive>().enabled = true;

    }

    void HandleonMouseOut (object sender, System.EventArgs e)
    {
        // Normal resting tint of the rank name.
        Utilites.setColor(txtRank, new Color(251f/255, 217f/255, 76f/255, 1));
    }
    
    void HandleonMouseDown (object sender, System.EventArgs e)
    {
        // Pressed tint, shown while the button is held.
        Utilites.setColor(txtRank, new Color(255f/255, 177f/255, 0, 1));
    }

    void HandleonClick (object sender, System.EventArgs e)
    {
        // Before show has stored a menu, mainMenu is null, so this animation check is skipped.
        if (mainMenu != null && mainMenu.map.isAnimation){
            return;
        }
        panelStatistic.show(mainMenu);

        SoundManager.playClick();

    }

    public void show(MainMenu mainMenu){
        // No rank held yet, so the badge stays off screen and mainMenu is not stored.
        if (Saves.curSaves.getRangIndex() == -1){
            return;
        }

        this.mainMenu = mainMenu;

        mainMenu.state = MainMenuState.ANIMATION;

        Vector3 posEnd = transform.localPosition;
        posEnd.x = Mathf.Round(mainMenu.leftBound.x);
        // Only x changes: the badge waits 0.5 s, then slides to the rounded left edge of the view
        // in 0.5 s.
        HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", posEnd).Delay(0.5f).OnComplete(onShow));

        setPositions();
    }

    void setPositions(){
        // Runs first so that bgWidth reflects the current max-storeys text.
        panelMaxStoreys.SetPositions();

        // The name area is the text width plus 10, but never narrower than bgWidth minus 15.
        float widthName = txtRank.boundingRect.width + 10;
        float widthBg = panelMaxStoreys.bgWidth - 15;

        if (widthName < widthBg){
            widthName = widthBg;
        }

        float bgNameXPos = widthName - 180;
        Utilites.setLocalPosX(bgName, bgNameXPos);

        float textWidth = txtRank.boundingRect.width;
        // Centres the text in the name area. Example: text width 121 and bgWidth 200 give 131,
        // raised to 185, so the background x is 5 and the text x is 170 + 32 = 202.
        float curPosX = Mathf.RoundToInt(170 + (widthName - textWidth) / 2);

        Utilites.setLocalPosX(txtRank.transform, curPosX);
    }
    
    void onShow(){
        // A next rank's popup already open keeps its state; its own close brings the badge back.
        if (mainMenu.state == MainMenuState.LEVEL_UP)
            return;
         mainMenu.map.onRankPanelHide();
        mainMenu.state = MainMenuState.MAP;
    }

    public void hide(System.Action onc){
        onHideFunc = onc;
        Vector3 posEnd = transform.localPosition;
        posEnd.x = -1300;
        HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", posEnd).OnComplete(onHideComplete));
        // Resets the tint in case the badge is hidden while pressed.
        HandleonMouseOut(null, null);
    }

    void onHideComplete(){
        if (onHideFunc != null){
            // The callback runs before the state becomes MAP, so MAP replaces any state the
            // callback sets.
            onHideFunc();
        }
        if (mainMenu != null){
            mainMenu.state = MainMenuState.MAP;
        }
    }
}
