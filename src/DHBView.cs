/*
 * Dialog that exchanges coins for DHB at a fixed 10000 coins per unit. Create opens at most one
 * registered instance, and Setup binds the widgets, enables the mask and starts at one unit. The
 * amount buttons and the text input all change dhbCount, whose setter keeps moneyNeed in step.
 * RefreshText shows both values, and CheckExchangeBtn dims and disables exchange when coins are
 * short. Closing clears GamingUIView's references and releases the mask only when no other window
 * is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DHBView : MonoBehaviour
{
    public static void Create(){
        // Returns early while a dialog is registered, so repeated taps on the bar's add button
        // don't stack dialogs.
        if (Main.Instance.GamingUIView.dhbView != null)return;

        Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/ConstructionFundsUI/ConstructionFundsUI", (prefab, objs) =>
        {
            if (prefab)
            {
                // SetParent keeps the world transform here, so scale is reset to one afterwards.
                prefab.transform.SetParent(Main.Instance.TopCanvas.transform);
                prefab.transform.localScale = Vector3.one;
                var view = prefab.GetComponent<DHBView>();
                Main.Instance.GamingUIView.dhbViewOpen = true;
                if (!view)
                {
                    view = prefab.gameObject.AddComponent<DHBView>();
                }
                Main.Instance.GamingUIView.dhbView = view;  
                
                view.Setup();
            }
        });
    }
    
    InputField exchangeNumInput;
    Text priceStrTxt;
    Button minBtn;
    Button maxBtn;
    Button minusBtn;
    Button addBtn;
    Button exchangeBtn;
    Text exchangeBtnTxt;
    Button closeBtn;
    
    double _dhbCount;
    double dhbCount{
        get{
            return _dhbCount;
        }
        set{
            // Values below 1 become 1, and moneyNeed is always 10000 times the amount: 3 needs
            // 30000 coins, while 0.5 or -2 becomes 1 and needs 10000.
            _dhbCount = value < 1 ? 1 : value;
            moneyNeed = _dhbCount * 10000;
        }
    }
    double moneyNeed;
    Transform iconTrans;
    Transform starEffTurningPointTrans;

    public void Setup()
    {
        exchangeNumInput = transform.Find("InputField").GetComponent<InputField>();
        exchangeNumInput.keyboardType = TouchScreenKeyboardType.NumberPad;
        priceStrTxt = transform.Find("priceStr").GetComponent<Text>();
        minBtn = transform.Find("minBtn").GetComponent<Button>();
        maxBtn = transform.Find("maxBtn").GetComponent<Button>();
        minusBtn = transform.Find("minusBtn").GetComponent<Button>();
        addBtn = transform.Find("addBtn").GetComponent<Button>();
        exchangeBtn = transform.Find("exchangeBtn").GetComponent<Button>();
        exchangeBtnTxt = exchangeBtn.transform.Find("Text").GetComponent<Text>();
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();

        iconTrans = transform.Find("exchangeIco");
        
        starEffTurningPointTrans = transform.Find("StarEffTurningPoint");
            
        minBtn.onClick.AddListener(OnMinClick);
        maxBtn.onClick.AddListener(OnMaxClick);
        minusBtn.onClick.AddListener(OnMinusClick);
        addBtn.onClick.AddListener(OnAddClick);
        exchangeBtn.onClick.AddListener(OnExchangeClick);
        // The OnPressBtn components on these buttons get the same step handlers as a click.
        addBtn.transform.GetComponent<OnPressBtn>().action = OnAddClick;
        minusBtn.transform.GetComponent<OnPressBtn>().action = OnMinusClick;
        exchangeNumInput.onEndEdit.AddListener(OnEndEdit);
        closeBtn.onClick.AddListener(OnCloseClick);


        MaskUIManager.Instance.EnableMask(0.5f);

        reset();
        RefreshText();
        CheckExchangeBtn();

        // The top part is moved to the top parent only when no queued actions are waiting.
        if (QueueActionManager.QueueActions.Count == 0)
        {
            Main.Instance.GamingUIView.SetTopPartToTopParent();
        }
    }
    
    void Start () {

    }

    void Update () {
    }

    void OnAddClick()
    {
        dhbCount ++;
        RefreshText();
        CheckExchangeBtn();
    }

    void OnMinusClick()
    {
        dhbCount--;
        RefreshText();
        CheckExchangeBtn();
    }

    public void OnLongAddClick(BaseEventData data) {
        OnAddClick();
    }

    public void OnLongMinusClick(BaseEventData data)
    {
        OnMinusClick();
    }

    void OnMaxClick()
    {
        // There is no rounding: 25000 coins gives 2.5 units needing exactly 25000, and below 10000
        // coins the setter raises the amount to 1.
        double dhbMax = Main.Instance.GamePlayer.Money / 10000;
        dhbCount = dhbMax;
        RefreshText();
        CheckExchangeBtn();
    }

    void OnMinClick()
    {
        dhbCount = 1;
        RefreshText();
        CheckExchangeBtn();
    }

    void OnExchangeClick()
    {
        // On success coins drop by moneyNeed and DHB rises by dhbCount, then the amount resets to
        // 1; otherwise a text dialog is shown.
        if (Main.Instance.GamePlayer.Money >= moneyNeed)
        {
            Main.Instance.GamePlayer.Money -= moneyNeed;
            Main.Instance.GamePlayer.DHB += dhbCount;

            reset();
            RefreshText();
            ShowSunshineEff();

            // The fly effect starts a second later, and only if the dialog is still open, because
            // it reads positions from this dialog's transforms.
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(1f, () =>
            {
                if (Main.Instance.GamingUIView.dhbViewOpen)
                {
                    Main.Instance.GamingUIView.PlayGetFlyEffect("Effect/xingxingtuowei/xingxingtuowei2",
                        starEffTurningPointTrans.position, iconTrans.position, null, 0.2f,
                        Main.Instance.GamingUIView.DHBBar.icon.position);
                }
            }));
        } 
        else
        {
            DialogManger.Instance.OpenTextDialog("no money!");
        }
    }
    void ShowSunshineEff()
    {
        Framework.ResourcesLoadBridge.LoadPrefab("Effect/dianjin/dianjin", (prefab, objs) =>
        {
            if (prefab)
            {
                // The effect is childed to the exchange icon, placed at its origin and set to unit
                // scale.
                prefab.transform.parent = iconTrans;
                prefab.transform.localPosition = Vector3.zero;
                prefab.transform.localScale = Vector3.one;
            }
        });
    }
    
    void reset()
    {
        dhbCount = 1;
    }

    void RefreshText()
    {
        exchangeNumInput.text = MoneyUnit.MoneyToStr(dhbCount);
        priceStrTxt.text = MoneyUnit.MoneyToStr(moneyNeed);
    }

    void OnEndEdit(string s)
    {
        double parsed;
        // Unparsable text leaves the amount unchanged; RefreshText then rewrites the field in
        // formatted form either way.
        if (double.TryParse(s, out parsed))
        {
            dhbCount = parsed;
        }
        RefreshText();
        CheckExchangeBtn();
    }

    public void CheckExchangeBtn()
    {
        var bgColor = exchangeBtn.GetComponent<Image>().color;
        var textColor = exchangeBtnTxt.color;

        // With enough coins the image and label get full alpha and the button is enabled.
        // Otherwise both drop to 35 percent alpha and the Button component is disabled.
        if (Main.Instance.GamePlayer.Money >= moneyNeed)
        {
            exchangeBtn.GetComponent<Image>().color = new Color(bgColor.r, bgColor.g, bgColor.b, 1);
            exchangeBtnTxt.color = new Color(textColor.r, textColor.g, textColor.b, 1);
            exchangeBtn.enabled = true;
        }
        else
        {
            exchangeBtn.GetComponent<Image>().color = new Color(bgColor.r, bgColor.g, bgColor.b, 0.35f);
            exchangeBtnTxt.color = new Color(textColor.r, textColor.g, textColor.b, 0.35f);
            exchangeBtn.enabled = false;
        }
    }

    void OnCloseClick()
    {
        Main.Instance.GamingUIView.dhbView = null;
        Main.Instance.GamingUIView.dhbViewOpen = false;
        Destroy(gameObject);

        // The mask and top part are restored only when no shop, box or task window is open.
        if (!Main.Instance.GamingUIView.shopWindowOpen && !Main.Instance.GamingUIView.boxWindowOpen && !Main.Instance.GamingUIView.taskOpen)
        {
            MaskUIManager.Instance.DisableMask(0.5f);
            
            Main.Instance.GamingUIView.SetTopPartToMainParent();
        }

        // An open shop window re-sorts its construction items, since an exchange may have changed
        // the DHB total.
        if (Main.Instance.GamingUIView.shopWindowOpen)
        {
            Main.Instance.GamingUIView.ShopWindow.sortConsturctionItem(true);
        }
    }
}
