/*
 * Sells ether charges inside a level. show saves the level state, switches it to MENU and requests
 * product data. continueShow sets up the buttons for products 4 to 11, hides the blue and yellow
 * buttons while those are locked, and slides the panel in. Each colour has a small and a large
 * button; the buy handler remembers the clicked button in senderBuyButton, sets the manager's
 * single success callback and buys the matching product. On success, the charge count goes to both
 * the running level and the saves, then onBuy saves, closes the panel and refreshes the level
 * display. Closing restores the state saved by show.
 */
using UnityEngine;
using Holoville.HOTween;
using UnityEngine.Purchasing;

public class PanelShopGame : MonoBehaviour {

    public GameObject imgBlue;
    public GameObject imgYellow;

    public BackBg backBg;
    public Transform btSelector;
    public exButtonText btClose;
    public exButton btCloseX;
    public exButton btEtherRed1;
    public exButton btEtherRed2;
    public exButton btEtherBlue1;
    public exButton btEtherBlue2;
    public exButton btEtherYellow1;
    public exButton btEtherYellow2;
    public exButton btEtherRandom1;
    public exButton btEtherRandom2;

    Level level;
    exButton senderBuyButton;

    /// <summary>
    /// Charges for the small and large single-colour packs.
    /// </summary>
    int count1 = 3;
    int count2 = 12;

    /// <summary>
    /// Charges for the small and large random packs.
    /// </summary>
    int count21 = 4;
    int count22 = 15;

    /// <summary>
    /// Level state before the shop opened; restored on hide or when the request fails.
    /// </summary>
    GameState prevState;

    void Start(){

        btSelector.gameObject.SetActive(false);

        btClose.onClick += hide;
        btCloseX.onClick += hide;
        btEtherRed1.onClick += buyRed;
        btEtherRed2.onClick += buyRed;
        btEtherBlue1.onClick += buyBlue;
        btEtherBlue2.onClick += buyBlue;
        btEtherYellow1.onClick += buyYellow;
        btEtherYellow2.onClick += buyYellow;
        btEtherRandom1.onClick += buyRandom;
        btEtherRandom2.onClick += buyRandom;

    }

    public void initializeGUI () {
        // Ids 4/5 red, 6/7 yellow, 8/9 blue and 10/11 random, matching the ids bought by the buy
        // handlers.
        initBT(btEtherRed1, 4);
        initBT(btEtherRed2, 5);
        initBT(btEtherYellow1, 6);
        initBT(btEtherYellow2, 7);
        initBT(btEtherBlue1, 8);
        initBT(btEtherBlue2, 9);
        initBT(btEtherRandom1, 10);
        initBT(btEtherRandom2, 11);
    }

    void initBT(exButton bt, int productID){
        Product product = IAPManagerXiaomi.instance.getProductData(productID);
        if (product == null){
            Debug.Log ("No such product found ");
            return;
        }
        bool isAvailableToPurchase = product.availableToPurchase;
        // Unavailable products hide their button; available ones show the localized store price in
        // front.
        bt.gameObject.SetActive(isAvailableToPurchase);
        if (isAvailableToPurchase){
            Transform trPrice = bt.transform.Find("txtPrice");
            trPrice.GetComponent<exSpriteFont>().text = product.metadata.localizedPriceString;
            trPrice.localPosition = new Vector3(trPrice.localPosition.x, trPrice.localPosition.y, -1);
        } else {
            bt.gameObject.SetActive(false);
        }
    }
    
    void hideGlow(object sender, System.EventArgs e){
        btSelector.gameObject.SetActive(false);
    }
    
    void showGlow(object sender, System.EventArgs e){
        btSelector.gameObject.SetActive(true);
        Vector3 pos = (sender as exButton).transform.localPosition;
        pos.y -= 5;
        btSelector.localPosition = pos;
    }

    void buyRed(object sender, System.EventArgs e){
        senderBuyButton = sender as exButton;
        IAPManagerXiaomi.instance.onPurchaseSuccess = buyRedSuccess;
        // Any sender other than the large button buys the small pack.
        if (sender == btEtherRed2){
            IAPManagerXiaomi.instance.buyProduct(5);
        } else {
            IAPManagerXiaomi.instance.buyProduct(4);
        }
    }

    void buyRedSuccess(){
        int count = count1;
        if (senderBuyButton == btEtherRed2){
            count = count2;
            FlurryManagerMy.logEventWithParameter("bought_IAP", "iap", "com.zalrizo.steampunktower.red_bundle2");
        } else {
            FlurryManagerMy.logEventWithParameter("bought_IAP", "iap", "com.zalrizo.steampunktower.red_bundle1");
        }
        Utilites.onUserBoughtSomething();

        // The count is added to the level for the current game and to the saves so it persists.
        level.rashCount1 += count;
        Saves.curSaves.rashCount1 += count;
        onBuy();
    }

    void buyYellow(object sender, System.EventArgs e){
        senderBuyButton = sender as exButton;
        IAPManagerXiaomi.instance.onPurchaseSuccess = buyYellowSuccess;
        if (sender == btEtherYellow2){
            IAPManagerXiaomi.instance.buyProduct(7);
        } else {
            IAPManagerXiaomi.instance.buyProduct(6);
        }
    }
    
    void buyYellowSuccess(){
        int count = count1;
        if (senderBuyButton == btEtherYellow2){
            count = count2;
            FlurryManagerMy.logEventWithParameter("bought_IAP", "iap", "com.zalrizo.steampunktower.yellow_bundle2");
        } else {
            FlurryManagerMy.logEventWithParameter("bought_IAP", "iap", "com.zalrizo.steampunktower.yellow_bundle1");
        }
        Utilites.onUserBoughtSomething();

        // Yellow purchases add to rashCount3.
        Saves.curSaves.rashCount3 += count;
        level.rashCount3 += count;
        onBuy();
    }

    void buyBlue(object sender, System.EventArgs e){
        senderBuyButton = sender as exButton;
        IAPManagerXiaomi.instance.onPurchaseSuccess = buyBlueSuccess;
        if (sender == btEtherBlue2){
            IAPManagerXiaomi.instance.buyProduct(9);
        } else {
            IAPManagerXiaomi.instance.buyProduct(8);
        }
    }

    void buyBlueSuccess(){
        int count = count1;
        if (senderBuyButton == btEtherBlue2){
            count = count2;
            FlurryManagerMy.logEventWithParameter("bought_IAP", "iap", "com.zalrizo.steampunktower.blue_bundle2");
        } else {
            FlurryManagerMy.logEventWithParameter("bought_IAP", "iap", "com.zalrizo.steampunktower.blue_bundle1");
        }
        Utilites.onUserBoughtSomething();

        // Blue purchases add to rashCount2.
        level.rashCount2 += count;
        Saves.curSaves.rashCount2 += count;
        onBuy();
    }

    void buyRandom(object sender, System.EventArgs e){
        senderBuyButton = sender as exButton;
        IAPManagerXiaomi.instance.onPurchaseSuccess = buyRandomSuccess;
        if (sender == btEtherRandom2){
            IAPManagerXiaomi.instance.buyProduct(11);
        } else {
            IAPManagerXiaomi.instance.buyProduct(10);
        }
    }

    void buyRandomSuccess(){
        int count = count21;
        if (senderBuyButton == btEtherRandom2){
            count = count22;
            FlurryManagerMy.logEventWithParameter("bought_IAP", "iap", "com.zalrizo.steampunktower.random_bundle2");
        } else {
            FlurryManagerMy.logEventWithParameter("bought_IAP", "iap", "com.zalrizo.steampunktower.random_bundle1");
        }
        Utilites.onUserBoughtSomething();

        int countR = 0;
        int countG = 0;
        int countY = 0;

        // Each charge draws one number in [0, 1] and becomes a single colour.
        for (int i = 0; i < count; i++){
            float r = Random.Range(0f, 1f);
     
            // Yellow needs a draw below 0.33, blue one between 0.17 and 0.67, and everything else
            // is red. With both unlocked, that is about 33% yellow, 34% blue and 33% red. With
            // bombs locked, blue takes 0.17 to 0.67 and red the rest; with waves locked, yellow
            // takes below 0.33 and red the rest.
            if (r < 0.33f && Saves.curSaves.isBombOpen) {
                countY++;
            } else if (r < 0.67f && Saves.curSaves.isWaveOpen && r > 0.17f) {
                countG ++;
            } else {
                countR ++;
            }

        }

        Saves.curSaves.rashCount1 += countR;
        level.rashCount1 += countR;

        Saves.curSaves.rashCount2 += countG;
        level.rashCount2 += countG;

        Saves.curSaves.rashCount3 += countY;
        level.rashCount3 += countY;

        onBuy();

    }

    void onBuy(){
        // The purchase is saved before the panel closes and the level display is refreshed.
        Saves.save();
        hide(this, null);
        level.updateGUI();
    }

    public void hide(){
        // No-argument entry point for callers outside event handlers.
        hide(null, null);
    }

    void hide(object sender, System.EventArgs e){
        backBg.hideShadow(0.7f);
        SoundManager.playWindow();

        Vector3 posEnd = new Vector3(0, transform.position.y + 800, transform.position.z);
        HOTween.To(transform, 0.7f, new TweenParms().Prop("position", posEnd).OnComplete(hideOnComplete));

        // The previous state returns at once, not after the slide-out ends.
        level.state = prevState;
    }

    void hideOnComplete(){
        gameObject.SetActive(false);
    }

    public void show(Level level){
        this.level = level;
        // The state is saved before switching to MENU so that hide and requestFailed can put it
        // back.
        prevState = level.state;
        level.state = GameState.MENU;

        IAPManagerXiaomi.instance.requestProductData(continueShow, requestFailed, true);
    }

    void continueShow(){
        initializeGUI();

        // A locked colour shows its image instead of its buttons.
        imgBlue.gameObject.SetActive (!Saves.curSaves.isWaveOpen);
        imgYellow.gameObject.SetActive (!Saves.curSaves.isBombOpen);

        // These lines run after initializeGUI, so for blue and yellow the unlock flag, not store
        // availability, decides whether the buttons are visible.
        btEtherBlue1.gameObject.SetActive(Saves.curSaves.isWaveOpen);
        btEtherBlue2.gameObject.SetActive(Saves.curSaves.isWaveOpen);
        btEtherYellow1.gameObject.SetActive(Saves.curSaves.isBombOpen);
        btEtherYellow2.gameObject.SetActive(Saves.curSaves.isBombOpen);


        gameObject.SetActive(true);
        backBg.showShadow();
        SoundManager.playWindow();
        
        Utilites.setLocalPosY(transform, level.GetComponent<Camera>().transform.localPosition.y + 800);
        Utilites.setLocalPosX(transform, level.GetComponent<Camera>().transform.localPosition.x);
        
        Vector3 posEnd = transform.localPosition;
        // Slides from 800 above the camera down to local y 0.
        posEnd.y = 0;
        HOTween.To(transform, 0.7f, new TweenParms().Prop("localPosition", posEnd ).Ease(EaseType.EaseOutBack));
    }

    void requestFailed(){
        // The panel was never shown, so only the level state needs to be restored.
        level.state = prevState;
    }
}
