/*
 * Shows the popup for a newly unlocked car. CreateNewCarshowUI queues the load, parents the
 * prefab, calls Setup, registers the view with GamingUIView, and requests a native ad. Setup
 * caches child widgets, hides the close button until a configured delay has passed, loads the car
 * sprite and name, animates the two sliders, and wires the close handler. The close handler
 * advances the queue, triggers level-based follow-ups, closes the ad and destroys the popup.
 * OnEnable and OnDisable manage the mask and the language subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;

public class NewCarshowUIView : MonoBehaviour {
    private bool _isInit = false;

    private int level = 0;
    private Image carImage;
    private Button closeBtn;
    private Text carName;

    private Slider speedSlider;
    private Slider addDNASlider;

    private Action _onClose;

    public static void CreateNewCarshowUI(Transform parent, int level, System.Action OnCloseWindow = null) {
        QueueActionManager.AddAction("NewCarshowUI", () => {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NewCarShowAssetPath, (prefab, objs) => {
                if (prefab) {
                    prefab.transform.SetParent(parent, false);
                    NewCarshowUIView instance = prefab.GetComponent<NewCarshowUIView>();
                    if (!instance) {
                        instance = prefab.gameObject.AddComponent<NewCarshowUIView>();
                    }
                    instance.Setup(level, OnCloseWindow);
                    Main.Instance.GamingUIView.newCarshowUIView = instance;
                    // Marks the popup as open; the close handler sets this back to false.
                    Main.Instance.GamingUIView.newCarOpen = true;

                    if (SDKManager.HasInstance) {
                        SDKManager.Instance.RequestAd(SDKManager.AdPlaceEnum.NewCarNative);
                    }
                }
            });
        });
    }

    private void Awake() {
    }

    private void ShowCloseBtn() {
        closeBtn.gameObject.SetActive(true);
    }

    void OnEnable() {
        Main.Instance.GamePlayer.OnLanguageTagChanged += _onLanguageChanged;
        // Waits until a MaskUIManager exists before turning the mask on, because the popup can be
        // enabled before that manager is available.
        DelayActionManager.Instance.AddDelayAction(new DelayForCondition(() => MaskUIManager.HasInstance,
            () => {
                MaskUIManager.Instance.EnableMask(0.5f);
            }));
    }

    void OnDisable() {
        Main.Instance.GamePlayer.OnLanguageTagChanged -= _onLanguageChanged;
        // Checks for the manager before turning the mask off, because it may be gone during
        // teardown.
        if (MaskUIManager.HasInstance) {
            MaskUIManager.Instance.DisableMask(0.5f);
        }
    }

    private void OnDestroy() {
    }

    private void ShowAchievement() {
    }

    ///<summary>
    /// 设置
    /// @Param onClose: 点击关闭后的回调
    ///</summary>
    public void Setup(int level, System.Action onClose = null) {
        carImage = transform.Find("NewCarNode/newCarImage").GetComponent<Image>();
        closeBtn = transform.Find("closeButton").GetComponent<Button>();
        closeBtn.gameObject.SetActive(false);
        carName = transform.Find("name").GetComponent<Text>();
        carName.text = string.Empty;

        speedSlider = transform.Find("ProgressNode/speedSlider").GetComponent<Slider>();
        addDNASlider = transform.Find("ProgressNode/addDNASlider").GetComponent<Slider>();

        // Invoke finds the method by its string name, so renaming ShowCloseBtn would silently stop
        // the close button from appearing.
        this.Invoke("ShowCloseBtn", Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().newCarCloseBtnDelayTime);

        this.level = level;
        _onClose = onClose;

        closeBtn.onClick.AddListener(() => {
            Main.Instance.GamingUIView.newCarOpen = false;
            QueueActionManager.Next();
            UnlockPlotDialog();

            // Runs the free-buy check only when the new maximum car level equals the configured
            // unlock level.
            if (Main.Instance.GamePlayer.MaxCarLevel == Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().unlockFreeLevel) {
                Main.Instance.StartFreeBuyCheck();
            }

            
            // Reaching car level 5 also opens the damaged-car view.
            if (Main.Instance.GamePlayer.MaxCarLevel == 5) {
                DamagedCarView.CreateDamagedCarView();
            }

            if (_onClose != null) _onClose();

            if (SDKManager.HasInstance) {
                SDKManager.Instance.CloseNativeAD(SDKManager.AdPlaceEnum.NewCarNative);
            }

            
            // Destroy is deferred until the end of the frame, so the refresh of curNewShip below
            // still runs.
            Destroy(gameObject);
            if (Main.Instance.GamingUIView.curNewShip != null) {
                Main.Instance.GamingUIView.curNewShip.IconVType = CarGridItemView.IconVTypeEnum.Normal;
                Main.Instance.GamingUIView.curNewShip.RefreshStateByCarState();
            }
        });

        CarLevelInfoItem item = CarManager.GetDataByLevel(level);
        // The name is filled in only inside the sprite callback, so it stays empty until the
        // sprite has loaded.
        Framework.ResourcesLoadBridge.LoadSprite(item.parkingCarImg, (sp, o) => {
            carImage.sprite = sp;
            carName.text = item.name;
            CarLevelInfoItem[] CurCarDataList = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().curCarLevelInfos;
        });

        float speedSliderNow = 0;
        float addDNASliderNow = 0;
        // Both sliders fill in proportion to level out of 51. For example, level 17 gives 17/51 ≈
        // 0.33, and level 51 gives a full bar.
        float addDNASliderTo = (float)level / 51;
        float speedSliderTo = (float)level / 51;

        // The tween drives a captured local value and copies it into the slider on every update,
        // animating from 0 to the target over 1 second.
        DOTween.To(() => speedSliderNow, x => speedSliderNow = x, speedSliderTo, 1).OnUpdate(() => {
            speedSlider.value = speedSliderNow;
        });

        DOTween.To(() => addDNASliderNow, x => addDNASliderNow = x, addDNASliderTo, 1).OnUpdate(() => {
            addDNASlider.value = addDNASliderNow;
        });

        Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(10));

        _onLanguageChanged();
        _isInit = true;

        // 记录解锁新车数据
        if (SDKManager.HasInstance && Main.Instance.GamePlayer.MaxCarLevel > 5 && !SDKManager.Instance.queueUIAdRequested) {
            SDKManager.Instance.RecordEvent(SDKManager.EventEnum.NewCar);
        }
    }

    private void _onLanguageChanged() {
        
    }

    private void RefreshRemark() {
    }

    private void UnlockPlotDialog() {
        // Maps certain maximum levels to plot dialog ids, for example level 13 to dialog 10. Any
        // other level opens no dialog.
        switch (Main.Instance.GamePlayer.MaxCarLevel) {
            case 13: PlotDialog.Create(10); break;
            case 18: PlotDialog.Create(11); break;
            case 21: PlotDialog.Create(12); break;
            case 27: PlotDialog.Create(13); break;
            case 30: PlotDialog.Create(14); break;
            case 32: PlotDialog.Create(15); break;
            case 36: PlotDialog.Create(16); break;
            case 40: PlotDialog.Create(17); break;
        }
    }
}
