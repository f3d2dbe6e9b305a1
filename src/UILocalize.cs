/*
 * Localizes one text object. It looks up key in Localization, wraps the result in textLeft and
 * textRight, substitutes "XXX", and writes it into the attached exSpriteFont. Along the way it
 * swaps that font for the matching one from Languages.currentFonts. For Simplified or Traditional
 * Chinese the text also goes to a TextMeshPro child and the sprite font is hidden; for other
 * languages the child is hidden again. Awake classifies the original font and finds the child,
 * Start and later OnEnable calls run OnLocalize, and editor menu actions build or remove the
 * child.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(exSpriteFont))]
public class UILocalize : MonoBehaviour
{
	/// <summary>
	/// An empty key means OnLocalize writes no text and only hides the TextMeshPro child.
	/// </summary>
	public string key = string.Empty;
    /// <summary>
    /// replaceForXXX takes priority over replaceForXXXKey; the key form is looked up in
    /// Localization each time text is applied.
    /// </summary>
    public string replaceForXXX = string.Empty;
    public string replaceForXXXKey = string.Empty;
    public string textLeft = string.Empty;
    public string textRight = string.Empty;

    public bool isActivated = true;

    public bool ForceUpperCase;
    public bool ForceLowerCase;

    /// <summary>
    /// Set once in Awake from the original font name, so they still pick the right slot after the
    /// font has been swapped to another language's font.
    /// </summary>
    private bool isFont1;
    private bool isFont1BOLD;
    private bool isFont2;
    private bool isFont2BOLD;

    public z_DGTextMeshProText text_mesh_pro;

    public void SetKey(string val)
    {
        key = val;
        gameObject.GetComponent<UILocalize>().key = val;
        OnLocalize();
    }

    void Awake() {
        if (text_mesh_pro == null) 
        {
            Transform mesh_pro_trans = transform.Find("TextMeshPro");
            if (mesh_pro_trans != null) {
                text_mesh_pro = mesh_pro_trans.GetComponent<z_DGTextMeshProText>();
            }
        }

        exBitmapFont font = GetComponent<exSpriteFont>().fontInfo;
        if (font != null)
        {
            string fname = font.name.ToLower();
            // Matching is on the lowercased name: "Verdana_Bold" contains both "verdana" and
            // "bold", so only isFont2BOLD is set; a name matching neither family leaves all four
            // false, and the font is then never swapped.
            isFont1 = fname.IndexOf("mouse") > -1 && fname.IndexOf("bold") == -1;
            isFont1BOLD = fname.IndexOf("mouse") > -1 && fname.IndexOf("bold") > -1;
            isFont2 = fname.IndexOf("verdana") > -1 && fname.IndexOf("bold") == -1;
            isFont2BOLD = fname.IndexOf("verdana") > -1 && fname.IndexOf("bold") > -1;
        }        
    }

    [ContextMenu ("DeleteMeshChildren")]
    public void DeleteMeshChildren() 
    {
        Transform hiTrans = transform.Find("TextMeshPro");
        // The loop removes every child named TextMeshPro, not just the first; DestroyImmediate
        // removes it at once, whereas Destroy is deferred, so Find would keep returning the same
        // child and the loop would not end.
        while (hiTrans != null){
            DestroyImmediate(hiTrans.gameObject);
            hiTrans = transform.Find("TextMeshPro");
        }
    }

    [ContextMenu ("CreateTextMeshPro")]
    public void createMeshChild() 
    {
        Transform hiTrans = transform.Find("TextMeshPro");
        while (hiTrans != null){
            DestroyImmediate(hiTrans.gameObject);
            hiTrans = transform.Find("TextMeshPro");
        }

        // Needs an active scene object named TextMeshProCreator.
        TextMeshProCreator creator = GameObject.Find("TextMeshProCreator").GetComponent<TextMeshProCreator>();
        text_mesh_pro = GameObject.Instantiate(creator.textMeshProPrefab).GetComponent<z_DGTextMeshProText>();
        text_mesh_pro.name = "TextMeshPro";
        text_mesh_pro.transform.parent = transform;
        text_mesh_pro.setLocalPosition(new Vector3 (0.0f, 0.0f, -1.0f));
        // When initialize returns false the new child is removed again.
        bool isCreationSuccess = text_mesh_pro.initialize(this);
        if (!isCreationSuccess) {
            Debug.Log("Localize object " + name + " doesn't have bounds");
            DeleteMeshChildren();
        }
    }

    /// <summary>
    /// Works like the menu version, but a creator can be passed in to skip the scene lookup.
    /// </summary>
    public void createMeshChild(TextMeshProCreator creator = null) 
    {
        Transform hiTrans = transform.Find("TextMeshPro");
        while (hiTrans != null){
            DestroyImmediate(hiTrans.gameObject);
            hiTrans = transform.Find("TextMeshPro");
        }
        if (creator == null) {
            creator = GameObject.Find("TextMeshProCreator").GetComponent<TextMeshProCreator>();
        }
        text_mesh_pro = GameObject.Instantiate(creator.textMeshProPrefab).GetComponent<z_DGTextMeshProText>();
        text_mesh_pro.name = "TextMeshPro";
        text_mesh_pro.transform.parent = transform;
        text_mesh_pro.setLocalPosition(new Vector3 (0.0f, 0.0f, -1.0f));
        bool isCreationSuccess = text_mesh_pro.initialize(this);
        
        if (!isCreationSuccess) {
            Debug.Log("Localize object " + name + " doesn't have bounds");
            DeleteMeshChildren();
        }
    }

    public void setValue (string val)
    {
        value = val;
    }

    public bool activated
    {
        get 
        {
            return isActivated;
        }
        set 
        {
            isActivated = value;
        }
    }

    string value
    {
        set
        {
            exSpriteFont font = GetComponent<exSpriteFont>();

            // Both branches act only when a TextMeshPro child exists; without one, only the sprite
            // font path below runs.
            if (Languages.instance.isXiaomiChineseLang() && text_mesh_pro != null)
            {
                if (font != null)
                {
                    font.enabled = false;
                    font.GetComponent<MeshRenderer>().enabled = false;
                }
                string corrStr = value;
                if (replaceForXXX.Length > 0)
                {
                    corrStr = corrStr.Replace("XXX", replaceForXXX);
                }
                else if (replaceForXXXKey.Length > 0)
                {
                    corrStr = corrStr.Replace("XXX", Localization.Get(replaceForXXXKey));
                }

                text_mesh_pro.gameObject.SetActive(true);
                text_mesh_pro.setText(corrStr);
            }
            else if (!Languages.instance.isXiaomiChineseLang() && text_mesh_pro != null)
            {
                text_mesh_pro.gameObject.SetActive(false);
                if (font != null)
                {
                    font.enabled = true;
                    font.GetComponent<MeshRenderer>().enabled = true;
                }
            }

            // Runs for every language, so the sprite font text is kept current even while it is
            // hidden for Chinese.
            if (font != null)
            {
                if (string.IsNullOrEmpty(value))
                {
                    font.text = string.Empty;
                }
                else
                {

                    // Requires Languages.instance.currentFonts, which Languages sets in its Start.
                    if (isFont2BOLD && font.fontInfo != Languages.instance.currentFonts.font2BOLD)
                    {
                        font.fontInfo = Languages.instance.currentFonts.font2BOLD;
                    }
                    else if (isFont2 && font.fontInfo != Languages.instance.currentFonts.font2)
                    {
                        font.fontInfo = Languages.instance.currentFonts.font2;
                    }
                    else if (isFont1BOLD && font.fontInfo != Languages.instance.currentFonts.font1BOLD)
                    {
                        font.fontInfo = Languages.instance.currentFonts.font1BOLD;
                    }
                    else if (isFont1 && font.fontInfo != Languages.instance.currentFonts.font1)
                    {
                        font.fontInfo = Languages.instance.currentFonts.font1;
                    }

                    // Example: value "Level XXX done" with replaceForXXX "5" gives "Level 5 done";
                    // with both replacement fields empty the text is unchanged.
                    string corrStr = value;
                    if (replaceForXXX.Length > 0)
                    {
                        corrStr = corrStr.Replace("XXX", replaceForXXX);
                    }
                    else if (replaceForXXXKey.Length > 0)
                    {
                        corrStr = corrStr.Replace("XXX", Localization.Get(replaceForXXXKey));
                    }
                    // Skipped for the four CJK languages listed in isChineseLang.
                    if (ForceUpperCase && !Languages.instance.isChineseLang())
                    {
                        corrStr = corrStr.ToUpper();
                    }
                    else if (ForceLowerCase && !Languages.instance.isChineseLang())
                    {
                        corrStr = corrStr.ToLower();
                    }
                    font.text = corrStr;
                    // The mesh is rebuilt right away, before the optional auto-size step is run.
                    font.ForceUpdateMesh(font.meshFilter.mesh);

                    exSpriteFontAutoSize scale = font.GetComponent<exSpriteFontAutoSize>();
                    if (scale != null)
                    {
                        scale.updateAutoSize();
                    }
                }
            }
          
        }
    }

    private bool mStarted = false;

    void OnEnable() 
	{ 
        // On first activation OnEnable fires before Start; mStarted skips that call so the first
        // update comes from Start, and later re-enables refresh the text for the current language.
        if (mStarted) 
            OnLocalize();
    }

    void Start() 
	{
        mStarted = true;
        OnLocalize();
    }

    public void OnLocalize() 
	{
        if (!string.IsNullOrEmpty(key)) {
            // Example: textLeft "x", a key resolving to "Coins" and textRight "!" give "xCoins!".
            this.value = textLeft + Localization.Get(key) + textRight;
        } else if (text_mesh_pro != null){
            text_mesh_pro.gameObject.SetActive(false);
        }
    }
}
