/*
 * Text data for one language: system strings by ID, plot lines by ID, and task titles and
 * descriptions laid out like the task config, with merge tasks, watch-ad tasks and grouped ship
 * tasks.
 */
using System;

[Serializable]
public class LanguageData
{
    public LanguageType languageType;

    public SystemLanguageData[] systemInfos;

    public PlotLanguageData[] plotLanguageDatas;

    public TaskLanguageData taskLanguageData;
}

[Serializable]
public class SystemLanguageData
{
    public int ID;
    public string content;
}

[Serializable]
public class TaskLanguageData
{
    public TaskLanguageItemData[] mergerTask;
    public TaskLanguageItemData[] watchAdTask;
    public TaskLanguageGroupData[] getShipTaskGroup;
    /// <summary>
    /// Titles for task types.
    /// </summary>
    public string[] typeTitle;
}
[Serializable]
public class TaskLanguageItemData
{
    public int ID;
    public string title;
    public string describe;
}
[Serializable]
public class TaskLanguageGroupData
{
    /// <summary>
    /// Group index that ties these texts to a task group.
    /// </summary>
    public int groupIndex;
    public TaskLanguageItemData[] tasks;
}
[Serializable]
public class PlotLanguageData
{
    public int ID;
    public string[] content;
}
