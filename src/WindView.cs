/*
 * Popup that shows and extends the "GlobalRushBuff" global buff. Create runs through
 * QueueActionManager, loads the prefab under TopCanvas, registers it on GamingUIView and calls
 * Setup; closing hands control back with QueueActionManager.Next. Each frame, Update draws the
 * buff's Survive as a fraction of the cap, speedUpKeepTime * MaxCount. The free button, which goes
 * through an ad when SDKManager exists, and the ruby button, which costs gems, both reach
 * CreateBuff. CreateBuff adds one speedUpKeepTime to an existing buff up to the cap; with no buff,
 * it starts WindGuide and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WindView : MonoBehaviour {
    /// <summary>
    /// Stack limit: after CreateBuff, Survive is at most speedUpKeepTime * MaxCount.
    /// </summary>
    private int MaxCount = 12;

    GlubalRushButtonView speedupBtn;
    Button freeBtn;
    [NonSerialized]
    public Button rubyBtn;
    [NonSerialized]
    public Button closeBtn;
    Slider timeSlider;
    GameObject timeSliderBar;
    Text timeText;
    public static void Create() {
        // The load runs as a queued action under the key "WindView"; the Next call in OnCloseClick
        // moves that queue on.
        QueueActionManager.AddFirstActionExecute("WindView", () => {
            Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/PopUpUI/WindView", (GameObject prefab, object[] objs) => {
                if (prefab) {
                    // SetParent keeps the world transform here, so the local scale is reset to one
                    // afterwards to undo any change from the parent's scale.
                    prefab.transform.SetParent(Main.Instance.TopCanvas.transform);
                    prefab.transform.localScale = Vector3.one;

                    WindView view = prefab.GetComponent<WindView>();
                    if (!view) {
                        view = prefab.gameObject.AddComponent<WindView>();
                    }

                    Main.Instance.GamingUIView.windView = view;

                    view.Setup();
                }
            });
        });
    }

    void Start() {

    }

    void Update() {
        GlobalBuffComponent buff = Main.Instance.GamePlayer.CarMgr.GetGlobalBuff("GlobalRushBuff");
        if (buff != null) {
            // e.g. speedUpKeepTime 300 gives a cap of 3600, so Survive 900 puts the slider at
            // 0.25.
            timeSlider.value = buff.Survive / (Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpKeepTime * MaxCount);
            timeText.text = speedupBtn.TimerUnit((int)buff.Survive);
            timeSliderBar.SetActive(true);
        } else {
            timeSliderBar.SetActive(false);
        }
    }

    public void Setup() {
        freeBtn = transform.Find("freeBtn").GetComponent<Button>();
        rubyBtn = transform.Find("rubyBtn").GetComponent<Button>();
        closeBtn = transform.Find("closeBtn").GetComponent<Button>();

        timeSlider = transform.Find("timeSlider").GetComponent<Slider>();
        timeSliderBar = timeSlider.transform.Find("Fill Area/Fill").gameObject;
        timeText = transform.Find("timeSlider/timeText").GetComponent<Text>();

        // Borrows TimerUnit from the speed-up button so this timer text is formatted the same way
        // as that button's.
        speedupBtn = Main.Instance.GamingUIView.SpeedUpBtn.GetComponent<GlubalRushButtonView>();

        GlobalBuffComponent buff = Main.Instance.GamePlayer.CarMgr.GetGlobalBuff("GlobalRushBuff");
        // Only the no-buff case is set up here; when a buff exists, Update fills the slider on the
        // first frame.
        if (buff == null) {
            timeSlider.value = 0;
            timeText.text = speedupBtn.TimerUnit(0);
            timeSliderBar.SetActive(false);
        }

        freeBtn.onClick.AddListener(OnFreeClick);
        rubyBtn.onClick.AddListener(OnRubyBtnClick);
        closeBtn.onClick.AddListener(OnCloseClick);

        // Stays on until OnCloseClick disables it.
        MaskUIManager.Instance.EnableMask();
    }

    void OnFreeClick() {
        // Does nothing unless Main, GamePlayer and CarMgr all exist, since CreateBuff reaches the
        // buff through them.
        if (!_updateCondition()) {
            return;
        }

        // With no SDKManager, the buff is granted straight away; with one, only the ad's success
        // callback grants it.
        if (SDKManager.HasInstance) {
            SDKManager.Instance.RequestAd(SDKManager.AdPlaceEnum.DoubleSpeed, () => {
                CreateBuff();
                Debug.LogWarning("** 双倍加速广告获取成功");
            }, () => {
                Debug.LogWarning("** 双倍加速广告获取失败");
            });
        } else {
            CreateBuff();
        }
    }

    void OnRubyBtnClick() {
        // With too few gems, the crystal shop opens and the gem count is left unchanged; otherwise
        // the cost is taken before CreateBuff runs.
        if (Main.Instance.GamePlayer.Gem < Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpCostGemCount) {
            CrystalShopView.Create(Main.Instance.TopCanvas.transform);
        } else {
            Main.Instance.GamePlayer.Gem -= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpCostGemCount;
            CreateBuff();
        }
    }

    public void CreateBuff() {
        GlobalBuffComponent buff = Main.Instance.GamePlayer.CarMgr.GetGlobalBuff("GlobalRushBuff");
        // With no running buff, no time is added here; this starts WindGuide and closes the popup
        // instead.
        if (buff == null) {
            WindGuide.Create();
            OnCloseClick();
        } else {
            int keepTime = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpKeepTime;
            // e.g. keepTime 300 and MaxCount 12: Survive 3500 becomes 3800, then is clamped to
            // 3600.
            buff.Survive += keepTime;

            if (buff.Survive > keepTime * MaxCount) {
                buff.Survive = keepTime * MaxCount;
            }
        }
    }

    bool _updateCondition() {
        return Main.Instance != null && Main.Instance.GamePlayer != null && Main.Instance.GamePlayer.CarMgr != null;
    }

    void OnCloseClick() {
        MaskUIManager.Instance.DisableMask();

        Destroy(gameObject);

        // Runs after Destroy because destruction is deferred; it lets the action queue continue
        // once this popup is gone.
        QueueActionManager.Next();
    }
}
