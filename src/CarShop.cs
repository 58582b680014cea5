/*
 * Builds the car shop's display list from ShopConfig, pricing each good by how often the player
 * has bought that car, and caches it together with the highest open level. init must run before
 * the first InfoList read, because UpdateShopData reads shopConfig. BuyCar checks slot space and
 * then money; it either drops a gift box, counts the purchase and charges the price, or creates
 * the car directly and passes it with the price to GamePlayer. The construction list joins port
 * upgrades and discount cards from GameParamConfig, tagged by type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 车辆商店数据
/// </summary>
public class CarShop
{
    public enum eErrorType
    {
        None,
        NoSpace,
        NoMoney
    }

    // 商店配置数据
    private ShopConfig shopConfig ;

    // 商店展示数据集合
    private List<ShopItemViewInfo> _InfoList;

    //维修改建-道具列表
    private List<ShopConstructionItemViewInfo> _ConstructionInfoList;

    private int _MaxOpenLevel = -1;

    /// <summary>
    /// 商店列表中显示等级最高的车
    /// </summary>
    public int MaxOpenLevel
    {
        get
        {
            // -1 marks the level as not yet computed; it is filled on the first read and changes
            // afterwards only when UpdateMaxOpenLevel is called.
            if (_MaxOpenLevel == -1)
            {
                UpdateMaxOpenLevel();
            }
            return _MaxOpenLevel;
        }
    }

   // 更新商店列表中展示等级最高车
    public void UpdateMaxOpenLevel()
    {
        int maxOpenLevel = 1;

        for (int i = 0; i < InfoList.Count; i++)
        {
            // Picks the highest openLevel not above the player's MaxCarLevel, starting from 1;
            // open levels 1, 3 and 6 with MaxCarLevel 5, for example, give 3.
            if (Main.Instance.GamePlayer.MaxCarLevel >= InfoList[i].openLevel
                && InfoList[i].openLevel >= maxOpenLevel)
            {
                maxOpenLevel = InfoList[i].openLevel;
            }
        }
        _MaxOpenLevel = maxOpenLevel;
    }

    public double MaxLevelCarPrice
    {
        get{
            // Uses the same selection as UpdateMaxOpenLevel but returns that item's Price. When
            // open levels are equal the later item wins, and 0 is returned if no item qualifies.
            int maxOpenLevel = 1;
            double price =0f;
            for (int i = 0; i < InfoList.Count; i++)
            {
                if (Main.Instance.GamePlayer.MaxCarLevel >= InfoList[i].openLevel
                    && InfoList[i].openLevel >= maxOpenLevel)
                {
                    maxOpenLevel = InfoList[i].openLevel;
                    price = InfoList[i].Price;
                }
            }
            return price;
        }
    }

    public List<ShopItemViewInfo> InfoList
    {
        get
        {
            if (_InfoList == null)
            {
                // The list is built on first read and is not rebuilt after purchases unless
                // UpdateShopData is called again.
                UpdateShopData();
            }
            return _InfoList;
        }
    }

    // 更新商店数据
    public  void UpdateShopData()
    {
        List<ShopItemViewInfo> datas = new List<ShopItemViewInfo>();

        goodsInfo[] info = shopConfig.GoodsInfos;

        if (info != null && info.Length > 0)
        {
            for (int i = 0; i < info.Length; i++)
            {
                // CarBuyCount is indexed by carID - 1, so a carID of 0 or one beyond the array
                // would throw here.
                int count = Main.Instance.GamePlayer.CarBuyCount[info[i].carID - 1];//金币查询数组

                double _price;

                if (count < 1)//当该车第一次购买时
                {
                    _price = info[i].price;
                }
                else//购买之后
                {   
                    // After the first purchase, the base price grows by 17.5% per purchase, or by
                    // 7% for carID 1; a price of 100 bought twice, for example, costs 100 × 1.175²
                    // ≈ 138.06.
                    if (info[i].carID > 1)
                    {
                        _price = info[i].price * Mathf.Pow(1.175f, count);
                    }
                    else
                    {
                        _price = info[i].price * Mathf.Pow(1.07f, count);
                    }
                }
                ShopItemViewInfo item = new ShopItemViewInfo(info[i], _price);

                datas.Add(item);
            }
        }

        _InfoList = datas;
    }

    public void init(){
         shopConfig = Main.Instance.ConfigMgr.GetConfig<ShopConfig>();
    }

    public ShopItemViewInfo GetShopInfoByLevel(int level)
    {
        var list = InfoList;
        for (int i = 0; i < list.Count; i++)
        {
            // Matches on the item's id, not on its openLevel.
            if (list[i].id == level)
            {
                return list[i];
            }
        }
        return null;
    }


    // 模拟商店的爆炸盒掉落机制概率进行购买逻辑
    public bool BuyCar(int id , double price , bool isDropBottle = true)        
    {
        // Space is checked before money, so a full set of slots reports NoSpace even when the
        // player cannot afford the car.
        eErrorType errorType = ConditionCheck(price);       //买不起 无地方放

        if (errorType == eErrorType.None)
        {
            if (isDropBottle)
            {
                GiftManager.Instance.CreateGiftByLevel(id, eCarState.ShopPak);      //掉落爆炸盒
                // Only the gift-box path counts the purchase and deducts money here; the direct
                // path hands the price to GetNewCarFromShop.
                Main.Instance.GamePlayer.CarBuyCount[id - 1]++;                     //当买车时--- 玩家已购买车的集合数据+1
                Main.Instance.GamePlayer.Money -= price;
            }
            else//广告一次性打开所有宝箱操作  不掉落宝箱，直接随机出车
            {
                Car car = CarManager.CreateCar(id);
                Main.Instance.GamePlayer.GetNewCarFromShop(car, price);         //直接在插槽中掉车
            }
            return true;
        }
        else
        {
            DialogManger.Instance.OpenTextDialog(Main.Instance.ConfigMgr.GetConfig<MultiLanguageConfig>().GetSystemInfosByID(GlobalLanguageConfig.Instance.GetLanguageType, (int)SystemInfoId.carNoPlace));
            return false;
        }
    }

    //购买条件判断
    public eErrorType ConditionCheck(double price)
    {
        //插槽判断
        if (!Main.Instance.GamePlayer.CarMgr.HasPlace())
        {
            return eErrorType.NoSpace;
        }

        if (Main.Instance.GamePlayer.Money < price)
        {
            return eErrorType.NoMoney;
        }
        return eErrorType.None;
    }

    /// <summary>
    /// 维护改建-道具列表
    /// </summary>
    public List<ShopConstructionItemViewInfo> ConstructionInfoList
    {
        get
        {
            // Built once: port upgrade entries come first with type 1, then discount cards with
            // type 2, and each entry carries only the data for its own type, with the other left
            // null.
            if (_ConstructionInfoList == null)
            {
                GameParamConfig gameParamConfig = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();
                _ConstructionInfoList = new List<ShopConstructionItemViewInfo>();
                for (int i = 0; i < gameParamConfig.portDatas.Length; i++)
                {
                    _ConstructionInfoList.Add(new ShopConstructionItemViewInfo(1, gameParamConfig.portDatas[i], null));
                }

                for (int i = 0; i < gameParamConfig.discountCardDatas.Length; i++)
                {
                    _ConstructionInfoList.Add(new ShopConstructionItemViewInfo(2, null, gameParamConfig.discountCardDatas[i]));
                }
            }
            return _ConstructionInfoList;
        }
    }
}

/// <summary>
/// 维护改建-道具名购买展示数据
/// </summary>
public class ShopConstructionItemViewInfo
{
    // 1:收费站升级 2:优惠券
    public int type;
    public PortData pData;
    public DiscountCardData dData;

    public ShopConstructionItemViewInfo(int type, PortData pData, DiscountCardData dData)
    {
        this.type = type;
        this.pData = pData;
        this.dData = dData;
    }
}
