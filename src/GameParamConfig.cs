/*
 * Tuning values for the game: times, gem counts, probabilities, guide words and tables for port
 * prices, discount cards, time props, module unlocks and crystal shop items. The small
 * serializable classes are the rows of those tables.
 */
using Framework;
using System;

// ReSharper disable once CheckNamespace
[Serializable]
public class CrystalShopItemData
{
    /// <summary>
    /// One crystal shop row: an amount with its price.
    /// </summary>
    public int count;
    public float price;
}
[Serializable]
public class PortData
{
    /// <summary>
    /// One port row: a level, its price and an increase value.
    /// </summary>
    public int level;
    public double price;
    public float increased;
}

[Serializable]
public class TimeProp
{
    public int hours;
    public int price;
}
[Serializable]
public class DiscountCardData
{
    public int level;
    public double price;
    public float decrease;
}
[Serializable]
public class UnlockModuleConfig
{
    /// <summary>
    /// Pairs a module with the level that unlocks it.
    /// </summary>
    public UnlockModuleEnum unlockEnum;

    public int level;
}
public class GameParamConfig : JScriptableObject
{
    public int speedUpKeepTime;
    public int eggDropIntervalTime;




    /// <summary>
    /// Every probability field starts at 1 in a new asset until the designer changes it.
    /// </summary>
    public float eggDrop1TypeProbability = 1f;
    public float eggDrop2TypeProbability = 1f;


    public int boxItemRewardGemCount;
    public int boxItemIncomeMultipleTime;
    public int boxItemTime;
    public int boxItemDay;
    public int boxItemSpeedUpTime;
    public int boxItemBottleCount;
    public float boxItemRewardGemProbability = 1f;
    public float boxItemIncomeMultipleProbability = 1f;
    public float boxItemTimeProbability = 1f;
    public float boxItemDayProbability = 1f;
    public float boxItemSpeedUpTimeProbability = 1f;
    public float boxItemBoxCountProbability = 1f;
    public int shopGemSellType1;
    public int shopGemSellType2;
    public int shopGemSellType3;

    public float freeUpgradeProbability = 1f;
    public int freeSellIntervalTime;
    public int signNormalGem;
    public int signVIPGem;
    public string guideWord1;
    public string guideWord2;
    public string guideWord3;

    public PortData[] portDatas;
    /// <summary>
    /// Colours are stored as strings.
    /// </summary>
    public string[] portLabelColor;
    public DiscountCardData[] discountCardDatas;
    public TimeProp[] timeProps;
    public UnlockModuleConfig[] unlockModuleConfigs;
    public int unlockFreeLevel;
    public float levelUpCloseBtnDelayTime;
    public float newCarCloseBtnDelayTime;
    /// <summary>
    /// List of level stages.
    /// </summary>
    public int[] levelUpShowRubyLvStage;
    public int speedUpCostGemCount;
    public int openBoxCostGemCount;
    public int offlineIncomeCostGemCount;
    public int incomeMultiple;
    public float closeShopShowADWithNoFreeProbability = 1f;
    public float closeShopShowADWithFreeProbability = 1f;
    public int helpUnlockLevel;
    public CrystalShopItemData[] crystalShopItemDatas;
}
