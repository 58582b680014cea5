/*
 * Holds the player's 15 car slots, where a null entry is an empty slot, and derives from them the
 * racing and standby lists that UpdateCarList rebuilds. Global buff components live in their own
 * list: adding one starts it, and each Update advances the racing cars and then the buffs,
 * removing and finishing any buff that reports Dead after the pass. For paused or offline time,
 * GenerateMoneyWhenPaused caps the span, splits it at each buff's remaining survival time and sums
 * the racing cars' earnings per segment. Slot helpers find free places, swap cars, and pick the
 * highest-level standby car or a matching standby pair for merging, while static helpers build
 * cars from the CarLevelInfo config.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 车辆管理
/// </summary>
public class CarManager
{
    //车辆插槽数据 集合 -- 值为null的为空插槽 
    public Car[] AllCars = new Car[15];

    // 竞速的车Queue
    private List<Car> _racingCars = new List<Car>();
    // 待机的车
    private List<Car> _standByCars = new List<Car>();
    // 临时数据
    private List<GlobalBuffComponent> _buffComponents = new List<GlobalBuffComponent>();//空，获得道具收集槽中道具之后 产生的buff
    // 临时数据
    private List<GlobalBuffComponent> _globalDelTmp = new List<GlobalBuffComponent>();
    // 临时数据
    private List<Car> _buffTargetList = new List<Car>();


    /// 竞速车列表
    public List<Car> RacingCars
    {
        get { return _racingCars; }
    }

    /// 待机车列表
    public List<Car> StandByCars
    {
        get { return _standByCars; }
    }

    // 得到竞速车列表
    public List<Car> GetRacingCars()
    {
        return _racingCars;
    }

    // 将全局BuffComponent 添加到列表
    public void AddGlobalBuffComponent( GlobalBuffComponent buff)
    {
        _buffComponents.Add(buff);
        // Adding a buff starts it at once, whereas RecoverGlobalBuffFromSaveData adds buffs
        // without starting them and leaves that to StartAllOfflineBuff.
        buff.m_OnBuffStart();
    }

    // 将寄全局BuffComponent 从列表删除
    public void RemoveGlobalBuffComponent( GlobalBuffComponent buff)
    {
        _buffComponents.Remove(buff);
        // m_OnBuffRemoved runs only for an enabled buff that still has survival time and is not
        // Dead, so a buff that has already run out gets no removal callback.
        if (buff.Enable)
        {
            if (buff.Survive > 0 && !buff.Dead)
            {
                buff.m_OnBuffRemoved();
            }
        }
    }

    // 获取全局BuffComponen 通过名称
    public GlobalBuffComponent GetGlobalBuff(string BuffName)
    {
        if (_buffComponents.Count > 0)
        {
            // Returns the first buff whose Name matches, or null; the Count check only skips the
            // search on an empty list.
            return _buffComponents.Find((b) => { return b.Name == BuffName; });
        }
        return null;
    }

    // 获取全局Buffcomponent 数据数据
    public BuffSaveData[] GetGlobalBuffSaveData()
    {
        List<BuffSaveData> result = new List<BuffSaveData>(_buffComponents.Count);
        for (int i = 0; i < _buffComponents.Count; i++)
        {
            result.Add(_buffComponents[i].GetSaveData());
        }

        return result.ToArray();
    }

    // 从数据中恢复全局BuffComponent
    public void RecoverGlobalBuffFromSaveData( BuffSaveData[] buffDatas)
    {
        // Replaces all current global buffs. Each saved entry's typeName is resolved with
        // Type.GetType and instantiated through its parameterless constructor, then fills itself
        // from the data; none is started here.
        _buffComponents.Clear();
        //Type.GetType(name) 根据数据数据的类名去得到Buff对象
        for (int i = 0; i < buffDatas.Length; i++)
        {
            GlobalBuffComponent buff = (GlobalBuffComponent)System.Activator.CreateInstance(System.Type.GetType(buffDatas[i].typeName));
            buff.RecoverFromSaveData(buffDatas[i]);
            _buffComponents.Add(buff);
        }
    }

    //开启所有离线的Buff
    public void StartAllOfflineBuff( float seconds)
    {
        for (int i = 0; i < _buffComponents.Count; i++)
        {
            // Restarts only buffs whose remaining survival exceeds the offline seconds plus a
            // 5-second margin; with 100 offline seconds, for example, a buff needs more than 105
            // seconds left.
            if (seconds + 5 < _buffComponents[i].GetSurvive())
            {
                _buffComponents[i].m_OnBuffStart();
            }
        }
    }

    // 视图暂停，还计算金币
    public double GenerateMoneyWhenPaused( float seconds, bool disableLocalbuff = false)
    {
        // Zero or negative time earns nothing; longer spans are capped at 1800 seconds just below.
        if (seconds <= 0)
        {
            return 0;
        }

        // 如果时间大于1800秒（0.5小时）
        if (seconds > 1800)
        {
            // 设置为最大离线时间
            seconds = 1800;
        }

        // 禁用局部buff
        if (disableLocalbuff)
        {
            // 遍历竞速车辆
            for (int i = 0; i < RacingCars.Count; i++)
            {
                // Local buffs stay off for the whole simulation and are switched back on at the
                // end, so the earnings here use only the global buffs.
                RacingCars[i].DisableLocalBuffs();
            }
        }

        List<GlobalBuffComponent> buffs = new List<GlobalBuffComponent>();

        // 遍历全局buff组件
        for (int i = 0; i < _buffComponents.Count; i++)
        {
            // Only buffs with survival time left are simulated as active and kept for the
            // timeline.
            GlobalBuffComponent buff = _buffComponents[i];
            // 如果剩余时间大于0
            if (buff.GetSurvive() > 0)
            {
                // 模拟执行buff
                buff.SimulateOnBuff();
                // 添加到列表中
                buffs.Add(buff);
            }
        }
        // 降buff根据剩余时间升序排列
        buffs.Sort((a, b) =>
        {
            // Sorts ascending by remaining survival so that the timeline below can cut the span at
            // each expiry in turn.
            if (a.GetSurvive() > b.GetSurvive())
            {
                return 1;
            }
            else if (a.GetSurvive() == b.GetSurvive())
            {
                return 0;
            }
            else
            {
                return -1;
            }
        });

        // Example: 600 seconds with buffs holding 100 and 300 seconds earn over 0–100 and 100–300,
        // each buff being simulated finished at its end, and the remaining 300–600 is earned by
        // the step after the loop.
        double totalMoney = 0;
        float lastTime = 0;
        float currTime = 0;
        float totalTime = seconds;
        // 遍历buff列表
        for (int i = 0; i < buffs.Count; i++)
        {
            // 如果当前时间为0或者当前时间小于buff剩余时间
            if (currTime == 0 || currTime < buffs[i].GetSurvive())
            {
                // 如果总时间大于当前时间
                if (totalTime > currTime)
                {
                    // 将当前时间赋值给上一个时间
                    lastTime = currTime;

                    // 获取当前buff的剩余时间
                    currTime = buffs[i].GetSurvive();

                    // A buff that expires inside the span closes a segment at its expiry. One that
                    // outlasts the span closes the last segment at totalTime and stops the loop,
                    // leaving it and any later buffs unfinished in the simulation. A buff whose
                    // survival equals the previous one opens no segment and is only marked
                    // finished.
                    if (totalTime > currTime)
                    {
                        // 计算整个时间段内生产的金币
                        totalMoney += GenerateMoneyAllCar(currTime - lastTime);
                        // 模拟buff完成
                        buffs[i].SimulateFinishBuff();
                    }
                    else
                    {
                        // 当前buff时间大于总时间，将消费的时间消费完毕剩余时间，小于当前，break掉
                        totalMoney += GenerateMoneyAllCar(totalTime - lastTime);

                        // 结算
                        break;
                    }
                }
                else
                {
                    // 模拟buff完成
                    buffs[i].SimulateFinishBuff();
                }
            }
            else
            {
                // 模拟buff完成
                buffs[i].SimulateFinishBuff();
            }
        }

        // 如果总时间大于currTime
        if (totalTime > currTime)
        {
            // 计算整个时间段内生产的金币
            totalMoney += GenerateMoneyAllCar(totalTime - currTime);
        }

        // 启用局部buffs
        if (disableLocalbuff)
        {
            for (int i = 0; i < RacingCars.Count; i++)
            {
                RacingCars[i].EnableLocalBuffs();
            }
        }
        // 返回总量
        return totalMoney;
    }

    /* 计算离线总金量 */
    // 竞速车产金速度 * 离线竞速时间
    private long GenerateMoneyAllCar(float time)
    {
        // 获取竞速车辆列表
        var cars = GetRacingCars();
        // Each car's buffed earnings for the segment are cut to a whole number before summing, and
        // a single segment counts at most 1800 seconds.
        double money = 0;


        // 大于0.5小时按0.5小时计算
        if (time > 1800)
        {
            time = 1800;
        }

        // 遍历竞速车辆
        for (int i = 0; i < cars.Count; i++)
        {
            // 获取当前车辆
            var car = cars[i];
            // 将每辆车的创造金币量加到money
            money += (long)car.GenerateMoneyWithBuff(time);
        }
        return (long)money;
    }

    // 更新全局buff
    public void UpdateGlobalBuff( float DeltaTime)
    {
        _buffTargetList.Clear();
        _buffTargetList.AddRange(AllCars);
 
        for (int i = 0; i < _buffComponents.Count; i++)
        {
            GlobalBuffComponent g = _buffComponents[i];
            if (g.Enable)
            {
                //buff 生效
                g.m_DoBuffEffect(DeltaTime);
                if (g.Dead)//当Buff走完效果，到达时间
                {
                    // Dead buffs are collected first and removed after the loop, because removing
                    // them inside the index loop would shift later entries past i.
                    _globalDelTmp.Add(g);// 先添加到临时全局buff删除列表
                }
            }
        }

        if (_globalDelTmp.Count > 0)
        {
            for (int i = 0; i < _globalDelTmp.Count; i++)
            {
                _buffComponents.Remove(_globalDelTmp[i]);
                // The buff is removed before m_OnBuffFinish runs, so GetGlobalBuff no longer finds
                // it during that callback.
                _globalDelTmp[i].m_OnBuffFinish();
            }
            _globalDelTmp.Clear();
        }
    }

    // 公开方法用于板块中，拿到车辆执行层数据
    public void Update()
    {
        for (int i = 0; i < _racingCars.Count; i++)
        {
            // Only cars in the racing list are advanced, so the list must be current from the last
            // UpdateCarList call.
            _racingCars[i].Update();
        }

        UpdateGlobalBuff(Time.deltaTime);
    }


    public void UpdateCarList()
    {
        // Rebuilds both lists in slot order; cars in any other state, such as ShopPak or Egg,
        // appear in neither.
        _racingCars.Clear();
        _standByCars.Clear();
        for (int i = 0; i < AllCars.Length; i++)
        {
            if (AllCars[i] != null)
            {
                if (AllCars[i].CarState == eCarState.Racing)
                {
                    _racingCars.Add(AllCars[i]);
                }
                else if (AllCars[i].CarState == eCarState.Standby)
                {
                    _standByCars.Add(AllCars[i]);
                }
            }
        }
    }

    // 判断是否有空的车位
    public bool HasPlace()
    {
        //如果有剩余车位
        if (findPlace() > -1)
        {
            return true;
        }
        return false;
    }

    //查找可摆放的车位
    public int findPlace()
    {
        //玩家拥有的车位  -  后面确保数值不过界
        int len = Mathf.Min(AllCars.Length, Main.Instance.GamePlayer.MaxParkingSpaceCap);
        // Only the first MaxParkingSpaceCap slots count as owned, clamped to the 15-slot array,
        // and the lowest empty index wins; with a cap of 6 and slots 0–2 filled, the result is 3.
        for (int i = 0; i < len; i++)
        {
            if (AllCars[i] == null)
            {
                return i;
            }
        }
        return -1;
    }

    // 根据index获取car
    public Car GetCarByIndex(int index)
    {
        return AllCars[index];
    }


    // 添加新车
    public bool AddNewCar(Car newcar)
    {
        //找到车位
        int index = findPlace();
        if (index > -1)
        {
            return AddNewCar(newcar, index);
        }
        else
        {
            Debug.LogError("没有车位了,逻辑错误!请操作前检测是否有空位");
        }
        return false;
    }

    /// 添加车到指定车位
    public bool AddNewCar(Car newcar, int index, bool isRecover = false)
    {
        // This overload does not overwrite an occupied slot; it returns false and leaves the car's
        // SlotIndex unchanged.
        if (AllCars[index] == null)             //当插槽中没有车辆时
        {
            AllCars[index] = newcar;            //插槽车辆设置为新车辆
            newcar.SlotIndex = index;           //car对象的 插槽索引赋值
            // TaskManager.RecordTaskGroup runs only for newly added cars, not for cars being
            // recovered.
            if (!isRecover)
            {
                TaskManager.Instance.RecordTaskGroup(newcar.Level);
            }
            return true;
        }

        return false;
    }

    // 交换车辆位置
    public void SwitchCar(Car car1, Car car2)
    {
        // Both cars must already sit in slots, because their SlotIndex values are used as array
        // positions; swapping a car with itself leaves the slot unchanged.
        int tempIndex = car1.SlotIndex;

        AllCars[car2.SlotIndex] = car1;
        car1.SlotIndex = car2.SlotIndex;

        AllCars[tempIndex] = car2;
        car2.SlotIndex = tempIndex;
    }

    // 根据车辆删除插槽中的数据（不是删除obj）
    public void RemoveCar(Car car)
    {
        //根据car信息 找到车位索引
        int place = findPlaceByCar(car);
        if (place > -1)
        {
            // Only the slot is cleared; the racing and standby lists keep the car until
            // UpdateCarList runs.
            AllCars[place] = null;
        }
    }

    // 插槽中指定位置的车辆清空
    public void RemoveCarByIndex(int index)
    {
        // Out-of-range indexes are ignored instead of throwing.
        if (index >= 0 && index < AllCars.Length)
        {
            AllCars[index] = null;
        }
    }

    // 根据车辆查找车索引
    private int findPlaceByCar(Car car)
    {
        for (int i = 0; i < AllCars.Length; i++)
        {
            if (AllCars[i] == car)
            {
                return i;
            }
        }
        return -1;
    }

    // 根据车辆状态查找车
    public int findPlaceByState(eCarState state)
    {
        for (int i = 0; i < AllCars.Length; i++)
        {
            if (AllCars[i] != null && AllCars[i].CarState == state)
            {
                return i;
            }
        }
        return -1;
    }


    // 当插槽车位摆满时，寻找插槽中最高的待机车索引位置
    public int findHighestIdleCarPlace()
    {
        int lastIndex = -1;
        Car lastCar = null;

        for (int i = 0; i < AllCars.Length; i++)
        {
            if (AllCars[i] != null && AllCars[i].CarState == eCarState.Standby)
            {
                //第一次记录
                if ((lastIndex == -1 && lastCar == null) || AllCars[i].Level > lastCar.Level)
                {
                    lastIndex = i;
                    lastCar = AllCars[i];
                }
            }
        }

        return lastIndex;
    }

    // 查询待机车可相互合成的车辆对
    public List<int> findHighestCanMergerCarPlace()
    {
        // 要查找的最高待机车对结果集
        List<int> result = new List<int>();

        // 命中的待机车插槽等级集合
        List<int> levelResult = new List<int>();

        int lastIndex = -1;
        int lastIndex2 = -1;

        // 命中搜索待机车插槽集合
        for (int i = 0; i < AllCars.Length; i++)
        {
            // Each distinct standby level is collected once and then sorted from highest to
            // lowest.
            if (AllCars[i] != null && AllCars[i].CarState == eCarState.Standby && !levelResult.Contains(AllCars[i].Level))
            {
                levelResult.Add(AllCars[i].Level);
            }
        }

        levelResult.Sort();
        levelResult.Reverse();

        // 遍历命中插槽等级数组内容，若插槽存在相同等级的包，那么记录下来
        for (int i = 0; i < levelResult.Count; i++)
        {
            for (int j = 0; j < AllCars.Length; j++)
            {
                if (AllCars[j] != null && AllCars[j].CarState == eCarState.Standby && levelResult[i] == AllCars[j].Level)
                {
                    // For each level from the highest down, the first two standby slots at that
                    // level form the pair; standby level 5 at slot 7 and level 3 at slots 2 and 9,
                    // for example, give [2, 9]. Without any pair the method returns null, not an
                    // empty list.
                    if (lastIndex == -1)
                    {
                        lastIndex = j;
                    }
                    else
                    {
                        lastIndex2 = j;
                        result.Add(lastIndex);
                        result.Add(lastIndex2);
                        //找到后，直接返回
                        return result;
                    }
                }
            }

            lastIndex = -1;
        }

        //搜寻失败
        return null;
    }

    // 根据等级创建车辆
    public static Car CreateCar(int level)
    {
        return new Car(GetDataByLevel(level));
    }

    // 获取可创建最大等级的车辆数据数据
    public static CarLevelInfoItem GetDataByLevel(int level)
    {
        CarLevelInfo carInfos = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>();
        return carInfos.GetCarDataByLevel(level);
    }

    // 获取可创建车辆最大等级
    public static int GetConfigMaxCarLevel()
    {
        CarLevelInfo carInfos = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>();
        return carInfos.curCarLevelInfos.Length;
    }

    // 俱乐部会员加速50%
    public void CheckMemberShipSpeedUp()
    {
        if (!Main.Instance.IsMember)
        {
            return;
        }
        for (int i = 0; i < AllCars.Length; i++)
        {
            Car car = AllCars[i];
            if (car == null)
                continue;
            // Each call raises every slotted car's CarSpeed by half its current value, so 10
            // becomes 15 and a second call makes it 22.5, and OnCarSpeedChange fires once per car.
            car.CarSpeed += car.CarSpeed * 0.5f;
            Main.Instance.GamePlayer.OnCarSpeedChange.Invoke();
        }
    }
}
