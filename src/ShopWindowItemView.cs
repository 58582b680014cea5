/*
 * Shows one purchasable car entry in the shop and handles three ways to get the car: paying money,
 * paying gems, or a free, ad-gated gift. Create loads the prefab, adds the view to the caller's
 * list and, once the icon sprite arrives, calls Setup, which caches child components, writes the
 * price, wires the three buttons and calls SetState. SetState picks Locked, NomoreMenoyToBuy or
 * Normal from the player's MaxCarLevel, money and discount card, and ItemUpdate, SetBuyBtnGray and
 * the unlock methods refresh parts of the entry later. Whenever discountCardLevel is above zero,
 * prices are multiplied by discountCardDatas[discountCardLevel - 1].decrease, so 1000 with a
 * decrease of 0.8 costs 800.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AorBaseUtility.GameResource;
public class ShopWindowItemView : MonoBehaviour {
    public enum ShopWindowItemViewState {
        Normal,
        Locked,
        NomoreMenoyToBuy,
    }
    /// <summary>
    /// Numbered from 1: none = 1, K = 2, then 3, 4 and 5.
    /// </summary>
    private enum Unit {
        none = 1,
        K = 2,
        M,
        B,
        O
    }
    private Unit moneyUnit = Unit.none;
    /// <summary>
    /// Although public, _freeButton and FreeText are reassigned in Setup from the FreeBtn child and
    /// its Label, replacing any value set beforehand.
    /// </summary>
    public Button _freeButton;
    public Button _bgButton;
    public Text FreeText;

    private Image _icon;

    private Text _priceLabel;
    private Button _buyButton;
    private Button _gemButton;
    private Image _buyButtonImg;

    private Image _dna;

    private Image _lockButton;
    private Image _lockSpore;
    private Text _unlockLevelTex;

    private Text _nameTex;

    private Image _unknownText;
    private Image _unknownNameText;

    private Slider dnaSlider;
    private Slider speedSlider;

    private Transform _onSaleTrans;
    private Text _onSaleNum;

    private Image _grayIcon;

    private ShopWindowItemViewState _state;

    private ShopItemViewInfo _info;

    private Action<int, double> _OnBuyCallBack;

    /// <summary>
    /// Reads _info, so it is only valid after Setup has run.
    /// </summary>
    public int OpenLevel {
        get { return _info.openLevel; }
    }
    /// <summary>
    /// The view joins shopList as soon as the prefab loads, but Setup waits for a second
    /// asynchronous load of info.IconPath and runs only if that sprite is non-null; until then its
    /// cached fields and _info are unset.
    /// </summary>
    public static void Create(Transform parent, ShopItemViewInfo info, Action<int, double> OnBuyCallBack,List<ShopWindowItemView> shopList) {
        Transform rets = null;
        Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().ShopItemAssetPath, (prefab, objs) => {
            if (prefab) {
                prefab.transform.SetParent(parent, false);
                ShopWindowItemView itemView = prefab.GetComponent<ShopWindowItemView>();
                if (!itemView) {
                    itemView = prefab.gameObject.AddComponent<ShopWindowItemView>();
				}
				shopList.Add(itemView);
                Framework.ResourcesLoadBridge.LoadSprite(info.IconPath, (sp, others) => {
                    if (sp) {
                        itemView.Setup(info, sp, OnBuyCallBack);
                        rets = prefab.transform;
                    }
                });
            } else {

            }
        });
    }

    private void Awake() {

    }
    private bool _isInit = false;
    private bool m_isShowFreeButton;
    /// <summary>
    /// Both icon images get the same sprite so SetState can switch between the normal and gray look
    /// just by toggling which one is active.
    /// </summary>
    public void Setup(ShopItemViewInfo info, Sprite icon, Action<int, double> OnBuyCallBack) {
        _icon = transform.Find("IconRect/icon").GetComponent<Image>();
        _grayIcon = transform.Find("IconRect/grayIcon").GetComponent<Image>();
        _priceLabel = transform.Find("BuyBtn/Label").GetComponent<Text>();
        _buyButton = transform.Find("BuyBtn").GetComponent<Button>();
        _gemButton = transform.Find("GemBtn").GetComponent<Button>();
        _buyButtonImg = transform.Find("BuyBtn").GetComponent<Image>();
        _freeButton = transform.Find("FreeBtn").GetComponent<Button>();
        FreeText = _freeButton.transform.Find("Label").GetComponent<Text>();
        _dna = transform.Find("BuyBtn/Dna").GetComponent<Image>();
        _lockButton = transform.Find("LockBtn").GetComponent<Image>();
        _lockSpore = transform.Find("LockBtn/spore").GetComponent<Image>();
        _unlockLevelTex = transform.Find("UnlockLevelTex").GetComponent<Text>();
        _unlockLevelTex.text = string.Empty;
        _nameTex = transform.Find("NameLabel").GetComponent<Text>();
        _unknownText = transform.Find("IconRect/unknownText").GetComponent<Image>();
        _unknownNameText = transform.Find("unknownNameText").GetComponent<Image>();
        dnaSlider = transform.Find("dnaSlider").GetComponent<Slider>();
        speedSlider = transform.Find("speedSlider").GetComponent<Slider>();
        _onSaleTrans = transform.Find("onsale");
        _onSaleNum = transform.Find("onsale/num").GetComponent<Text>();
        _freeButton.gameObject.SetActive(false);
        _icon.sprite = icon;
        _grayIcon.sprite = icon;
        _info = info;
        _OnBuyCallBack = OnBuyCallBack;
        // The discount index assumes discountCardLevel does not exceed the length of
        // discountCardDatas; the same price formula appears in the buy handler, SetState,
        // SetBuyBtnGray and ItemUpdate, and they must stay in step for the shown price,
        // affordability check and charged price to match.
        if (Main.Instance.GamePlayer.discountCardLevel > 0) {
            _priceLabel.text = MoneyUnit.MoneyToStr(info.Price * Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().discountCardDatas[Main.Instance.GamePlayer.discountCardLevel - 1].decrease);
        } else {
            _priceLabel.text = MoneyUnit.MoneyToStr(info.Price);
        }

        _buyButton.onClick.AddListener(_buybtnOnClick);
        _freeButton.onClick.AddListener(_freebtnOnClick);
        _gemButton.onClick.AddListener(_gembtnOnClick);
        SetState(info);
        _isInit = true;
    }
    private void OnDestroy() {
        _info = null;
        _OnBuyCallBack = null;
        _buyButton.onClick.RemoveAllListeners();
    }
    /// <summary>
    /// A buy click may become a free-upgrade offer instead of a purchase: this needs a free slot, a
    /// finished guide, a random roll at or below freeUpgradeProbability, and an id 4 to 9 below
    /// MaxCarLevel, so with MaxCarLevel 20 only ids 11 to 16 qualify. Otherwise the callback gets
    /// the id and the discounted price.
    /// </summary>
    private void _buybtnOnClick() {
        // 购买操作
        if (Main.Instance.GamePlayer.CarMgr.HasPlace()
            && Main.Instance.guideFinish
            && UnityEngine.Random.Range(0f, 1f) <= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().freeUpgradeProbability
            && (Main.Instance.GamePlayer.MaxCarLevel - _info.id) >= 4
            && (Main.Instance.GamePlayer.MaxCarLevel - _info.id) <= 9
            ) {
            FreeUpgradeView.Create(Main.Instance.TopCanvas.transform, _info);
        } else {
            if (Main.Instance.GamePlayer.discountCardLevel > 0) {
                _OnBuyCallBack(_info.id, _info.Price * Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().discountCardDatas[Main.Instance.GamePlayer.discountCardLevel - 1].decrease);
            } else {
                _OnBuyCallBack(_info.id, _info.Price);
            }
        }
    }

    /// <summary>
    /// Gem purchases skip the discount; with no free slot a dialog is shown, with too few gems the
    /// crystal shop opens, and gems are deducted only after BuyCar reports success, after which
    /// shop data, the ShopWindow flag and the main shop button are refreshed and a sound plays.
    /// </summary>
    private void _gembtnOnClick() {
        if (!Main.Instance.GamePlayer.CarMgr.HasPlace()) {
            DialogManger.Instance.OpenTextDialog(Main.Instance.ConfigMgr.GetConfig<MultiLanguageConfig>().GetSystemInfosByID(GlobalLanguageConfig.Instance.GetLanguageType, (int)SystemInfoId.carNoPlace));
            return;
        }

        if (Main.Instance.GamePlayer.Gem < _info.ruby) {
            CrystalShopView.Create(Main.Instance.TopCanvas.transform);
        } else {
            if (Main.Instance.GameCarShop.BuyCar(_info.id, 0, true)) {
                Main.Instance.GamePlayer.Gem-= _info.ruby;
                Main.Instance.GameCarShop.UpdateShopData();
                Main.Instance.GamingUIView.ShopWindow.buyByRuby = true;
                Main.Instance.GamingUIView.ShopGroup.UpdateMainShopButton(0);
                Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex((int)EAudioType.Buy));
			}
        }
    }

    /// <summary>
    /// Any error from ConditionCheck shows the same no-place message. With an SDK the reward runs
    /// only in the ad success callback, while a failed ad just logs and leaves the free button
    /// visible; without an SDK the reward is granted at once, but watchedFreeAd is not set and no
    /// event is recorded.
    /// </summary>
    private void _freebtnOnClick() {
        CarShop.eErrorType eErrorType = Main.Instance.GameCarShop.ConditionCheck(0);
        if (eErrorType != CarShop.eErrorType.None) {
            DialogManger.Instance.OpenTextDialog(Main.Instance.ConfigMgr.GetConfig<MultiLanguageConfig>().GetSystemInfosByID(GlobalLanguageConfig.Instance.GetLanguageType, (int)SystemInfoId.carNoPlace));
        } else {
            if (SDKManager.HasInstance) {
                SDKManager.Instance.RequestAd(
                    SDKManager.AdPlaceEnum.FreeBuy,
                    () => //新广告回调
                    {
                        _createGoldden();
                        Main.Instance.ResetFreeBuy();
                        IsShowFreeButton = false;
                        Main.Instance.GamePlayer.m_freeBuyCount++;
                        Main.Instance.GamingUIView.ShopWindow.watchedFreeAd = true;
                        Debug.LogWarning("** 免费广告获取成功");
                        SDKManager.Instance.RecordEvent(SDKManager.EventEnum.FreeBuyClick);
                        Main.Instance.GamingUIView.ShopWindow._onClose();
                    }, () => {
                        Debug.LogWarning("** 免费广告获取失败");
                    });

            } else {
                _createGoldden();
                Main.Instance.ResetFreeBuy();
                IsShowFreeButton = false;
                Main.Instance.GamePlayer.m_freeBuyCount++;
                Main.Instance.GamingUIView.ShopWindow._onClose();
            }
        }
    }

    /// <summary>
    /// A result of -1 or lower is treated as no free slot, and nothing is queued. The level is
    /// copied into lv so the queued drop uses the id at queue time, even if _info is replaced or
    /// cleared by OnDestroy before the drop runs.
    /// </summary>
    void _createGoldden() {
        int p = Main.Instance.GamePlayer.CarMgr.findPlace();
        if (p > -1) {
            int lv = _info.id;
            QueueDropManager.Instance.AddDrop(() => {
                GiftManager.Instance.CreateGiftByLevel(lv, eCarState.ShopPak);
            });
        } else {
            Debug.Log("没有空位");
        }
    }

    /// <summary>
    /// Keeps the free and buy buttons mutually exclusive: showing one hides the other.
    /// </summary>
    public bool IsShowFreeButton {
        get { return m_isShowFreeButton; }
        set {
            m_isShowFreeButton = value;
            _freeButton.gameObject.SetActive(m_isShowFreeButton);
            _buyButton.gameObject.SetActive(!m_isShowFreeButton);
        }
    }

    /// <summary>
    /// Locked depends only on openLevel versus MaxCarLevel, and money is checked only when
    /// unlocked, against the discounted price. Sliders stay hidden for locked cars above
    /// MaxCarLevel; otherwise both show the car level over 51, so level 17 gives about 0.33.
    /// </summary>
    public void SetState(ShopItemViewInfo info) {
        _info = info;
        ShopWindowItemViewState curState = ShopWindowItemViewState.Normal;
        if (Main.Instance.GamePlayer.MaxCarLevel < _info.openLevel) {
            curState = ShopWindowItemViewState.Locked;
        } else if ((Main.Instance.GamePlayer.discountCardLevel > 0 ? _info.Price * Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().discountCardDatas[Main.Instance.GamePlayer.discountCardLevel - 1].decrease : _info.Price) > Main.Instance.GamePlayer.Money) {
            curState = ShopWindowItemViewState.NomoreMenoyToBuy;
        }

        if (curState == ShopWindowItemViewState.Locked && _info.id > Main.Instance.GamePlayer.MaxCarLevel) {
            dnaSlider.gameObject.SetActive(false);
            speedSlider.gameObject.SetActive(false);
        } else {
            var carInfo = CarManager.GetDataByLevel(_info.id);
            dnaSlider.value = carInfo.level / 51f;
            speedSlider.value = carInfo.level / 51f;
            dnaSlider.gameObject.SetActive(true);
            speedSlider.gameObject.SetActive(true);
        }

        GameParamConfig gCfg = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();

        // Badges, unknown markers and the gray icon are reset here so each state below only turns
        // on what it needs.
        if (_unknownText.gameObject.activeSelf) {
            _unknownText.gameObject.SetActive(false);
        }
        _onSaleTrans.gameObject.SetActive(false);
        _unknownNameText.gameObject.SetActive(false);
        _grayIcon.gameObject.SetActive(false);
        _icon.gameObject.SetActive(true);
        int _discountCardLevel = Main.Instance.GamePlayer.discountCardLevel;
        switch (curState) {
            case ShopWindowItemViewState.Locked: {
                // A locked id above MaxCarLevel - 2 shows the lock; lower ids get the gem button
                // with their ruby price. With MaxCarLevel 10, id 11 gets the gray icon and unknown
                // markers, ids 9 and 10 keep their icon and name behind the lock, and id 8 shows
                // the gem price.
                if (_info.id > Main.Instance.GamePlayer.MaxCarLevel - 2) {
                    if (Main.Instance.GamePlayer.MaxCarLevel < _info.id) {
                        _grayIcon.gameObject.SetActive(true);
                        _icon.gameObject.SetActive(false);
                    } else {

                    }
                    _buyButton.interactable = false;
                    _priceLabel.gameObject.SetActive(false);
                    _lockButton.gameObject.SetActive(true);
                    _gemButton.gameObject.SetActive(false);
                    _nameTex.text = string.Empty;
                    if (Main.Instance.GamePlayer.MaxCarLevel >= _info.id) {
                        _nameTex.text = _info.Name;
                    } else {
                        _unknownText.gameObject.SetActive(true);
                        _unknownNameText.gameObject.SetActive(true);
                    }
                } else {
                    _nameTex.text = _info.Name;
                    _lockButton.gameObject.SetActive(false);
                    _gemButton.gameObject.SetActive(true);
                    Text text = _gemButton.transform.Find("Label").GetComponent<Text>();
                    text.text = _info.ruby.ToString();
                }
                break;
            }
            case ShopWindowItemViewState.NomoreMenoyToBuy: {
                _icon.color = Color.white;
                _dna.color = new Color(0.4f, 0.4f, 0.4f, 0.7f);
                _priceLabel.color = new Color(0.3f, 0.3f, 0.3f, 0.7f);
                _buyButton.interactable = false;
                _priceLabel.gameObject.SetActive(true);
                _lockButton.gameObject.SetActive(false);
                _gemButton.gameObject.SetActive(false);
                _nameTex.text = _info.Name;
                // The sale badge shows the share taken off, 1 - decrease, so 0.8 displays 20%; the
                // range check keeps the index inside discountCardDatas.
                if (_discountCardLevel > 0 && _discountCardLevel <= gCfg.discountCardDatas.Length) {
                    var offRatio = 1f - gCfg.discountCardDatas[_discountCardLevel - 1].decrease;
                    _onSaleNum.text = Mathf.RoundToInt(offRatio * 100).ToString() + "%";
                    _onSaleTrans.gameObject.SetActive(true);
                }
                break;
            }
            default: {
                // Resets every color and the interactable flag the other states may have changed,
                // including _buyButtonImg.
                _icon.color = Color.white;
                _buyButtonImg.color = Color.white;
                _dna.color = Color.white;
                _priceLabel.color = Color.white;
                _buyButton.interactable = true;
                _priceLabel.gameObject.SetActive(true);
                _lockButton.gameObject.SetActive(false);
                _gemButton.gameObject.SetActive(false);
                _nameTex.text = _info.Name;
                if (_discountCardLevel > 0 && _discountCardLevel <= gCfg.discountCardDatas.Length) {
                    var offRatio = 1f - gCfg.discountCardDatas[_discountCardLevel - 1].decrease;
                    _onSaleNum.text = Mathf.RoundToInt(offRatio * 100).ToString() + "%";
                    _onSaleTrans.gameObject.SetActive(true);
                }
                break;
            }
        }
    }
    /// <summary>
    /// Re-runs only the affordability test from SetState, graying or restoring the buy button
    /// without touching the lock, gem or sale elements, so the locked layout is not recomputed
    /// here.
    /// </summary>
    public void SetBuyBtnGray() {
        if ((Main.Instance.GamePlayer.discountCardLevel > 0 ? _info.Price * Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().discountCardDatas[Main.Instance.GamePlayer.discountCardLevel - 1].decrease : _info.Price) > Main.Instance.GamePlayer.Money) {
            _dna.color = new Color(0.4f, 0.4f, 0.4f, 0.7f);
            _priceLabel.color = new Color(0.3f, 0.3f, 0.3f, 0.7f);
            _buyButton.interactable = false;
        } else {
            _buyButtonImg.color = Color.white;
            _dna.color = Color.white;
            _priceLabel.color = Color.white;
            _buyButton.interactable = true;
        }
    }
    /// <summary>
    /// Nothing changes unless the sprite loads; only _icon gets the new sprite, while _grayIcon
    /// keeps the one from Setup.
    /// </summary>
    public void ItemUpdate(ShopItemViewInfo info) {
        Framework.ResourcesLoadBridge.LoadSprite(info.IconPath, (sp, others) => {
            if (sp) {
                _icon.sprite = sp;
                if (Main.Instance.GamePlayer.discountCardLevel > 0) {
                    _priceLabel.text = MoneyUnit.MoneyToStr(info.Price * Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().discountCardDatas[Main.Instance.GamePlayer.discountCardLevel - 1].decrease);
                } else {
                    _priceLabel.text = MoneyUnit.MoneyToStr(info.Price);
                }
                SetState(info);
            }
        });
    }
    /// <summary>
    /// Shows the unlock id as text and hides the lock's Image child only when the id is above
    /// MaxCarLevel, above 5 and below MaxCarLevel + 5; with MaxCarLevel 10 that is ids 11 to 14,
    /// and any other id clears the text and shows the Image.
    /// </summary>
    public void ItemUpdateUnlock(ShopItemViewInfo unlockinfo) {
        Framework.ResourcesLoadBridge.LoadSprite(unlockinfo.IconPath, (sp, others) => {
            if (sp) {
                _lockSpore.sprite = sp;
                if (Main.Instance.GamePlayer.MaxCarLevel < unlockinfo.id && unlockinfo.id > 5 && unlockinfo.id < Main.Instance.GamePlayer.MaxCarLevel + 5) {
                    _unlockLevelTex.text = unlockinfo.id.ToString();
                    _lockButton.transform.Find("Image").gameObject.SetActive(false);
                } else {
                    _unlockLevelTex.text = string.Empty;
                    _lockButton.transform.Find("Image").gameObject.SetActive(true);
                }
            }
        });
    }
    /// <summary>
    /// Same sprite update as ItemUpdateUnlock, but always clears the number and shows the Image
    /// child.
    /// </summary>
    public void ItemUpdateUnlockFixed(ShopItemViewInfo unlockinfo) {
        Framework.ResourcesLoadBridge.LoadSprite(unlockinfo.IconPath, (sp, others) => {
            if (sp) {
                _lockSpore.sprite = sp;
                _unlockLevelTex.text = string.Empty;
                _lockButton.transform.Find("Image").gameObject.SetActive(true);
            }
        });
    }
}
