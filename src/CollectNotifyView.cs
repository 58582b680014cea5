/*
 * Shows the offline income popup and lets the player collect it at one, two or three times the
 * amount. Creation is queued through QueueActionManager, so the popup loads only when its turn
 * comes. Each way out (close, ad, gems, member entry) grants coins, destroys the popup and calls
 * QueueActionManager.Next so the next queued action can run. Awake caches child widgets by name,
 * and Setup must run before any button does anything.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CollectNotifyView : MonoBehaviour
{
    /// <summary>
    /// Set only at the end of Setup, so OnDestroy advances the queue only for a popup that was
    /// actually set up; cleared when a button has already advanced it.
    /// </summary>
    bool _isInit;
    
    Button _closeBtn;
    Button _rewarFreeBtn;
    Button _rewarGemBtn;
    Button _vipEnter;
    
    Text _rewardText;
    Text _rewardVIPText;
    
    /// <summary>
    /// Local y of the FreeGemVIPy child; for members both reward buttons are moved to this height
    /// while the VIP line is shown.
    /// </summary>
    float freeGemBtnVIPy;
    
    
    /// <summary>
    /// Base offline income passed to Setup; every reward is a multiple of it.
    /// </summary>
    double money;

    public static void CreateCollectNotifyView(Transform parent, double money)
    {
        // Wrapped in a queued action so it waits behind other queued popups; the loaded prefab is
        // parented, given the component if missing, and set up.
        QueueActionManager.AddAction(nameof(CollectNotifyView), () =>
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().CollectNotifyViewAssetPath, (prefab, objs) =>
            {
                if (prefab)
                {
                    prefab.transform.SetParent(parent, false);
                    var view = prefab.GetComponent<CollectNotifyView>();
                    if (!view)
                    {
                        view = prefab.gameObject.AddComponent<CollectNotifyView>();
                    }
                    
                    view.Setup(money);
                    
                    // OnDestroy sets this flag back to false.
                    Main.Instance.GamingUIView.doubleIncomeOpen = true;

                    if (SDKManager.HasInstance)
                    {
                        SDKManager.Instance.RecordEvent(SDKManager.EventEnum.DoubleOfflineRewardShow);
                    }
                }
            });
        });
    }
    
    void Awake()
    {
        _closeBtn = transform.Find("closeBtn").GetComponent<Button>();

        _rewarFreeBtn = transform.Find("rewardFreeButton").GetComponent<Button>();
        
        _rewarGemBtn = transform.Find("rewardGemButton").GetComponent<Button>();

        _rewardText = transform.Find("RewardText").GetComponent<Text>();
        
        _rewardVIPText = transform.Find("VIPText").GetComponent<Text>();

        _vipEnter = transform.Find("vipEnter").GetComponent<Button>();

        freeGemBtnVIPy = transform.Find("FreeGemVIPy").localPosition.y;
    }
    void Start()
    {
    }
    void OnEnable()
    {
        // MaskUIManager may not exist yet when the popup is enabled, so the mask is turned on once
        // it does.
        DelayActionManager.Instance.AddDelayAction(new DelayForCondition(() => MaskUIManager.HasInstance, () =>
        {
            MaskUIManager.Instance.EnableMask(0.5f);
        }));
    }

    void OnDisable()
    {
        if (MaskUIManager.HasInstance)
        {
            MaskUIManager.Instance.DisableMask(0.5f);
        }
    }

    void OnDestroy()
    {
        if (Main.Instance.GamingUIView)
        {
            Main.Instance.GamingUIView.doubleIncomeOpen = false;

            if (_isInit)
            {
                QueueActionManager.Next();
            }
        }
    }

    public void Setup(double money)
    {
        this.money = money;
        _closeBtn.onClick.AddListener(OnClose);
        _rewarFreeBtn.onClick.AddListener(OnRewarFreeClick);
        _rewarGemBtn.onClick.AddListener(OnRewarGemClick);
        _vipEnter.onClick.AddListener(EnterMember);

        _rewardText.text = "+" + MoneyUnit.MoneyToStr(money);

        if (Main.Instance.IsMember)
        {
            _vipEnter.gameObject.SetActive(false);
            _rewardVIPText.gameObject.SetActive(true);
            // Members see an extra 20 percent line: money 1000 shows +200, matching the 1.2 factor
            // used by the doubled and tripled rewards.
            _rewardVIPText.text = "+" + MoneyUnit.MoneyToStr(money * 0.2);

            _rewarFreeBtn.transform.localPosition = new Vector3(_rewarFreeBtn.transform.localPosition.x, freeGemBtnVIPy);
            _rewarGemBtn.transform.localPosition = new Vector3(_rewarGemBtn.transform.localPosition.x, freeGemBtnVIPy);
        }
        else
        {
            _rewardVIPText.gameObject.SetActive(false);
        }
        
        _rewarGemBtn.transform.Find("GemCountText").GetComponent<Text>().text = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().offlineIncomeCostGemCount.ToString();
        
        _isInit = true;
    }

    void OnRewarGemClick()
    {
        // Short on gems: the gem shop opens on top and this popup stays open, so the player can
        // buy gems and tap again.
        if (Main.Instance.GamePlayer.Gem < Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().offlineIncomeCostGemCount)
        {
            CrystalShopView.Create(Main.Instance.TopCanvas.transform);
        }
        else
        {
            Main.Instance.GamePlayer.Gem -= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().offlineIncomeCostGemCount;
            // Triple reward with the 1.2 member factor: money 1000 gives 3600 for a member, 3000
            // otherwise.
            GetView.Create(QueueType.Normal, GetShowType.Coin, Main.Instance.IsMember ? money * 1.2 * 3 : money * 3);
            
            DestroyObject(gameObject);

            _isInit = false;
            QueueActionManager.Next();
        }
    }
    
    void OnRewarFreeClick()
    {
        if (SDKManager.HasInstance)
        {
            // The reward is granted only in the success callback, and a cancelled ad leaves the
            // popup open. The click event is recorded right after the request, whatever its
            // outcome.
            SDKManager.Instance.RequestAd(SDKManager.AdPlaceEnum.OfflineDoubleIncome, () =>
            {
                GetView.Create(QueueType.Normal, GetShowType.Coin, Main.Instance.IsMember ? money * 1.2 * 2 : money * 2);
            
                DestroyObject(gameObject);
                
                _isInit = false;
                QueueActionManager.Next();
            }, () =>
            {
                //Cancel
            });

            SDKManager.Instance.RecordEvent(SDKManager.EventEnum.DoubleOfflineRewardClick);
        }
        else
        {
            // Without the SDK the double reward is granted directly: money 1000 gives 2000, or
            // 2400 for a member.
            GetView.Create(QueueType.Normal, GetShowType.Coin, Main.Instance.IsMember ? money * 1.2 * 2 : money * 2);
            
            DestroyObject(gameObject);
                
            _isInit = false;
            QueueActionManager.Next();
        }
    }

    void OnClose()
    {
        // Closing still grants the base amount through addDoubleOfflineMoney.
        Main.Instance.addDoubleOfflineMoney(money);
        
        DestroyObject(gameObject);
        
        _isInit = false;
        QueueActionManager.Next();
    }

    void EnterMember()
    {
        // Closes first, which grants the base reward, then opens the member screen.
        OnClose();

        MemberView.Create();
    }
}
