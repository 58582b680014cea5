/*
 * Shows the port level badge next to the end point, and OnAvtive plays a scale animation, a sound
 * and an effect showing a money amount. Awake finds the button and the badge under the parent,
 * fills in the badge, and makes the button open the port view once the port level is at least 1.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class EndPointView : MonoBehaviour
{
    private Animation _anim;
    private static string m_ePrefabLoadPath;
    public static string ePrefabLoadPath
    {
        get
        {
            // The path is read from config once, for the scene current at first use, and then
            // cached for every instance.
            if (string.IsNullOrEmpty(m_ePrefabLoadPath))
            {
                m_ePrefabLoadPath = Main.Instance.ConfigMgr.GetConfig<GamingUIResInfoAsset>().Infos[Main.Instance.GamePlayer.SceneId].MakeMoneyEffectPath;
            }
            return m_ePrefabLoadPath;
        }
    }
    private Button btn;

    private GameObject lv;
    private Image lvBg;
    private Text lvText;
    private void Awake()
    {
        _anim = this.GetComponent<Animation>();
        btn = this.transform.Find("btn").GetComponent<Button>();
        lv = transform.parent.Find("lv").gameObject;
        lvBg = transform.parent.Find("lv/lvbg").GetComponent<Image>();
        lvText = transform.parent.Find("lv/lvText").GetComponent<Text>();
        RefreshLv();
        btn.onClick.AddListener(OnBtnClick);
    }

    public void RefreshLv()
    {
        var lv = Main.Instance.GamePlayer.PortLevel;
        // Below level 1 the badge is hidden. Otherwise level N uses colour entry N-1, so level 1
        // reads entry 0.
        if (lv < 1)
        {
            this.lv.SetActive(false);
            return;
        }
        this.lv.SetActive(true);
        var config = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();
        var hex = config.portLabelColor[lv-1];
        Color c;
        // '#' is added in front because the config entry is parsed as bare hex digits.
        ColorUtility.TryParseHtmlString("#" + hex, out c);
        this.lvBg.color = c;
        this.lvText.text = "lv."+lv;
    }

    public void OnAvtive(long money)
    {
        _anim.Play("EndPointScale"); 
        AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(4), 0.4F, 1.35F);
        Main.Instance.PlayEffect(ePrefabLoadPath, prefab =>
        {
            if (prefab)
            {
                // Parented with false to keep the local layout, then placed at this end point's
                // world position.
                prefab.transform.SetParent(Main.Instance.MainEffectLayer, false);
                prefab.name = "MakeMoneyEffect";
                var text = prefab.transform.Find("Text").GetComponent<Text>();
                text.text = MoneyUnit.MoneyToStr(money);
                Debug.Log( money);
                prefab.transform.position = transform.position;
            }
        });
    }

    private void OnBtnClick()
    {
        if (Main.Instance.GamePlayer.PortLevel< 1)
        {
            return;
        }
        PortView.Create();
    }
}
