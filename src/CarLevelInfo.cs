/*
 * Holds the designer table of car levels and maps a level number to its row. Levels 1 to N read
 * the array at level - 1. Level 100 gives a freshly built box item, and 99 or -1 give one cached
 * mergeMan item. Any other value logs an error and returns null.
 */
using System;
using Framework;
using UnityEngine;

// ReSharper disable once CheckNamespace

[Serializable]
public class CarLevelInfoItem
{
    public string name;
    public int level;
    public double lapReward;
    public int expForCompound;
    public float baseSpeed;
    public double price;
    public int[] dropLevel;
    public string parkingCarImg;
    public string racingCarImg;
    public CarLevelInfoItemType type;
}

public class CarLevelInfo : JScriptableObject
{
    public CarLevelInfoItem[] curCarLevelInfos;

    /// <summary>
    /// Not serialized, so the cached item never goes into the asset and is built on first use.
    /// </summary>
    [NonSerialized]
    CarLevelInfoItem mergeMan;

    public CarLevelInfoItem GetCarDataByLevel(int level)
    {
        if (level == 100)
        {
            // A new box item with level -2 is built on every call, so callers never share it.
            var box = new CarLevelInfoItem
            {
                name = "box",
                price = 0d,
                level = -2,
                racingCarImg = string.Empty,
                parkingCarImg = "Textures/UI@box",
                type = CarLevelInfoItemType.Box
            };
            return box;
        }

        if (level == 99 || level == -1)
        {
            // The item is rebuilt when it is missing or its image path is empty; otherwise the
            // same instance comes back each time.
            if (mergeMan == null || string.IsNullOrEmpty(mergeMan.parkingCarImg))
            {
                mergeMan = new CarLevelInfoItem();
                mergeMan.name = "mergeMan";
                mergeMan.price = 0d;
                mergeMan.level = -1;
                mergeMan.racingCarImg = string.Empty;
                mergeMan.parkingCarImg = "Textures/carrierdisplay_scene01_02@carrierdisplay_scene01_lv-1";
                mergeMan.type = CarLevelInfoItemType.Universal;
            }
            return mergeMan;
        }

        // For example, with 3 rows, level 3 reads index 2, while level 4 falls through to the
        // error.
        var index = level - 1;
        if (index >= 0 && index < curCarLevelInfos.Length)
        {
            return curCarLevelInfos[index];
        }

        Debug.LogError("*** CarLevelInfo.GetCarDataByLevel Error :: level = " + level + " , curCarLevelInfos.length = " + (curCarLevelInfos == null ? " null" : curCarLevelInfos.Length.ToString()));
        return null;
    }
}
