/*
 * Lazily created singleton that builds an English-to-Chinese word dictionary from the parallel
 * arrays in the LanguageWords config. The constructor reads the config manager, so it must not run
 * before the configs are loaded.
 */
using System.Collections.Generic;
using Framework;

// ReSharper disable once CheckNamespace
public class LanguageManager
{
    static LanguageManager _instance;
    public LanguageManager()
    {
        word = Main.Instance.ConfigMgr.GetConfig<LanguageWords>();
        GetLanguageWordsDic();
    }

    public static LanguageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LanguageManager();
            }

            return _instance;
        }
    }
    public Dictionary<string, string> _dic;
    private LanguageWords word;
    public void GetLanguageWordsDic()
    {
        _dic = new Dictionary<string, string>();
        // Entry i of enWords is the key for entry i of zhWords; a shorter zhWords array throws,
        // and a repeated English word makes Add throw.
        for (int i=0;i< word.enWords.Length;i++)
        {
            _dic.Add(word.enWords[i], word.zhWords[i]);
        }
    }
}
