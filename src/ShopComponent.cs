/*
 * Drives the main screen's quick-buy button. It picks the car to offer from the player's highest
 * car level and shows its price, discounted when a discount card is owned. It also loads the car's
 * icon and masks and disables the button while money falls short. Clicking buys at that price and
 * then refreshes the shop data and the button; the shop menu button opens the full shop window.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ShopComponent : MonoBehaviour
{
    public Button QuickBuyBtn;
    public Text QuickBuyBtnText;
    public Button ShopMenuBtn;
    public Image image;
    public Image FreeBuyIcon; //!<--免费购车按钮
    public GameObject QuickBuyMask;

    private ShopItemViewInfo _currentInfo;

    void OnEnable()
    {
        // Listeners are added here and removed in OnDisable, so toggling the object does not stack
        // handlers.
        QuickBuyBtn.onClick.AddListener(_onBuyBtnClick);
        ShopMenuBtn.onClick.AddListener(OnShopMenuBtnClick);
    }

    void OnDisable()
    {
        QuickBuyBtn.onClick.RemoveListener(_onBuyBtnClick);
        ShopMenuBtn.onClick.RemoveListener(OnShopMenuBtnClick);
    }

    void _onBuyBtnClick()
    {
        _updateShopItemViewInfo();
        bool success = false;
        //实时更新购买价格
        if (Main.Instance.GamePlayer.discountCardLevel > 0)
        {
            // The discount multiplier comes from the card entry at index level - 1. For example,
            // card level 2 uses entry 1, so a price of 1000 with decrease 0.8 costs 800.
            success = Main.Instance.GameCarShop.BuyCar(_currentInfo.id, _currentInfo.Price * Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().discountCardDatas[Main.Instance.GamePlayer.discountCardLevel - 1].decrease, false);
        }
        else
        {
            success = Main.Instance.GameCarShop.BuyCar(_currentInfo.id, _currentInfo.Price, false);
        }
        if (success)
        {
            Main.Instance.GameCarShop.UpdateShopData();
            Main.Instance.GamingUIView.ShopGroup.UpdateMainShopButton();
        }
    }

    void _updateShopItemViewInfo()
    {
        // Offers the car nine levels below the best one owned, never below level 1. MaxCarLevel 12
        // gives level 3, which is InfoList index 2; MaxCarLevel 5 gives level 1, which is index 0.
        int buyLevel = (Main.Instance.GamePlayer.MaxCarLevel - 9 < 1) ? 1 : (Main.Instance.GamePlayer.MaxCarLevel - 9);
        int idx = buyLevel - 1;//1,2,3,4,5,6

        _currentInfo = Main.Instance.GameCarShop.InfoList[idx];
    }

    public void UpdateMainShopButton(double money = 0)
    {
        _updateShopItemViewInfo();
        if (Main.Instance.GamePlayer.discountCardLevel > 0)
        {
            QuickBuyBtnText.text = MoneyUnit.MoneyToStr(_currentInfo.Price * Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().discountCardDatas[Main.Instance.GamePlayer.discountCardLevel - 1].decrease);
        }
        else
        {
            QuickBuyBtnText.text = MoneyUnit.MoneyToStr(_currentInfo.Price);
        }
        ResourcesLoadBridge.LoadSprite(_currentInfo.IconPath, (sp, objs) =>
        {
            if (sp)
            {
                image.sprite = sp;
            }
        });
        //传入折扣价
        if (Main.Instance.GamePlayer.discountCardLevel > 0)
        {
            UpdateQuickBuyMask(_currentInfo.Price * Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().discountCardDatas[Main.Instance.GamePlayer.discountCardLevel - 1].decrease);
        }
        else
        {
            UpdateQuickBuyMask(_currentInfo.Price);
        }
    }

    public void UpdateQuickBuyMask(double addMoney)
    {
        // Money equal to the price is enough; only a strict shortfall disables the button and
        // shows the mask.
        if (Main.Instance.GamePlayer.Money < addMoney)
        {
            QuickBuyBtn.enabled = false;
            QuickBuyMask.SetActive(true);
        }
        else
        {
            QuickBuyBtn.enabled = true;
            QuickBuyMask.SetActive(false);
        }
    }

    public void OnShopMenuBtnClick()
    {
        Main.Instance.GameCarShop.UpdateShopData();
        ShopWindowView.CreateShopWindow();
    }
}
