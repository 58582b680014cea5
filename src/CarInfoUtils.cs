/*
 * Declares three enums: GetShowType, eCarState and the serializable CarLevelInfoItemType; none
 * sets explicit values, so each counts up from zero.
 */
using UnityEngine;

/// <summary>
/// 展示类型
/// </summary>
public enum GetShowType { 

    Vip,
    Ruby,
    Discount,
    AddSpeed,
    PortLevel,
    Bottle,
    Coin,
    TimeHour,
    TimeDay,
    Coin_buff,
}

public enum eCarState
{
    Standby,
    Racing,
    ShopPak,
    Egg,
    LuxEgg

}

[System.Serializable]
public enum CarLevelInfoItemType
{
    Normal,
    Universal,
    Box
}
