/*
 * Bootstraps the game scene and serves as its central hub. Awake registers the static instance,
 * and Start begins a config-update coroutine, sets the drag threshold from screen DPI, then runs
 * DelayStart. DelayStart builds the managers, config, shop, player and main UI in dependency order
 * and wires player events to audio, UI and effects. Two delays scheduled through
 * DelayActionManager reveal the free-buy icon and the speed-up button, and they are restarted by
 * ResetFreeBuy and ResetDoubelSpeed. Pause, focus and quit handlers save player data once
 * loadFinish is set, and resuming credits earnings for the real time spent away.
 */
using UnityEngine;
using System.Collections;
using Framework;
using System.Collections.Generic;
using System;
using Framework.Graphic;
using Framework.UI;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Core;

public class Main : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. Any later Main destroys its own component, so Instance keeps
    /// pointing at the first one.
    /// </summary>
    private static Main _instance;

    [Header("DebugInfo")]
    public bool HiddenConsoleOnAwake = true;
    /// <summary>
    /// Applied to the default logger only when UseConsoleView is false; otherwise the console view
    /// is created and hidden according to HiddenConsoleOnAwake.
    /// </summary>
    public LogType FilterLogType = LogType.Log;
    public bool UseConsoleView = false;

    [Header("SDKInfo")]
    public bool UseSDK = false;
    [NonSerialized]
    public bool guideFinish = false;
    [NonSerialized]
    public bool loadFinish = false;
    bool _isMember = false;
    /// <summary>
    /// Set in DelayStart when the stored award day equals today's UTC day of year; MemberComponent
    /// reads it to show or hide its arrow.
    /// </summary>
    public bool isObtainMemberDailyAward = false;

    [SerializeField]
    Canvas m_MainCanvas;
    [SerializeField]
    Canvas m_TopCanvas;

    [SerializeField]
    ScriptableObject[] AllDatas;      //所有已配置的ScriptableObject
    [SerializeField]
    GEVPathBase m_CarLoopPath;

    public CarGroupView CarGroup;

    [HideInInspector]
    public Player GamePlayer;
    public ConfigManager ConfigMgr;
    public CarShop GameCarShop;

    public Transform DragingTackLayer;
    public Transform TopEffectLayer;
    public Transform MainEffectLayer;

    public bool NewPlayerGuide = true;

    public Action buyGemSuccessAction;

    public const float AD_TIMEOUT = 3600;

    DelayBySeconds freeBuyTimeOut;
    /// <summary>
    /// Raised by the free-buy delay callback, cleared by ResetFreeBuy, and exposed read-only as
    /// CanFreeBuy.
    /// </summary>
    bool hasFreeBuyAd = false;

    [HideInInspector]
    public const float DOUBLESPEED_WAIT_TIME = 0f;

    bool isFirstDoubleSpeed = true;
    
    /// <summary>
    /// Holds the pending speed-button delay so ResetDoubelSpeed can remove it by hash before
    /// scheduling another.
    /// </summary>
    DelayBySeconds doubelSpeedTimeOut;

    [SerializeField]
    GamingUIView m_GamingUIView;        //游戏内主界面

    public static Main Instance
    {
        get
        {
            return _instance;
        }
    }
    
    public bool IsMember
    {
        get { return _isMember; }
        // Setting this refreshes the car grid immediately, so it must not be set before
        // GamingUIView and its CarGrid exist.
        set { _isMember = value; GamingUIView.CarGrid.RefreshData(0); }
    }
    public Canvas MainCanvas
    {
        get
        {
            return m_MainCanvas;
        }
    }
    public Canvas TopCanvas
    {
        get
        {
            return m_TopCanvas;
        }
    }
    public GEVPathBase CarLoopPath
    {
        get
        {
            return m_CarLoopPath;
        }
    }

    public bool CanFreeBuy
    {
        get { return hasFreeBuyAd; }
    }

    public GamingUIView GamingUIView
    {
        get
        {
            return m_GamingUIView;
        }
    }
    [NonSerialized]
    public bool isMerging = false;  // 表示合并过程中，拖拽汽车时的特殊处理
    [NonSerialized]
    public bool isBottleOpening = false;
    [NonSerialized]
    public bool isOpenGriding = false;      // 表示正在解锁格子时，锁住所有按钮的标志

    void Awake()
    {
        Application.targetFrameRate = 60;
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Debug.LogError("Instancing  Error .... ");
            if (Application.isPlaying)
            {
                // Destroy removes only this component, not its GameObject; outside play mode
                // deferred Destroy is not allowed, hence DestroyImmediate.
                Destroy(this);
            }
            else
            {
                DestroyImmediate(this);
            }
        }
    }

    /// <summary>
    /// Drops the speed multiplier back to 1, refreshes the rush button, cancels any pending
    /// show-button delay and schedules a fresh one.
    /// </summary>
    public void ResetDoubelSpeed()
    {
        isFirstDoubleSpeed = false;
        GamePlayer.speedUpMultiple = 1;
        if (GamingUIView.SpeedUpBtn != null)
        {
            GamingUIView.SpeedUpBtn.GetComponent<GlubalRushButtonView>().Refresh();
        }

        if (doubelSpeedTimeOut != null)
        {
            // Removing the old delay keeps its callback from firing after the reset.
            DelayActionManager.Instance.RemoveDelayActionByHash(doubelSpeedTimeOut.hash);
            doubelSpeedTimeOut = null;
        }

        StartDoubleSpeedCheck();

    }

    /// <summary>
    /// Consumes the free buy: clears the flag and icon, restarts the interval timer, and refreshes
    /// an open shop window so it reflects the cleared flag.
    /// </summary>
    public void ResetFreeBuy()
    {
        hasFreeBuyAd = false;
        GamingUIView.ShopGroup.FreeBuyIcon.enabled = false;

        StartFreeBuyCheck();

        if (GamingUIView.ShopWindow)
        {
            GamingUIView.ShopWindow.ShopUpdate();
        }
    }

    void Update()
    {
        if (isInit)
        {
            
        }
    }

    void Start()
    {
        // The config update runs as a coroutine and is not waited for; DelayStart proceeds in the
        // same frame.
        StartCoroutine(HotUpdate.Instance.UpdateConfig());

        // Threshold scales with screen density: at 326 dpi, 326 / 12 = 27.17, rounded up to 28
        // pixels. A reported dpi of 0 gives 0.
        int touchThreshold = (int)Mathf.Ceil(Screen.dpi / 12f);
        UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold = touchThreshold;

        DelayStart();
    }

    /// <summary>
    /// Order matters: config is needed by the shop, player and UI, DelayActionManager by the timers
    /// started at the end, and the player by all event wiring. isInit is set last.
    /// </summary>
    private void DelayStart()
    {
        AudioManager.CreateInstance(null);

        if (UseConsoleView)
        {
            ConsoleView.CreateInstance(TopCanvas.transform, 32);
            ConsoleView.Instance.Hidden = HiddenConsoleOnAwake;
        }
        else
        {
            Debug.logger.filterLogType = FilterLogType;
        }

        //BlackMask
        if (!DragingTackLayer)
        {
            //创建UI控件
            DragingTackLayer = UIRuntimeUtility.CreateUI_base("DragingTackLayer",
                m_MainCanvas.transform, 0, 0, 0, 0, 0, 0, 1, 1, 0.5f, 0.5f);
            // Placed last among the canvas children so it draws above the other UI there.
            DragingTackLayer.SetAsLastSibling();
        }
        // The drag manager is given the layer, so it is created only after the layer is found or
        // built.
        DragTackingManager.CreateInstance(DragingTackLayer);

        //BlackMaskView
        Transform blackMaskView = TopCanvas.transform.Find("BlackMask");
        // Reuses an existing BlackMask under TopCanvas; a new one goes first so it draws beneath
        // the other top-canvas UI.
        if (!blackMaskView)
        {
            blackMaskView = new GameObject("BlackMask").transform;
            blackMaskView.SetParent(TopCanvas.transform, false);
            blackMaskView.SetAsFirstSibling();
        }

        MaskUIManager blackMask = blackMaskView.GetComponent<MaskUIManager>();
        if (!blackMask)
        {
            // Created only when the object lacks a MaskUIManager, so a reused mask does not get a
            // second one.
            MaskUIManager.CreateInstance(blackMaskView.gameObject);
        }

        //配置管理器
        ConfigMgr = new ConfigManager();
        // Must run before the shop, player and UI below, which read GameParamConfig and other
        // config assets.
        ConfigDefaultInit();

        //商店管理器
        GameCarShop = new CarShop();
        GameCarShop.init();

        SpritesCacheManager.CreateInstance();

        //延时执行
        DelayActionManager.CreateInstance(this.gameObject);

        // SDK setup happens only in device builds with UseSDK, and the platform is fixed to
        // Android.
        if (UseSDK && !Application.isEditor)
        {
            SDKManager.SDKPlatformEnum platformEnum = SDKManager.SDKPlatformEnum.Android;
            SDKManager.CreateInstance(null, platformEnum);
            if (SDKManager.HasInstance)
            {
                SDKManager.Instance.CheckIsMember();
                // Marks the next pause as ad-driven, so OnApplicationPause skips saving and
                // offline earnings for it.
                SDKManager.Instance.m_eventList.Add("DisplayAdStart", () => {
                    isAdPaused = true;
                    Debug.LogWarning("* SDKManager.onMsgFromIOS ** 设置 isAdPaused 为true");
                });
            }
        }

        //玩家对象
        GamePlayer = Player.CreateInstance(this.gameObject);

        // Step 1 means the guide is not finished; any other step counts as finished.
        if(GamePlayer.NewGuideStep != 1)
        {
            guideFinish = true;
        }
        else
        {
            guideFinish = false;
        }

        if (guideFinish)
        {
            // The damaged car view appears only for players past the guide whose best car has
            // reached helpUnlockLevel.
            if (GamePlayer.MaxCarLevel >= ConfigMgr.GetConfig<GameParamConfig>().helpUnlockLevel)
            {
                DamagedCarView.CreateDamagedCarView();
            }
        }

        // Handlers attached below receive only events raised after cars are restored.
        GamePlayer.RecoverCars();
        //绑定音效通知
        GamePlayer.OnSettingMusicChanged += (bool isOn) =>
        {
            //bgm控制
            AudioManager.Instance.MuteBGM = !isOn;
        };

        GamePlayer.OnSettingSoundChanged += (bool isOn) =>
        {
            //音效控制
            AudioManager.Instance.MuteAC = !isOn;
        };

        GamePlayer.OnBuyNewCar += (Car car) =>
        {
            AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex((int)EAudioType.Buy));
            // Indexes the grid by the car's slot, so the grid must be set up before any purchase.
            GamingUIView.CarGrid.datas[car.SlotIndex].RefreshStateByCarState();
        };
        GamePlayer.OnMoveCar += (Car car, int newIndex) =>
        {
        };
        GamePlayer.OnDestoryCar += (int slotId, double price) =>
        {
            // Invoke takes method names as strings, so renaming PlayDestoryEffect or HideTrashBtn
            // stops these calls without a compile error. Timing: smoke at 0.6 s, money text at 1
            // s, trash button at 1.9 s.
            Invoke("PlayDestoryEffect", 0.6f);
            StartCoroutine(MakeMoneyEffect(price));
            Invoke("HideTrashBtn", 1.9f);
        };
        GamePlayer.OnCarBeginRace += (Car car) =>
        {
            GamingUIView.RefreshDataStartArrowUI();
            GamingUIView.RefreshMoneyBar(GamePlayer.GetCurMoneyPerSec());
        };
        GamePlayer.OnCarRaceEnd += (Car car) =>
        {
            GamingUIView.RefreshDataStartArrowUI();
            GamingUIView.RefreshMoneyBar(GamePlayer.GetCurMoneyPerSec());
        };

        GamePlayer.OnCarSpeedChange += () =>
        {
            GamingUIView.RefreshMoneyBar(GamePlayer.GetCurMoneyPerSec());
        };

        // Binding the method group reads DialogManger.Instance now, not when a level-up happens.
        GamePlayer.OnPlayerLevelUp += DialogManger.Instance.OpenLevelUpDialog;

        // With no GamingUIView assigned in the scene, one is built under MainCanvas and placed
        // first so later siblings draw over it.
        if (!m_GamingUIView)
        {
            //创建UI控件
            m_GamingUIView = UIRuntimeUtility.CreateUI_base(
                "GamingUI",
                MainCanvas.transform,
                0, 0, 0, 0, 0, 0, 1, 1, 0.5f, 0.5f
            ).gameObject.AddComponent<GamingUIView>();

            m_GamingUIView.transform.SetAsFirstSibling();
        }

        // Setup takes the first entry of the UI resource infos; the shop-button handler and money
        // bar refresh below rely on the set-up view.
        GamingUIView.Setup(ConfigMgr.GetConfig<GamingUIResInfoAsset>().Infos[0]);


        // Assigned with = rather than +=, replacing any handler set earlier.
        GamePlayer.OnMaxCarLevelUp = (int level) =>
        {
            GameCarShop.UpdateMaxOpenLevel();
            GamingUIView.ShopGroup.UpdateMainShopButton(0);
        };


        GamingUIView.RefreshMoneyBar(GamePlayer.GetCurMoneyPerSec());

        // Cars that were racing when the game was saved get their views back in CarGroup.
        List<Car> racingCars = GamePlayer.GetRacingCars();
        for (int i = 0; i < racingCars.Count; ++i)
        {
            CarGroup.AddRacingCar(racingCars[i]);
        }
        
        #region 音频播放
        AudioManager.Instance.MuteAC = !GamePlayer.IsSoundOn;
        AudioManager.Instance.MuteBGM = !GamePlayer.IsMusicOn;
        // An active rush buff selects BGM index 5, otherwise 6; the IsBGMPlaying check avoids
        // restarting a track that is already playing.
        GlobalRushBuff buff = (GlobalRushBuff)GamePlayer.CarMgr.GetGlobalBuff("GlobalRushBuff");
        if (buff != null)
        {
            if (!AudioManager.Instance.IsBGMPlaying(AudioAssetInfo.GetLoadPathFromIndex(5)))
                AudioManager.Instance.PlayBGM(AudioAssetInfo.GetLoadPathFromIndex(5));
        } 
        else
        {
            if (!AudioManager.Instance.IsBGMPlaying(AudioAssetInfo.GetLoadPathFromIndex(6)))
                AudioManager.Instance.PlayBGM(AudioAssetInfo.GetLoadPathFromIndex(6));
        }
        #endregion

        //最后计算离线
        GamePlayer.RefreshOfflineGlobalBuff();

        //免费钻石次数
        if (GamePlayer.MaxCarLevel >= ConfigMgr.GetConfig<GameParamConfig>().unlockFreeLevel)
        {
            // The free-buy timer starts only once the best car reaches unlockFreeLevel.
            StartFreeBuyCheck();
        }
        
        //合并倍速
        if (GamePlayer.PlayerLevel >= 3)
        {
            // The speed-up button timer starts only from player level 3.
            StartDoubleSpeedCheck();
        }

        if (GamePlayer.obtainMemberDailyAwardDay == DateTime.UtcNow.DayOfYear)
        {
            isObtainMemberDailyAward = true;
        }


        isInit = true;
    }


    /// <summary>
    /// Creates the gift manager on each call. While the guide is unfinished and no guide manager
    /// exists, it then loads the guide prefab asynchronously and starts the manager at the saved
    /// step.
    /// </summary>
    public void CheckGuide()
    {
        GiftManager.CreateInstance(this.gameObject);

        if (!guideFinish)
        {
            if (!NewPlayerGuideManager.HasInstance)
            {
                //-----------------------------新手引导管理器-------------
                ResourcesLoadBridge.LoadPrefab(ConfigMgr.GetConfig<GameInfo>().NewGuideViewAssetPath, (GameObject prefab, object[] objs) =>
                {
                    if (prefab)
                    {
                        // Passing false keeps the prefab's local layout; last sibling puts the
                        // guide above the rest of the top canvas.
                        prefab.transform.SetParent(TopCanvas.transform, false);
                        prefab.transform.SetAsLastSibling();

                        NewGuideView guideView = prefab.GetComponent<NewGuideView>();
                        if (!guideView)
                        {
                            guideView = prefab.AddComponent<NewGuideView>();
                        }

                        NewPlayerGuideManager.CreateInstance(guideView, GamePlayer.NewGuideStep);
                        NewPlayerGuideManager.Instance.OnGuideMgrDestroy += () =>
                        {
                        };
                    }
                });
            }
        }
    }

    /// <summary>
    /// Runs the speed-up tutorial through the same guide manager, starting at step 100 with the
    /// white mask hidden. speedUpGuiding stays true until the manager is destroyed, and then the
    /// queued action chain advances.
    /// </summary>
    public void SpeedUpGuide()
    {
        if (!NewPlayerGuideManager.HasInstance)
        {
            //-----------------------------新手引导管理器-------------
            ResourcesLoadBridge.LoadPrefab(ConfigMgr.GetConfig<GameInfo>().NewGuideViewAssetPath, (GameObject prefab, object[] objs) =>
            {
                if (prefab)
                {
                    GamingUIView.speedUpGuiding = true;
                    // The prefab must contain a WhiteMask child, or Find returns null and this
                    // line throws.
                    prefab.transform.Find("WhiteMask").gameObject.SetActive(false);
                    prefab.transform.SetParent(TopCanvas.transform, false);
                    prefab.transform.SetAsLastSibling();

                    NewGuideView guideView = prefab.GetComponent<NewGuideView>();
                    if (!guideView)
                    {
                        guideView = prefab.AddComponent<NewGuideView>();
                    }

                    NewPlayerGuideManager.CreateInstance(guideView, 100);
                    NewPlayerGuideManager.Instance.OnGuideMgrDestroy += () =>
                    {
                        // Unity's bool check skips the UI work if Main has been destroyed by the
                        // time the guide ends.
                        if (Instance)
                        {
                            GamingUIView.speedUpGuiding = false;
                            QueueActionManager.Next();
                        }
                    };
                }
            });
        }

    }

    /// <summary>
    /// Schedules a one-shot delay of freeSellIntervalTime seconds that raises the free-buy flag,
    /// shows the shop icon and refreshes an open shop; ResetFreeBuy starts the next cycle.
    /// </summary>
    public void StartFreeBuyCheck()
    {
        float time = ConfigMgr.GetConfig<GameParamConfig>().freeSellIntervalTime;

        DelayBySeconds delayFreeBuyAction = new DelayBySeconds(time, () =>
        {
            hasFreeBuyAd = true;

            if (!GamingUIView.ShopGroup.FreeBuyIcon.enabled)
            {
                GamingUIView.ShopGroup.FreeBuyIcon.enabled = true;
            }

            if (GamingUIView.ShopWindow)
            {
                GamingUIView.ShopWindow.ShopUpdate();
            }
        });

        DelayActionManager.Instance.AddDelayAction(delayFreeBuyAction);
    }

    public void StartDoubleSpeedCheck()
    {
        float time = 1;
        // Stored so ResetDoubelSpeed can cancel it; calling this twice replaces the reference to
        // the first delay.
        doubelSpeedTimeOut = new DelayBySeconds(time, () =>
        {
            if (GamingUIView.SpeedUpBtn)
            {
                GamingUIView.SpeedUpBtn.SetActive(true);
            }
        });

        DelayActionManager.Instance.AddDelayAction(doubelSpeedTimeOut);
    }
	
	public void OpenBox()
    {
    }

    /// <summary>
    /// Loads the prefab asynchronously, parents it under TopEffectLayer with its local layout kept,
    /// then hands it to the callback; a failed load skips the callback.
    /// </summary>
    public void PlayEffect(string path, Action<GameObject> callback)
    {
        ResourcesLoadBridge.LoadPrefab(path, delegate (GameObject prefab, object[] parmas)
        {
            if (prefab)
            {
                prefab.transform.SetParent(TopEffectLayer, false);
                if (callback != null)
                {
                    callback(prefab);
                }
            }
        });
    }

    void HideTrashBtn()
    {
    }

    IEnumerator MakeMoneyEffect(double price)
    {
        // The one-second wait shows the money text after the destroy smoke, which starts at 0.6 s.
        yield return new WaitForSeconds(1);
        AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(2));
        Instance.PlayEffect(EndPointView.ePrefabLoadPath, (GameObject prefab) =>
        {
            if (prefab)
            {
                prefab.transform.SetParent(Instance.TopEffectLayer, false);
                prefab.name = "MakeMoneyEffect";

                // The effect prefab must have a child named Text carrying a Text component.
                Text valueText = prefab.transform.Find("Text").GetComponent<Text>();
                valueText.text = MoneyUnit.MoneyToStr(price);

                // Set in world space after parenting, so the effect lands on the trash button's
                // effect point whatever the layer's transform.
                prefab.transform.position = GamingUIView.TrashButtonEffectPoint.position;
            }
        });
    }

    public void PlayDestoryEffect()
    {
        PlayEffect("Effect/PSmoke/ParticleSmoke", (GameObject prefab) => {

            if(prefab)
            {
                // The smoke sits one world unit above the trash button.
                prefab.transform.position = Instance.GamingUIView.TrashButton.transform.position + new UnityEngine.Vector3(0, 1, 0);
            }
        });
    }

    public void PlayOpenGridEffect(int GridIndex, Action finishCallback)
    {
        PlayEffect("Effect/OpenGrid/OpenGrid", (GameObject go) => {
            
            EffectHandle eh = go.GetComponent<EffectHandle>();
            if (eh)
            {
                // The finish callback runs when the effect object is destroyed; without an
                // EffectHandle it is dropped.
                eh.OnDestroy = finishCallback;
            }
            else
            {
                Debug.LogError("*** 未在Effect/OpenGrid/OpenGrid上找到EffectHandle组件. 完成回调将被忽略.");
            }

            // 刷新完毕再校准位置
            Vector3 pos = GamingUIView.CarGrid.GetItemViewByIndex(GridIndex).transform.position;
            go.transform.position = pos;
        });
    }

    /// <summary>
    /// 播放合并效果
    /// </summary>
    /// <param name="car1"></param>
    /// <param name="newcar"></param>
    /// <param name="spEffect"></param>
    public void PlayMergeEffect(Car car1, Car newcar, bool spEffect = false, Action<string> animEvtCallback = null, Action finishCallback = null)
    {
        // spEffect selects the alternate merge prefab.
        var path = spEffect ? "Effect/CarMerge/CarMerge2" : "Effect/CarMerge/CarMerge";

        //展示合并动画
        //-----------------
        PlayEffect(path, (GameObject go) => {

            // 刷新完毕再校准位置
            Vector3 pos = GamingUIView.CarGrid.GetItemViewByIndex(newcar.SlotIndex).transform.position;
            go.transform.position = pos;

            //拷贝车辆a
            Image carImage1 = go.transform.Find("Car-1").GetComponent<Image>();
            Image carImage2 = go.transform.Find("Car-2").GetComponent<Image>();

            //拷贝车辆b
            Image carImage3 = go.transform.Find("Car-3").GetComponent<Image>();

            EffectHandle eh = go.GetComponent<EffectHandle>();
            if(eh)
            {
                // Added with +=, so null arguments change nothing; without an EffectHandle neither
                // callback is ever called.
                eh.OnAnimDispatchStrEvt += animEvtCallback;
                eh.OnDestroy += finishCallback;
            }

            //路径&颜色调整
            ResourcesLoadBridge.LoadSprite(car1.ParkingCarImg, (Sprite sp, object[] o) =>
            {
                carImage1.sprite = sp;

                carImage2.sprite = sp;
            });

            ResourcesLoadBridge.LoadSprite(newcar.ParkingCarImg, (Sprite sp, object[] o) =>
            {
                carImage3.sprite = sp;

            });
        });
    }
    
    /// <summary>
    /// Turns membership on, which also refreshes the grid through IsMember, then clears the grid's
    /// add-button reference, applies the member speed bonus and refreshes the VIP, earn-speed and
    /// arrow UI.
    /// </summary>
    public void InitMember()
    {
        IsMember = true;

        if (GamingUIView.CarGrid.gridAddBtn != null)
        {
            GamingUIView.CarGrid.gridAddBtn = null;
        }
        GamePlayer.CarMgr.CheckMemberShipSpeedUp();

        GamingUIView.ExpBar.RefreshVIPIcon();
        GamingUIView.ExpBar.RefreshEarnSpeedIcon();
        GamingUIView.RefreshDataStartArrowUI();
    }

    /// <summary>
    /// With no rush buff, the wind guide is created. Otherwise the buff's remaining time grows by
    /// speedUpKeepTime, capped at twenty times that value; with a keep time of 30, Survive 590
    /// becomes 620 and is clamped to 600.
    /// </summary>
    public void CreateBuff()
    {
        //Buff
        GlobalBuffComponent rushBuff = GamePlayer.CarMgr.GetGlobalBuff("GlobalRushBuff");
        if (rushBuff == null)
        {
            WindGuide.Create();
        }
        
        else
        {
            int time = ConfigMgr.GetConfig<GameParamConfig>().speedUpKeepTime;
            rushBuff.Survive += time;
            if (rushBuff.Survive > time *20)
            {
                rushBuff.Survive = time *20;
            }
        }
        
    }

    /// <summary>
    /// Tracks the last pause state handled; repeated notifications with the same state are ignored.
    /// </summary>
    bool isPaused = false;
    bool isInit = false;
    /// <summary>
    /// While set, the next resume just clears it, with no save and no offline earnings.
    /// </summary>
    public bool isAdPaused = false;

    void OnEnable()
    {
        // Resets pause tracking so the first pause after enabling is handled.
        isPaused = false;
    }
    /// <summary>
    /// realtimeSinceStartup at the last handled pause; the resume branch measures the time away
    /// from it.
    /// </summary>
    float lastRealTime;
    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus == isPaused)
        {
            return;
        }

        // An ad pause skips saving and earnings entirely, so ad time away is not credited.
        if(isAdPaused)
        {
            if (!pauseStatus)
            {
                Debug.LogWarning("*** 游戏从广告暂停中恢复!");
                isAdPaused = false;
            }
            this.isPaused = pauseStatus;
            return;
        }

        if (pauseStatus)
        {
            Debug.LogWarning("* 游戏暂停!");
            //记录上次的时间
            lastRealTime = Time.realtimeSinceStartup;
            if (GamePlayer != null)
            {
                if (loadFinish)
                    GamePlayer.SavePlayerData();
            }

        }
        else
        {
            Debug.LogWarning("* 游戏恢复!");
            //倒计时结束，结算玩家的金钱
            if(GamePlayer.IsPauseEarningShow(Time.realtimeSinceStartup - lastRealTime))
            {
                // Elapsed time is real seconds: pausing at 100 s and resuming at 400 s gives 300
                // s, which decides whether earnings are shown and how much is earned.
                double earnMoney = GamePlayer.EarningWhenPaused(Time.realtimeSinceStartup - lastRealTime);
                if(earnMoney != 0)
                {
                    if(SDKManager.HasInstance)
                    {
                        OpenCollectNotifyView(earnMoney);
                    }
                    else
                    {
                        OpenCollectNotifyView(earnMoney);
                    }
                }
            }

            // Global buffs advance by the same span whether or not any money was shown.
            GamePlayer.RefreshGlobalBuff(Time.realtimeSinceStartup - lastRealTime);
        }
        this.isPaused = pauseStatus;
    }

    public void OpenCollectNotifyView(double money)
    {
        // A zero amount opens no dialog.
        if (money == 0)
        {
            return;
        }
        DialogManger.Instance.OpenCollectNotifyViewDialog(money);
    }

    /// <summary>
    /// 配置文件默认初始化
    /// </summary>
    public void ConfigDefaultInit()
    {
        // Must run before anything calls ConfigMgr.GetConfig.
        ConfigMgr.init(AllDatas);
    }

    public void BuyGemSuccess(int gem)
    {
        // Only a positive gem count queues the ruby reward view and closes an open crystal shop.
        if (gem > 0)
        {
            GetView.Create(QueueType.AddFirstAndExe, GetShowType.Ruby, gem);
            if(GamingUIView.crystalShopView != null)
            {
                GamingUIView.crystalShopView.OnClose();
            }
        }       
    }

    public void addDoubleOfflineMoney(double money)
    {
        for (int i = 0; i < 10; i++)
        {
            // Each of the ten effects starts at the MoneyBar/MoneyBG position; the full amount is
            // added in one step afterwards.
            GamingUIView.PlayOfflineAddMoneyEffect("Effect/exp/MoneyAdd1", GamingUIView.transform.Find("MoneyBar/MoneyBG").position, false);
        }
        GamePlayer.Money += money;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Saves on each focus change, gained or lost, once loading has finished.
        if (GamePlayer != null)
        {
            if (loadFinish)
                GamePlayer.SavePlayerData();
        }
    }
    void OnApplicationQuit()
    {
        if (GamePlayer != null)
        {
            if (loadFinish)
                GamePlayer.SavePlayerData();
        }
    }
}
