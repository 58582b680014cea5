/*
 * Doubles the speed of every racing car for a limited time and swaps the background music while it
 * runs. The default constructor reads the duration from speedUpKeepTime, and the int overload
 * takes it directly. Each effect call counts the lifetime down through the base. Using a per-car
 * tag, it doubles a car's speed once when the car races and halves it when it stops, showing a
 * speed tail and notifying listeners. Finish undoes every tagged car, restores the music,
 * refreshes the tails, resets the double-speed state on Main and destroys the effects.
 */
using Framework;
using UnityEngine;

public class GlobalRushBuff : GlobalBuffComponent
{
    /// <summary>
    /// buff 特效
    /// </summary>
    GameObject _buffEffectGo;

    GameObject _traceEffGo;

    GameParamConfig paramConfig;

    public GlobalRushBuff()
    {
        this.Name = "GlobalRushBuff";

        this.Survive = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpKeepTime;
    }

    public GlobalRushBuff(int survive) {
        this.Name = "GlobalRushBuff";

        this.Survive = survive;
    }

    public override void m_OnBuffStart()
    {
        base.m_OnBuffStart();

        AudioManager.Instance.StopAllBGM();

        // Music index 5 plays during the buff and index 6 after it. StopAllBGM runs first, so the
        // two tracks do not overlap.
        AudioManager.Instance.PlayBGM(AudioAssetInfo.GetLoadPathFromIndex(5));

        Main.Instance.CarGroup.RefreshCarsSpeedTail();

        paramConfig = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();

        if (!_buffEffectGo)
        {
            // The effect arrives through the callback, so _traceEffGo is set only after loading
            // completes.
            Main.Instance.PlayEffect("Effect/buff4/paodao", delegate (GameObject prefab)
            {
                _traceEffGo = prefab;
            });
        }
    }

    public override void m_DoBuffEffect(float deltaTime)
    {
        // The base call may mark the buff Dead, but the loop below still runs this frame.
        base.m_DoBuffEffect(deltaTime);

        foreach (var car in Main.Instance.GamePlayer.CarMgr.AllCars)
        {
            if(car == null)
            {
                continue;
            }

            if (car.CarState == eCarState.Racing)
            {
                if (!car.VerifyGlobalBuffTag("GlobalRushBuff"))
                {
                    car.AddGlobalBuffTag("GlobalRushBuff");

                    // The tag makes the doubling happen once per racing stint. For example, speed
                    // 3 becomes 6 and returns to 3 when the car stops racing or the buff finishes.
                    car.CarSpeed *= 2;

                    Main.Instance.CarGroup.GetRacingCarView(car).ShowSpeedTail();

                    Main.Instance.GamePlayer.OnCarSpeedChange.Invoke();
                }

            }
            else
            {
                if (car.VerifyGlobalBuffTag("GlobalRushBuff"))
                {
                    car.RemoveGlobalBuffTag("GlobalRushBuff");

                    car.CarSpeed /= 2;

                    Main.Instance.GamePlayer.OnCarSpeedChange.Invoke();
                }

            }
        }
    }

    public override void m_OnBuffFinish()
    {
        base.m_OnBuffFinish();

        foreach (var car in Main.Instance.GamePlayer.CarMgr.AllCars)
        {
            if (car == null)
            {
                continue;
            }

            if (car.VerifyGlobalBuffTag("GlobalRushBuff"))
            {
                car.RemoveGlobalBuffTag("GlobalRushBuff");

                car.CarSpeed /= 2;
            }
        }

        AudioManager.Instance.StopAllBGM();

        AudioManager.Instance.PlayBGM(AudioAssetInfo.GetLoadPathFromIndex(6));

        // Listeners are told once, after every tagged car has been halved.
        Main.Instance.GamePlayer.OnCarSpeedChange.Invoke();

        Main.Instance.CarGroup.RefreshCarsSpeedTail();

        Main.Instance.ResetDoubelSpeed();

        if (_buffEffectGo)
        {
            var effGo = _buffEffectGo;

            var emission = effGo.transform.Find("partic 2").GetComponent<ParticleSystem>().emission;

            emission.enabled = false;

            GameObject.Destroy(effGo, 5);

            _buffEffectGo = null;
        }

        if (_traceEffGo)
        {
            GameObject.Destroy(_traceEffGo);

            _traceEffGo = null;
        }
    }

    public override void SimulateOnBuff()
    {
        base.SimulateOnBuff();

        foreach (var car in Main.Instance.GamePlayer.CarMgr.AllCars)
        {
            if(car == null)
            {
                continue;
            }

            if(car.CarState == eCarState.Racing)
            {
                if (!car.VerifyGlobalBuffTag("GlobalRushBuff"))
                {
                    car.AddGlobalBuffTag("GlobalRushBuff");

                    // Same tag rule as the live effect, without speed tails or events.
                    car.CarSpeed *= 2;
                }

            }
            else
            {
                if (car.VerifyGlobalBuffTag("GlobalRushBuff"))
                {
                    car.RemoveGlobalBuffTag("GlobalRushBuff");

                    car.CarSpeed /= 2;
                }
            }
        }
    }


    public override void SimulateFinishBuff()
    {
        base.SimulateFinishBuff();

        foreach (var car in Main.Instance.GamePlayer.CarMgr.AllCars)
        {
            if (car == null)
            {
                continue;
            }

            if (car.VerifyGlobalBuffTag("GlobalRushBuff"))
            {
                car.RemoveGlobalBuffTag("GlobalRushBuff");

                car.CarSpeed /= 2;
            }
        }
    }
}
