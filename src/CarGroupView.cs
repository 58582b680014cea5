/*
 * Keeps the on-screen views of racing cars. Each view is created asynchronously through
 * RacingCarView.CreateCarView, added to a list, positioned, and marked with a start effect at its
 * spot. Lookup and removal match views by their Car reference, and removal also destroys the
 * view's GameObject. RefreshCarsSpeedTail walks the player's car slots and, for each car in the
 * Racing state that has a view, shows the speed tail when that car has a local rush buff or any
 * global rush buff exists, and hides it otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 竞速为止车辆视图（AI行走视图）
/// </summary>
public class CarGroupView : MonoBehaviour
{
    private List<RacingCarView> _racingCars = new List<RacingCarView>();

    private void Start()
    {
        // Defers the reorder by 0.2 seconds through Unity's string-based Invoke, so the string
        // must keep matching the method name SwithDepth below.
        Invoke("SwithDepth", 0.2f);
    }

    void SwithDepth()
    {
        // As the first sibling, this group is drawn before the other UI siblings, so the cars
        // render behind them.
        transform.SetAsFirstSibling();
    }

    public void AddRacingCar(Car car)
    {
        RacingCarView.CreateCarView(car, (view) =>
        {
            // The view is listed only once the asynchronous creation calls back, so
            // GetRacingCarView returns null for the car until then.
            _racingCars.Add(view);
            view.UpdateCarPosition();

            Main.Instance.PlayEffect("Effect/BeginRace/BeginRace", (go) =>
            {
                go.transform.position = view.transform.position;       
            });
        });
    }

    // 获取竞速车视图对象
    public RacingCarView GetRacingCarView(Car car)
    {
        return _racingCars.Find((v) => { return v.Car == car; });
    }

    // 移除竞速车辆
    public void RemoveRacingCar(Car car)
    {
        // 查找视图中列表
        RacingCarView view = _racingCars.Find((v) => { return v.Car == car; });
        if (view)
        {
            _racingCars.Remove(view);
            Destroy(view.gameObject);               // 去表现层销毁该车辆
        }
    }

    // 刷新车辆加速尾巴
    public void RefreshCarsSpeedTail()
    {
        GlobalRushBuff globalBuff = (GlobalRushBuff)Main.Instance.GamePlayer.CarMgr.GetGlobalBuff("GlobalRushBuff");//全局车速提升buff
        Car[] cars = Main.Instance.GamePlayer.CarMgr.AllCars;

        if (cars != null)
        {
            for (int i = 0; i < cars.Length; i++)
            {
                Car car = cars[i];

                if (car != null)
                {
                    if (car.CarState == eCarState.Racing)
                    {
                        RacingCarView carView = Main.Instance.CarGroup.GetRacingCarView(car);
                        if (carView)
                        {
                            LocalRushBuff localBuff = (LocalRushBuff)car.GetLocalBuff("LocalRushBuff");//单车车速提升buff
                            // A global rush buff alone is enough to show the tail on every racing
                            // car that has a view, whatever that car's own buffs are.
                            if (localBuff != null || globalBuff != null)
                            {
                                carView.ShowSpeedTail();
                            }
                            else
                            {
                                carView.HidenSpeedTail();
                            }
                        }
                    }
                }
            }
        }
    }
}
