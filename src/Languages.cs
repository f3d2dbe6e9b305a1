/*
 * Keeps one persistent Languages object that reports which language group is active. It also holds
 * the LanguageFonts set for the current language, which it reads from a child object named after
 * that language. Start picks the fonts for Localization.language. In the editor, number keys
 * switch both the fonts and Localization.language while the game runs. UILocalize reads instance
 * and currentFonts when it applies text.
 */
using UnityEngine;

/// <summary>
/// Per-language font set with regular and bold variants of two font families; UILocalize maps its
/// original font onto one of these four slots.
/// </summary>
public class LanguageFonts : MonoBehaviour {
    public exBitmapFont font1;
    public exBitmapFont font1BOLD;
    public exBitmapFont font2;
    public exBitmapFont font2BOLD;
}

public class Languages : MonoBehaviour
{
    public static Languages instance { get; private set; }

    public LanguageFonts currentFonts;

    public Transform polish_transform;

	void Awake ()
    {
        // A second copy, such as one in a scene that is loaded again, destroys itself, so instance
        // stays the first object, which is kept across scene loads.
        if (instance != null)
        {
            Destroy (gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(gameObject);
	}

    public bool isJapaneseLang()
    {
        // Exact, case-sensitive match against the four CJK language names.
        return Localization.language == "Japanese" || Localization.language == "Korean" || Localization.language == "Simplified Chinese" || Localization.language == "Traditional Chinese";
    }

    public bool isXiaomiChineseLang()
    {
        // Only the two Chinese names; UILocalize uses this to move text onto its TextMeshPro
        // child.
        return Localization.language == "Simplified Chinese" || Localization.language == "Traditional Chinese";
    }

    public bool isChineseLang()
    {
        // Same four names as isJapaneseLang; UILocalize uses it to skip forced upper or lower
        // case.
        return Localization.language == "Japanese" || Localization.language == "Korean" || Localization.language == "Simplified Chinese" || Localization.language == "Traditional Chinese";
    }

    public void updateLanguages(string currentLang)
    {
        Debug.Log(currentLang + name);
        // Needs a direct child named exactly like the language, for example "Simplified Chinese",
        // that carries LanguageFonts; otherwise Find returns null and the GetComponent call
        // throws.
        Transform curLangTransform = transform.Find(currentLang);
        currentFonts = curLangTransform.GetComponent<LanguageFonts>();
    }

	void Start ()
    { 
        updateLanguages(Localization.language);
    }

    void Update()
    {
        if (Utilites.isEditor())
        {
            // Editor only: keys 1 to 0 and minus pick one of eleven languages; if none was
            // released this frame the string stays empty and nothing changes.
            string currentLanguage = string.Empty;
            if (Input.GetKeyUp(KeyCode.Alpha1))
            {
                currentLanguage = "English";
            }
            else if (Input.GetKeyUp(KeyCode.Alpha2))
            {
                currentLanguage = "Russian";
            }
            else if (Input.GetKeyUp(KeyCode.Alpha3))
            {
                currentLanguage = "French";
            }
            else if (Input.GetKeyUp(KeyCode.Alpha4))
            {
                currentLanguage = "Italian";
            }
            else if (Input.GetKeyUp(KeyCode.Alpha5))
            {
                currentLanguage = "German";
            }
            else if (Input.GetKeyUp(KeyCode.Alpha6))
            {
                currentLanguage = "Spanish";
            }
            else if (Input.GetKeyUp(KeyCode.Alpha7))
            {
                currentLanguage = "Brazilian Portuguese";
            }
            else if (Input.GetKeyUp(KeyCode.Alpha8))
            {
                currentLanguage = "Japanese";
            }
            else if (Input.GetKeyUp(KeyCode.Alpha9))
            {
                currentLanguage = "Korean";
            }
            else if (Input.GetKeyUp(KeyCode.Alpha0))
            {
                currentLanguage = "Simplified Chinese";
            }
            else if (Input.GetKeyUp(KeyCode.Minus))
            {
                currentLanguage = "Traditional Chinese";
            }
            if (currentLanguage != string.Empty)
            {
                updateLanguages(currentLanguage);
                Localization.language = currentLanguage;
            }
        }
	}
}
