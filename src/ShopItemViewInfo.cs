/*
 * Wraps one shop goods row together with a price worked out by the caller.
 */
using Framework;
using UnityEngine;

public class ShopItemViewInfo
{
    /// <summary>
    /// Fixed at construction; the row's own price field is not used here.
    /// </summary>
    public readonly double Price;
    readonly goodsInfo _config;
    public ShopItemViewInfo(goodsInfo config,double nowPrice)
    {
        _config = config;
        Price = nowPrice;
    }
    /// <summary>
    /// These properties read the row on every access, so later edits to the row show up here.
    /// </summary>
    public int id{ get { return _config.carID; } }
    public string IconPath{ get { return _config.imagePath; } }
    public int openLevel{ get { return _config.openLevel;} }
    public int ruby { get { return _config.ruby; } }
    public string Name { get { return _config.name; } }
}
