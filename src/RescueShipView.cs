/*
 * Offers the rescue-ship reward, paid by an ad or by gems, as a popup run through
 * QueueActionManager. CreateRescueShipView queues the load and Awake finds the nodes. Setup reads
 * the buy type, picks the x4 or x5 panel and wires the buttons. Every exit destroys the object,
 * and OnDestroy then advances the queue, but only once Setup has run. The mask follows the
 * object's enabled state through OnEnable and OnDisable.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class RescueShipView : MonoBehaviour
{

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private Button _closeBtn;

    private Transform _x4Trans;
    private Transform _x5Trans;

    /// <summary>
    /// 本地 
    /// 关闭队列
    /// </summary>
    private bool _isInit = false;

    /// <summary>
    /// 免费按钮
    /// </summary>
    private Button _freeBtn;

    /// <summary>
    /// 宝石兑换按钮
    /// </summary>
    private Button _rubyBtn;

    /// <summary>
    /// 兑换价格
    /// </summary>
    private Text _rubyPrice;

    /// <summary>
    /// x4还是x5
    /// </summary>
    private int type;

    /// <summary>
    /// 队列唤出方式，为本地方式
    /// </summary>
    public static void CreateRescueShipView()
    {
        // The popup loads only when the queue reaches this entry; OnDestroy calls Next to release
        // the queue.
        QueueActionManager.AddAction("RescueShipView", () =>
        {
            ResourcesLoadBridge.LoadPrefab("UIPrefabs/PopUpUI/RescueView", (prefab, objs) =>
            {
                if (prefab)
                {
                    prefab.transform.SetParent(Main.Instance.TopCanvas.transform,false);
                    RescueShipView prefabview = prefab.GetComponent<RescueShipView>();
                    if (!prefabview)
                    {
                        prefabview = prefab.gameObject.AddComponent<RescueShipView>();
                    }
                    prefabview.Setup();
                }
            });
        });
    }

    private void Awake()
    {
        _closeBtn = transform.Find("closeBtn").GetComponent<Button>();
        _x4Trans = transform.Find("x4");
        _x5Trans = transform.Find("x5");
        _freeBtn = transform.Find("freeBtn").GetComponent<Button>();
        _rubyBtn = transform.Find("rubyBtn").GetComponent<Button>();
        _rubyPrice = transform.Find("rubyBtn/Text").GetComponent<Text>();
    }

    private void OnEnable()
    {
        // MaskUIManager may not exist yet when the popup is enabled, so the mask is turned on once
        // it does.
        DelayActionManager.Instance.AddDelayAction(new DelayForCondition(() => MaskUIManager.HasInstance, () =>
        {
            MaskUIManager.Instance.EnableMask(0.5f);
        }));
    }

    private void OnDisable()
    {
        // Guarded so no mask manager instance is required when the popup goes away.
        if (MaskUIManager.HasInstance)
        {
            MaskUIManager.Instance.DisableMask(0.5f);
        }
    }

    private void OnDestroy()
    {
        // Only a popup that went through Setup advances the queue; one destroyed before Setup
        // leaves the queue where it is.
        if (_isInit)
        {
            QueueActionManager.Next();
        }
    }

    /// <summary>
    /// 初始化自身
    /// </summary>
    public void Setup()
    {
        // 0 selects the x4 panel and the bottle reward; any other value selects x5 and the income
        // boost.
        type = Main.Instance.GamePlayer.GetDShipBuyType();
        if (type == 0)
        {
            _x4Trans.gameObject.SetActive(true);
            _x5Trans.gameObject.SetActive(false);
        }
        else
        {
            _x4Trans.gameObject.SetActive(false);
            _x5Trans.gameObject.SetActive(true);

        }
        _freeBtn.onClick.AddListener(OnFreeClick);
        _rubyBtn.onClick.AddListener(OnRubyBtnClick);
        _closeBtn.onClick.AddListener(OnCloseClick);
        _rubyPrice.text = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpCostGemCount.ToString();
        _isInit = true;
    }
    
    private void OnFreeClick()
    {
        if (SDKManager.HasInstance)
        {
            // Destroy takes effect only at the end of the frame, so the ad request below still
            // runs, and the queue advances from OnDestroy without waiting for the ad.
            Destroy(this.gameObject);
            SDKManager.Instance.RequestAd(SDKManager.AdPlaceEnum.FreeHelp, () =>
            {
                if (type == 0)
                {
                    Main.Instance.GamePlayer.SetDShipWaitBorn(true);//可能无法立刻触发创建
                    GetView.Create(QueueType.Normal, GetShowType.Bottle, 4);
                }
                else
                {
                    // The income boost lasts boxItemIncomeMultipleTime from GameParamConfig
                    // instead of the fixed 4 used for the bottle.
                    GetView.Create(QueueType.Normal, GetShowType.Coin_buff, Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemIncomeMultipleTime);
                }
            }, () =>
            {
                // The second callback still marks the ship to be born but gives no reward.
                Main.Instance.GamePlayer.SetDShipWaitBorn(true);
            });
        }
        else
        {
            // With no SDK the reward is given straight away, with the same type split as the ad
            // path.
            Destroy(this.gameObject);

            //以下逻辑兼容
            if (type == 0)
            {
                Main.Instance.GamePlayer.SetDShipWaitBorn(true);//可能无法立刻触发创建
                GetView.Create(QueueType.Normal, GetShowType.Bottle, 4);
            }
            else
            {
                GetView.Create(QueueType.Normal, GetShowType.Coin_buff, Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemIncomeMultipleTime);
            }
        }
    }

    /// <summary>
    /// 钻石购买
    /// </summary>
    private void OnRubyBtnClick()
    {
        //不够则唤出商店进行充值
        if (Main.Instance.GamePlayer.Gem < Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpCostGemCount)
        {
            // Too few gems: the shop opens on top and this popup stays open, with no gems taken.
            CrystalShopView.Create(Main.Instance.TopCanvas.transform);
        }
        else
        {
            //够则扣除钻石，释放技能
            Main.Instance.GamePlayer.Gem -= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpCostGemCount;
            // Gems are taken before the reward is given; the check and the charge both use
            // speedUpCostGemCount.
            Destroy(this.gameObject);
            if (type == 0)
            {
                Main.Instance.GamePlayer.SetDShipWaitBorn(true);//可能无法立刻触发创建
                GetView.Create(QueueType.Normal, GetShowType.Bottle, 4);
            }
            else
            {
                GetView.Create(QueueType.Normal, GetShowType.Coin_buff, Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemIncomeMultipleTime);
            }
        }
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void OnCloseClick()
    {
        // Closing without buying tells GamePlayer the ship is not waiting to be born.
        Main.Instance.GamePlayer.SetDShipWaitBorn(false);
        Destroy(this.gameObject);
    }
}
