/*
 * Holds the current language in a static field behind a lazily created singleton. The language
 * starts as the 英文 member. GetLanguageType reads and writes that static, so every instance shares
 * one value.
 */
using UnityEngine;

public class GlobalLanguageConfig {

    private static readonly object _lock = new object();

    private static LanguageType _languageType = LanguageType.英文;

    public LanguageType GetLanguageType
    {
        get
        {
            return _languageType;
        }
        set
        {
            _languageType = value;
        }
    }

    #region Font
    private Font _font;
    public Font GetLanguageFont()
    {
        if (_font == null)
        {
        }

        return _font;
    }
    #endregion

    #region 单例
    private static GlobalLanguageConfig _instance;
    public static GlobalLanguageConfig Instance {
        get {
            if (_instance == null) {
                // The second null check inside the lock stops two threads that both passed the
                // first check from each creating an instance.
                lock (_lock) {
                    if (_instance == null) {
                        _instance = new GlobalLanguageConfig();
                    }
                }
            }
            return _instance;
        }
    }
    #endregion
}
