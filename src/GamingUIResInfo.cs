/*
 * List of resource-path sets for the gameplay screen, each naming the images for the background,
 * track, grid, bars and buttons, plus the grid button and money effect prefabs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GamingUIResInfoAsset : Framework.JScriptableObject
{
    /// <summary>
    /// Each entry is one complete set.
    /// </summary>
    public List<GamingUIResInfo> Infos;
}

[Serializable]
public class GamingUIResInfo
{
    public string Background;//背景图
    public string RaceTrack;//赛道
    public string CarGrid;//格子载体图
    public string LevelBar;//等级条
    public string MoneyBar;//金币条
    public string GemBar;
    public string DHBBar;//保险柜容量条
    public string ShopGroup;//商店
    public string SpeedUpBtn;//加速按钮
    public string TrashBtn;//垃圾箱按钮
    public string TaskButton;
    public string SettingBtn;
    public string StarArrowBtn;
    public string CarGridBtnLoadPath;
    public string MakeMoneyEffectPath;
}
