/*
 * Keeps one player's state as a Unity singleton component: currency, experience and level, ships
 * (handled as Car objects through CarManager), a timer for a "damaged ship" that appears on a
 * cycle, leaderboard filler data and settings. CreateInstance runs init, which reads the JSON save
 * from persistentDataPath, selects the PlayerSaveData entry for the current scene id and copies
 * its fields into the cached members here. RecoverCars must run after init, because CarMgr is
 * created there. Update ticks CarMgr and the damaged-ship state machine every frame. Setters raise
 * the public Action events with deltas. SavePlayerData copies the cached values back and rewrites
 * the whole file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using Aor;
using System.Text;


public class Player : MonoBehaviour
{
    /// <summary>
    /// Seconds of pause or offline time that must pass before the earnings popup checks return
    /// true; GetEarningShowLimitTime returns it.
    /// </summary>
    const float PAUSETIME = 300f;
    private static Player _instance;

    #region Event
    public System.Action OnLanguageTagChanged;

    public System.Action<bool> OnSettingMusicChanged;

    public System.Action<bool> OnSettingSoundChanged;

    public System.Action<Car> OnBuyNewCar;

    public System.Action<Car> OnCarPutToTrack;

    public System.Action<Car> OnCarBeginRace;

    public System.Action<Car> OnCarRaceEnd;

    public System.Action OnCarSpeedChange;

    public System.Action<Car> OnCarSell;

    /// <summary>
    /// Receives the signed change, not the new balance: spending 500 passes -500.
    /// </summary>
    public System.Action<double> OnMoneyChange;

    public System.Action<int> OnGemChange;

    public System.Action<double> OnDHBChange;

    public System.Action<int> OnExperienceChange;

    public System.Action<LevelUpData> OnPlayerLevelUp;

    public System.Action<Car, Car> OnSwitchCar;

    public System.Action<Car, int> OnMoveCar;

    /// <summary>
    /// Receives the slot the destroyed car occupied and the full price that was credited.
    /// </summary>
    public System.Action<int, double> OnDestoryCar;

    public System.Action<int> OnMaxCarLevelUp;
    #endregion

    #region LevelUpData
    /// <summary>
    /// Filled by updateLevel and passed to OnPlayerLevelUp. LevelNum is the number of levels
    /// gained. ParkingSpace and DriveCarNum are the capacity differences across the jump. Money and
    /// Gem come only from the new level's reward.
    /// </summary>
    public struct LevelUpData
    {
        public int LevelNum;
        public int ParkingSpace;
        public int DriveCarNum;
        public double Money;
        public int Gem;
    }
    private LevelUpData levelUpData;
    #endregion



    #region public
    //Car
    public CarManager CarMgr;

    public CourtManager CourtMgr;

    public int[] CarBuyCount;

    public int m_speedUpCount = 0;
    public int m_freeBuyCount = 0;
    public int speedUpMultiple = 1;
    public string playerName = string.Empty;
    public bool isFirstHelpShipShow = true;

    /// <summary>
    /// Setting the level also adjusts curIncomeMultiple through InitIncomeMultiple(false). init
    /// writes _portLevel directly so that this adjustment does not run during loading.
    /// </summary>
    public int PortLevel {
        get { return _portLevel; }
        set
        {
            _portLevel = value;
            InitIncomeMultiple(false);
        }
    }
    private int _portLevel = 0;
    public int discountCardLevel = 0;
    public bool isIncomeMultiple = false;
    public float incomeMultipleTime = 0;
    /// <summary>
    /// Income factor applied in GetCurMoneyPerSec. It starts at 1, gains the current port bonus and
    /// can gain a one-time boost from IncomeMultiple.
    /// </summary>
    public float curIncomeMultiple = 1;

    public List<RankData> rankDatas;
    public DateTime unlockRankTime;
    public int playerRank;
    public bool joinRank = false;
    public int obtainMemberDailyAwardDay = 0;
    #endregion

    #region private
    /// <summary>
    /// -1 means the last configured car level has not been read yet; LastCarLevel fills it on first
    /// access.
    /// </summary>
    private int m_lastCarLevel = -1;
    private bool m_isMusicOn;
    private bool m_isSoundOn;
    private int m_sceneId;
    private int _playerLevel = 1;
    /// <summary>
    /// Only a default until init overwrites it from the save (or with 20000 from a fresh
    /// PlayerSaveData).
    /// </summary>
    private double _playerMoney = 1000;
    private PlayerLevelInfo levelInfos;
    /// <summary>
    /// Holds the experience window of the current level: x is this level's threshold and y is the
    /// next level's threshold. Vector2.zero means "not computed yet".
    /// </summary>
    public Vector2 _currentExpRange;
    private int _experience = 0;
    private int _playerGem = 0;
    private double _playerDHB = 0;
    public int totalGem = 0;
    public double totalMoney = 1000;
    public int totalMergeCount = 0;
    #endregion


    #region DamagedShip
    private DamagedShipState dShipState;

    /// <summary>
    /// Seconds accumulated in WaitBorn state; compared against curMaxDShipBornTime.
    /// </summary>
    private float curDShipBornTime = 0;
    private float curDShipRunTime = 0;

    public System.Action OnDShipBorn;

    private int lastDShipBuyType = -1;

    public bool IsComposite = false;
    public bool IsPutCar = false;

    /// <summary>
    /// Base spawn interval in seconds. curMaxDShipBornTime starts here and shrinks by 10 after each
    /// ship that was not bought.
    /// </summary>
    private int maxDShipBornTime = 75;
    private int curMaxDShipBornTime = 75;

    /// <summary>
    /// Set to 0 by SetDShipPause(true) to freeze the run timer and to 1 otherwise.
    /// </summary>
    private float curDShipRunTimeScale = 1;

    private int _MaxCarLevel = 1;

    #endregion

    #region Save/Load
    private string _savePath;
    #endregion

    #region CurrenSceneData
    private PlayerSaveData _currentSaveData;

    private TotalSaveData _tatalSaveData;
    #endregion



    /// <summary>
    /// WaitBorn counts toward a spawn, Run counts the ship's 20-second visible window, and
    /// Invisible does nothing until SetDShipWaitBorn restarts the cycle.
    /// </summary>
    private enum DamagedShipState
    {
        WaitBorn,
        Invisible,
        Run,
    }


    #region unity
    /// <summary>
    /// Drives CarMgr every frame, then advances the damaged-ship timer for the current state.
    /// </summary>
    private void Update()
    {
        if (CarMgr != null)
        {
            CarMgr.Update();
        }

        if (dShipState == DamagedShipState.WaitBorn)
        {
            curDShipBornTime += Time.deltaTime;
            // A spawn also needs an OnDShipBorn subscriber. Without one, the born timer keeps
            // growing and fires on the first frame after a handler is attached.
            if (curDShipBornTime >= curMaxDShipBornTime && OnDShipBorn != null)
            {
                curDShipBornTime = 0;
                curDShipRunTime = 0;
                OnDShipBorn();
                dShipState = DamagedShipState.Run;
            }
        }
        else if (dShipState == DamagedShipState.Run)
        {
            // The run time is scaled, so while paused (scale 0) the ship stays in Run
            // indefinitely.
            curDShipRunTime += Time.deltaTime * curDShipRunTimeScale;
            // After 20 seconds of unpaused run time the ship goes Invisible. It does not return to
            // WaitBorn by itself; something must call SetDShipWaitBorn.
            if (curDShipRunTime >= 20)
            {
                dShipState = DamagedShipState.Invisible;
                curDShipRunTime = 0;
            }
        }
    }

    #endregion

    #region public

    //static
    public static Player Instance
    {
        get { return _instance; }
    }

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    /// <summary>
    /// Reuses an existing instance. Otherwise it takes a Player component from target, or adds one
    /// to target or to a new "Player" GameObject, and runs init exactly once at creation. The
    /// implicit Unity bool check also treats a destroyed instance as absent.
    /// </summary>
    public static Player CreateInstance(GameObject target)
    {
        if (!_instance)
        {
            if (!target)
            {
                target = new GameObject("Player");
            }

            _instance = target.GetComponent<Player>();
            if (!_instance)
            {
                _instance = target.AddComponent<Player>();
            }

            _instance.init();
        }

        return _instance;
    }

    public int NewGuideStep
    {
        get { return _currentSaveData.newGuideStep; }
    }

    public VipConfig vipConfig = new VipConfig();
    /// <summary>
    /// Members get two parking slots above the level's configured count. For example, parkingCarNum
    /// 8 at the current level gives 10 for a member.
    /// </summary>
    public int MaxParkingSpaceCap
    {
        get {
            if (Main.Instance.IsMember)
            {
                return levelInfos.GetPlayerInfoByLevel(_playerLevel).parkingCarNum + 2;
            }
            else
            {
                return levelInfos.GetPlayerInfoByLevel(_playerLevel).parkingCarNum;
            }
        }
    }

    /// <summary>
    /// Same rule as the parking cap, applied to the number of ships allowed on the track at once.
    /// </summary>
    public int MaxRacingCap
    {
        get {
            if (Main.Instance.IsMember)
            {
                return levelInfos.GetPlayerInfoByLevel(_playerLevel).driveCarNum + 2;
            }
            else
            {
                return levelInfos.GetPlayerInfoByLevel(_playerLevel).driveCarNum;
            }
        }
    }

    public float MaxDriveBuff
    {
        get { return levelInfos.GetPlayerInfoByLevel(_playerLevel).maxDriveBuff; }
    }

    /// <summary>
    /// Caches the level of the last entry in the car level config array, so the config must list
    /// levels in ascending order for this to be the highest.
    /// </summary>
    public int LastCarLevel {
        get {
            if( m_lastCarLevel == -1 ){
                var levels = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().curCarLevelInfos;
                m_lastCarLevel = levels[levels.Length-1].level;
            }
            return  m_lastCarLevel;
        }
    }
    public bool IsMusicOn
    {
        get { return m_isMusicOn; }
        set
        {
            if (m_isMusicOn != value)
            {
                m_isMusicOn = value;
                if (OnSettingMusicChanged != null)
                {
                    OnSettingMusicChanged(m_isMusicOn);
                }
            }
        }
    }

    public bool IsSoundOn
    {
        get { return m_isSoundOn; }
        set
        {
            if (m_isSoundOn != value)
            {
                m_isSoundOn = value;
                if (OnSettingSoundChanged != null)
                {
                    OnSettingSoundChanged(m_isSoundOn);
                }
            }
        }
    }

    public int SceneId
    {
        get { return m_sceneId; }
    }

    public int PlayerLevel { get { return _playerLevel; } }

    public List<Car> GetRacingCars()
    {
        return CarMgr.RacingCars;
    }

    public PlayerLevelInfoItem GetLevelInfo(int level)
    {
        return levelInfos.GetPlayerInfoByLevel(level);
    }

    /// <summary>
    /// The setter ignores unchanged values. Below the max level it may promote the player through
    /// updateLevel before raising OnExperienceChange with the signed delta.
    /// </summary>
    public int Experience
    {
        get { return _experience; }
        set
        {
            if (_experience != value)
            {
                int change = value - _experience;

                _experience = value;
                if (_playerLevel < levelInfos.GetMaxLevel())
                {
                    updateLevel();
                }

                if (OnExperienceChange != null)
                {
                    OnExperienceChange(change);
                }
            }
        }
    }

    public Vector2 ExperienceRange
    {
        get
        {
            // Computed lazily. At max level, x and y are both the max level's threshold, so the
            // bar has zero width.
            if (_currentExpRange == Vector2.zero)
            {
                _currentExpRange.x = levelInfos.GetPlayerInfoByLevel(_playerLevel).expForLevel;
                _currentExpRange.y = _playerLevel < levelInfos.GetMaxLevel() ? levelInfos.GetPlayerInfoByLevel(_playerLevel + 1).expForLevel : levelInfos.GetPlayerInfoByLevel(_playerLevel).expForLevel;
            }

            
            return _currentExpRange;
        }
    }

    /// <summary>
    /// Scans levels 1..max and keeps the highest one whose threshold the experience reaches. With
    /// thresholds 0, 100, 250 and 180 experience, the result is 2. If no threshold is reached, the
    /// result is 1.
    /// </summary>
    private int _calculateLevelFromExperience()
    {
        int levelForExperience = 1;
        for (int i = 0; i < levelInfos.GetMaxLevel(); i++)
        {
            PlayerLevelInfoItem info = levelInfos.GetPlayerInfoByLevel(i + 1);
            if (_experience >= info.expForLevel)
            {
                levelForExperience = i + 1;
            }
        }

        return levelForExperience;
    }

    /// <summary>
    /// Skips quickly while experience is below the next threshold. If _currentExpRange has never
    /// been filled, y is 0, so any non-negative experience gets past this check and a full
    /// recalculation runs.
    /// </summary>
    private void updateLevel()
    {
        if (_experience < _currentExpRange.y)
        {
            return;
        }

        int realLevel = _calculateLevelFromExperience();
        if (realLevel > _playerLevel)
        {
            // Several levels can be gained at once. Going from level 3 to 5 gives changeLevel 2,
            // and the capacity deltas compare level 3 with level 5.
            int changeLevel = realLevel - _playerLevel;

            _playerLevel = realLevel;
            _currentExpRange.x = levelInfos.GetPlayerInfoByLevel(_playerLevel).expForLevel;
            _currentExpRange.y = _playerLevel < levelInfos.GetMaxLevel() ? levelInfos.GetPlayerInfoByLevel(_playerLevel + 1).expForLevel : levelInfos.GetPlayerInfoByLevel(_playerLevel).expForLevel;

            levelUpData = new LevelUpData();
            levelUpData.LevelNum = changeLevel;

            PlayerLevelInfoItem minInfp = levelInfos.GetPlayerInfoByLevel(_playerLevel - changeLevel);
            PlayerLevelInfoItem maxInfo = levelInfos.GetPlayerInfoByLevel(_playerLevel);

            levelUpData.ParkingSpace = maxInfo.parkingCarNum - minInfp.parkingCarNum;
            levelUpData.DriveCarNum = maxInfo.driveCarNum - minInfp.driveCarNum;
            levelUpData.Money = maxInfo.upgradeAwardMoney;
            levelUpData.Gem = maxInfo.upgradeAwardGem;

            // Both handlers are invoked without a null check, so they must be subscribed before
            // experience can cross a threshold. The 0 passed to OnExperienceChange prompts
            // listeners to refresh without counting extra experience.
            OnPlayerLevelUp(levelUpData);
            OnExperienceChange(0);

            // save and record data
            SavePlayerData();
            if (SDKManager.HasInstance)
            {
                SDKManager.Instance.RecordPlayerLevel(_playerLevel, Money, MaxCarLevel);
            }
        }
    }

    public double Money
    {
        get { return _playerMoney; }
        set
        {
            if (_playerMoney != value)
            {
                double change = value - _playerMoney;
                // Only gains are added to totalMoney, so the lifetime total never drops when money
                // is spent.
                if (change > 0)
                {
                    // 计算玩家获取总金额
                    totalMoney += change;
                }

                _playerMoney = value;

                if (OnMoneyChange != null)
                    OnMoneyChange(change);
            }
        }
    }

    public int Gem
    {
        get { return _playerGem; }
        set
        {
            if (_playerGem != value)
            {
                int change = value - _playerGem;
                if (change > 0)
                {
                    totalGem+=change;
                }
                _playerGem = value;

                if (OnGemChange != null)
                    OnGemChange(change);
            }
        }
    }

    public double DHB
    {
        get { return _playerDHB; }
        set
        {
            if (_playerDHB != value)
            {
                // DHB has no lifetime total, unlike Money and Gem.
                double change = value - _playerDHB;
                _playerDHB = value;

                if (OnDHBChange != null)
                    OnDHBChange(change);
            }
        }
    }

    public float GetDShipRunTime()
    {
        return curDShipRunTime;
    }

    /// <summary>
    /// If no type is remembered, it picks 0 or 1 at random and stores the opposite in
    /// lastDShipBuyType. Later calls return the opposite of the stored value, which is the first
    /// pick again. For example, a random 0.7 gives type 1 and stores 0; every call until a reset
    /// then returns 1. SetDShipWaitBorn(true) clears the stored value.
    /// </summary>
    public int GetDShipBuyType()
    {
        int type;
        if (lastDShipBuyType == -1)
        {
            float t = UnityEngine.Random.value;
            if (t > 0.5f)
            {
                type = 1;
            }
            else
            {
                type = 0;
            }
        }
        else
        {
            if (lastDShipBuyType == 0)
            {
                type = 1;
            }
            else
            {
                type = 0;
            }
        }
        if (lastDShipBuyType == -1)
        {
            lastDShipBuyType = type == 0 ? 1 : 0;
        }
        return type;
    }

    public bool isDShipRunning()
    {
        return dShipState == DamagedShipState.Run;
    }

    /// <summary>
    /// A ship that was not bought shortens the next wait by 10 seconds: 75, 65, 55, 45, 35, 25, 15,
    /// then 5 falls below 15 and wraps to 75. A bought ship resets both the interval and the
    /// remembered buy type.
    /// </summary>
    public void SetDShipWaitBorn(bool isBuy)
    {
        if (!isBuy)
        {
            curMaxDShipBornTime -= 10;
            if (curMaxDShipBornTime < 15)
            {
                curMaxDShipBornTime = maxDShipBornTime;
            }
        }
        else
        {
            lastDShipBuyType = -1;
            curMaxDShipBornTime = maxDShipBornTime;
        }
        curDShipBornTime = 0;
        dShipState = DamagedShipState.WaitBorn;
    }

    public void SetDShipInvisible()
    {
        dShipState = DamagedShipState.Invisible;
    }

    public void SetDShipPause(bool isPause)
    {
        if (isPause)
        {
            curDShipRunTimeScale = 0;
        }
        else
        {
            curDShipRunTimeScale = 1;
        }
    }

    public int MaxCarLevel { get { return _MaxCarLevel; } }

    /// <summary>
    /// Merges two cars into one new car placed in the target's slot. If either car is Universal,
    /// the other one supplies the base level; the source is checked first. For example, a Universal
    /// source on a level-7 target yields a level-8 car, capped at the configured maximum. Both
    /// originals are removed before the new car is created.
    /// </summary>
    public Car CompositeCar(Car srcCar, Car tarCar)
    {
        int slotId = tarCar.SlotIndex;

        CarMgr.RemoveCar(srcCar);
        CarMgr.RemoveCar(tarCar);

        Car mainCar = null;
        int level = 0;
        if (srcCar.InfoType == CarLevelInfoItemType.Universal)
        {
            mainCar = tarCar;
            level = randomNewLevel(mainCar.Level,true);
        }
        else if (tarCar.InfoType == CarLevelInfoItemType.Universal)
        {
            mainCar = srcCar;
            level = randomNewLevel(mainCar.Level,true);
        }else
        {
            mainCar = srcCar;
            level = randomNewLevel(mainCar.Level,false);
        }

        Car newCar = CarManager.CreateCar(level);

        AddNewCar(newCar, slotId);

        IsComposite = true;
        return newCar;
    }


    public void AddExp(int addExp)
    {
        Experience += addExp;
    }

    /// <summary>
    /// Returns the next level capped at the configured maximum. The Universal flag does not change
    /// the result.
    /// </summary>
    int randomNewLevel(int oldlevel,bool Universal) {
        return Mathf.Min(CarManager.GetConfigMaxCarLevel(), oldlevel + 1);
    }

    #region SaveData
    public long LastQuitTime
    {
        get { return _currentSaveData.lastQuitTime; }
    }
    #endregion

    #region car
    /// <summary>
    /// This and the two counts below refresh CarMgr's lists before counting, so state changes made
    /// directly on a Car are reflected.
    /// </summary>
    public int RacingCarNum
    {
        get
        {
            CarMgr.UpdateCarList();
            return CarMgr.RacingCars.Count;
        }
    }

    public int StandByCarNum
    {
        get
        {
            CarMgr.UpdateCarList();
            return CarMgr.StandByCars.Count;
        }
    }

    public int allCarNum
    {
        get
        {
            CarMgr.UpdateCarList();
            return CarMgr.RacingCars.Count + CarMgr.StandByCars.Count;
        }
    }



    public bool SwitchCar(Car car1, Car car2)
    {
        CarMgr.SwitchCar(car1,car2);

        if (OnSwitchCar != null)
        {
            OnSwitchCar(car1,car2);
        }

        return true;
    }

    /// <summary>
    /// Removes the car and re-adds it at newIndex. It returns true and raises OnMoveCar whether or
    /// not the re-add succeeded.
    /// </summary>
    public bool MoveCar(Car car,int newIndex)
    {
        
        CarMgr.RemoveCar(car);

        AddNewCar(car, newIndex);

        if( OnMoveCar != null ){
            OnMoveCar(car, newIndex);
        }

        return true;
    }

    /// <summary>
    /// Credits the full car price, unlike CarSelling, which applies a ratio. The slot index is read
    /// before RemoveCar runs.
    /// </summary>
    public bool DestoryCar(Car car)
    {
        int slotId = car.SlotIndex;
        Money += car.Price;
        CarMgr.RemoveCar(car);
        if (OnDestoryCar != null)
        {
            OnDestoryCar(slotId,car.Price);
        }
        return true;
    }

    /// <summary>
    /// Only raises the record level, never lowers it, and notifies with the new level.
    /// </summary>
    void maxCarLevelCheck(int level){
        if (level > MaxCarLevel) {
            _MaxCarLevel = level;
            if (OnMaxCarLevelUp != null) {
                OnMaxCarLevelUp(level);
            }
        }
    }

    private bool AddNewCar(Car car)
    {
        // CarMgr chooses the slot here. The indexed overload below passes false as the third
        // argument, while RecoverCars passes true.
        if( CarMgr.AddNewCar(car) ){
            maxCarLevelCheck(car.Level);
            return true;
        }

        return false;
    }

    private bool AddNewCar(Car car,int index)
    {
        if( CarMgr.AddNewCar(car , index , false) ){
            maxCarLevelCheck(car.Level);
            return true;
        }
        return false;
    }

    //购买
    public void GetNewCarFromShop(Car car, double price)
    {
        // Money is charged and the purchase counted only when CarMgr accepted the car. CarBuyCount
        // is indexed by level minus one, so level 1 uses index 0. The default 41-entry array
        // covers levels 1 to 41. OnBuyNewCar is called without a null check.
        if (AddNewCar(car))
        {
            Money -= price;
            OnBuyNewCar(car);
            CarBuyCount[car.Level -1]++;
        }
    }

    public void GetNewCarFromGift(int id, int level)
    {
        Car car = CarManager.CreateCar(level);
        AddNewCar(car, id);
    }

    //出售
    public void CarSelling(Car car, float ratio)
    {
        CarMgr.RemoveCar(car);
        // The sale price is rounded down: a price of 1234 with ratio 0.5 pays 617.
        double price = Math.Floor(car.Price * ratio);
        Money += price;
        if (OnCarSell != null)
        {
            OnCarSell(car);
        }
    }

    public bool PutCarToTrack(Car car)
    {

        // Only Normal cars that are standing by can go on the track. Anything else returns false
        // silently.
        if (car.CarState == eCarState.Standby && car.InfoType == CarLevelInfoItemType.Normal)
        {

            if (RacingCarNum < MaxRacingCap)
            {
                car.StartRacing();
                CarMgr.UpdateCarList();
                if (OnCarPutToTrack != null)
                {
                    OnCarPutToTrack(car);
                }
                IsPutCar = true;
                return true;
            }
            else
            {
                // When the track is full, shows localized system message 1 in the current language
                // and returns false.
                DialogManger.Instance.OpenTextDialog(Main.Instance.ConfigMgr.GetConfig<MultiLanguageConfig>().GetSystemInfosByID(GlobalLanguageConfig.Instance.GetLanguageType, 1));
            }
        }

        return false;
    }

    #endregion 


    /// <summary>
    /// 开始码头航行(启动后自动生成金币周期)
    /// </summary>
    public void StartRacing(Car car)
    {
        // Sets the state directly instead of calling car.StartRacing as PutCarToTrack does. The
        // list refresh must happen before the event so handlers see the car among the racing cars.
        car.CarState = eCarState.Racing;
        CarMgr.UpdateCarList();

        OnCarBeginRace(car);
    }

    /// <summary>
    /// 船只停回码头停车位
    /// </summary>
    /// <param name="car"></param>
    public void PutCarToParkingSpace(Car car)
    {
        car.CarState = eCarState.Standby;
        CarMgr.UpdateCarList();

        OnCarRaceEnd(car);
    }
    #endregion


    #region Json文件存序列
    [Serializable]
    class TotalSaveData
    {
        public LanguageType languageTag;
        public bool isMusicOn = true;
        public bool isSoundOn = true;
        public int currentSceneId;

        public PlayerSaveData[] PlayerSaveDatas;


        /// <summary>
        /// Grows the array by one by copying it, since JsonUtility serializes arrays and not
        /// resizable containers here. The first add creates a one-element array.
        /// </summary>
        public void AddPlayerSaveData(PlayerSaveData playerSaveData)
        {
            if (PlayerSaveDatas == null)
            {
                PlayerSaveDatas = new PlayerSaveData[1];
                PlayerSaveDatas[0] = playerSaveData;
            }
            else
            {
                PlayerSaveData[] arr = new PlayerSaveData[PlayerSaveDatas.Length + 1];
                for (int i = 0; i < PlayerSaveDatas.Length; i++)
                {
                    arr[i] = PlayerSaveDatas[i];
                }
                arr[PlayerSaveDatas.Length] = playerSaveData;
                PlayerSaveDatas = arr;
            }
        }

        /// <summary>
        /// Removes by reference. Nothing changes if the array is null or does not contain that
        /// instance.
        /// </summary>
        public void RemovePlayerSaveData(PlayerSaveData playerSaveData)
        {
            if (PlayerSaveDatas != null && Array.IndexOf(PlayerSaveDatas, playerSaveData) >= 0)
            {
                PlayerSaveData[] arr = new PlayerSaveData[PlayerSaveDatas.Length - 1];
                int k = 0;
                for (int i = 0; i < PlayerSaveDatas.Length; i++)
                {
                    if (PlayerSaveDatas[i] != playerSaveData)
                    {
                        arr[k] = PlayerSaveDatas[i];
                        k += 1;
                    }
                }
              
                PlayerSaveDatas = arr;
            }
        }

        /// <summary>
        /// Indexes outside the array, and null or empty arrays, are ignored.
        /// </summary>
        public void RemovePlayerSaveDataAtIndex(int index)
        {
            if (PlayerSaveDatas != null && PlayerSaveDatas.Length > 0 && index >= 0 && index < PlayerSaveDatas.Length)
            {
                PlayerSaveData[] arr = new PlayerSaveData[PlayerSaveDatas.Length - 1];
                int k = 0;
                for (int i = 0; i < PlayerSaveDatas.Length; i++)
                {
                    if (i != index)
                    {
                        arr[k] = PlayerSaveDatas[i];
                        k += 1;
                    }
                }
                PlayerSaveDatas = arr;
            }
        }
    }

    [Serializable]
    class PlayerSaveData
    {
        public int newGuideStep = 1;        // 当前新手引导进度

        public long lastQuitTime;
        public int lastQuitDay;
        public double money = 20000;
        public int experience;
        public int gem = 0;
        public double DHB = 0;
        public int totalGem = 0;
        public double totalMoney = 20000;
        public int totalMergeCount = 0;
        public int maxCarLevel = 1;
        public int openBoxCount = 0;
        public int speedUpCount = 0;
        public int freeBuyCount = 0;
        public CarSaveData[] cars = new CarSaveData[0];
        public int[] carBuyCount = new int[41];
        public BuffSaveData[] globalBuffs = new BuffSaveData[0];
        public int speedUpMultiple = 1;
        public bool isFirstHelpShipShow = true;
        public int portLevel = 0;
        public int discountCardLevel = 0;
        public string playerName = string.Empty;

        public bool joinRank = false;
        public int obtainMemberDailyAwardDay = 0; // 上次领取会员日奖励时间

        public List<RankData> rankDatas;
        public long unlockRankTime;

        public TaskData loginTaskSaveData;
        public List<TaskData> achievementTaskSaveData;
        public List<TaskData> dailyTaskSaveData;
        public TaskGroupRecord taskGroupRecord;
    }
    #endregion

    #region 文件读写
    /// <summary>
    /// Returns null when the file is missing or empty. The caller treats null as "start a new
    /// save".
    /// </summary>
    TotalSaveData LoadFromFile()
    {
        UnityEngine.Debug.LogWarning("LoadData > ");
        if (!File.Exists(_savePath))
        {
            return null;
        }

        using (StreamReader sr = new StreamReader(_savePath))
        {
            if (sr == null)
            {
                return null;
            }

            string json = sr.ReadToEnd();
            if (json.Length > 0)
            {
                TotalSaveData totalData = JsonUtility.FromJson<TotalSaveData>(json);

                return totalData;
            }
            else
            {
                return null;
            }
        }

    }

    #endregion

    #region player share

    public void init()
    {
        // Level config must load first, because the experience-to-level calculation below depends
        // on it.
        levelInfos = Main.Instance.ConfigMgr.GetConfig<PlayerLevelInfo>();

        _savePath = Application.persistentDataPath + "/player.json";
        TotalSaveData totalData = LoadFromFile();
        // A fresh save gets one PlayerSaveData at index 0 and scene 0, stamped with the current
        // UTC time so offline time starts near zero.
        if (totalData == null)
        {
            totalData = new TotalSaveData();
            totalData.currentSceneId = 0;

            PlayerSaveData playerSaveData = new PlayerSaveData();
            playerSaveData.lastQuitTime = DateTimeToUnixTimestamp(DateTime.UtcNow);
            playerSaveData.lastQuitDay = DateTime.UtcNow.DayOfYear;
            totalData.AddPlayerSaveData(playerSaveData);
        }
        _tatalSaveData = totalData;

        m_isMusicOn = _tatalSaveData.isMusicOn;
        m_isSoundOn = _tatalSaveData.isSoundOn;
        GlobalLanguageConfig.Instance.GetLanguageType = _tatalSaveData.languageTag;
        m_sceneId = _tatalSaveData.currentSceneId;
        // currentSceneId is used directly as an index, so the save must hold an entry for it.
        _currentSaveData = totalData.PlayerSaveDatas[m_sceneId];

        _experience = _currentSaveData.experience;
        _playerLevel = _calculateLevelFromExperience();
        _playerMoney = _currentSaveData.money;
        _playerGem = _currentSaveData.gem;
        _playerDHB = _currentSaveData.DHB;
        totalMoney = _currentSaveData.totalMoney;
        totalGem = _currentSaveData.totalGem;
        totalMergeCount = _currentSaveData.totalMergeCount;
        m_speedUpCount = _currentSaveData.speedUpCount;
        m_freeBuyCount = _currentSaveData.freeBuyCount;
        speedUpMultiple = _currentSaveData.speedUpMultiple;
        // Assigns the backing field to skip the setter. InitIncomeMultiple(true) at the end then
        // applies this level's bonus exactly once.
        _portLevel = _currentSaveData.portLevel;
        isFirstHelpShipShow = _currentSaveData.isFirstHelpShipShow;
        discountCardLevel = _currentSaveData.discountCardLevel;
        playerName = _currentSaveData.playerName;
        rankDatas = _currentSaveData.rankDatas;
        joinRank = _currentSaveData.joinRank;
        obtainMemberDailyAwardDay = _currentSaveData.obtainMemberDailyAwardDay;
        // unlockRankTime is rebuilt from Unix seconds measured from the UTC epoch. A stored 0
        // gives the epoch itself.
        unlockRankTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(_currentSaveData.unlockRankTime);
        _MaxCarLevel = _currentSaveData.maxCarLevel;

        // 还原日常任务
        if (_currentSaveData.dailyTaskSaveData != null)
        {
            // 同一天才保存
            if (DateTime.UtcNow.DayOfYear == _currentSaveData.lastQuitDay)
            {
                // Daily tasks are restored only if the UTC day-of-year matches the day of the last
                // save. Otherwise TaskManager keeps its own daily data.
                TaskManager.Instance.dailyTaskData = _currentSaveData.dailyTaskSaveData;
            }
        }

        // 还原成就任务
        if (_currentSaveData.achievementTaskSaveData != null)
        {
            TaskManager.Instance.achievementTaskData = _currentSaveData.achievementTaskSaveData;
        }

        if (_currentSaveData.taskGroupRecord != null)
        {
            TaskManager.Instance.taskGroupRecord = _currentSaveData.taskGroupRecord;
        }
        // Saved task data must be assigned before Init so TaskManager initializes from it.
        TaskManager.Instance.Init();


        CarMgr = new CarManager();
        CourtMgr = new CourtManager();
        CarBuyCount = _currentSaveData.carBuyCount;
        // A random display rank from 5623 to 9810, since Range's integer upper bound is exclusive.
        // It is not saved, so it changes on every launch.
        playerRank = UnityEngine.Random.Range(5623,9811);

        // Only a player without a name gets a generated one along with 100 rivals. Each rival name
        // is two random numbers joined as text.
        if( playerName == null || playerName == string.Empty ) {
            playerName = "Captain " + UnityEngine.Random.Range(10001,99999).ToString() + UnityEngine.Random.Range(1001,9999).ToString();
            List<string> names = new List<string>(); 
            if( rankDatas == null ) {
                rankDatas = new List<RankData>();
            }
            for (int i=0;i<100;i++) {
                string name = UnityEngine.Random.Range(10001,99999).ToString() + UnityEngine.Random.Range(1001,9999).ToString();
                if( names.Contains(name) ) {
                    // A duplicate name repeats this iteration, so exactly 100 distinct names are
                    // appended.
                    i--;
                }else{
                    names.Add(name);
                    RankData data = new RankData();
                    data.name = name;

                    rankDatas.Add(data);
                }
            }
        }
        InitIncomeMultiple(true);
    }
    
    /// <summary>
    /// Requires at least 100 entries in rankDatas. Rival i gets totalMoney × 2^(30 − i/4) × (5000 −
    /// i); i = 1 uses 2^29.75 × 4999 and i = 4 uses 2^29 × 4996. The list is then sorted with the
    /// richest first.
    /// </summary>
    public void InitRankDatas () {
        unlockRankTime = DateTime.UtcNow;
        for (int i=1;i<=100;i++) {
           rankDatas[i-1].gold = totalMoney * Mathf.Pow(2.0f,30.0f-i/4.0f) * (5000 - i);
        }

        rankDatas.Sort((RankData x,RankData y)=>{
            return y.gold.CompareTo(x.gold);
        });
    }
    /// <summary>
    /// Must run after init, since it needs CarMgr and the loaded save. Each saved car is recreated
    /// at its stored level, restored, and placed at its stored slot. The lists and global buffs are
    /// refreshed afterwards.
    /// </summary>
    public void RecoverCars()
    {
        for (int i = 0; i < _currentSaveData.cars.Length; i++)
        {
            CarSaveData carSaveData = _currentSaveData.cars[i];
            Car car = CarManager.CreateCar(carSaveData.level);
            car.RecoverCarFromSaveData(carSaveData);

            CarMgr.AddNewCar(car , carSaveData.slotIndex , true);
        }

        CarMgr.UpdateCarList();
        CarMgr.RecoverGlobalBuffFromSaveData(_currentSaveData.globalBuffs);
    }

    /// <summary>
    /// The epoch is built with the input's Kind so the subtraction does not mix local and UTC
    /// times. Convert.ToInt64 rounds to the nearest second, so 1.6 s becomes 2.
    /// </summary>
    public static long DateTimeToUnixTimestamp(DateTime dateTime)
    {
        var start = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
        return System.Convert.ToInt64((dateTime - start).TotalSeconds);
    }

    /// <summary>
    /// 游戏中对Player的数据先缓存 所以这里调下存
    /// </summary>
    public void SavePlayerData()
    {
        _tatalSaveData.isMusicOn = m_isMusicOn;
        _tatalSaveData.isSoundOn = m_isSoundOn;
        _tatalSaveData.languageTag = GlobalLanguageConfig.Instance.GetLanguageType;
        _tatalSaveData.currentSceneId = m_sceneId;
        // The guide step is written only after the game has finished loading. It is -1 when no
        // guide manager exists.
        if( Main.Instance.loadFinish ) {
            _currentSaveData.newGuideStep = NewPlayerGuideManager.HasInstance ? NewPlayerGuideManager.Instance.NewPlayerStep : -1;        // 当前新手引导进度
        }
       

        _currentSaveData.money = _playerMoney;
        _currentSaveData.gem = _playerGem;
        _currentSaveData.DHB = _playerDHB;
        _currentSaveData.totalMoney = totalMoney;
        _currentSaveData.totalGem = totalGem;
        _currentSaveData.totalMergeCount = totalMergeCount;
        _currentSaveData.speedUpCount = m_speedUpCount;
        _currentSaveData.freeBuyCount = m_freeBuyCount;
        _currentSaveData.speedUpMultiple = speedUpMultiple;
        _currentSaveData.experience = _experience;
        _currentSaveData.maxCarLevel = _MaxCarLevel; 
        _currentSaveData.portLevel = _portLevel;
        _currentSaveData.isFirstHelpShipShow = isFirstHelpShipShow;
        _currentSaveData.discountCardLevel = discountCardLevel;
        _currentSaveData.playerName = playerName;
        _currentSaveData.rankDatas = rankDatas;
        _currentSaveData.joinRank = joinRank;
        _currentSaveData.obtainMemberDailyAwardDay = obtainMemberDailyAwardDay;
        _currentSaveData.unlockRankTime = DateTimeToUnixTimestamp(unlockRankTime);

        _currentSaveData.dailyTaskSaveData = TaskManager.Instance.dailyTaskData;
        _currentSaveData.achievementTaskSaveData = TaskManager.Instance.achievementTaskData;
        _currentSaveData.taskGroupRecord = TaskManager.Instance.taskGroupRecord;

        // The save time doubles as the last-quit stamp, so offline time is measured from the most
        // recent save.
        _currentSaveData.lastQuitTime = DateTimeToUnixTimestamp(DateTime.UtcNow);
        _currentSaveData.lastQuitDay = DateTime.UtcNow.DayOfYear;


        CarMgr.UpdateCarList();
        // Counts occupied slots first so the saved array is compact. Each car's own save data
        // carries its slot index for RecoverCars.
        int count = 0;
        for (int i = 0; i < CarMgr.AllCars.Length; i++)
        {
            if (CarMgr.AllCars[i] != null)
            {
                count++;
            }
        }
        _currentSaveData.cars = new CarSaveData[count];
        int k = 0;
        for (int i = 0; i < CarMgr.AllCars.Length; i++)
        {
            if (CarMgr.AllCars[i] != null)
            {
                _currentSaveData.cars[k] = CarMgr.AllCars[i].GetCarSaveData();
                k++;
            }
        }
        _currentSaveData.carBuyCount = CarBuyCount;
        _currentSaveData.globalBuffs = CarMgr.GetGlobalBuffSaveData();

        // The whole root, including every scene's data, is pretty-printed and overwrites the file
        // in a single write.
        string json = JsonUtility.ToJson(_tatalSaveData, true);

        UnityEngine.Debug.LogWarning("SaveData > ");
        File.WriteAllText(_savePath, json, Encoding.UTF8);

    }

    string _shortJson(string json)
    {
        // Strips every space, tab and line break, including spaces inside string values such as
        // names.
        return json.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty).Replace(" ", string.Empty);
    }

    public double EarningWhenPaused(float pausedTime)
    {
        double earning = CarMgr.GenerateMoneyWhenPaused(pausedTime, true);
        return earning;
    }

    public float GetEarningShowLimitTime()
    {
        return PAUSETIME;
    }

    /// <summary>
    /// Seconds since the last save, as a float.
    /// </summary>
    public float GetOfflineTime()
    {
        return DateTimeToUnixTimestamp(DateTime.UtcNow) - _currentSaveData.lastQuitTime;

    }

    /// <summary>
    /// True when more than 300 seconds have passed and at least one ship is racing; 299 seconds
    /// gives false.
    /// </summary>
    public bool IsOfflineEarningShow()
    {
        return GetOfflineTime() > GetEarningShowLimitTime() && CarMgr.RacingCars.Count > 0;
    }

    public bool IsPauseEarningShow(float pauseTime)
    {
        return pauseTime > GetEarningShowLimitTime() && CarMgr.RacingCars.Count > 0;
    }

    public void RefreshGlobalBuff(float pausedTime)
    {
        CarMgr.UpdateGlobalBuff(pausedTime);
    }

    public void RefreshOfflineGlobalBuff()
    {
        // Offline buffs are started with the elapsed seconds before the global buff update is
        // applied over the same span.
        CarMgr.StartAllOfflineBuff( DateTimeToUnixTimestamp(DateTime.UtcNow) - _currentSaveData.lastQuitTime );
        CarMgr.UpdateGlobalBuff(DateTimeToUnixTimestamp(DateTime.UtcNow) - _currentSaveData.lastQuitTime);
    }

    public double GetOfflineEarning()
    {
        double earning = CarMgr.GenerateMoneyWhenPaused(GetOfflineTime(), false);
        return earning;
    }
    #endregion ;

    /// <summary>
    /// 获得当前每秒的收益
    /// </summary>
    /// <returns></returns>
    public double GetCurMoneyPerSec()
    {
        // Each racing car's rate is truncated to a whole number first. If the car has the
        // GlobalRushBuff tag, that value is multiplied by speedUpMultiple, and the result is then
        // scaled by curIncomeMultiple. For example, 12.7/s with multiple 2 and factor 1.5 gives 12
        // × 2 × 1.5 = 36.
        List<Car> carList = GetRacingCars();

        double earningPerSec = 0.0;
        for (int i = 0; i < carList.Count; i++)
        {
            Car car = carList[i];
            earningPerSec += (car.VerifyGlobalBuffTag("GlobalRushBuff") ? (long)car.GetCurMoneyPerSec() * Main.Instance.GamePlayer.speedUpMultiple : (long)car.GetCurMoneyPerSec())*curIncomeMultiple;
        }
        return earningPerSec;
    }

    /// <summary>
    /// Sums raw rates of racing and standby cars without truncation or multipliers, using the lists
    /// as they are without refreshing them.
    /// </summary>
    public double GetAllShipMoneyPerSec()
    {
        double totalMoneyPerSec = 0;
        for (int i = 0; i < CarMgr.RacingCars.Count; i++)
        {
            Car car = CarMgr.RacingCars[i];
            totalMoneyPerSec +=  car.GetCurMoneyPerSec();
        }
        for (int i = 0; i < CarMgr.StandByCars.Count; i++)
        {
            Car car = CarMgr.StandByCars[i];
            totalMoneyPerSec += car.GetCurMoneyPerSec();
        }
        return totalMoneyPerSec;
    }

    /// <summary>
    /// The config bonus is added only when the boost first activates. Repeat calls just extend
    /// incomeMultipleTime.
    /// </summary>
    public void IncomeMultiple ( int time ) {
        if ( !isIncomeMultiple ) {
            curIncomeMultiple += Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().incomeMultiple;
        }
        incomeMultipleTime += time;
        isIncomeMultiple = true;
    }

    /// <summary>
    /// At load, adds the current port level's bonus. On a level change, adds the new level's bonus
    /// and removes the previous level's, which assumes one step up. Going from 2 to 3 with bonuses
    /// 0.1, 0.2, 0.3 gives +0.3 − 0.2, so the factor carries only level 3's bonus.
    /// </summary>
    public void InitIncomeMultiple( bool isInit ) {
        if ( PortLevel > 0 ) {
            curIncomeMultiple+=Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().portDatas[PortLevel-1].increased;
        }
        if ( PortLevel > 1 && !isInit ) {
            curIncomeMultiple-=Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().portDatas[PortLevel-2].increased;
        }
    }

    #region ship

    /// <summary>
    /// Default membership bonus values. The caps above add a literal 2 rather than reading these
    /// fields.
    /// </summary>
    public class VipConfig {
        public float addSpeedPercent = 0.5f;
        public int addParkingNum = 2;
        public int addDriveNum = 2;
        public float addOfflineEarningNum = 0.2f;
        public float dailyRubyAward = 10;
    }
    #endregion
}
