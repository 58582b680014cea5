/*
 * Plays the opening prologue. Awake picks the UI language from the system language and parses the
 * language data, then fills the texts 0.3 seconds later, while Start chains the fade-in animations
 * and shows the close button when they end. Closing just destroys the object; this view is not
 * tied to the action queue.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Prologue : MonoBehaviour
{
    public Image BG;
    public Image parchment;
    public Image title;
    public Text content;
    public Text tapToClose;
    public Transform titlePos;
    public Button closeBtn;

    private void Awake()
    {
        InitLanguage();
        // Delayed by Invoke with the method name, after InitLanguage has parsed the language data.
        Invoke("InitContent", 0.3f);
    }

    private void Start()
    {
        // The listener is added before the button is shown at the end of the tween chain.
        closeBtn.onClick.AddListener(OnClose);
        // Each tween starts in the previous one's OnComplete, so the close button appears after 1
        // + 0.7 + 0.7 + 0.5 + 1 = 3.9 seconds.
        BG.DOFade(1, 1).SetEase(Ease.Linear).OnComplete(() =>
        {
            title.DOFade(1, 0.7f).SetEase(Ease.Linear).OnComplete(() =>
            {
                title.transform.DOLocalMoveY(titlePos.localPosition.y, 0.7f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    parchment.transform.DOScale(1, 0.5f).SetEase(Ease.Linear).OnComplete(()=>
                    {
                        content.DOFade(1, 1).SetEase(Ease.Linear).OnComplete(()=>
                        {
                            closeBtn.gameObject.SetActive(true);
                        });
                    });
                });
            });
        });
    }

    private void Update()
    {
        
    }

    private void InitLanguage()
    {
        // System languages not listed here leave GetLanguageType at whatever it already holds.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                GlobalLanguageConfig.Instance.GetLanguageType = LanguageType.中文;
                break;
            case SystemLanguage.English:
                GlobalLanguageConfig.Instance.GetLanguageType = LanguageType.英文;
                break;
            case SystemLanguage.Spanish:
                GlobalLanguageConfig.Instance.GetLanguageType = LanguageType.西班牙文;
                break;
            case SystemLanguage.Portuguese:
                GlobalLanguageConfig.Instance.GetLanguageType = LanguageType.葡萄牙文;
                break;
            case SystemLanguage.German:
                GlobalLanguageConfig.Instance.GetLanguageType = LanguageType.德语;
                break;
            case SystemLanguage.Japanese:
                GlobalLanguageConfig.Instance.GetLanguageType = LanguageType.日文;
                break;
        }
        MultiLanguageHandler.ParseMultiLanguage();
    }

    private void InitContent()
    {
        // Takes only the first line of each dialog entry.
        content.text = Main.Instance.ConfigMgr.GetConfig<Dialog>().GetInfoByID(1)[0];
        tapToClose.text = Main.Instance.ConfigMgr.GetConfig<Dialog>().GetInfoByID(18)[0];
    }

    private void OnClose()
    {
        Destroy(gameObject);
    }
}
