/*
 * A speed-up confirmation popup with gem, free (ad) and close buttons. Create loads the prefab
 * under parent, sets speedUpConfirmOpen, and passes three callbacks to Setup. Setup enables the
 * mask, shows the gem cost, wires the buttons and loads an icon chosen by speedUpMultiple. Each
 * button disables the mask, destroys the popup and clears speedUpConfirmOpen. The close and gem
 * paths run closeAction; the free path runs watchADAction instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpeedUpConfirmView : MonoBehaviour
{
	private Action successAction;
	private Action watchADAction;
	private Action closeAction;

	private Button closeBtn;
	private Button gemBtn;
    private Button adBtn;

	public static void Create(Transform parent, Action successAction, Action watchADAction, Action closeAction)
	{
		Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().SpeedUpConfirmViewAssetPath, (prefab, objs) =>
		{
			if (prefab)
			{
				prefab.transform.SetParent(parent, false);
				var view = prefab.GetComponent<SpeedUpConfirmView>();
				if (!view)
				{
					view = prefab.gameObject.AddComponent<SpeedUpConfirmView>();
				}

				Main.Instance.GamingUIView.speedUpConfirmOpen = true;

				view.Setup(successAction, watchADAction, closeAction);
			}
		});
	}

	public void Setup(Action successAction, Action watchADAction, Action closeAction)
	{
		MaskUIManager.Instance.EnableMask(0.5f, null);

		this.successAction = successAction;
		this.watchADAction = watchADAction;
		this.closeAction = closeAction;

		closeBtn = transform.Find("Close").GetComponent<Button>();
		gemBtn = transform.Find("GemButton").GetComponent<Button>();
        adBtn = transform.Find("FreeButton").GetComponent<Button>();
		gemBtn.transform.Find("Text").GetComponent<Text>().text = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpCostGemCount.ToString();

		closeBtn.onClick.AddListener(OnCloseClick);
		gemBtn.onClick.AddListener(OnGemBtnClick);
		adBtn.onClick.AddListener(OnFreeBtnClick);
		// Uses the "sheet@sprite" form that SpritesCacheManager.LoadSpriteHook splits. A multiple
		// of 2 gives "Textures/UI@2XSpeed", which is sheet "Textures/UI" and sprite "2XSpeed".
		string assetPath = "Textures/UI@" + Main.Instance.GamePlayer.speedUpMultiple.ToString() + "XSpeed";
		Framework.ResourcesLoadBridge.LoadSprite(assetPath, (sp, obj) =>
		{
			if (sp)
			{
				var image = transform.Find("Top/Icon").GetComponent<Image>();
				image.sprite = sp;
				image.SetNativeSize();
			}
		});
	}

	private void OnCloseClick()
	{
		MaskUIManager.Instance.DisableMask(0.5f, null);
		// closeAction runs on every exit through this method, including after a gem purchase and
		// after redirecting to the crystal shop.
		closeAction();
		Destroy(gameObject);
		Main.Instance.GamingUIView.speedUpConfirmOpen = false;
	}

	private void OnGemBtnClick()
	{
		//宝石购买
		if (Main.Instance.GamePlayer.Gem < Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpCostGemCount)
		{
			// With too few gems, the crystal shop opens and the popup closes without running
			// successAction.
			CrystalShopView.Create(Main.Instance.TopCanvas.transform);
			OnCloseClick();
		}
		else
		{
			Main.Instance.GamePlayer.Gem -= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpCostGemCount;
			// successAction runs before closeAction, because OnCloseClick follows.
			successAction();
			OnCloseClick();
			if (SDKManager.HasInstance)
			{
				//埋点统计
				SDKManager.Instance.RecordEvent(SDKManager.EventEnum.DoubleSpeedClick);
			}
		}
	}

	private void OnFreeBtnClick()
	{
		// The ad path runs only watchADAction. closeAction is not called here.
		watchADAction();
		MaskUIManager.Instance.DisableMask(0.5f, null);
		Destroy(gameObject);
		Main.Instance.GamingUIView.speedUpConfirmOpen = false;
	}
}
