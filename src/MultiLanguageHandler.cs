/*
 * Copies localized text for the current language out of MultiLanguageConfig into live config
 * objects. It overwrites task titles and descriptions in TaskConfig's three task collections and
 * the content of Dialog items. It returns without changes when no MultiLanguageConfig is loaded.
 * Tasks are paired by array position, so each language array must line up with the TaskConfig
 * array it feeds and be at least as long, or indexing throws.
 */
using UnityEngine;


public class MultiLanguageHandler
{
    public MultiLanguageHandler()
    {
    }

    public static void ParseMultiLanguage()
    {
        if (!Main.Instance.ConfigMgr.isExistConfig<MultiLanguageConfig>())
        {
            return;
        }

        MultiLanguageConfig multiLanguageConfig = Main.Instance.ConfigMgr.GetConfig<MultiLanguageConfig>();

        TaskConfig taskConfig = Main.Instance.ConfigMgr.GetConfig<TaskConfig>();

        /* 任务配置中的数据更新 */
        for (int i = 0; i < taskConfig.mergerTask.Length; i++)
        {
            // Values are overwritten in place, so running this again after a language change swaps
            // in the new language's text; e.g. mergerTask[2] always takes the language's
            // mergerTask[2].
            taskConfig.mergerTask[i].title 
                        = multiLanguageConfig.languageDataDic[GlobalLanguageConfig.Instance.GetLanguageType].taskLanguageData.mergerTask[i].title;
            taskConfig.mergerTask[i].describe
                        = multiLanguageConfig.languageDataDic[GlobalLanguageConfig.Instance.GetLanguageType].taskLanguageData.mergerTask[i].describe;
        }

        for (int i = 0; i < taskConfig.watchAdTask.Length; i++) 
        {
            taskConfig.watchAdTask[i].title
                        = multiLanguageConfig.languageDataDic[GlobalLanguageConfig.Instance.GetLanguageType].taskLanguageData.watchAdTask[i].title;
            taskConfig.watchAdTask[i].describe
                        = multiLanguageConfig.languageDataDic[GlobalLanguageConfig.Instance.GetLanguageType].taskLanguageData.watchAdTask[i].describe;
        }

        for (int i = 0; i < taskConfig.getShipTaskGroup.Length; i++)
        {
            // Groups and the tasks inside them are both matched by index, so group i's task j
            // takes the language data's group i, task j.
            for (int j = 0; j < taskConfig.getShipTaskGroup[i].tasks.Length; j++)
            {
                taskConfig.getShipTaskGroup[i].tasks[j].title
                = multiLanguageConfig.languageDataDic[GlobalLanguageConfig.Instance.GetLanguageType].taskLanguageData.getShipTaskGroup[i].tasks[j].title;

                taskConfig.getShipTaskGroup[i].tasks[j].describe
                = multiLanguageConfig.languageDataDic[GlobalLanguageConfig.Instance.GetLanguageType].taskLanguageData.getShipTaskGroup[i].tasks[j].describe;
            }
        }


        /* PlotLanguageData */
        var dialogConfig = Main.Instance.ConfigMgr.GetConfig<Dialog>();

        // Only the chosen language's entry is read; plot text is stored as a flat array rather
        // than being split by task kind.
        var plotData = multiLanguageConfig.languageDataDic[GlobalLanguageConfig.Instance.GetLanguageType].plotLanguageDatas;

        for (int i = 0; i < plotData.Length; i++)
        {
            // Dialog items are looked up by each plot entry's ID rather than by position, so plot
            // entries may come in any order.
            dialogConfig.GetItemByID(plotData[i].ID).content = plotData[i].content;
        }
    }
} 
