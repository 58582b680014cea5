/*
 * Holds drop actions in first-in, first-out order behind a lazily created singleton. AddDrop only
 * stores an action. Each Next call runs at most one action, the oldest, and does nothing when the
 * queue is empty, so callers advance it one step at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 掉落队列(队列)
/// </summary>
public class QueueDropManager
{
    private static QueueDropManager _instance;

    public static QueueDropManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new QueueDropManager();
            }
            return _instance;
        }
    }

    private Queue<Action> dropQueue = new Queue<Action>();

    /// <summary>
    /// 添加方法到队列中
    /// </summary>
    /// <param name="act"></param>
    public void AddDrop(Action act)
    {
        dropQueue.Enqueue(act);
    }

    /// <summary>
    /// 掉落物队列方法
    /// </summary>
    public void Next()
    {
        if (dropQueue.Count > 0)
        {
            Action nextAction = dropQueue.Dequeue();
            nextAction();
        }
    }
}
