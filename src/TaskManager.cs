/*
 * Keeps the task lists and their progress. Daily tasks are the merge and watch-ad tasks; the
 * achievements are the ship task groups, where each group counts the ships of its level and shows
 * one task at a time, in indexInGroup order. Lists that are missing or empty (a new game, a new
 * day or a save that held none) are built from TaskConfig when first read.
 */
using System;
using System.Collections.Generic;

public class TaskManager
{
    private static TaskManager _instance;

    public static TaskManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TaskManager();
            }
            return _instance;
        }
    }

    private List<TaskData> _dailyTaskData;
    private List<TaskData> _achievementTaskData;
    private TaskGroupRecord _taskGroupRecord;

    public List<TaskData> dailyTaskData
    {
        get
        {
            if (_dailyTaskData == null || _dailyTaskData.Count == 0)
            {
                TaskConfig config = Main.Instance.ConfigMgr.GetConfig<TaskConfig>();
                _dailyTaskData = new List<TaskData>();
                AddTasks(_dailyTaskData, config.mergerTask, TaskType.Daily, -1);
                AddTasks(_dailyTaskData, config.watchAdTask, TaskType.Daily, -1);
            }
            return _dailyTaskData;
        }
        set { _dailyTaskData = value; }
    }

    public List<TaskData> achievementTaskData
    {
        get
        {
            if (_achievementTaskData == null || _achievementTaskData.Count == 0)
            {
                TaskGroup[] groups = Main.Instance.ConfigMgr.GetConfig<TaskConfig>().getShipTaskGroup;
                TaskGroupRecordItem[] records = taskGroupRecord.records;
                _achievementTaskData = new List<TaskData>();
                // Only groups with a record are tracked.
                int count = records == null ? 0 : Math.Min(records.Length, groups.Length);
                for (int g = 0; g < count; g++)
                {
                    AddTasks(_achievementTaskData, groups[g].tasks, TaskType.Achievement, g);
                }
                for (int i = 0; i < _achievementTaskData.Count; i++)
                {
                    _achievementTaskData[i].count = records[_achievementTaskData[i].groupIdx].count;
                }
            }
            return _achievementTaskData;
        }
        set { _achievementTaskData = value; }
    }

    public TaskGroupRecord taskGroupRecord
    {
        get
        {
            if (_taskGroupRecord == null || _taskGroupRecord.records == null || _taskGroupRecord.records.Length == 0)
            {
                _taskGroupRecord = new TaskGroupRecord();
            }
            return _taskGroupRecord;
        }
        set { _taskGroupRecord = value; }
    }

    private static void AddTasks(List<TaskData> list, Task[] tasks, TaskType type, int groupIdx)
    {
        for (int i = 0; i < tasks.Length; i++)
        {
            list.Add(new TaskData(tasks[i], type, groupIdx));
        }
    }

    /// <summary>
    /// After a config reload: points each task at its new config entry (same id and place in
    /// its group), keeping the progress.
    /// </summary>
    public void Init()
    {
        TaskConfig config = Main.Instance.ConfigMgr.GetConfig<TaskConfig>();
        List<TaskData> daily = dailyTaskData;
        for (int i = 0; i < daily.Count; i++)
        {
            if (!Relink(daily[i], config.mergerTask))
            {
                Relink(daily[i], config.watchAdTask);
            }
        }

        List<TaskData> achievements = achievementTaskData;
        for (int i = 0; i < achievements.Count; i++)
        {
            if (achievements[i].groupIdx < config.getShipTaskGroup.Length)
            {
                Relink(achievements[i], config.getShipTaskGroup[achievements[i].groupIdx].tasks);
            }
        }
    }

    private static bool Relink(TaskData data, Task[] tasks)
    {
        for (int i = 0; i < tasks.Length; i++)
        {
            if (tasks[i].id == data.taskConfig.id && tasks[i].indexInGroup == data.taskConfig.indexInGroup)
            {
                data.InitTaskData(tasks[i]);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A ship of carLevel entered a slot: every group of that level counts it.
    /// </summary>
    public void RecordTaskGroup(int carLevel)
    {
        TaskGroupRecordItem[] records = taskGroupRecord.records;
        if (records == null)
        {
            return;
        }
        for (int g = 0; g < records.Length; g++)
        {
            if (records[g].level == carLevel)
            {
                records[g].count++;
            }
        }

        List<TaskData> achievements = achievementTaskData;
        for (int i = 0; i < achievements.Count; i++)
        {
            achievements[i].count = records[achievements[i].groupIdx].count;
        }
    }

    /// <summary>
    /// One more step for the unfinished tasks of that type whose id is id.
    /// </summary>
    public void RecordTask(TaskType type, int id)
    {
        List<TaskData> list = GetTaskList(type);
        for (int i = 0; i < list.Count; i++)
        {
            TaskData data = list[i];
            if (!data.rewarded && data.taskConfig.id == id && data.count < data.taskConfig.count)
            {
                data.count++;
            }
        }
    }

    public bool CheckAllTaskGet()
    {
        return CheckTaskGet(TaskType.Daily) || CheckTaskGet(TaskType.Achievement);
    }

    /// <summary>
    /// Whether a shown task of that type is complete and not yet rewarded.
    /// </summary>
    public bool CheckTaskGet(TaskType type)
    {
        List<TaskData> list = GetTaskList(type);
        for (int i = 0; i < list.Count; i++)
        {
            TaskData data = list[i];
            if (!data.rewarded && data.count >= data.taskConfig.count && IsShown(data))
            {
                return true;
            }
        }
        return false;
    }

    public void RecordTaskRewarded(TaskData data)
    {
        data.rewarded = true;
        if (data.groupIdx != -1)
        {
            // The next task of the group is shown.
            taskGroupRecord.records[data.groupIdx].getRewardCount++;
        }
    }

    private List<TaskData> GetTaskList(TaskType type)
    {
        return type == TaskType.Daily ? dailyTaskData : achievementTaskData;
    }

    // Group tasks show one at a time, as TaskItemView.Refresh does.
    private bool IsShown(TaskData data)
    {
        return data.groupIdx == -1 || taskGroupRecord.records[data.groupIdx].getRewardCount == data.taskConfig.indexInGroup;
    }
}
