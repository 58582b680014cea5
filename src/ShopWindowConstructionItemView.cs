/*
 * Builds and refreshes one shop entry for a level-based upgrade described by
 * ShopConstructionItemViewInfo, where type 1 reads pData and any other type reads dData. Create
 * loads the prefab asynchronously, parents it, adds the view to the caller's list and calls Setup,
 * which caches child components by path, stores the info and buy callback, and starts ItemUpdate.
 * ItemUpdate loads the background sprite and then runs SetState, which compares the entry's level
 * with the player's matching level to pick a state and fill the labels. Setup must run before
 * SetState or the buy handler, since both read the cached components and _info.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AorBaseUtility.GameResource;

public class ShopWindowConstructionItemView : MonoBehaviour {
    public enum ConstructionItemViewState {
        Normal,
        Locked,
        Owned,
        NomoreMenoyToBuy
    }
    /// <summary>
    /// Numbered from 1: none = 1, K = 2, and the following members continue at 3, 4 and 5.
    /// </summary>
    private enum Unit {
        none = 1,
        K = 2,
        M,
        B,
        O
    }
    private Unit moneyUnit = Unit.none;
    private Image _iconBg;

    private Text _LevelTex;
    private Image _LevelBg;

    private Transform _iconPort;
    private Transform _iconShipyard;
    private Text _iconShipyardText;

    private Text _priceLabel;
    private Button _buyButton;
    private Image _lockButton;

    private Image _ownedBtn;

    private Image _coinBtn;

    private Text _nameTex;

    private Text _buffDesc;
    private Image _buffIncIcon;
    private Image _buffDecIcon;
    private Text _buffText;

    /// <summary>
    /// Receives (level, price, type) from the buy button; set in Setup and cleared in OnDestroy.
    /// </summary>
    private Action<int, double, int> _OnBuyCallBack;

    private ConstructionItemViewState _state;

    private ShopConstructionItemViewInfo _info;

    /// <summary>
    /// Loading is asynchronous, so the view is added to shopList and set up only inside the
    /// callback, after this method has returned; SetParent with worldPositionStays false keeps the
    /// prefab's local layout under parent. If the prefab lacks this component, one is added so
    /// Setup can still run.
    /// </summary>
    public static void Create(Transform parent, ShopConstructionItemViewInfo info, Action<int, double, int> OnBuyCallBack, List<ShopWindowConstructionItemView> shopList) {
        Transform rets = null;
        Debug.Log(" this is create shop construction ++ " + parent);
        Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/ShopWindowUI/ShopWindowConstructionItem", (prefab, objs) => {
            if (prefab) {
                prefab.transform.SetParent(parent, false);
                ShopWindowConstructionItemView itemView = prefab.GetComponent<ShopWindowConstructionItemView>();
                if (!itemView) {
                    itemView = prefab.gameObject.AddComponent<ShopWindowConstructionItemView>();
                }
                shopList.Add(itemView);
                itemView.Setup(info, OnBuyCallBack);
                rets = prefab.transform;
            } else {

            }
        });
    }

    private void Awake() {

    }

    public ShopConstructionItemViewInfo ItemInfo {
        get { return _info; }
    }
    private bool _isInit = false;
    /// <summary>
    /// Every transform.Find path must exist on the prefab, or GetComponent is called on null and
    /// Setup stops before _info and the listener are set.
    /// </summary>
    public void Setup(ShopConstructionItemViewInfo info, Action<int, double, int> OnBuyCallBack) {
        _iconBg = transform.Find("IconRect/bg").GetComponent<Image>();
        _LevelTex = transform.Find("IconRect/lvText").GetComponent<Text>();
        _LevelBg = transform.Find("IconRect/lvbg").GetComponent<Image>();

        _iconPort = transform.Find("IconRect/icon_port");
        _iconShipyard = transform.Find("IconRect/icon_shipyard");
        _iconShipyardText = transform.Find("IconRect/icon_shipyard/buffText").GetComponent<Text>();

        _coinBtn = transform.Find("BuyBtn/Dna").GetComponent<Image>();
        _priceLabel = transform.Find("BuyBtn/Label").GetComponent<Text>();
        _buyButton = transform.Find("BuyBtn").GetComponent<Button>();
        _lockButton = transform.Find("LockBtn").GetComponent<Image>();
        _ownedBtn = transform.Find("OwnedBtn").GetComponent<Image>();
        _nameTex = transform.Find("NameLabel").GetComponent<Text>();
        _buffDesc = transform.Find("buffDesc").GetComponent<Text>();
        _buffIncIcon = transform.Find("buffInc").GetComponent<Image>();
        _buffDecIcon = transform.Find("buffDec").GetComponent<Image>();
        _buffText = transform.Find("buffText").GetComponent<Text>();


        _OnBuyCallBack = OnBuyCallBack;
        _info = info;

        _buyButton.onClick.AddListener(_buybtnOnClick);

        // ItemUpdate reaches SetState only after the sprite load calls back, so labels and buttons
        // are filled asynchronously.
        ItemUpdate();
        _isInit = true;
    }
    private void OnDestroy() {
        _info = null;
        _OnBuyCallBack = null;
        _buyButton.onClick.RemoveAllListeners();
    }
    /// <summary>
    /// Uses the same pData/dData split as SetState and passes type through so the receiver can tell
    /// the two kinds apart.
    /// </summary>
    private void _buybtnOnClick() {
        if (_OnBuyCallBack != null) {
            int level;
            double price;
            if (_info.type == 1) {
                level = _info.pData.level;
                price = _info.pData.price;
            } else {
                level = _info.dData.level;
                price = _info.dData.price;
            }
            _OnBuyCallBack(level, price, _info.type);
        }
    }
    /// <summary>
    /// For type 1 the buff value is pData.increased; for other types it is 1 - dData.decrease, so a
    /// decrease of 0.8 is shown as 20%.
    /// </summary>
    public void SetState() {
        int level;
        double price;
        float bdValue;
        if (_info.type == 1) {
            level = _info.pData.level;
            price = _info.pData.price;
            bdValue = _info.pData.increased;
        } else {
            level = _info.dData.level;
            price = _info.dData.price;
            bdValue = 1 - _info.dData.decrease;
        }
        _priceLabel.text = MoneyUnit.MoneyToStr(price);
        ConstructionItemViewState curState = ConstructionItemViewState.Normal;
        int curPortlv = Main.Instance.GamePlayer.PortLevel;
        // Type 2 entries are compared against discountCardLevel instead of PortLevel.
        if (_info.type == 2) {
            curPortlv = Main.Instance.GamePlayer.discountCardLevel;
        }
        // With a current level of 3, level 3 or below is Owned, level 5 or above is Locked, and
        // only level 4 can be bought, becoming NomoreMenoyToBuy when its price exceeds DHB.
        if (curPortlv >= level) {
            curState = ConstructionItemViewState.Owned;
        } else if (curPortlv + 1 < level) {
            curState = ConstructionItemViewState.Locked;
        } else {
            if (price > Main.Instance.GamePlayer.DHB) {
                curState = ConstructionItemViewState.NomoreMenoyToBuy;
            }
        }
        GameParamConfig gCfg = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();
        //打折卡颜色等
        string colorstr = gCfg.portLabelColor[level - 1];
        // Locked and Owned only swap which of the three buttons is visible; the price and coin
        // colors and the interactable flag keep whatever an earlier call set, and the other two
        // states overwrite them.
        switch (curState) {
            case ConstructionItemViewState.Locked: {
                _buyButton.gameObject.SetActive(false);
                _lockButton.gameObject.SetActive(true);
                _ownedBtn.gameObject.SetActive(false);
                break;
            }
            case ConstructionItemViewState.Owned: {
                _buyButton.gameObject.SetActive(false);
                _lockButton.gameObject.SetActive(false);
                _ownedBtn.gameObject.SetActive(true);
                break;
            }
            case ConstructionItemViewState.NomoreMenoyToBuy: {
                _priceLabel.color = new Color(0.3f, 0.3f, 0.3f, 0.7f);
                _coinBtn.color = new Color(0.4f, 0.4f, 0.4f, 0.7f);
                _buyButton.interactable = false;
                _buyButton.gameObject.SetActive(true);
                _lockButton.gameObject.SetActive(false);
                _ownedBtn.gameObject.SetActive(false);
                break;
            }
            default: {
                _priceLabel.color = new Color(1, 1, 1, 1);
                _coinBtn.color = new Color(1, 1, 1, 1);
                _buyButton.interactable = true;
                _buyButton.gameObject.SetActive(true);
                _lockButton.gameObject.SetActive(false);
                _ownedBtn.gameObject.SetActive(false);
                break;
            }
        }
        Color color;
        ColorUtility.TryParseHtmlString("#" + colorstr, out color);
        _LevelBg.color = color;
        string levelstr = level.ToString();
        _LevelTex.text = levelstr;
        LanguageMatch nameMatch = _nameTex.GetComponent<LanguageMatch>();
        LanguageMatch buffDescMatch = _buffDesc.GetComponent<LanguageMatch>();
        // Type 1 shows the port icon and a plus-prefixed increase; other types show the shipyard
        // icon, copy the percentage onto it and use the decrease arrow. Math.Round rounds halves
        // to even, so 12.5 becomes 12.
        if (_info.type == 1) {
            _iconPort.gameObject.SetActive(true);
            _iconShipyard.gameObject.SetActive(false);
            nameMatch.SetMatchLanguageConteny(29, levelstr);
            buffDescMatch.SetMatchLanguageConteny(30, Math.Round(bdValue * 100f).ToString());
            _buffText.text = "+" + Math.Round(bdValue * 100f).ToString() + "%";
            _buffIncIcon.gameObject.SetActive(true);
            _buffDecIcon.gameObject.SetActive(false);
        } else {
            _iconPort.gameObject.SetActive(false);
            _iconShipyard.gameObject.SetActive(true);
            nameMatch.SetMatchLanguageConteny(31, levelstr);
            buffDescMatch.SetMatchLanguageConteny(32, Math.Round(bdValue * 100f).ToString());
            _buffText.text = Math.Round(bdValue * 100f).ToString() + "%";
            _iconShipyardText.text = _buffText.text;
            _buffIncIcon.gameObject.SetActive(false);
            _buffDecIcon.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// The sprite path depends only on type; SetState runs in the callback even when no sprite is
    /// returned, so the state refresh does not depend on the texture loading.
    /// </summary>
    public void ItemUpdate() {
        var path = "";
        if (_info.type == 1) {
            path = "Textures/shangdian@shop_port";
        } else {
            path = "Textures/shangdian@shop_shipyard";
        }
        Framework.ResourcesLoadBridge.LoadSprite(path, (sp, others) => {
            if (sp) {
                _iconBg.sprite = sp;
            }
            SetState();
        });
    }
}
