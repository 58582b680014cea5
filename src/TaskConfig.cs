/*
 * Task definitions: merge tasks, watch-ad tasks, and ship tasks grouped through TaskGroup.
 */
using Framework;
using System;

[Serializable]
public class Task
{
    public int id;
    public string title;
    public string describe;
    public int count;
    public int gold;
    public int ruby;
    public int indexInGroup;//组内任务顺序
}


public class TaskConfig : JScriptableObject
{
    public Task[] mergerTask;
    public Task[] watchAdTask;
    public TaskGroup[] getShipTaskGroup;


}
