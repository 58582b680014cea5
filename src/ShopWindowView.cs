/*
 * Builds and runs the shop window, which has a car list and a construction list in two scroll
 * views switched by two tab buttons. CreateShopWindow queues an action. The first time it runs, it
 * loads the prefab, runs Setup, stores the view on GamingUIView, and parks it off-screen and
 * inactive. Later runs show the stored window, refresh shop data, item views and construction
 * order, and subscribe UpdateFirstNoMoneyItem to money changes. _onClose undoes this: it hides and
 * parks the window, advances the action queue, drops the mask and unsubscribes. ShopUpdate pairs
 * viewList entries with GameCarShop.InfoList by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopWindowView : MonoBehaviour
{
	private Button _CloseBtn;
	private ScrollRect _scrollView;
	private Transform _content;
	private ScrollRect _constructionScrollView;
	private Transform _constructionContent;

	//需要观看广告的控件
	public bool hasExitAd;			// 是否有关闭时观看的广告
	public bool watchedFreeAd;		// 是否看过关闭时的广告

	public bool buyByRuby;			// 是否使用宝石购买
	public int randomFreeNum;

	private double nowMoney;

	/// <summary>
	/// Car item views, one for each entry of GameCarShop.InfoList. ShopWindowItemView.Create
	/// receives this list, and ShopUpdate indexes it in step with InfoList.
	/// </summary>
	private List<ShopWindowItemView> viewList = new List<ShopWindowItemView>();
	private int freeMoveIdx;

	private List<ShopWindowConstructionItemView> constructionItemList = new List<ShopWindowConstructionItemView>();
    /// <summary>
    /// -1 means no tab has been chosen yet. RefreshSelectPanel treats that as its first call.
    /// Otherwise the value is a panelBtns index: 0 for ships, 1 for construction.
    /// </summary>
    [NonSerialized] public int curSelectIndex = -1;
	private Button[] panelBtns;
	/// <summary>
	/// Set by ShopUpdate to the item that shows the free button, and only when CanFreeBuy is true.
	/// Otherwise it keeps its previous value.
	/// </summary>
	public int canBuyHighestIdx;

	public static ShopWindowView CreateShopWindow()
	{

		// The work runs inside a queued action and a load callback. The value returned at the end
		// is read when this method returns, so it holds the window only if both have already run.
		QueueActionManager.AddAction("ShopWindowView", () =>
		{
			// The first pass only creates, sets up and hides the window. The else branch is what
			// actually displays it.
			if (!Main.Instance.GamingUIView.ShopWindow)
			{
				Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().ShopAssetPath,(prefab, objs) =>
				{
					if (prefab)
					{
						prefab.transform.SetParent(Main.Instance.TopCanvas.transform,false);
						var view = prefab.GetComponent<ShopWindowView>();
						if (!view)
						{
							view = prefab.gameObject.AddComponent<ShopWindowView>();
						}
						view.Setup();
						Main.Instance.GamingUIView.ShopWindow = view;
						// Parks the window at (9999, 9999) while inactive. The open branch moves
						// it back to zero, and _onClose parks it again.
						view.transform.position = Vector2.one * 9999;
					    view.gameObject.SetActive(false);

						if (SDKManager.HasInstance)
						{
							if (Main.Instance.guideFinish && !Main.Instance.IsMember)
							{
								// The roll is in [0, 1], and the threshold depends on CanFreeBuy.
								// With a threshold of 0.3, a roll of 0.25 asks the SDK whether a
								// close-shop ad is ready, and hasExitAd takes the answer. A roll
								// of 0.4 leaves hasExitAd false.
								float prob = UnityEngine.Random.Range(0f, 1f);
								if ((!Main.Instance.CanFreeBuy && prob <= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().closeShopShowADWithNoFreeProbability) ||
								    Main.Instance.CanFreeBuy && prob <= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().closeShopShowADWithFreeProbability)
								{
									SDKManager.Instance.HasAdIsReady(SDKManager.AdPlaceEnum.CloseShop, b => { view.hasExitAd = b; });
								}
							}
						}
					}
				});
			}
			else
			{
				Main.Instance.GamingUIView.shopWindowOpen = true;
				Main.Instance.GamingUIView.ShopWindow.transform.position = Vector2.zero;
				Main.Instance.GamingUIView.ShopWindow.gameObject.SetActive(true);
				if (MaskUIManager.HasInstance)
				{
					MaskUIManager.Instance.EnableMask(0.5f, null);
				}
				Main.Instance.GamingUIView.SetTopPartToTopParent();
				Main.Instance.GameCarShop.UpdateShopData();
				Main.Instance.GamingUIView.ShopWindow.ShopUpdate();
			    Main.Instance.GamingUIView.ShopWindow.sortConsturctionItem(true);
                // Subscribes on every open. _onClose unsubscribes, so each open must be matched by
                // a close or the handler stacks up.
                Main.Instance.GamePlayer.OnMoneyChange += Main.Instance.GamingUIView.ShopWindow.UpdateFirstNoMoneyItem;
			}
		});
		return Main.Instance.GamingUIView.ShopWindow;
	}
	private void Awake()
	{
		// Setup relies on these lookups, so they must run before it. panelBtns order (ship,
		// construction) defines the tab indices used by RefreshSelectPanel.
		_CloseBtn = transform.Find("Content/CloseBtn").GetComponent<Button>();
		_content = transform.Find("Content/ShipScrollView/Viewport/Content");
		_scrollView = transform.Find("Content/ShipScrollView").GetComponent<ScrollRect>();

		_constructionContent = transform.Find("Content/ConstructionScrollView/Viewport/Content");
		_constructionScrollView = transform.Find("Content/ConstructionScrollView").GetComponent<ScrollRect>();
		panelBtns = new[]
		{
			transform.Find("Content/shipBtn").GetComponent<Button>(),
			transform.Find("Content/constructionBtn").GetComponent<Button>()
		};
	}
	private void Start()
	{
	}

	/// <summary>
	/// Switches the highlight image and the visible scroll view between the two tabs. Picking the
	/// tab that is already selected does nothing.
	/// </summary>
	public void RefreshSelectPanel(int selectIndex)
	{
		// The first call ignores selectIndex and always opens the ship tab (0).
		if (curSelectIndex == -1)
		{
			curSelectIndex = 0;
			panelBtns[1].transform.Find("selectImage").gameObject.SetActive(false);
			panelBtns[0].transform.Find("selectImage").gameObject.SetActive(true);
			_scrollView.gameObject.SetActive(true);
			_constructionScrollView.gameObject.SetActive(false);
		}
		else if (selectIndex != curSelectIndex)
		{
			panelBtns[curSelectIndex].transform.Find("selectImage").gameObject.SetActive(false);
			panelBtns[selectIndex].transform.Find("selectImage").gameObject.SetActive(true);
		    if (selectIndex == 0)
		    {
                _scrollView.gameObject.SetActive(true);
                _constructionScrollView.gameObject.SetActive(false);
            }
		    else
		    {
                _scrollView.gameObject.SetActive(false);
                _constructionScrollView.gameObject.SetActive(true);
            }
            
			curSelectIndex = selectIndex;
		}
	}

	/// <summary>
	/// The language handler is bound only while the window is active, so each enable/disable pair
	/// adds and removes exactly one subscription.
	/// </summary>
	private void OnEnable()
	{
		Main.Instance.GamePlayer.OnLanguageTagChanged += _onLanguageChanged;
	}
	private void OnDisable()
	{
		Main.Instance.GamePlayer.OnLanguageTagChanged -= _onLanguageChanged;
	}

	void RepositionContent()
	{
	}

	void _innerShopUpdate(double m){}

    /// <summary>
    /// Runs on each money change while the shop is open. It calls SetBuyBtnGray on every car item
    /// view and does not read the money amount d.
    /// </summary>
    private void UpdateFirstNoMoneyItem(double d)
	{
        int i = 0;
	    if (Main.Instance.GamePlayer.MaxCarLevel < 6)
	        i = 1;
	    else
	        i = Main.Instance.GamePlayer.MaxCarLevel - 4;

        
        for (int cardIndex = 0; cardIndex < viewList.Count; cardIndex++)
	    {
            viewList[cardIndex].SetBuyBtnGray();
        }
    }

	private void OnDestroy()
	{
		_CloseBtn.onClick.RemoveAllListeners();
		if (viewList != null)
		{
			viewList.Clear();
			viewList = null;
		}
	}

	//解锁车辆回调
	public void ShopUpdate()
	{
		// Finds the item with the highest OpenLevel that does not exceed MaxOpenLevel, keeping the
		// earlier index on ties and falling back to 0. For example, OpenLevels 1, 2, 3 with
		// MaxOpenLevel 2 give maxidx 1.
		int maxidx = 0;
		for (int i = 0; i < viewList.Count; i++)
		{
			if (viewList[i].OpenLevel <= Main.Instance.GameCarShop.MaxOpenLevel)
			{
				if (viewList[i].OpenLevel > viewList[maxidx].OpenLevel)
				{
					maxidx = i;
				}
			}

			viewList[i].ItemUpdate(Main.Instance.GameCarShop.InfoList[i]);
			// Items below index 37 get the entry four places ahead as their unlock preview (item
			// 10 shows InfoList[14]). From 37 on, they show the last entry of the list.
			if (i < 37)
				viewList[i].ItemUpdateUnlock(Main.Instance.GameCarShop.InfoList[i + 4]);
			else
			{
				viewList[i].ItemUpdateUnlockFixed(Main.Instance.GameCarShop.InfoList[viewList.Count - 1]);
			}

			// The free button is cleared on every item first, so at most one item (maxidx) shows
			// it, and only when CanFreeBuy is true.
			viewList[i].IsShowFreeButton = false;
		}
		if (Main.Instance.CanFreeBuy) {
			viewList[maxidx].IsShowFreeButton = true;
			canBuyHighestIdx = maxidx;
		}
	}

	public void Setup()
	{
		List<ShopItemViewInfo> infoList = Main.Instance.GameCarShop.InfoList;
		for (int i = 0; i < panelBtns.Length; i++)
		{
			// Copies the loop index so each listener captures its own tab number rather than the
			// final value of i.
			int select = i;

			panelBtns[i].onClick.AddListener(() =>
			{
				RefreshSelectPanel(select);
			});
		}

		_CloseBtn.onClick.AddListener(_onClose);

		Action<int> createShopItem = i =>
		{
		    // On a successful BuyCar, this refreshes shop data, the car item views and the main
		    // shop button, then plays the buy sound. A failed purchase changes nothing here.
		    ShopWindowItemView.Create(_content, infoList[i], (id, p) =>
		    {
		        if (Main.Instance.GameCarShop.BuyCar(id, p))
		        {
		            Main.Instance.GameCarShop.UpdateShopData();
		            Main.Instance.GamingUIView.ShopWindow.ShopUpdate();
		            Main.Instance.GamingUIView.ShopGroup.UpdateMainShopButton();
		            Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex((int)EAudioType.Buy));
		        }
		    }, viewList);
		};

		if (infoList != null && infoList.Count > 0)
		{
			for (int i = 0; i < infoList.Count; i++)
			{
				createShopItem(i);
				// ShopUpdate runs once, after the last car item is created. With no car data, the
				// window is hidden instead.
				if (i == infoList.Count - 1)
				{
					ShopUpdate();
				}
			}
		}
		else
		{
			gameObject.SetActive(false);
		}

		var cInfoList = Main.Instance.GameCarShop.ConstructionInfoList;
		// With false, this only reorders the list, without moving transforms or updating items.
		sortConsturctionItem(false);
		if (cInfoList != null && cInfoList.Count > 0)
		{
			for (int i = 0; i < cInfoList.Count; i++)
			{
				ShopWindowConstructionItemView.Create(_constructionContent, cInfoList[i], OnBuyConstruction, constructionItemList);
				if (i == cInfoList.Count - 1)
				{
					// After the last construction item is created, the list is sorted and the
					// on-screen sibling order is applied.
					sortConsturctionItem(true);
				}
			}
		}

		_onLanguageChanged();
		RefreshSelectPanel(0);
	}

	/// <summary>
	/// Deducts price from DHB. Type 1 raises PortLevel and refreshes the end point's level display.
	/// Any other type raises discountCardLevel. Both show a GetView popup and then re-sort the
	/// construction list.
	/// </summary>
	private void OnBuyConstruction( int level, double price , int type )
	{
	    Main.Instance.GamePlayer.DHB -= price;
	    if (type == 1)
	    {
            Main.Instance.GamePlayer.PortLevel ++;
	        GetView.Create(QueueType.Normal, GetShowType.PortLevel, 0d, level);
            Main.Instance.GamingUIView.EndPoint.RefreshLv();
	    }
	    else
	    {
            Main.Instance.GamePlayer.discountCardLevel++;
            GetView.Create(QueueType.Normal, GetShowType.Discount, 0d, level);
        }
	    sortConsturctionItem(true);
	}

  
    /// <summary>
    /// Sorts construction items in place by ascending score. The base is -1000 for type 1 and 0 for
    /// type 2. An owned level (≤ current) adds its level, the next level adds -10000, and a locked
    /// level adds -100 + level. With PortLevel 3, port items at levels 4, 6 and 2 score -11000,
    /// -1094 and -998, in that order.
    /// </summary>
    public void sortConsturctionItem(bool isSortItem = true)
    {
        // sortList is the same object as constructionItemList, so the later loop indexes the
        // sorted list. List.Sort is not stable, so items with equal scores may swap.
        var sortList = constructionItemList;
        int portLevel = Main.Instance.GamePlayer.PortLevel;
        int discountCardLevel = Main.Instance.GamePlayer.discountCardLevel;
        sortList.Sort((xI, yI) =>
        {
            var x = xI.ItemInfo;
            var y = yI.ItemInfo;
            int xLevel = x.type == 1 ? x.pData.level : x.dData.level;
            int xCurLevel = x.type == 1 ? portLevel : discountCardLevel;
            int yLevel = y.type == 1 ? y.pData.level : y.dData.level;
            int yCurLevel = y.type == 1 ? portLevel : discountCardLevel;
            int xPow = -(2-x.type) * 1000;
            int yPow = -(2-y.type)*1000;
            if (xLevel <= xCurLevel)
            {
                xPow += xLevel;
            }
            if (yLevel <= yCurLevel)
            {
                yPow += yLevel;
            }
            if (xLevel == xCurLevel + 1)
            {
                xPow += -10000;
            }
            if (yLevel == yCurLevel + 1)
            {
                yPow += -10000;
            }
            if (xLevel > xCurLevel + 1)
            {
                xPow += -100 + xLevel;
            }
            if (yLevel > yCurLevel + 1)
            {
                yPow += -100 + yLevel;
            }
            
            if (xPow > yPow)
            {
                return 1;
            }
            else if (xPow == yPow)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        });

        if (isSortItem)
        {
            for (int i = 0; i < sortList.Count; i++)
            {
                // Makes the on-screen order follow the sorted order, then refreshes each item.
                constructionItemList[i].transform.SetSiblingIndex(i);
                constructionItemList[i].ItemUpdate();
            }
        }
    }
	public ShopWindowItemView GetItemByIndex(int idx)
	{
		return viewList[idx];
	}

	public void _onClose()
	{
		if (SDKManager.HasInstance)
		{
			//埋点统计
			if (hasExitAd || buyByRuby)
			{
				if (!watchedFreeAd && !Main.Instance.GamingUIView.freeUpgradeViewOpen)
				{
						SDKManager.Instance.RequestAd(SDKManager.AdPlaceEnum.CloseShop);
				}
			}
			SDKManager.Instance.RecordEvent(SDKManager.EventEnum.CloseShop);
		}
		transform.position = Vector2.one * 9999;
		gameObject.SetActive(false);
		Main.Instance.GamingUIView.shopWindowOpen = false;

        // Lets the next queued UI action run now that the shop has closed.
        QueueActionManager.Next();
	    if (MaskUIManager.HasInstance)
		{
			MaskUIManager.Instance.DisableMask(0.5f, null);
		}
		Main.Instance.GamingUIView.SetTopPartToMainParent();
		// Pairs with the subscription made when the window opens.
		Main.Instance.GamePlayer.OnMoneyChange -= UpdateFirstNoMoneyItem;
	}

	private void _onLanguageChanged()
	{

	}
}
