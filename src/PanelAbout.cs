/*
 * Slides an about panel in from above and back out, and routes its buttons: three of them open
 * legal web pages in the system browser, the GDPR button swaps this panel for the consent panel,
 * and close sends it back up. show must run before hide, because hide writes the state field of
 * the options panel that show stores.
 */
using UnityEngine;
using System;
using Holoville.HOTween; 
using Holoville.HOTween.Core; 
using ArabicSupport;

public class PanelAbout : MonoBehaviour {
	public exButton btEula;
	public exButton btPrivancy;
    public exButton btTerms;
    public exButton btGDRP;
    public exButton btClose;
    public Transform container;
    public PanelOptions panelOptions;
    public PanelGDRP panelGdrp; 
	// Use this for initialization
	void Start () {
		// hide can be subscribed directly because its optional parameters match the EventHandler
		// signature.
		btEula.onClick+=new EventHandler(HandleBtEulaonClick);
		btPrivancy.onClick+=new EventHandler(HandleBtPrivancyonClick);
        btTerms.onClick += new EventHandler(HandleBtTermsonClick);
        btGDRP.onClick += new EventHandler(HandleBtGDRP);
        btClose.onClick += new EventHandler(hide);
	}
	
    public void show(PanelOptions panelOptions)
    {
        this.panelOptions = panelOptions;
        SoundManager.playWindow ();
        // The panel jumps to local y 800 first, so the tween always starts from the same
        // off-screen spot and then eases down to y 0 with an overshoot.
        Utilites.setLocalPosY(transform, 800);
        Utilites.setLocalPosX(transform, 0);
        Vector3 pos = transform.localPosition;
        pos.y = 0;
        HOTween.To(transform, 0.7f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutBack));
    }

    public void hide(System.Object sender = null, System.EventArgs e = null)
    {      
        Vector3 pos = new Vector3(0, 800, transform.localPosition.z);       
        HOTween.To(transform, 0.7f, new TweenParms().Prop("localPosition", pos));
        // Control goes back to the options panel by setting its state to 0; this throws if show
        // has not stored a panel yet.
        panelOptions.state = 0;
    }

	void HandleBtTermsonClick (object sender, EventArgs e)
    {
        string url = "http://www.pridevik.com/legal/user_argeement.htm";
        Application.OpenURL(url);
	}

    void HandleBtGDRP(object sender, EventArgs e)
    {
        panelGdrp.show();
        // Hiding after showing makes this panel slide away while the GDPR panel appears.
        hide();
    }

	void HandleBtPrivancyonClick (object sender, EventArgs e)
    {
        string url = "http://www.pridevik.com/legal/privacy_policy.htm";
        Application.OpenURL(url);
	}
	
	void HandleBtEulaonClick (object sender, EventArgs e)
	{
        string url = "http://www.pridevik.com/legal/user_argeement.htm";
        Application.OpenURL(url);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
