/*
 * Lays out the player's car slot buttons across the m_transformsGroup areas and collects their
 * CarGridItemView components for later lookup. RefreshData clears every area, then loads one
 * prefab per owned slot, plus a buy button for non-members below 10 slots, putting two slots per
 * area for the first ten and smaller slots after that. Slots added by the latest expansion start
 * hidden and are revealed by a queued open-grid effect, which blocks placement while it plays. The
 * remaining methods walk the view list to show merge hints, open every gift-state car, or mark the
 * slot being held.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;

/// <summary>
/// 车辆插槽容器
/// </summary>
public class CarGridView : MonoBehaviour
{
    [SerializeField]
    Transform[] m_transformsGroup;

    [System.NonSerialized]
    public GameObject gridAddBtn = null;

    //插槽视图列表
    private List<CarGridItemView> _datas = new List<CarGridItemView>();


    public List<CarGridItemView> datas
    {
        get
        {
            return _datas;
        }
    }

    [SerializeField]
    Vector2 SmallItemSzie = new Vector2(168, 168);

    private int MaxDataNum = 15;

    private bool _isInit = false;



    public CarGridItemView GetItemViewByIndex(int index)
    {
        return datas[index];
    }


    // 刷新插槽
    public void RefreshData(int newCarGrid = 0)
    {

        // 清理格子数据
        _delChildren();

        // The previous buy button is destroyed before the layout is rebuilt.
        if (gridAddBtn != null)
        {
            Destroy(gridAddBtn);
            gridAddBtn = null;
        }

        // 获取最大车位
        int len = Main.Instance.GamePlayer.MaxParkingSpaceCap;
        int rgLen = len;

        // 当非会员 且 车位小于10个时 加上购买按钮位置
        if (Main.Instance.IsMember == false && len < 10)
        {
            // Non-members below 10 slots get one extra cell for the buy button; 7 owned slots, for
            // example, give 8 cells, and the last one becomes the button.
            rgLen++;
        }

        //根据玩家拥有最大车位 布局格子
        for (int i = 0; i < rgLen; i++)
        {

            bool isSmall = false;
            int gridAreaNum;//九木格
            // Cells 0–9 pair up per area through i / 2, so cells 4 and 5 share area 2; cells 10
            // and above map to area i - 10 and are marked small.
            if (i < 10)                    //计算九木格 ，在规定的大小格子中 
            {
                gridAreaNum = i / 2;                //用整除的值 确保了 与9木格
            }
            else
            {
                gridAreaNum = i - 10;           //第10个以上的车 在九木格的那个位置进行摆放
                isSmall = true;
            }

            // 当非会员 且 车位小于10个时 最后一个格子为购买按钮
            if (Main.Instance.IsMember == false && len < 10 && i == rgLen - 1)
            {
                // 加载 购买格子 -- 
                ResourcesLoadBridge.LoadPrefab("UIPrefabs/GamingUI/GridAdd", (btn, objs) =>
                {
                    btn.transform.SetParent(m_transformsGroup[gridAreaNum],false);
                    gridAddBtn = btn;
                });
            }
            else 
            {
                // 加载格子 --  格子的下标也是int索引
                Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.GamingUIView.info.CarGridBtnLoadPath, (btn, objs) =>
                {
                    if (btn)
                    {
                        // 10格外Btn名称从 Btn10开始
                        btn.name = "Btn" + i;       //每一个绝对下标，为i  

                        int appendIndex = gridAreaNum;      //九宫格中的索引

                        //非会员时，从第10个插槽开始，将插槽放入后一个区域
                        if (Main.Instance.IsMember == false && i > 8)       
                        {
                            // For non-members, cells from index 9 move one area later, with area 5
                            // wrapping back to 0; cell 9 goes from area 4 to area 0, and cell 10
                            // from area 0 to area 1.
                            appendIndex = gridAreaNum + 1;
                            if (appendIndex > 4)
                            {
                                appendIndex = 0;
                            }
                        }


                        btn.transform.SetParent(m_transformsGroup[appendIndex], false);//加载插槽的图片 位置

                        // Small cells make the area's CarGridHLGHelper apply SmallItemSzie.
                        if (isSmall)                  //当是第11个格子开始摆放时，格子设置成小的尺寸
                        {
                            m_transformsGroup[appendIndex].GetComponent<CarGridHLGHelper>().SetChildrenSize(SmallItemSzie);// 设置一下9宫格的Cell大小布局
                        }

                        //视图层模型
                        CarGridItemView view = btn.GetComponent<CarGridItemView>();
                        if (!view)
                        {
                            view = btn.gameObject.AddComponent<CarGridItemView>();
                        }

                        // The last newCarGrid owned cells are set up with false, as newly opened;
                        // len 8 with newCarGrid 2, for example, marks cells 6 and 7.
                        if (i < len - newCarGrid)
                        {
                            view.Setup(i, true);//不是新开的格子
                        }
                        else
                        {
                            view.Setup(i, false);
                        }

                        _datas.Add(view);       //视图数据 放入插槽视图列表供后面表现层使用

                        if (i >= len - newCarGrid)              //新开的插槽
                        {

                            int nid = i;   //绝对索引

                            // isOpenGriding stays true from here until the open effect's callback
                            // clears it.
                            Main.Instance.isOpenGriding = true;     //屏蔽点击摆放服务车位

                            //下一帧 -- 开启格子 表现效果
                            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
                            {
                                QueueActionManager.AddFirstAction("PlayOpenGridEffect", () =>
                                {
                                    Main.Instance.PlayOpenGridEffect(nid, () =>
                                    {
                                        view.Visible = true;
                                        QueueActionManager.Next();

                                        Main.Instance.isOpenGriding = false;        //解除 点击摆放服务车位
                                    });
                                });
                            }));
                        }


                    }
                });
            }

        }

        // 刷新购买按钮
        DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
        {
            // One frame later, non-members with 10 or more slots get the buy button in area 4 if
            // none exists yet.
            if (Main.Instance.IsMember == false && len >= 10 && gridAddBtn == null)
            {
                ResourcesLoadBridge.LoadPrefab("UIPrefabs/GamingUI/GridAdd", (btn, objs) =>
                {
                    btn.transform.SetParent(m_transformsGroup[4]);
                    btn.transform.localScale = Vector3.one;
                    gridAddBtn = btn;
                });
            }
        }));
    }

    /// <summary>
    /// Children are gathered before any of them is unloaded, so no unloading happens while the
    /// child indexes are being walked.
    /// </summary>
    List<Transform> _dels = new List<Transform>();
    // 清理插槽
    private void _delChildren()
    {
        for (int i = 0; i < m_transformsGroup.Length; i++)
        {
            Transform tran = m_transformsGroup[i];
            if (tran.childCount > 0)
            {
                for (int j = 0; j < tran.childCount; j++)
                {
                    _dels.Add(tran.GetChild(j));
                }
            }
        }

        if (_dels.Count > 0)
        {
            for (int i = 0; i < _dels.Count; i++)
            {
                ResourcesLoadBridge.UnLoadPrefab(_dels[i].gameObject);
            }
        }

        _dels.Clear();
        // The view list is emptied too, so datas stays empty until the new cells' load callbacks
        // add them back.
        _datas.Clear();
        _isInit = false;
    }

    /// <summary>
    /// 展现可合成的特效
    /// </summary>
    /// <param name="view"></param>
    /// <param name="onoff"></param>
    public void ShowCombineEffect(CarGridItemView view, bool onoff = true)
    {
        for (int i = 0; i < _datas.Count; i++)
        {
            // 判断格子视图对象是否存在车辆数据 且对象不是本身
            if (view != _datas[i] && _datas[i].HasCar && _datas[i].Car.CarState == eCarState.Standby)
            {
                // 判断车辆等级是否相同或为万能车辆
                if (_datas[i].Car.Level == view.Car.Level || view.Car.InfoType == CarLevelInfoItemType.Universal)
                {
                    // 判断当前等级小于合成界面最高解锁的等级
                    if (_datas[i].Car.Level < Main.Instance.GamePlayer.LastCarLevel)
                    {
                        _datas[i].ShowCombineEffect(onoff);
                    }
                }
            }
        }
    }

    // 批量打开车辆礼物（免广告一次性打开）
    public void OpenAllBottle()
    {
        for (int i = 0; i < _datas.Count; i++)
        {
            if (_datas[i].Car != null)//查看当前插槽的车辆是否为空
            {
                if (_datas[i].Car.CarState == eCarState.ShopPak
                    || _datas[i].Car.CarState == eCarState.Egg
                    || _datas[i].Car.CarState == eCarState.LuxEgg)
                {
                    // While a bottle is opening, the slot is left unchanged.
                    if (!Main.Instance.isBottleOpening)
                    {
                        // Gift-state cars (ShopPak, Egg, LuxEgg) become Standby with the icon
                        // hidden, and the slot then redraws from its new state.
                        _datas[i].IconVType = CarGridItemView.IconVTypeEnum.HiddenIcon;
                        _datas[i].Car.CarState = eCarState.Standby;                         // 将隐藏icon车辆进行表现激活
                        _datas[i].RefreshStateByCarState();// 刷新插槽状态
                    }
                }
            }
        }
    }

    public void SetRacingState()
    {

    }

    public void SetHoldForGridItems(CarGridItemView item, bool hold)
    {
        // Only the slot passed in receives hold; every other slot has its holding effect set to
        // false.
        for (int i = 0; i < _datas.Count; i++)
        {
            if (_datas[i] == item)
            {
                _datas[i].HoldingEffect = hold;
            }
            else
            {
                _datas[i].HoldingEffect = false;
            }
        }
    }
}
