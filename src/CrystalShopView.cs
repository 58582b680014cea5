/*
 * Gem shop popup. Create loads the prefab, registers the view in GamingUIView and calls Setup,
 * which binds the close button and initialises each item. OnClose destroys the popup and clears
 * that registration.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CrystalShopView : MonoBehaviour
{
    public static void Create(Transform parent)
    {
        Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().CrystalShopViewAssetPath, (prefab, objs) =>
        {
            if (prefab)
            {
                prefab.transform.SetParent(parent, false);
                var view = prefab.GetComponent<CrystalShopView>();
                if (!view)
                {
                    view = prefab.gameObject.AddComponent<CrystalShopView>();
                }
                Main.Instance.GamingUIView.crystalShopView = view;
                Main.Instance.GamingUIView.crystalShopViewOpen = true;

                view.Setup();
            }
        });
    }
    
    int getGem;

    public Transform[] crystalShopItems;
    Button closeBtn;
    bool isDestroied;
    
    public void Setup()
    {
        closeBtn = transform.Find("Close").GetComponent<Button>();
        closeBtn.onClick.AddListener(OnClose);

        // Items pair by index with crystalShopItemDatas, so the config must have at least as many
        // entries as crystalShopItems.
        for (int i = 0; i < crystalShopItems.Length; ++i)
        {
            crystalShopItems[i].GetComponent<CrystalShopItemView>().Init(Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().crystalShopItemDatas[i], OnClose);
        }
    }
    
    public void OnClose()
    {
        // Close can come from the close button and from items given OnClose, so this guard makes a
        // second call do nothing.
        if (isDestroied)
        {
            return;
        }

        isDestroied = true;
        Destroy(gameObject);
        
        Main.Instance.GamingUIView.crystalShopViewOpen = false;
        Main.Instance.GamingUIView.crystalShopView = null;
    }
}
