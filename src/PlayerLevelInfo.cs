/*
 * Table of player levels, one row per level, read with 1-based level numbers.
 */
using Framework;
using System;

// ReSharper disable once CheckNamespace
[Serializable]
public class PlayerLevelInfoItem
{
    /// <summary>
    /// 升级所需经验
    /// </summary>
    public int expForLevel;
    
    /// <summary>
    /// 可驾驶汽车数量（后台上架汽车数至少为驾驶汽车数）
    /// </summary>
    public int driveCarNum;

    /// <summary>
    /// 可停放位数量
    /// </summary>
    public int parkingCarNum;

    /// <summary>
    /// 升级奖励金币
    /// </summary>
    public double upgradeAwardMoney;

    /// <summary>
    /// 升级奖励钻石
    /// </summary>
    public int upgradeAwardGem;
    
    /// <summary>
    /// 驾驶等级加成
    /// </summary>
    public float maxDriveBuff;

    /// <summary>
    /// 解锁该仓位的对应等级
    /// </summary>
    public uint above;
}
public class PlayerLevelInfo : JScriptableObject
{
    public PlayerLevelInfoItem[] playerLevelInfos;

    public PlayerLevelInfoItem GetPlayerInfoByLevel(int level)
    {
        // With 10 rows, level 10 reads index 9 and level 11 returns null; level 0 or below indexes
        // below zero and throws.
        if (level > playerLevelInfos.Length)
        {
            return null;
        }
        return playerLevelInfos[level - 1];
    }

    /// <summary>
    /// The maximum level equals the row count.
    /// </summary>
    public int GetMaxLevel() {
        return playerLevelInfos.Length;
    }
}
