/*
 * Sets the Text on its own GameObject to the string for contentID in the current language. When
 * numContent is set, each '?' in that string is replaced with numContent. languageText is fetched
 * in OnEnable, so SetContentID and SetMatchLanguageConteny need the component to have been enabled
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Text.RegularExpressions;


public class LanguageMatch : MonoBehaviour
{
	
	[SerializeField]
    int contentID = 0;
	[SerializeField]
    string numContent;
	/// <summary>
	/// When true, enabling skips the lookup and the text stays as it is until one of the setters is
	/// called.
	/// </summary>
	[SerializeField]
    bool noAutoMatch = false;

    Text languageText;

    public void SetContentID(int id)
    {
        contentID = id;
        MatchLanguageText();
    }

    void Awake() {

    }

    void OnEnable() {
        languageText = GetComponent<Text>();

        if (!noAutoMatch) {
            MatchLanguageText();
        }
    }

    public void SetMatchLanguageConteny(int contentID, string numContent = "")
    {
        this.contentID = contentID;
        this.numContent = numContent;
        MatchLanguageText();
    }


    void MatchLanguageText() {
        string content = Main.Instance.ConfigMgr.GetConfig<MultiLanguageConfig>().GetSystemInfosByID(GlobalLanguageConfig.Instance.GetLanguageType, contentID);

        // "[?]" matches a literal question mark, and Replace swaps every one, e.g. "Get ? gems"
        // with numContent "5" becomes "Get 5 gems".
        Regex strRegex = new Regex("[?]");

        if (strRegex.IsMatch(content)) {
            if (!string.IsNullOrEmpty(numContent)) {
                languageText.text = strRegex.Replace(content, numContent);
            } else {
                languageText.text = content;
            }
        } else {
            languageText.text = content;
        }
    }
}
