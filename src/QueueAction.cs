/*
 * Pairs a name with an action for the popup queue; the finalizer clears both fields.
 */
using System;

public class QueueAction
{
    public string name;
    public Action action;

    public QueueAction(string name, Action action)
    {
        this.name = name;
        this.action = action;
    }

    ~QueueAction()
    {
        name = null;
        action = null;
    }
}
