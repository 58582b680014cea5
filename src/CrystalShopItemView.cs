/*
 * One gem pack button in the gem shop. Init shows the pack's count and price and binds the
 * background button, and a click buys the pack selected by place.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CrystalShopItemView : MonoBehaviour
{
    public SDKManager.PurchaseEnum place;
    CrystalShopItemData data;
    Button bgButton;
    System.Action closeAction;
    
    public void Init(CrystalShopItemData data, System.Action closeAction)
    {
        this.data = data;
        this.closeAction = closeAction;
        transform.Find("CountNode/Text").GetComponent<Text>().text = MoneyUnit.MoneyToStr(data.count);
        transform.Find("Price").GetComponent<Text>().text = "$ " + data.price;
        bgButton = transform.Find("BG").GetComponent<Button>();
        bgButton.onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        if (SDKManager.HasInstance)
        {
            SDKManager.Instance.RequestPurchase(place);
        }
        else
        {
            // Without the SDK, the pack's gems are granted at once through BuyGemSuccess.
            Main.Instance.BuyGemSuccess(data.count);
        }
    }
}
