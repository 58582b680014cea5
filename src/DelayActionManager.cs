/*
 * Runs the delayed actions of DelayActionBase once per frame. An added action is initialised once,
 * updated every frame until it is dead, then dropped; actions may add or remove actions while they
 * run.
 */
using System.Collections.Generic;
using UnityEngine;

public class DelayActionManager : MonoBehaviour
{
    public static DelayActionManager Instance { get; private set; }

    private List<DelayActionBase> _actions = new List<DelayActionBase>();

    public static DelayActionManager CreateInstance(GameObject host)
    {
        Instance = host.AddComponent<DelayActionManager>();
        return Instance;
    }

    void Awake()
    {
        Instance = this;
    }

    public void AddDelayAction(DelayActionBase action)
    {
        // A condition action that was already true has fired in its constructor.
        if (action.dead)
        {
            return;
        }
        action.Init();
        _actions.Add(action);
    }

    public void RemoveDelayActionByHash(int hash)
    {
        _actions.RemoveAll(a => a.hash == hash);
    }

    void Update()
    {
        // A copy, so actions added this frame start on the next one.
        var running = _actions.ToArray();
        for (int i = 0; i < running.Length; i++)
        {
            // Skips an action that an earlier one removed this frame.
            if (!running[i].dead && _actions.Contains(running[i]))
            {
                running[i].Update();
            }
        }
        _actions.RemoveAll(a => a.dead);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
