/*
 * Defines the base lifetime of a global buff and a serializable snapshot of it. m_DoBuffEffect
 * takes a frame's time, fires the effect callback and counts Survive down until the buff is Dead,
 * while the start, finish and removed hooks forward to their callbacks. GetSaveData and
 * RecoverFromSaveData copy the name, remaining time and flags to and from BuffSaveData.
 */
using System;

[Serializable]
public class BuffSaveData
{
    public String name = "Buff";

    public float survive = 1;

    public bool enable = true;

    public bool dead;

    public string typeName;
}
/// <summary>
/// 全局buff
/// </summary>
public class GlobalBuffComponent
{
    public String Name = "Buff";

    public float Survive = 1;

    public bool Enable = true;

    public bool Dead;

    public System.Action OnBuffStart;

    public System.Action OnBuffEffect;

    public System.Action OnBuffFinish;

    public System.Action OnBuffRemoved;

    public virtual void m_OnBuffStart()
    {
        if (OnBuffStart != null) { OnBuffStart(); }
    }

    public virtual void m_DoBuffEffect(float deltaTime)
    {
        if (Dead) { return; }

        if (OnBuffEffect != null) { OnBuffEffect(); }

        verifySurvive(deltaTime);
    }

    protected void verifySurvive(float deltaTime)
    {
        Survive -= deltaTime;

        // Dead is set once Survive reaches zero or below. For example, 1 second in 0.4 steps goes
        // 0.6, then 0.2, then -0.2, and dies on the third call.
        if (Survive <= 0)
        {
            Dead = true;
        }
    }

    public virtual void m_OnBuffFinish()
    {
        if (OnBuffFinish != null) { OnBuffFinish(); }
    }

    public virtual void m_OnBuffRemoved()
    {
        if (OnBuffRemoved != null) { OnBuffRemoved(); }
    }

    public virtual float GetSurvive()
    {
        return this.Survive;
    }

    public virtual void SimulateOnBuff() { }


    public virtual void SimulateFinishBuff() { }

    public BuffSaveData GetSaveData()
    {
        // Records the concrete class name. RecoverFromSaveData does not read it back, and the
        // callbacks are never saved.
        return new BuffSaveData() { name = this.Name, survive = this.Survive, enable = this.Enable, dead = this.Dead, typeName = this.GetType().Name, };
    }

    public void RecoverFromSaveData(BuffSaveData data)
    {
        this.Name = data.name;
        this.Survive = data.survive;
        this.Enable = data.enable;
        this.Dead = data.dead;
    }
}
