/*
 * Shows the port level popup with the current and next income bonus from portDatas, queued through
 * QueueActionManager so it opens in turn with other popups. Create queues the load, and Setup
 * fills the labels and wires the buttons. Closing or upgrading turns off the mask, destroys the
 * view and advances the queue.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 港口升级后弹出窗口
/// </summary>
public class PortView : MonoBehaviour
{
    private Button levelUpBtn;

    private Button closeBtn;

    /// <summary>
    /// 港口等级
    /// </summary>
    private Text levelLabel;

    /// <summary>
    /// 当前赛车收益提升
    /// </summary>
    private Text curIncLabel;

    /// <summary>
    /// 下一级赛车收益提升
    /// </summary>
    private Text nextIncLabel;

    /// <summary>
    /// 下一级收益节点
    /// </summary>
    private GameObject nextLevelNode;

    /// <summary>
    /// 唤出港口UI
    /// </summary>
    public static void Create()
    {
        QueueActionManager.AddAction("PortView", () =>
        {
            ResourcesLoadBridge.LoadPrefab("UIPrefabs/PopUpUI/PortView", (prefab, objs) =>
            {
                if (prefab)
                {
                    // SetParent keeps world position here, so the scale is reset to one
                    // afterwards.
                    prefab.transform.SetParent(Main.Instance.TopCanvas.transform);
                    prefab.transform.localScale = Vector3.one;

                    PortView script = prefab.GetComponent<PortView>();
                    if (!script)
                    {
                        script = prefab.gameObject.AddComponent<PortView>();
                    }
                    script.Setup();
                }
            });
        });
    }


    public void Setup()
    {
        if (Main.Instance.GamePlayer.PortLevel < 1)
        {
            // At level 0 nothing is bound, no labels are filled and the mask is not turned on; the
            // popup closes at once and lets the next queued popup run.
            Destroy(this.gameObject);
            QueueActionManager.Next();
            return;
        }
        levelUpBtn = transform.Find("levelUpBtn").GetComponent<Button>();
        closeBtn = transform.Find("closeBtn").GetComponent<Button>();
        levelLabel = transform.Find("port/levelText").GetComponent<Text>();
        curIncLabel = transform.Find("curInc").GetComponent<Text>();
        nextIncLabel = transform.Find("nextLevelNode/nextInc").GetComponent<Text>();
        nextLevelNode = transform.Find("nextLevelNode").gameObject;
        levelUpBtn.onClick.AddListener(OnLevelUpClick);
        closeBtn.onClick.AddListener(OnCloseClick);
        // Shows Lv.n. The next line reads portDatas[n-1] for the current bonus, so level 1 uses
        // the first entry; a value of 0.15 becomes +15% after rounding.
        levelLabel.text = "Lv." + Main.Instance.GamePlayer.PortLevel;
        //根据需求表设置收益数值
        curIncLabel.text = "+" + Mathf.RoundToInt(Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().portDatas[Main.Instance.GamePlayer.PortLevel - 1].increased * 100) + "%";
        // At the last entry there is no next level: the next-bonus node hides, the button reads
        // Max and stops taking clicks.
        if (Main.Instance.GamePlayer.PortLevel == Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().portDatas.Length)
        {
            nextLevelNode.SetActive(false);
            levelUpBtn.transform.Find("Label").GetComponent<Text>().text = "Max";
            levelUpBtn.enabled = false;
        }
        else
        {
            // The next bonus is portDatas[n], the entry after the current one; unlike the current
            // value, it is printed without rounding.
            nextIncLabel.text = "+" + Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().portDatas[Main.Instance.GamePlayer.PortLevel].increased * 100 + "%";
        }
        MaskUIManager.Instance.EnableMask(0.5f);
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    #region Signal
    /// <summary>
    /// 升级按钮点击
    /// </summary>
    private void OnLevelUpClick()
    {
        // Closing first turns off the mask and advances the queue, then the shop opens on panel 1.
        OnCloseClick();
        //跳转到升级界面
        ShopWindowView.CreateShopWindow().RefreshSelectPanel(1);
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void OnCloseClick()
    {
        MaskUIManager.Instance.DisableMask(0.5f);
        Destroy(this.gameObject);
        // Lets the next queued popup run.
        QueueActionManager.Next();
    }
    #endregion

}
