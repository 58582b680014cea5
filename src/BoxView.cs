/*
 * Runs a prize wheel window. The static creator queues it under "BoxView", loads the configured
 * prefab, flags the box window as open and calls Setup, which finds the wheel parts, wires the
 * buttons, raises the mask and lifts the top UI part. Spending gems or watching an ad calls
 * StartTurntable, which draws a result index from the weighted pool, sets the start time and
 * offset, and lets Update rotate the wheel along the curve. When the curve ends, TurntableFinish
 * grants the reward for that index and tears the window down. Closing without spinning does the
 * same cleanup without a reward, and both exits clear the open flag, advance
 * QueueActionManager and run the close callback given to the creator.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using System.Collections;

/// <summary>
/// 宝箱
/// </summary>
public class BoxView : MonoBehaviour
{
    GameObject _turntableObj;

    Transform _turnTran;

    Button gemOpenBtn;

    Button freeOpenBtn;

    Text openGemText;

    Button _closeBtn;

    bool isTurning;

    float turnedAngle;

    float offset;

    double nowMaxBuyPrice;

    /// <summary>
    /// Rotation curve read in Start from the AnimTimeCurve component. Its output, plus the offset,
    /// is written as the wheel's z angle in degrees against seconds since the spin began.
    /// </summary>
    AnimationCurve curve;

    Vector3 tmpRot;

    float beginTime;

    int addGem;

    double addDNA;

    List<int> turnIdxList = new List<int>();

    /// <summary>
    /// Reward drawn for the current spin, from 1 to 6 as listed in the pool, or -1 before the first
    /// draw.
    /// </summary>
    int resultItemIdx = -1;

    private RandomPool m_randomPool;

    System.Action _onCloseWindow;

    public static void CreateBoxView(Transform parent, System.Action OnCloseWindow = null)
    {
        QueueActionManager.AddAction("BoxView", () =>
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().BoxViewAssetPath, delegate (GameObject prefab, object[] objs)
            {
                if (prefab)
                {
                    prefab.transform.SetParent(parent, false);

                    var comp = prefab.GetComponent<BoxView>();

                    Main.Instance.GamingUIView.boxWindowOpen = true;

                    if (!comp)
                    {

                        comp = prefab.gameObject.AddComponent<BoxView>();
                    }

                    comp.Setup(OnCloseWindow);
                }

            });
        });
    }


    void Awake()
    {
    }


    void Start()
    {
        curve = GetComponent<AnimTimeCurve>()._curve;

        InitTurntable();
    }

    void InitTurntable()
    {
    }

    /// <summary>
    /// 根据车辆级别设置转盘上展示的图片和文字
    /// </summary>
    void InitTurntableCar(int lv, Image carImage, Text carLvText)
    {
        // The level text is set at once, but the sprite loads asynchronously and is assigned only
        // if the load returns one.
        CarLevelInfoItem nowLevelCar = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(lv);

        carLvText.text = nowLevelCar.level.ToString();

        ResourcesLoadBridge.LoadSprite(nowLevelCar.parkingCarImg, delegate (Sprite sp, object[] obj)
        {
            if (sp)
            {
                carImage.sprite = sp;
            }
        });
    }


    void Update()
    {
        if (isTurning)
        {
            // Real time keeps the spin independent of Time.timeScale. The curve value is truncated
            // to whole degrees before the offset is added.
            turnedAngle = (int)curve.Evaluate(Time.realtimeSinceStartup - beginTime) + offset;

            tmpRot = _turnTran.transform.eulerAngles;

            tmpRot.z = turnedAngle;

            _turnTran.transform.eulerAngles = tmpRot;

            // The spin ends when elapsed time reaches the last key's time. The flag is cleared
            // first, so the finish coroutine starts only once.
            if (Time.realtimeSinceStartup - beginTime >= curve[curve.length - 1].time)
            {
                isTurning = false;

                StartCoroutine(TurntableFinish());
            }
        }
    }

    void InitTurnTime()
    {
        beginTime = Time.realtimeSinceStartup;

        turnedAngle = 0;

        // Shifts every angle of the spin by 60 degrees per result index. For example, index 4 adds
        // 240 degrees to each curve value.
        offset = resultItemIdx * 60;
    }

    void SwitchLightItem()
    {
    }

    void OnFreeOpenClick()
    {
        if (SDKManager.HasInstance)
        {
            // The spin starts only when the ad succeeds; on failure the buttons are enabled again.
            // The open event is recorded as soon as the ad is requested, whatever the result.
            // Without an SDK manager the wheel spins at once.
            SDKManager.Instance.RequestAd(SDKManager.AdPlaceEnum.OpenBox,
              () =>
              {
                  StartTurntable();

                  Debug.LogWarning("** 打开宝箱广告获取成功");
              },
              () =>
              {
                  Debug.LogWarning("** 打开宝箱广告获取失败");

                  EnableAllBtn(true);
              });

            SDKManager.Instance.RecordEvent(SDKManager.EventEnum.BoxOpen);
        }
        else
        {
            StartTurntable();
        }
    }

    void OnGemOpenClick()
    {
        // With too few gems the crystal shop opens and the window stays as it is. Otherwise the
        // cost is taken before the spin starts.
        if (Main.Instance.GamePlayer.Gem < Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().openBoxCostGemCount)
        {
            CrystalShopView.Create(Main.Instance.TopCanvas.transform);
        }
        else
        {
            Main.Instance.GamePlayer.Gem -= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().openBoxCostGemCount;

            StartTurntable();

            if (SDKManager.HasInstance)
            {
                SDKManager.Instance.RecordEvent(SDKManager.EventEnum.BoxOpen);
            }
        }
    }

    void StartTurntable()
    {
        // Buttons go off first, so no second spin or close can begin mid-spin. The index must be
        // drawn before InitTurnTime reads it for the offset.
        EnableAllBtn(false);

        GetRandomIndex();

        InitTurnTime();

        isTurning = true;
    }

    IEnumerator TurntableFinish()
    {
        yield return new WaitForSeconds(0.5f);

        // Result values match the pool's objects 1 to 6. Cases 4 and 6 pay current per-second
        // income for boxItemTime hours or boxItemDay days; for example, 5 per second over 2 days
        // gives 5 × 2 × 86400 = 864,000.
        switch (resultItemIdx)
        {
            case 1:
                {
                    GetView.Create(QueueType.AddFirstAndExe, GetShowType.AddSpeed, Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemSpeedUpTime);

                    break;
                }
            case 2:
                {

                    GetView.Create(QueueType.AddFirstAndExe, GetShowType.Coin_buff, Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemIncomeMultipleTime);
                    break;
                }
            case 3:
                {
                    GetView.Create(QueueType.AddFirstAndExe, GetShowType.Bottle, Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemBottleCount);

                    break;
                }
            case 4:
                {
                    GetView.Create(QueueType.AddFirstAndExe, GetShowType.TimeHour, Main.Instance.GamePlayer.GetAllShipMoneyPerSec() * Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemTime * 3600f);

                    break;
                }
            case 5:
                {
                    GetView.Create(QueueType.AddFirstAndExe, GetShowType.Ruby, Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemRewardGemCount);

                    break;
                }
            case 6:
                {
                    GetView.Create(QueueType.AddFirstAndExe, GetShowType.TimeDay, Main.Instance.GamePlayer.GetAllShipMoneyPerSec() * Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemDay * 24 * 3600);

                    break;
                }
        }

        turnedAngle = 0;

        beginTime = 0;

        offset = 0;




        EnableAllBtn(true);

        // Destroy takes effect at the end of the frame and no yield follows, so the remaining
        // cleanup lines still run.
        Destroy(gameObject);

        MaskUIManager.Instance.DisableMask(0.5f);
        Main.Instance.GamingUIView.boxWindowOpen = false;
         QueueActionManager.Next();

        Main.Instance.GamingUIView.SetTopPartToMainParent();

        if (_onCloseWindow != null)
        {
            _onCloseWindow();
        }
        
    }

    /// <summary>
    /// 随机池
    /// </summary>
    protected RandomPool _randomPool
    {
        // Built on first use and cached, so the configured weights are read once per window. The
        // weights are listed in the same order as the values 1 to 6 they select.
        get
        {
            if (m_randomPool == null)
            {
                m_randomPool = new RandomPool(

                    new float[]
                    {
                        Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemSpeedUpTimeProbability,//加速概率
                        Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemIncomeMultipleProbability,//多倍收益概率
                        Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemBoxCountProbability,//瓶子的概率
                        Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemTimeProbability,//立刻获得数小时收益概率
                        Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemRewardGemProbability,//钻石概率
                        Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemDayProbability//立刻获得数天收益概率
                        ,
                    },

                    new object[]
                    {
                        1,
                        2,
                        3,
                        4,
                        5,
                        6
                    }
                    , 100, 3);

            }

            return m_randomPool;
        }
    }


    void GetRandomIndex()
    {
        // The popped object is unboxed to int, so the pool's values must stay ints.
        resultItemIdx = (int)_randomPool.PopValueFromRandomPool(0, 3);
    }

    public void Setup(System.Action OnCloseWindow = null)
    {
        _onCloseWindow = OnCloseWindow;

        _turntableObj = transform.Find("Turntable").gameObject;

        _turnTran =_turntableObj.transform.Find("TurntableNode/Wheel").transform;

        gemOpenBtn = transform.Find("Turntable/GemOpenButton").GetComponent<Button>();

        freeOpenBtn = transform.Find("Turntable/FreeOpenButton").GetComponent<Button>();

        openGemText = gemOpenBtn.transform.Find("Text").GetComponent<Text>();

        _closeBtn = transform.Find("closeButton").GetComponent<Button>();

        gemOpenBtn.onClick.AddListener(OnGemOpenClick);

        freeOpenBtn.onClick.AddListener(OnFreeOpenClick);

        _closeBtn.onClick.AddListener(OnCloseClick);

        MaskUIManager.Instance.EnableMask(0.5f);

        Main.Instance.GamingUIView.SetTopPartToTopParent();

        // The price text shows the same config value that OnGemOpenClick charges.
        openGemText.text = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().openBoxCostGemCount.ToString() ;
    }

    /// <summary>
    /// Same teardown as a finished spin, plus a click sound. The close button is disabled during a
    /// spin, so this runs only before one starts.
    /// </summary>
    void OnCloseClick()
    {
        Destroy(gameObject);

        MaskUIManager.Instance.DisableMask(0.5f);

        AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(2));

        Main.Instance.GamingUIView.boxWindowOpen = false;

        QueueActionManager.Next();

        Main.Instance.GamingUIView.SetTopPartToMainParent();

        if (_onCloseWindow != null)
        {
            _onCloseWindow();
        }
    }

    void EnableAllBtn(bool b)
    {
        // Disabling the Button components stops them handling clicks while their GameObjects stay
        // visible.
        gemOpenBtn.enabled = b;

        freeOpenBtn.enabled = b;

        _closeBtn.enabled = b;
    }
}
