/*
 * Game-wide asset settings: the game name, load paths for the UI prefabs (shop, level-up, box,
 * tasks, rank, guide, settings and others), plus lists of reward item paths and audio paths. It
 * holds only data edited in the asset.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
 


[Serializable]
public class GameInfo: Framework.JScriptableObject
{

    public string GameName;

    #region UI相关

    public string ShopAssetPath;

    public string ShopItemAssetPath;

    public string LevelUpViewAssetPath;

    public string NewCarShowAssetPath;

    public string BoxViewAssetPath;

    public string FreeUpgradeViewAssetPath;

    public string TaskViewAssetPath;

    public string TaskItemAssetPath;

    public string CrystalShopViewAssetPath;

    public string SpeedUpConfirmViewAssetPath;

    public string RankViewAssetPath;

    public string RankItemAssetPath;
    public string CollectNotifyViewAssetPath;

    public string DoubleSpeedViewAssetPath;

    public string NewGuideViewAssetPath;
    public string NoviceguidanceEffectAssetPath;
    public string SettingWindowAssetPath;
    #endregion

    /// <summary>
    /// The reward prefab paths and audio paths are lists, so entries are read by position.
    /// </summary>
    public List<string> RewardItemAssetPaths;

    public List<string> AudioAssetLoadPaths;

    public string ShopConstructionItemAssetPath;

    // Hot update server address.
    public string HotUpdateURL;
}
