/*
 * Shows a gem shop of time boosts. The static creator queues the window under the "ShopWindowView"
 * key, loads its prefab, parents it and calls Setup, which builds one row per configured time
 * prop. Each row's buy button calls OnBuyItem, which charges gems, opens a reward view worth the
 * player's per-second income over the item's hours, and destroys the window. Destroying the
 * window, by buying or closing, runs the close callback and advances QueueActionManager, but only
 * after Setup has marked it initialised. While enabled, the window listens for language changes
 * and keeps the shared mask on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Framework;


/// <summary>
/// 加速道具界面
/// </summary>
public class BoostsShopView : MonoBehaviour
{
    Button closeBtn;

    GameObject itemPrefab;

    /// <summary>
    /// Title and description text IDs for each row, indexed by row position. Setup indexes these
    /// and iconPaths with the config index, so the config must hold at most three time props.
    /// </summary>
    int[] leftLanguageIDs = { 14, 15, 16 };

    int[] rightLanguageIDs = { 18, 19, 20 };

    string[] iconPaths = {
         "TimeGoods_2",
        "TimeGoods_0",
        "TimeGoods_1"
    };

    bool _isInit;

    Action _onClose;

    Action<int> _onBuy;

    public static void CreateBoostsShopView(Transform parent,Action<int> OnBuyCallBack = null , Action OnCloseWindow = null)
    {
        QueueActionManager.AddAction("ShopWindowView", () =>
         {
             Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/TimePropShopUI/TimePropShopUI", delegate (GameObject prefab, object[] objs)
             {
                 if (prefab)
                 {
                     prefab.transform.SetParent(parent,false);

                     var comp = prefab.GetComponent<BoostsShopView>();

                     if (!comp)
                     {

                         comp = prefab.gameObject.AddComponent<BoostsShopView>();
                     }

                     comp.Setup(OnBuyCallBack, OnCloseWindow);
                 }

             });
         });
    }


    void Awake()
    {
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();

        itemPrefab = transform.Find("TimePropItem").gameObject;
    }

    void OnEnable()
    {
        Main.Instance.GamePlayer.OnLanguageTagChanged += _onLanguageChanged;

        // The mask manager may not exist yet when the window appears, so turning the mask on waits
        // until it does.
        DelayActionManager.Instance.AddDelayAction(new DelayForCondition(() => { return MaskUIManager.HasInstance; }, () => { MaskUIManager.Instance.EnableMask(0.5f); }));

    }

    void OnDisable()
    {
        Main.Instance.GamePlayer.OnLanguageTagChanged -= _onLanguageChanged;

        if (MaskUIManager.HasInstance)
        {
            MaskUIManager.Instance.DisableMask(0.5f);
        }
    }


    void OnDestroy()
    {
        // Only a window that finished Setup runs the close callback and advances the queue. A
        // prefab destroyed before Setup does neither.
        if (_isInit)
        {
            if (_onClose != null) { _onClose(); }

            QueueActionManager.Next();
        }
    }

    void OnBuyItem(int index)
    {
        GameParamConfig paramconfig = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();

        TimeProp item = paramconfig.timeProps[index];

        if (Main.Instance.GamePlayer.Gem < item.price)
        {
            CrystalShopView.Create(Main.Instance.TopCanvas.transform);
            return;
        }

        Main.Instance.GamePlayer.Gem -= item.price;

        // The payout is per-second income times hours times 3600. For example, 10 per second over
        // 48 hours gives 1,728,000 with the day view, while exactly 24 hours still uses the hour
        // view.
        if (item.hours > 24)
        {
            GetView.Create(QueueType.Normal, GetShowType.TimeDay, Main.Instance.GamePlayer.GetAllShipMoneyPerSec() * item.hours * 3600);
        }
        else
        {
            GetView.Create(QueueType.Normal, GetShowType.TimeHour, Main.Instance.GamePlayer.GetAllShipMoneyPerSec() * item.hours * 3600);
        }

        // Unity destroys the object at the end of the frame, so the buy callback below still runs.
        // OnDestroy then fires the close callback and advances the queue.
        Destroy(gameObject);

        if (_onBuy != null) { _onBuy(index); }
    }

    public void Setup(Action<int> onBuy = null, Action onClose = null)
    {
        _onClose = onClose;

        _onBuy = onBuy;

        closeBtn.onClick.AddListener(() =>
        {
            Destroy(gameObject);
        });

        var config = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();

        Debug.Log("config += " + config);

        for (int i = 0; i < config.timeProps.Length; i++)
        {
            var row = GameObject.Instantiate(itemPrefab);

            row.SetActive(true);

            row.transform.SetParent(this.transform);

            var tran = row.transform;

            // Rows are stacked 459 units apart, starting at y 294, so rows 0, 1 and 2 land at 294,
            // -165 and -624.
            tran.localScale = Vector3.one;

            (tran as RectTransform).anchoredPosition = new Vector2(2, 294 - i * 459 * 1);

            tran.Find("proptitle").GetComponent<LanguageMatch>().SetContentID(leftLanguageIDs[i]);

            tran.Find("desc2").GetComponent<LanguageMatch>().SetContentID(rightLanguageIDs[i]);

            tran.Find("goldNum").GetComponent<Text>().text = MoneyUnit.MoneyToStr(
                Main.Instance.GamePlayer.GetAllShipMoneyPerSec() * 3600 * config.timeProps[i].hours);

            tran.Find("diamondPrice").GetComponent<Text>().text = MoneyUnit.MoneyToStr(config.timeProps[i].price);

            string path = "Textures/TimeGoods@" + iconPaths[i];

            ResourcesLoadBridge.LoadSprite(path, delegate (Sprite sp, object[] others)
            {
                if (sp)
                {
                    tran.Find("propIcon").GetComponent<Image>().sprite = sp;
                    tran.Find("propIcon").GetComponent<Image>().SetNativeSize();
                }
            });

            // A per-iteration copy, so each button's lambda captures its own row index rather than
            // the final value of the shared loop variable i.
            int index = i;

            tran.Find("BuyBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                OnBuyItem(index);
            });
        }
        _onLanguageChanged();

        _isInit = true;
    }

    private void _onLanguageChanged()
    {
    }
}
