/*
 * Draws one racing car on the loop path and lets a tap give it a rush boost. CreateCarView loads
 * the car prefab, binds the Car data with SetStart and starts the race in GamePlayer. After that,
 * Update places the car each frame from the car's _currentDistance, so the view keeps no progress
 * of its own. A tap adds a LocalRushBuff once, and RecoverCarBuffShow replays its effect for a car
 * that already has the buff when it is bound.
 */
using Framework;
using Framework.Graphic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RacingCarView : MonoBehaviour, IPointerClickHandler
{
    private Car carData;

    #region member
    /// <summary>
    /// While true, Update leaves the car where it is.
    /// </summary>
    public bool PauseRuning = false;
    public GEVPathBase m_Path;
    public float m_Position = 0f;
    public GEVPathBase.PositionUnits m_PositionUnits = GEVPathBase.PositionUnits.Distance;
    public Vector3 Roffset = new Vector3(270, 0, 0);
    public Image CarIcon;
    public LineRenderByCure SpeedTail;
    #endregion

    /// <summary>
    /// 车辆数据
    /// </summary>
    public Car Car
    {
        get
        {
            return this.carData;
        }
    }

    /// <summary>
    /// 创建车辆，并绑定数据
    /// </summary>
    /// <param name="car"></param>
    public static void CreateCarView(Car car, System.Action<RacingCarView> finishCallback = null)
    {
        ResourcesLoadBridge.LoadPrefab("Objects/cars/car", (obj, parmas) =>
        {
            RacingCarView prefabview = obj.GetComponent<RacingCarView>();
            if (!prefabview)
            {
                prefabview = obj.AddComponent<RacingCarView>();
            }

            prefabview.transform.SetParent(Main.Instance.CarGroup.transform, false);
            prefabview.SetStart(car, 0.0f, Main.Instance.CarLoopPath);
            prefabview.SetCarIcon();
            // GamePlayer starts the car's race only once the view exists and is bound to it.
            Main.Instance.GamePlayer.StartRacing(car);
            if (finishCallback != null)
            {
                finishCallback(prefabview);
            }
        });
    }

    #region lifecycle
    private void Awake()
    {
        if (!CarIcon)
        {
            CarIcon = transform.Find("CarImage").GetComponent<Image>();
        }
    }

    private void Update()
    {
        UpdateCarPosition();
    }
    #endregion

    public void SetStart(Car car, float starPosition, GEVPathBase carLoopPath)
    {
        // carData must be set first because SetCarIcon and RecoverCarBuffShow read it;
        // RecoverCarBuffShow also needs m_Path, so it comes after the path is set.
        this.carData = car;
        SetCarIcon();
        SetCarSpeedTail();
        m_Position = starPosition;
        m_Path = carLoopPath;
        RecoverCarBuffShow();
        SpeedTail.Setup(m_Path);
    }

    public void UpdateCarPosition()
    {
        if (m_Path != null && !PauseRuning)
        {
            // _currentDistance is read as a share of 1000 of the loop and negated. Example: path
            // length 2000 and distance 250 give -500.
            this.m_Position = -m_Path.PathLength * (this.carData._currentDistance / CourtManager.LapLength);

            transform.position = m_Path.EvaluatePositionAtUnit(m_Position, m_PositionUnits);
            transform.rotation = m_Path.EvaluateOrientationAtUnit(m_Position, m_PositionUnits);
            // An extra local turn by Roffset, applied after the path orientation.
            transform.Rotate(Roffset);

            //尾迹
            if (SpeedTail.gameObject.activeInHierarchy)
            {
                SpeedTail.UpdateLine(m_Position);
            }
        }
    }

    /// <summary>
    /// 根据数据设置车辆贴图
    /// </summary>
    public void SetCarIcon()
    {
        ResourcesLoadBridge.LoadSprite(carData.RacingCarImg, (sp, objs) =>
        {
            if (sp)
            {
                CarIcon.sprite = sp;
            }
            else
            {

            }
        });
    }

    /// <summary>
    /// 设置样式
    /// </summary>
    public void SetCarSpeedTail()
    {
        LineRenderer line = SpeedTail.GetComponent<LineRenderer>();
        if (line)
        {
            line.startColor = carData.TailColor;
            line.endColor = carData.TailColor;
        }
    }

    bool isShowTail = false;

    public void ShowSpeedTail()
    {
        // Repeated calls do not activate the tail again.
        if (isShowTail)
        {
            return;
        }
        SpeedTail.gameObject.SetActive(true);
        isShowTail = true;
    }

    public void HidenSpeedTail()
    {
        // Repeated calls do not deactivate the tail again.
        if (!isShowTail)
        {
            return;
        }
        SpeedTail.gameObject.SetActive(false);
        isShowTail = false;
    }

    /// <summary>
    /// 车辆点击事件
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("点击车辆");
        // Only one rush buff at a time: taps while it is active add nothing and play no effect.
        if (carData.GetLocalBuff("LocalRushBuff") == null)
        {
            LocalRushBuff buff = new LocalRushBuff();
            carData.AddLocalBuff(buff);
            playRushEffect();
        }
    }

    private void playRushEffect()
    {
        Main.Instance.PlayEffect("Effect/CarClick/CarClick", (go) =>
        {
            go.transform.position = transform.position;
        });
    }

    /// <summary>
    /// 恢复车辆加速效果显示
    /// </summary>
    /// <returns></returns>
    public bool RecoverCarBuffShow()
    {
        BuffComponent result = carData.GetLocalBuff("LocalRushBuff");

        if (result != null)
        {
            //恢复位置信息
            m_Position = -m_Path.PathLength * (this.carData._currentDistance / CourtManager.LapLength);
            transform.position = m_Path.EvaluatePositionAtUnit(m_Position, m_PositionUnits);
            transform.rotation = m_Path.EvaluateOrientationAtUnit(m_Position, m_PositionUnits);
            transform.Rotate(Roffset);

            //播放特效
            // Replays the tap effect so a car bound while boosted still shows it.
            playRushEffect();
            return true;
        }
        return false;
    }
}
