using UnityEngine;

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
