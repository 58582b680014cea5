/*
 * Progress records for ship task groups, built from the task config when created.
 */
using System;
using Framework;

[Serializable]
public class TaskGroupRecord
{
    public TaskGroupRecordItem[] records;

    public TaskGroupRecord()
    {
        // With no groups configured, records stays null.
        if (Main.Instance.ConfigMgr.GetConfig<TaskConfig>().getShipTaskGroup.Length < 1)
        {
            return;
        }
        // The array is fixed at ten records for groups 0 to 9; between one and nine configured
        // groups throws IndexOutOfRangeException, and groups beyond ten get no record.
        records = new TaskGroupRecordItem[10] { 
            new TaskGroupRecordItem(Main.Instance.ConfigMgr.GetConfig<TaskConfig>().getShipTaskGroup[0].level,0),
            new TaskGroupRecordItem(Main.Instance.ConfigMgr.GetConfig<TaskConfig>().getShipTaskGroup[1].level,1),
            new TaskGroupRecordItem(Main.Instance.ConfigMgr.GetConfig<TaskConfig>().getShipTaskGroup[2].level,2),
            new TaskGroupRecordItem(Main.Instance.ConfigMgr.GetConfig<TaskConfig>().getShipTaskGroup[3].level,3),
            new TaskGroupRecordItem(Main.Instance.ConfigMgr.GetConfig<TaskConfig>().getShipTaskGroup[4].level,4),
            new TaskGroupRecordItem(Main.Instance.ConfigMgr.GetConfig<TaskConfig>().getShipTaskGroup[5].level,5),
            new TaskGroupRecordItem(Main.Instance.ConfigMgr.GetConfig<TaskConfig>().getShipTaskGroup[6].level,6),
            new TaskGroupRecordItem(Main.Instance.ConfigMgr.GetConfig<TaskConfig>().getShipTaskGroup[7].level,7),
            new TaskGroupRecordItem(Main.Instance.ConfigMgr.GetConfig<TaskConfig>().getShipTaskGroup[8].level,8),
            new TaskGroupRecordItem(Main.Instance.ConfigMgr.GetConfig<TaskConfig>().getShipTaskGroup[9].level,9)
        };
    }
}

[Serializable]
public class TaskGroupRecordItem
{
    public int level;//对应的车的等级
    public int count;
    public int groupIndex;
    public int getRewardCount;
    /// <summary>
    /// count and getRewardCount start at 0.
    /// </summary>
    public TaskGroupRecordItem(int level,int groupIndex)
    {
        this.level = level;
        this.groupIndex = groupIndex;
    }
}
