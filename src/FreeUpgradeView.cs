/*
 * Shows a panel that offers to swap a shop purchase for a higher-level car, picked from how far
 * the bought car sits below the player's highest car level. Create loads the panel, attaches it
 * under a parent and calls Setup, which uses the child references Awake looked up. Setup then
 * registers the buttons, loads both car images, enables the input mask and marks the panel open on
 * the gaming UI. The free path plays an ad when the SDK exists, the ruby path spends gems, and
 * both create the higher car, close the shop and destroy the panel; giving up buys the lower car
 * instead.
 */
using AorBaseUtility;
using UnityEngine;
using UnityEngine.UI;
using AorUI;
using UnityEngine.Events;

public class FreeUpgradeView : MonoBehaviour
{
    private Image upImage;              // 高级车图片
    private Image downImage;            // 低级车图片
    private Button freeUpgradeBtn;      // 免费升级按钮
    private Button rubyUpgradeBtn;      // 宝石升级按钮
    private Button giveupBtn;           // 放弃升级按钮
    private Text upName;                // 高级车名称
    private Text downName;              // 低级车名称
    private Transform plus2Node;        // 加2的叶子节点
    private GameObject am1Obj;          // 加速特效1
    private GameObject am2Obj;          // 加速特效2

    private CarLevelInfoItem upCarInfo;
    private CarLevelInfoItem downCarInfo;
    private ShopItemViewInfo shopItemInfo;  // 右下角商店车子的信息

    /// <summary>
    /// Set while an ad request is pending so repeated clicks start no second request; both ad
    /// callbacks clear it.
    /// </summary>
    private bool requestingFreeUpgrade; // 正在请求免费升级广告 

    public static void Create(Transform parent, ShopItemViewInfo info)
    {
        Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().FreeUpgradeViewAssetPath, delegate (GameObject prefab, object[] objs) 
        {
            if (prefab)
            {
                prefab.transform.SetParent(parent, false);
                var script = prefab.GetComponent<FreeUpgradeView>();
                // Adds the component when the loaded object lacks it, so Setup always has a
                // target.
                if (!script)
                {
                    script = prefab.gameObject.AddComponent<FreeUpgradeView>();
                }
                script.Setup(info);

                if (SDKManager.HasInstance)
                {
                    SDKManager.Instance.RecordEvent(SDKManager.EventEnum.FreeUpgradeShow);
                }
            }
        });
    }

    void Awake()
    {
        // Paths are relative to this panel's hierarchy; a renamed child makes Find return null and
        // the GetComponent call throw.
        upImage = transform.Find("UpDownNode/UpImage").GetComponent<Image>();
        downImage = transform.Find("UpDownNode/DownImage").GetComponent<Image>();
        plus2Node = transform.Find("UpDownNode/image2");
        freeUpgradeBtn = transform.Find("FreeUpgradeBtn").GetComponent<Button>();
        rubyUpgradeBtn = transform.Find("RubyUpgradeBtn").GetComponent<Button>();
        upName = transform.Find("UpDownNode/Name1").GetComponent<Text>();
        downName = transform.Find("UpDownNode/Name2").GetComponent<Text>();
        giveupBtn = transform.Find("GiveUpBtn").GetComponent<Button>();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        // Subscribed only while enabled and removed in OnDisable, so a destroyed panel leaves no
        // handler on the player.
        Main.Instance.GamePlayer.OnLanguageTagChanged += _onLanguageChanged;
    }

    void OnDisable()
    {
        Main.Instance.GamePlayer.OnLanguageTagChanged -= _onLanguageChanged;
    }

    void OnDestroy()
    {
        // Pairs with Setup setting the flag, so the gaming UI sees the panel closed however it is
        // destroyed.
        Main.Instance.GamingUIView.freeUpgradeViewOpen = false;
    }

    public void Setup(ShopItemViewInfo info)
    {
        shopItemInfo = info;
        freeUpgradeBtn.onClick.AddListener(OnFreeUpgradeClick);
        rubyUpgradeBtn.onClick.AddListener(OnRubyUpgradeClick);
        giveupBtn.onClick.AddListener(OnGiveUpClick);

        // 获取右下角商店项数据参考
        var upLevel = 0;
        // Maps the shop car's distance below MaxCarLevel to an upgrade. With MaxCarLevel 20: id 11
        // gives 15, ids 12 and 13 give 15, id 14 gives 16, and ids 15 and 16 give 17. Any other id
        // leaves upLevel at 0.
        if (Main.Instance.GamePlayer.MaxCarLevel - 9 > 0 && info.id == Main.Instance.GamePlayer.MaxCarLevel - 9)
        {
            upLevel = info.id + 4;
        }
        else if (Main.Instance.GamePlayer.MaxCarLevel - 8 > 0 && info.id == Main.Instance.GamePlayer.MaxCarLevel - 8)
        {
            upLevel = info.id + 3;
        }
        else if (Main.Instance.GamePlayer.MaxCarLevel - 7 > 0 && info.id == Main.Instance.GamePlayer.MaxCarLevel - 7)
        {
            upLevel = info.id + 2;
        }
        else if (Main.Instance.GamePlayer.MaxCarLevel - 6 > 0 && info.id == Main.Instance.GamePlayer.MaxCarLevel - 6)
        {
            upLevel = info.id + 2;
        }
        else if (Main.Instance.GamePlayer.MaxCarLevel - 5 > 0 && info.id == Main.Instance.GamePlayer.MaxCarLevel - 5)
        {
            upLevel = info.id + 2;
        }
        else if (Main.Instance.GamePlayer.MaxCarLevel - 4 > 0 && info.id == Main.Instance.GamePlayer.MaxCarLevel - 4)
        {
            upLevel = info.id + 1;
        }
        upCarInfo = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(upLevel);
        downCarInfo = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(info.id);
        // Each name is set only after its sprite loads, so image and label appear together; a
        // failed load leaves both unchanged.
        Framework.ResourcesLoadBridge.LoadSprite(upCarInfo.parkingCarImg, delegate(Sprite sp, object[] objs)
        {
            if (sp)
            {
                upImage.sprite = sp;
                upName.text = upCarInfo.name;
            }
        });
        Framework.ResourcesLoadBridge.LoadSprite(downCarInfo.parkingCarImg, delegate(Sprite sp, object[] objs)
        {
            if (sp)
            {
                downImage.sprite = sp;
                downName.text = downCarInfo.name;
            }
        });

        _onLanguageChanged();
        Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(12));

        // 打开免费升级面板后关闭左上角商店的所有点击
        MaskUIManager.Instance.EnableMask(0.5f);
        Main.Instance.GamingUIView.freeUpgradeViewOpen = true;
    }

    private void OnFreeUpgradeClick()
    {
        if (requestingFreeUpgrade)
        {
            return;
        }

        if (SDKManager.HasInstance)
        {
            requestingFreeUpgrade = true;
            // The success callback grants the upgrade and closes the shop. The failure callback
            // only clears the guard, leaving the panel open for another try.
            SDKManager.Instance.RequestAd(SDKManager.AdPlaceEnum.FreeUpgrade, () =>
            {
                requestingFreeUpgrade = false;
                CreateCar();
                Main.Instance.GamingUIView.ShopWindow.gameObject.SetActive(false);
                Main.Instance.GamingUIView.ShopWindow._onClose();
            }, () =>
            {
                requestingFreeUpgrade = false;
                Debug.LogWarning("** 免费升级广告获取失败");
            });

            // The click is recorded as soon as the request is sent, whether or not the ad later
            // succeeds.
            SDKManager.Instance.RecordEvent(SDKManager.EventEnum.FreeUpgradeClick);
        }
        else
        {
            // Without an SDK instance the upgrade is granted directly with no ad.
            CreateCar();
            Main.Instance.GamingUIView.ShopWindow.gameObject.SetActive(false);
            Main.Instance.GamingUIView.ShopWindow._onClose();
        }
    }

    /// <summary>
    /// 点击直接用宝石解锁
    /// </summary>
    private void OnRubyUpgradeClick()
    {
        // Having exactly the cost is enough; fewer gems open the crystal shop and leave this panel
        // open.
        if (Main.Instance.GamePlayer.Gem < Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().openBoxCostGemCount)
        {
            CrystalShopView.Create(Main.Instance.TopCanvas.transform);
        }
        else
        {
            Main.Instance.GamePlayer.Gem -= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().openBoxCostGemCount;
            CreateCar();

            Main.Instance.GamingUIView.ShopWindow.gameObject.SetActive(false);
            Main.Instance.GamingUIView.ShopWindow._onClose();
        }
    }

    /// <summary>
    /// Spawns the higher car in the shop-pack state and counts the purchase at index level - 1 (a
    /// level 15 car uses index 14). It then plays the buy sound and destroys the panel, whose
    /// OnDestroy clears the open flag.
    /// </summary>
    private void CreateCar()
    {
        // 创建高阶车子
        GiftManager.Instance.CreateGiftByLevel(upCarInfo.level, eCarState.ShopPak);

        // 购买次数++
        Main.Instance.GamePlayer.CarBuyCount[upCarInfo.level - 1]++;
        Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex((int)EAudioType.Buy));
        Destroy(gameObject);
    }

    private void OnGiveUpClick()
    {
        // 放弃升级，直接购买低阶车
        if (Main.Instance.GameCarShop.BuyCar(downCarInfo.level, shopItemInfo.Price, true))
        {
            // Shop data and both shop displays refresh only when BuyCar reports success.
            Main.Instance.GameCarShop.UpdateShopData();
            Main.Instance.GamingUIView.ShopWindow.ShopUpdate();
            Main.Instance.GamingUIView.ShopGroup.UpdateMainShopButton(0d);
            Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex((int)EAudioType.Buy));
        }

        // The mask is lifted and the panel destroyed whether or not the purchase succeeded.
        MaskUIManager.Instance.DisableMask(0.5f);
        Destroy(gameObject);
    }

    private void _onLanguageChanged()
    {

    }
}
