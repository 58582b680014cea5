/*
 * A buff on one car, the per-car twin of GlobalBuffComponent. The car calls m_DoBuffEffect each
 * frame while the buff is enabled, which counts Survive down until the buff is Dead; parking the
 * car disables it and racing again enables it. GetSaveData and RecoverFromSaveData copy the name,
 * remaining time and flags to and from BuffSaveData; the type name lets the car rebuild it.
 */
using System;

public class BuffComponent
{
    public String Name = "Buff";

    public float Survive = 1;

    public bool Enable = true;

    public bool Dead;

    public virtual void m_OnBuffStart()
    {
        Enable = true;
    }

    public virtual void m_DoBuffEffect(float deltaTime, Car car, params object[] param)
    {
        if (Dead) { return; }

        Survive -= deltaTime;
        if (Survive <= 0)
        {
            Dead = true;
        }
    }

    public virtual void m_OnBuffFinish()
    {
        Dead = true;
    }

    /// <summary>
    /// Removed before its time ran out: it ends here.
    /// </summary>
    public virtual void m_OnBuffRemoved()
    {
        Dead = true;
    }

    public virtual void DisableBuff()
    {
        Enable = false;
    }

    public virtual void EnableBuff()
    {
        Enable = true;
    }

    public BuffSaveData GetSaveData()
    {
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
