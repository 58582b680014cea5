/*
 * Doubles one car's speed for 1.5 seconds, as a BuffComponent applied per car. The first effect
 * call captures the car and doubles its speed once; later calls only pass through to the base.
 * Finish halves the speed back and forgets the car, while Disable and Enable halve and re-double
 * it and keep the car.
 */
using Framework;
using UnityEngine;

public class LocalRushBuff : BuffComponent
{
    Car _car;

    bool fristFun = true;

    public LocalRushBuff()
    {
        this.Name = "LocalRushBuff";

        this.Survive = 1.5f;
    }

    public override void m_OnBuffStart()
    {
        base.m_OnBuffStart();

        Main.Instance.CarGroup.RefreshCarsSpeedTail();
    }

    public override void m_DoBuffEffect(float deltaTime,Car car,params object[] param)
    {
        base.m_DoBuffEffect(deltaTime, car, param);


        if (fristFun)
        {
            _car = car;

            _car.CarSpeed *= 2;

            fristFun = false;

            Main.Instance.GamePlayer.OnCarSpeedChange.Invoke();
        }
	}

    public override void m_OnBuffFinish()
    {
        base.m_OnBuffFinish();

        if(_car != null)
        {
            _car.CarSpeed /= 2;

            // Clearing the car means a second finish leaves the speed alone.
            _car = null;
        }

        Main.Instance.GamePlayer.OnCarSpeedChange.Invoke();

        Main.Instance.CarGroup.RefreshCarsSpeedTail();
    }


    public override void DisableBuff()
    {
        base.DisableBuff();

        if(_car != null)
        {
            _car.CarSpeed /= 2;
        }
    }

    public override void EnableBuff()
    {
        base.EnableBuff();

        if (_car != null)
        {
            _car.CarSpeed *= 2;
        }
    }
}
