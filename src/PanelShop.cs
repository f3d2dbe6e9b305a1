/*
 * Sells tower-point bundles from the main menu. show stores the menu, marks the panel as shown and
 * asks the purchase manager for product data. On success, initializeGUI sets up the four bundle
 * buttons and showWindow slides the panel down from above the camera; on failure the panel is
 * never shown. A bundle click remembers its button in exButtonToBuy, points the manager's success
 * callback at onSuccesPurchase, starts the purchase and closes the panel. A later success adds
 * that bundle's tower points, logs an event, saves and refreshes the upgrade panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine.Purchasing;

public class PanelShop : MonoBehaviour {

    /// <summary>
    /// Highlight placed under the pressed bundle button.
    /// </summary>
    public Transform btSelector;
    public exButtonText btClose;
    public exButton btCloseX;
    public List<exButton> btTps;

    MainMenu mainMenu;
    /// <summary>
    /// True from show until the slide-out finishes, or until the product request fails.
    /// </summary>
    bool _isShow = false;
    public bool isShow {
        get{
            return _isShow;
        }
    }

    /// <summary>
    /// Button of the pending purchase; onSuccesPurchase maps it back to a bundle through its index
    /// in btTps.
    /// </summary>
    exButton exButtonToBuy;

    void Start(){
        btSelector.gameObject.SetActive(false);

        btClose.onClick += hide;
        btCloseX.onClick += hide;
        for(int i = 0; i < btTps.Count; i++){
            btTps[i].onClick += buyTps;
            btTps[i].onMouseDown += showGlow;
            btTps[i].onMouseOut += hideGlow;
        }

    }

	void initializeGUI () {
        // Product ids 0 to 3 follow the order of btTps, which buyTps and onSuccesPurchase also
        // rely on.
        initBT(btTps[0], 0, "com.talvomex.mi.towerpoints_bundle1");
        initBT(btTps[1], 1, "com.talvomex.mi.towerpoints_bundle2");
        initBT(btTps[2], 2, "com.talvomex.mi.towerpoints_bundle3");
        initBT(btTps[3], 3, "com.talvomex.mi.towerpoints_bundle4");

        Transform trCount;
        UILocalize localize;

        trCount = btTps[0].transform.Find("txtCount");
        // z is set to -1 so the label draws in front of the button.
        trCount.localPosition = new Vector3(trCount.localPosition.x, trCount.localPosition.y, -1);
        localize = trCount.GetComponent<UILocalize>();
        // The amount shown after the localized Buy text; the four amounts match those granted in
        // onSuccesPurchase.
        localize.textRight = " 2500";
        localize.SetKey("Buy");

        trCount = btTps[1].transform.Find("txtCount");
        trCount.localPosition = new Vector3(trCount.localPosition.x, trCount.localPosition.y, -1);
        localize = trCount.GetComponent<UILocalize>();
        localize.textRight = " 5500";
        localize.SetKey("Buy");

        trCount = btTps[2].transform.Find("txtCount");
        trCount.localPosition = new Vector3(trCount.localPosition.x, trCount.localPosition.y, -1);
        localize = trCount.GetComponent<UILocalize>();
        localize.textRight = " 8000";
        localize.SetKey("Buy");

        trCount = btTps[3].transform.Find("txtCount");
        trCount.localPosition = new Vector3(trCount.localPosition.x, trCount.localPosition.y, -1);
        localize = trCount.GetComponent<UILocalize>();
        localize.textRight = " 18000";
        localize.SetKey("Buy");
    }

    void initBT(exButton bt, int productID, string productName = ""){
        Product product = IAPManagerXiaomi.instance.getProductData(productID);
        // With no product data, the button keeps whatever visibility it already had.
        if (product == null){
            Debug.Log ("No such product found");
            return;
        }
        bool isAvailableToPurchase = product.availableToPurchase;
        // The button is shown only when the store reports the product as available; its price
        // comes from the store, already localized.
        bt.gameObject.SetActive(isAvailableToPurchase);
        if (isAvailableToPurchase){
            Transform trPrice = bt.transform.Find("txtPrice");
            trPrice.GetComponent<exSpriteFont>().text = product.metadata.localizedPriceString;
            trPrice.localPosition = new Vector3(trPrice.localPosition.x, trPrice.localPosition.y, -1);

        }
    }

    void hideGlow(object sender, System.EventArgs e){
        btSelector.gameObject.SetActive(false);
    }

    void showGlow(object sender, System.EventArgs e){
        btSelector.gameObject.SetActive(true);
        Vector3 pos = (sender as exButton).transform.localPosition;
        // The selector sits 5 units below the pressed button.
        pos.y -= 5;
        btSelector.localPosition = pos;
    }

    void buyTps(object sender, System.EventArgs e){

        exButtonToBuy = sender as exButton;
        // The manager holds a single success callback, so this assignment replaces any callback
        // set by another shop.
        IAPManagerXiaomi.instance.onPurchaseSuccess = onSuccesPurchase;
        // An index of -1 (sender not in btTps) starts no purchase, but the panel still closes.
        int productId = btTps.IndexOf(exButtonToBuy);

        if (productId == 0){
            IAPManagerXiaomi.instance.buyProduct(0);
        } else if (productId == 1){
            IAPManagerXiaomi.instance.buyProduct(1);
        } else if (productId == 2){
            IAPManagerXiaomi.instance.buyProduct(2);
        } else if (productId == 3){
            IAPManagerXiaomi.instance.buyProduct(3);
        }
        // The panel closes right after the purchase starts, without waiting for its result.
        hide(this, null);
    }

    void onSuccesPurchase(){
        // Uses the button stored by buyTps. For example, index 2 adds 8000 to towerPointsAdd; any
        // other index adds nothing, but saving and the refresh still happen.
        int index = btTps.IndexOf(exButtonToBuy);
        if (index == 0){
            Saves.curSaves.towerPointsAdd += 2500;
            FlurryManagerMy.logEventWithParameter("bought_IAP", "iap", "com.zalrizo.steampunktower.towerpoints_bundle1");
        }else if (index == 1){
            Saves.curSaves.towerPointsAdd += 5500;
            FlurryManagerMy.logEventWithParameter("bought_IAP", "iap", "com.zalrizo.steampunktower.towerpoints_bundle2");
        }else if (index == 2){
            Saves.curSaves.towerPointsAdd += 8000;
            FlurryManagerMy.logEventWithParameter("bought_IAP", "iap", "com.zalrizo.steampunktower.towerpoints_bundle3");
        }else if (index == 3){
            Saves.curSaves.towerPointsAdd += 18000;
            FlurryManagerMy.logEventWithParameter("bought_IAP", "iap", "com.zalrizo.steampunktower.towerpoints_bundle4");
        }
        Utilites.onUserBoughtSomething();
        Saves.save();
        // The upgrade panel is refreshed so it reflects the added points at once.
        mainMenu.map.panelUpgrade.updateCurItem();
        mainMenu.map.panelUpgrade.updateGUI();
    }

    public void hide(object sender, System.EventArgs e){
        SoundManager.playWindow();

        // Slides up 800 units from the current height at x 0, over the same 0.7 s as the shadow
        // fade.
        Vector3 posEnd = new Vector3(0, transform.position.y + 800, transform.position.z);
        HOTween.To(transform, 0.7f, new TweenParms().Prop("position", posEnd).OnComplete(hideOnComplete));

        mainMenu.backBg.hideShadow(0.7f);
    }

    void hideOnComplete(){
        // isShow clears only after the slide-out, so the panel counts as shown during the
        // animation.
        _isShow = false;
        gameObject.SetActive(false);
    }

    public void show(MainMenu mainMenu){
        // Set before product data arrives, so isShow is true while the request is pending.
        _isShow = true;
        this.mainMenu = mainMenu;

        IAPManagerXiaomi.instance.requestProductData(onIAPSuccess, onIAPFail, true);
    }

    void onIAPSuccess(){
        initializeGUI();
        showWindow();
    }

    void onIAPFail(){
        _isShow = false;
    }

    void showWindow(){
        gameObject.SetActive(true);
        mainMenu.backBg.showShadow();
        SoundManager.playWindow();

        // Starts 800 above the camera at the camera's x, then eases down to the camera's height.
        Utilites.setLocalPosY(transform, mainMenu.GetComponent<Camera>().transform.localPosition.y + 800);
        Utilites.setLocalPosX(transform, mainMenu.GetComponent<Camera>().transform.localPosition.x);

        Vector3 posEnd = transform.localPosition;
        posEnd.y = mainMenu.GetComponent<Camera>().transform.localPosition.y;
        HOTween.To(transform, 0.7f, new TweenParms().Prop("localPosition", posEnd ).Ease(EaseType.EaseOutBack));

        // Keeps the shadow just behind the panel in depth.
        Utilites.setPosZ(mainMenu.backBg.transform, transform.position.z + 1);
    }
}
