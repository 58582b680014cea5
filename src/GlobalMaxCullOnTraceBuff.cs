/*
 * Raises income by 10 percent for each car while it races, for as long as the buff lives. Each
 * effect call walks all cars: it tags a racing car and multiplies its money ratio once, then
 * untags it and divides the ratio back when the car stops racing. The tag keeps the factor from
 * stacking across frames. Finish removes every tag and factor and clears any attached effects, and
 * the Simulate pair applies the same rule without UI refresh or events, assigning the ratio
 * outright.
 */
using UnityEngine;
using Framework;

public class GlobalMaxCullOnTraceBuff : GlobalBuffComponent
{
    GameObject _traceEffGo, _buffEffectGo;

    public GlobalMaxCullOnTraceBuff()
    {
        this.Name = "GlobalMaxCullOnTraceBuff";
    }

    public override void m_OnBuffStart()
    {
        base.m_OnBuffStart();

    }

    /// <summary>
    /// Does not call the base, so Survive never counts down and Dead is never set here. With
    /// GetSurvive returning float.MaxValue, the buff lasts until something finishes it.
    /// </summary>
    public override void m_DoBuffEffect(float deltaTime)
    {
        if (OnBuffEffect != null) { OnBuffEffect(); }

        foreach (var car in Main.Instance.GamePlayer.CarMgr.AllCars)
        {
            if(car == null)
            {
                continue;
            }

            if (car.CarState == eCarState.Racing)
            {
                if (!car.VerifyGlobalBuffTag("GlobalMaxCullOnTraceBuff"))
                {
                    car.AddGlobalBuffTag("GlobalMaxCullOnTraceBuff");

                    // For example, a ratio of 1 becomes 1.1 and returns to 1 when the car leaves
                    // racing or the buff ends.
                    car.GetMoneyRatio *= 1.1f;

                    Main.Instance.GamingUIView.RefreshMoneyBar(Main.Instance.GamePlayer.GetCurMoneyPerSec());
                }

            }
            else
            {
                if (car.VerifyGlobalBuffTag("GlobalMaxCullOnTraceBuff"))
                {
                    car.RemoveGlobalBuffTag("GlobalMaxCullOnTraceBuff");

                    car.GetMoneyRatio /= 1.1f;
                }
            }
        }

        // Fires on every call, even when no car changed.
        Main.Instance.GamePlayer.OnCarSpeedChange.Invoke();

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

            if (car.VerifyGlobalBuffTag("GlobalMaxCullOnTraceBuff"))
            {
                car.RemoveGlobalBuffTag("GlobalMaxCullOnTraceBuff");

                car.GetMoneyRatio /= 1.1f;
            }
        }

        if (_buffEffectGo)
        {
            var effGo = _buffEffectGo;

            // Emission is switched off and the object is destroyed after 5 seconds, so particles
            // already emitted can play out.
            var emission = effGo.transform.Find("partic 2").GetComponent<ParticleSystem>().emission;

            emission.enabled = false;

            GameObject.Destroy(effGo, 5);

            _buffEffectGo = null;
        }

        if (_traceEffGo)
        {
            var effGo = _traceEffGo;

            GameObject.Destroy(effGo);

            _traceEffGo = null;
        }
    }

    public override float GetSurvive()
    {
        return float.MaxValue;
    }

    public override void SimulateOnBuff()
    {
        base.SimulateOnBuff();

        foreach (var car in Main.Instance.GamePlayer.CarMgr.AllCars)
        {
            if (car == null)
            {
                continue;
            }

            if(car.CarState == eCarState.Racing)
            {
                if (!car.VerifyGlobalBuffTag("GlobalMaxCullOnTraceBuff"))
                {
                    car.AddGlobalBuffTag("GlobalMaxCullOnTraceBuff");

                    // Sets the ratio to exactly 1.1 instead of multiplying, so the result does not
                    // depend on the car's previous ratio.
                    car.GetMoneyRatio = 1.1f;
                }

            }
            else
            {
                if (car.VerifyGlobalBuffTag("GlobalMaxCullOnTraceBuff"))
                {
                    car.RemoveGlobalBuffTag("GlobalMaxCullOnTraceBuff");

                    car.GetMoneyRatio = 1f;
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

            if (car.VerifyGlobalBuffTag("GlobalMaxCullOnTraceBuff"))
            {
                car.RemoveGlobalBuffTag("GlobalMaxCullOnTraceBuff");

                car.GetMoneyRatio = 1f;
            }
        }
    }
}
