/*
 * Spawns gift boxes (egg cars) onto free slots of the car grid. A timed coroutine drops normal
 * eggs at the configured interval, and DropMultipleEgg queues luxury eggs on QueueDropManager.
 * FixedUpdate releases those queued drops one per step while the grid has a free slot and no
 * guide, grid opening or merge is in progress. CreateGiftByLevel adds the box car to CarMgr, plays
 * the drop effect in the grid cell, and when that effect is destroyed it refreshes the cell and
 * opens the box automatically after 7 seconds if it is still closed. GetOfflineGiftBox fills free
 * slots with eggs for the time the player was away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiftManager : MonoBehaviour
{
    private static GiftManager _instance;
    public Vector2 RamdomInterval = new Vector2(10, 50);

    RandomPool m_randomPool;

    public static GiftManager Instance
    {
        get
        {
            return _instance;
        }
    }
    public static bool HasInstance
    {
        get
        {
            return _instance != null;
        }
    }

    /// <summary>
    /// Reuses any existing instance. Otherwise it takes the GiftManager on target, adds one, or
    /// creates a new GameObject when target is null.
    /// </summary>
    public static GiftManager CreateInstance(GameObject target)
    {
        if (!_instance)
        {
            if (!target)
            {
                target = new GameObject("GiftManager");
            }
            _instance = target.GetComponent<GiftManager>();
            if (!_instance)
            {
                _instance = target.AddComponent<GiftManager>();
            }
        }
        return _instance;
    }


    /// <summary>
    /// Keeps the first instance, and a later duplicate removes only its own component.
    /// </summary>
    void Awake()
    {
        if (!_instance)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(this);
        }
    }

    void OnEnable()
    {
        StartCoroutine(CreateNormalEgg());
    }

    void OnDisable()
    {
    }

    void FixedUpdate()
    {
        // The grid row count check makes sure the free place has a cell view for the dropped box.
        if (Main.Instance.guideFinish && !Main.Instance.isOpenGriding
            && !Main.Instance.isMerging
            && Main.Instance.GamePlayer.CarMgr.HasPlace()
            && Main.Instance.GamingUIView.CarGrid.datas.Count > Main.Instance.GamePlayer.CarMgr.findPlace()
            )
        {
            QueueDropManager.Instance.Next();
        }
    }

    public IEnumerator CreateNormalEgg()
    {
        // Waits one interval, then starts the next wait before deciding whether to spawn, so the
        // cycle keeps running even when a spawn is skipped.
        yield return new WaitForSeconds(Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().eggDropIntervalTime);
        int level = GetRandomLevel(Main.Instance.GamePlayer.MaxCarLevel, 3);
        StartCoroutine(CreateNormalEgg());
        if (Main.Instance.guideFinish
            && !Main.Instance.isOpenGriding
            && !Main.Instance.isMerging
            && !Main.Instance.GamingUIView.shopWindowOpen)
        {
            CreateGiftByLevel(level, eCarState.Egg);
        }
    }

    public void DropMultipleEgg()
    {
        // Queues one luxury drop for each boxItemBottleCount. The drops run later through
        // FixedUpdate.
        for (int i = 0; i < Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemBottleCount; i++)
        {
            QueueDropManager.Instance.AddDrop(() => 
            {
                // The level is computed when the drop runs, not when it is queued. For MaxCarLevel
                // 8 it is round(4) + 1 = 5.
                int level = Mathf.RoundToInt(Main.Instance.GamePlayer.MaxCarLevel / 2f) + 1;
                CreateGiftByLevel(level, eCarState.LuxEgg);
            });
        }
    }

    public void CreateGiftByLevel(int level, eCarState state)
    {
        int placeId = Main.Instance.GamePlayer.CarMgr.findPlace();

        // findPlace returns -1 when the grid is full, and in that case no box is created.
        if (placeId > -1 && Main.Instance.GamingUIView.CarGrid.datas.Count > placeId)
        {
            Car packCar = new Car(Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(level));
            packCar.CarState = state;
            string path = string.Empty;
            // Each box state has its own prefab. Any other state leaves the path empty.
            switch (state)
            {
                case eCarState.LuxEgg:
                    path = "Objects/Gifts/AirdropGiftbox/Giftbox3";
                    break;
                case eCarState.ShopPak:
                    path = "Objects/Gifts/AirdropGiftbox/Giftbox2";
                    break;
                case eCarState.Egg:
                    path = "Objects/Gifts/AirdropGiftbox/Giftbox1";
                    break;
            }

            if (Main.Instance.GamePlayer.CarMgr.AddNewCar(packCar, placeId, false))
            {
                Main.Instance.PlayEffect(path, (prefab) =>
                {
                    if (prefab)
                    {
                        // The effect is parented to the grid cell of the chosen place and keeps
                        // its local transform.
                        prefab.transform.SetParent(Main.Instance.GamingUIView.CarGrid.datas[placeId].transform, false);

                        EffectHandle eh = prefab.GetComponent<EffectHandle>();
                        if (eh)
                        {
                            // Copies the slot index into a local that the destroy callback and the
                            // delayed action use later.
                            int index = placeId;
                            eh.OnDestroy += () =>
                            {
                                CarGridItemView view = Main.Instance.GamingUIView.CarGrid.GetItemViewByIndex(index);
                                if(view)
                                {
                                    view.RefreshStateByCarState();

                                    // The view is looked up again after 7 seconds, because the
                                    // cell may hold a different car by then. The box is opened
                                    // automatically only if the car is still an unopened box and
                                    // no bottle is being opened.
                                    DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(7, () => 
                                        {
                                            view = Main.Instance.GamingUIView.CarGrid.GetItemViewByIndex(index);
                                            if (view.Car != null)
                                            {
                                                if (view.Car.CarState == eCarState.ShopPak
                                                    || view.Car.CarState == eCarState.Egg
                                                    || view.Car.CarState == eCarState.LuxEgg)
                                                {
                                                    if (!Main.Instance.isBottleOpening)
                                                    {
                                                        view.OpenGiftBox(null);
                                                    }
                                                }
                                            }
                                        }));
                                }
                            };
                        }
                    }
                });
            }
        }
    }

    private int GetRandomLevel(int Level, int times)
    {
        const int count = 3;
        // The pool returns 0 or 1, weighted by the two egg drop probabilities in the config.
        int type = (int)_randomPool.PopValueFromRandomPool(0, count);
        switch (type)
        {
            case 0:
                {
					// Half the level, rounded, minus 1 (case 0) or minus 2 (case 1), never below
					// 1. For Level 10 this gives 4 or 3.
					int ranLevel = Mathf.RoundToInt(Level / 2f) - 1;
                    return ranLevel < 1 ? 1 : ranLevel;
                }
            case 1:
                {
					int ranLevel = Mathf.RoundToInt(Level / 2f) - 2;
                    return ranLevel < 1 ? 1 : ranLevel;
                }
            default:
                {
                    return 1;
                }
        }
    }

    /// <summary>
    /// The pool is created on first use from the config values and reused afterwards.
    /// </summary>
    protected RandomPool _randomPool
    {
        get
        {
            if (m_randomPool == null)
            {
                m_randomPool = new RandomPool(
                    new float[] { 
                        Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().eggDrop1TypeProbability,
                        Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().eggDrop2TypeProbability,
                        },
                    new object[] { 0, 1 }, 100, 1);
            }

            return m_randomPool;
        }
    }

    public void GetOfflineGiftBox()
    {
        long OfflineTime = Player.DateTimeToUnixTimestamp(DateTime.UtcNow) - Main.Instance.GamePlayer.LastQuitTime;
        // Whole intervals spent offline: 3600 seconds with a 600 second interval gives 6 eggs.
        int EggBoxNum = (int)OfflineTime / Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().eggDropIntervalTime;
        bool isAdded = false;
        for (int i = 0; i < EggBoxNum; i++)
        {
            int placeId = Main.Instance.GamePlayer.CarMgr.findPlace();
            if (placeId > -1)
            {
                int level = GetRandomLevel(Main.Instance.GamePlayer.MaxCarLevel, 3);
                Car dropEgg = new Car(Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(level));
                dropEgg.CarState = eCarState.Egg;
                if (Main.Instance.GamePlayer.CarMgr.AddNewCar(dropEgg, placeId, false))
                {
                    isAdded = true;
                }
            }
            else
            {
                // Stops as soon as the grid is full, so the extra eggs are dropped.
                break;
            }
        }
        // The grid view is refreshed once, and only if at least one egg was placed.
        if (isAdded)
        {
            Main.Instance.GamingUIView.CarGrid.RefreshData(0);
        }
    }
}
