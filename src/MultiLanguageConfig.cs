/*
 * Holds per-language text and looks up system strings. The dictionary keyed by language type is
 * built on first access and rebuilt whenever it is empty.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;

public class MultiLanguageConfig : JScriptableObject
{
    public LanguageData[] languageInfos;

    Dictionary<LanguageType, LanguageData> _languageDataDic;

    public Dictionary<LanguageType, LanguageData> languageDataDic
    {
        get
        {
            if (_languageDataDic == null || _languageDataDic.Count <= 0)
            {
                InitLanguageDataDic();
            }

            return _languageDataDic;
        }
        
    }

    void InitLanguageDataDic()
    { 
        _languageDataDic = new Dictionary<LanguageType, LanguageData>();
        for (int i = 0; i < languageInfos.Length; i++)
        {
            // A repeated languageType makes Add throw.
            _languageDataDic.Add(languageInfos[i].languageType, languageInfos[i]);
        }
    }

    public string GetSystemInfosByID(LanguageType languageType ,int ID)
    {
        var dic = languageDataDic;
        // A language that is not in the dictionary throws KeyNotFoundException; an unknown ID
        // returns null.
        SystemLanguageData[] datas = dic[languageType].systemInfos;
        for (int i = 0; i < datas.Length; i++)
        {
            if (datas[i].ID == ID)
            {
                return datas[i].content;
            }
        }

        return null;
    }

}

public enum LanguageType
{
    英文,
    葡萄牙文,
    西班牙文,
    德语,
    中文,
    日文
}

public enum UnlockModuleEnum {
    Rank,
    Task,
    Boots,
    Roulette
}
