/*
 * Shop goods rows, each with a car ID, money and ruby price, open level and image path.
 */
using System;
using Framework;
// ReSharper disable once CheckNamespace
[Serializable]
public class goodsInfo {
    public string name;
    public int carID;
    public double price;
    public int ruby;
    public int openLevel;
    public string imagePath;
}

public class ShopConfig : JScriptableObject{
     public goodsInfo[] GoodsInfos;
}
