/*
 * The serial popup queue: one queued popup shows at a time and calls Next when it closes, which
 * starts the head of the queue. AddFirstActionExecute shows a popup at once over the current one;
 * the queue moves on only when every open popup has called Next.
 */
using System;
using System.Collections.Generic;

public static class QueueActionManager
{
    /// <summary>
    /// Actions still waiting for their turn.
    /// </summary>
    public static List<QueueAction> QueueActions = new List<QueueAction>();

    // Popups started by the queue that have not yet called Next.
    private static int _openCount;

    public static void AddAction(string name, Action action)
    {
        QueueActions.Add(new QueueAction(name, action));
        if (_openCount == 0)
        {
            RunHead();
        }
    }

    public static void AddFirstAction(string name, Action action)
    {
        QueueActions.Insert(0, new QueueAction(name, action));
        if (_openCount == 0)
        {
            RunHead();
        }
    }

    public static void AddFirstActionExecute(string name, Action action)
    {
        _openCount++;
        action();
    }

    public static void Next()
    {
        if (_openCount > 0)
        {
            _openCount--;
        }
        if (_openCount == 0 && QueueActions.Count > 0)
        {
            RunHead();
        }
    }

    private static void RunHead()
    {
        QueueAction head = QueueActions[0];
        QueueActions.RemoveAt(0);
        // Counted before it runs, since an action may call Next at once.
        _openCount++;
        head.action();
    }
}
