/*
 * Holds the data and open state for one gift box and rolls a car level for it when it is opened.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Gift
{
    public struct GiftContent
    {
        public int GiftID;
        public int CarLevel;
    }

    public GiftContent GiftData;

    public enum eGiftStat
    {
        Pack,
        Open
    }

    private int _giftid;
    private string _giftImagePath;
    private eGiftStat _giftStats;

    public void initData()
    {
        GiftData.GiftID = 0;
        GiftData.CarLevel = 1;
    }

    public eGiftStat GiftStat
    {
        get
        {
            return _giftStats;
        }
        set
        {
            if (_giftStats != value)
            {
                _giftStats = value;
                if (_giftStats == eGiftStat.Open)
                {
                }
            }
        }
    }

    /// <summary>
    /// The roll is 1 to 99, because the upper bound of Random.Range for ints is excluded. The odds
    /// are: 1–10 gives Level/2, 11–60 gives Level/2 - 2, 61–90 gives Level/2 - 1, and 91–99 gives
    /// Level/2 - 3. With Level 9 these are 4, 2, 3 and 1.
    /// </summary>
    public int OpenBox(int Level)
    {
        int roll = UnityEngine.Random.Range(1, 100);
        // Sets the field directly, so the GiftStat setter is not run here.
        _giftStats = eGiftStat.Open;
        if (roll <= 10)
        {
            return Level / 2;
        }
        else if (roll > 10 && roll <= 60)
        {
            return Level / 2 - 2;
        }
        else if (roll > 60 && roll <= 90)
        {
            return Level / 2 - 1;
        }
        else
        {
            return Level / 2 - 3;
        }
    }
}
