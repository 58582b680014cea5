/*
 * Holds the runtime state of one car on top of a read-only level config item: its slot, its state,
 * its distance along the lap, its speed, a money bag for the current lap, and two buff lists.
 * While the car is Racing, each Update call moves it forward by speed times frame time and adds
 * speed-scaled income to MoneyBag. When distance reaches CourtManager.LapLength, the bag is paid
 * into the player's money and shown on the end point, then the bag is emptied and the leftover
 * distance is kept. Local buffs tick every frame after the racing step. CarSaveData round-trips
 * the slot, state, distance and buffs, and buffs are rebuilt from their saved type names.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
public class Car
{
    public int SlotIndex;

    /// <summary>
    /// Set once in the constructor, and every config-backed property below reads through it, so the
    /// level cannot change on an existing Car.
    /// </summary>
    readonly CarLevelInfoItem ConfigData;

    public string Name { get { return ConfigData.name; } }
	public int ExpForCompound { get { return ConfigData.expForCompound; } }

    public int Level { get { return ConfigData.level; } }

    public double Price { get { return ConfigData.price; } }

    public float BaseSpeed { get { return ConfigData.baseSpeed; } }

    public string ParkingCarImg { get { return ConfigData.parkingCarImg; } }

    public string RacingCarImg { get { return ConfigData.racingCarImg; } }

    /// <summary>
    /// Returns white no matter what the config holds.
    /// </summary>
    public Color TailColor
    {
        get { return Color.white; }
    }

	/// <summary>
	/// Income gathered during the current lap. StartRacing resets it, and so does each lap payout
	/// in Update.
	/// </summary>
	public double MoneyBag {
		get;
		private set;
	}

	private float _carSpeed;
	public float CarSpeed
	{
		get{ return _carSpeed;}
		set{
			_carSpeed = value;
		}		
	}

    public CarLevelInfoItemType InfoType
    {
        get { return ConfigData.type; }
    }

    private eCarState _carState;
    /// <summary>
    /// Acts only when the value changes. Entering Racing puts the car 500 units into the lap, so a
    /// car that starts racing begins at 500 and not at zero. Assigning Racing again while already
    /// racing does not reset the distance.
    /// </summary>
    public eCarState CarState
    {
        get { return _carState; }
        set
        {
            if (_carState != value)
            {
                _carState = value;
                switch (_carState)
                {
                    case eCarState.Standby:
                        break;
                    case eCarState.Racing:
                        _currentDistance = 500f;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public float _currentDistance = 0f;
    /// <summary>
    /// Multiplier used by GenerateMoney, GenerateMoneyWithBuff and GetCurMoneyPerSec. At the
    /// default of 1 it leaves lapReward unscaled.
    /// </summary>
    public float GetMoneyRatio = 1f;

    public Car( CarLevelInfoItem config )
    {
        ConfigData = config;
        _carSpeed = ConfigData.baseSpeed;
    }

#region global effects

    /// <summary>
    /// A plain membership list, so duplicates are allowed. Remove drops one occurrence, so a tag
    /// added twice stays until it has been removed twice.
    /// </summary>
    readonly List<object> m_GlobalBuffTags = new List<object>();
    public void AddGlobalBuffTag( object obj )
    {
        m_GlobalBuffTags.Add( obj );
    }

    public void RemoveGlobalBuffTag( object obj )
    {
        m_GlobalBuffTags.Remove( obj );
    }

    public bool VerifyGlobalBuffTag( object obj )
    {
        return m_GlobalBuffTags.Contains( obj );
    }
#endregion
	

    public void Update()
    {
        switch( CarState )
        {
            case eCarState.Standby:
                break;
            case eCarState.Racing:
			{
				// Example: speed 100 at deltaTime 0.02 adds 2 units this frame.
				_currentDistance += _carSpeed * Time.deltaTime;
                MoneyBag += GenerateMoneyWithBuff(Time.deltaTime);
				if(_currentDistance >= CourtManager.LapLength)
				{
					double tmpMoney = MoneyBag;
					// The (long) cast truncates, so a bag of 12.7 pays and shows 12. The bag is
					// then zeroed, so the fraction does not carry over.
					Main.Instance.GamePlayer.Money += (long)tmpMoney;
					Main.Instance.GamingUIView.EndPoint.OnAvtive((long)tmpMoney);
					MoneyBag = 0;
					// Keeps the overshoot. With LapLength 1000, a distance of 1030 becomes 30. A
					// frame that covers several laps still pays only once.
					_currentDistance = _currentDistance % CourtManager.LapLength;
				}
			}
                break;
            default:
                break;
		}
        // Buffs tick in every state, not only while racing.
        UpdateLocalBuffs(Time.deltaTime);
    }
    /// <summary>
    /// Disabled buffs are skipped entirely, so only enabled ones can die here. Dead buffs are
    /// gathered into _localDelTmp and removed only after the loop, so _localBuffs is not changed
    /// while it is being indexed. Each removed buff then gets m_OnBuffFinish.
    /// </summary>
    private void UpdateLocalBuffs(float deltaTime)
    {
        for (int i = 0; i < _localBuffs.Count; i++)
        {
            BuffComponent buffComp = _localBuffs[i];
            if (buffComp.Enable)
            {
                    buffComp.m_DoBuffEffect(deltaTime, this);
                if (buffComp.Dead)
                {
                    _localDelTmp.Add(buffComp);
                }
            }
        }

        if (_localDelTmp.Count > 0)
        {
            for (int i = 0; i < _localDelTmp.Count; i++)
            {
                _localBuffs.Remove(_localDelTmp[i]);
                _localDelTmp[i].m_OnBuffFinish();
            }
            _localDelTmp.Clear();
        }
    }

    /// <summary>
    /// Only toggles each buff; the list itself stays unchanged.
    /// </summary>
    public void DisableLocalBuffs()
    {
        for (int i = 0; i < _localBuffs.Count; i++)
        {
            BuffComponent buffComp = _localBuffs[i];
            buffComp.DisableBuff();
        }
    }

    public void EnableLocalBuffs()
    {
        for (int i = 0; i < _localBuffs.Count; i++)
        {
            BuffComponent buffComp = _localBuffs[i];
            buffComp.EnableBuff();
        }
    }

    #region local buffs
    List<BuffComponent> _localBuffs = new List<BuffComponent>();
    /// <summary>
    /// Scratch list for dead buffs, reused every frame and cleared after the removals.
    /// </summary>
    List<BuffComponent> _localDelTmp = new List<BuffComponent>();

    /// <summary>
    /// Returns the first buff whose Name matches, or null when there is no match or the list is
    /// empty.
    /// </summary>
    public BuffComponent GetLocalBuff(String BuffName)
    {
        if (_localBuffs.Count > 0)
        {
            return _localBuffs.Find(b => b.Name == BuffName);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// No duplicate check is made. m_OnBuffStart runs right after the buff is added.
    /// </summary>
    public void AddLocalBuff(BuffComponent buffComponent)
    {
        _localBuffs.Add(buffComponent);
        buffComponent.m_OnBuffStart();
    }

    /// <summary>
    /// m_OnBuffRemoved runs only for a buff that is still enabled, not dead and has Survive above
    /// zero. Any other buff is dropped silently, and m_OnBuffFinish is not called either.
    /// </summary>
    public void RemoveLocalBuff(BuffComponent buffComponent)
    {
        _localBuffs.Remove(buffComponent);
        if (buffComponent.Enable && buffComponent.Survive > 0 && !buffComponent.Dead)
        {
            buffComponent.m_OnBuffRemoved();
        }
    }
    #endregion


    /// <summary>
    /// Order: the bag is cleared first, then the state setter applies the 500-unit start (only if
    /// the car was not already racing), then listeners are told this car has begun.
    /// </summary>
    public void StartRacing()
    {
        MoneyBag = 0;
        CarState = eCarState.Racing;
        Main.Instance.GamePlayer.OnCarBeginRace.Invoke( this );
    }

    /// <summary>
    /// Example: lapReward 10 over 3 seconds at ratio 1 gives 30. Zero or negative seconds give 0.
    /// </summary>
    public double GenerateMoney(float seconds)
    {
        if (seconds <= 0)
            return 0f;
        return ConfigData.lapReward * seconds * GetMoneyRatio;
    }

    public double GenerateMoneyWithBuff(float seconds)
    {
        if (seconds <= 0)
            return 0f;
        // Scales by current speed over base speed and by the player's two multipliers. Example:
        // lapReward 10, speed 150 over base 100, 0.02 s, all multipliers 1 gives 0.3.
        return ConfigData.lapReward * _carSpeed / ConfigData.baseSpeed * seconds * GetMoneyRatio * Main.Instance.GamePlayer.speedUpMultiple * Main.Instance.GamePlayer.curIncomeMultiple;
    }

    /// <summary>
    /// A base rate that ignores the speed and the player's multipliers, unlike the amount Update
    /// actually adds.
    /// </summary>
    public double GetCurMoneyPerSec()
    {
        return ConfigData.lapReward * GetMoneyRatio;
    }




    #region recover from save data
    /// <summary>
    /// Writes _carState directly, which skips the setter's 500 reset, so the saved distance
    /// survives. Level is not read back, because it comes from the config given to the constructor.
    /// Each buff is created through Type.GetType on its saved type name with a parameterless
    /// constructor, and m_OnBuffStart is not called on it.
    /// </summary>
    public void RecoverCarFromSaveData(CarSaveData data)
    {
        SlotIndex = data.slotIndex;
        _carState = data.carState;
        _currentDistance = data.currentDistance;
        //Buffs Recover

        _localBuffs.Clear();
        for (int i = 0; i < data.buffs.Length; i++)
        {
            //create one by data.buff[i].typename
            BuffComponent buff = (BuffComponent)Activator.CreateInstance(Type.GetType(data.buffs[i].typeName));
            buff.RecoverFromSaveData(data.buffs[i]);
            _localBuffs.Add(buff);
        }
    }

    /// <summary>
    /// Returns one entry per local buff, in list order.
    /// </summary>
    public BuffSaveData[] GetBuffSaveData()
    {
        BuffSaveData[] result = new BuffSaveData[_localBuffs.Count];
        for (int i = 0; i < _localBuffs.Count; i++)
        {
            result[i] = _localBuffs[i].GetSaveData();
        }
        return result;
    }

    public CarSaveData GetCarSaveData()
    {
        return new CarSaveData
        {
            level = Level,
            slotIndex = SlotIndex,
            carState = CarState,
            currentDistance = _currentDistance,
            buffs = GetBuffSaveData()
        };
    }
    #endregion
}

/// <summary>
/// Defaults are slot -1 and an empty buff array, so a fresh instance restores a car with no buffs.
/// </summary>
[Serializable]
public class CarSaveData
{
    public int level = 1;
    public int slotIndex = -1;

    public eCarState carState;
    public float currentDistance = 0;

    public BuffSaveData[] buffs = new BuffSaveData[0]; 
}
