/*
 * Shows the reward popup for an item the player has received. The static Create methods queue the
 * popup on QueueActionManager under the GetView queue name. The public overload maps each
 * GetShowType to an icon path, label and layout. When the queued action runs, it loads the prefab,
 * attaches it to the top canvas and calls Setup, which finds the child widgets and fills in either
 * the plain label or the special level panel. On confirm, the view plays the effect for that
 * reward type and applies the reward. It then destroys itself and calls QueueActionManager.Next so
 * the next queued popup can run.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using Framework;

/// <summary>
/// General item get panel.
/// </summary>
public class GetView : MonoBehaviour 
{
    /// <summary>
    /// The icon.
    /// </summary>
    private Image icon; 
    /// <summary>
    /// The label.
    /// </summary>
	private Text label; 
    /// <summary>
    /// The label object.
    /// </summary>
	private GameObject specialLabelObj;
    /// <summary>
    /// The confirm button.
    /// </summary>
	private Button confirmBtn;
    /// <summary>
    /// The special node.
    /// </summary>
	private GameObject specialNode;
    /// <summary>
    /// The image - Special Label background.
    /// </summary>
	private Image specialLabelBg1;
    /// <summary>
    /// The image - Special Label background 2.
    /// </summary>
    private Image specialLabelBg2;
    /// <summary>
    /// The special text1.
    /// </summary>
    private Text specialText1;
    /// <summary>
    /// The special text2.
    /// </summary>
    private Text specialText2;
    /// <summary>
    /// The special text3.
    /// </summary>
    private Text specialText3;
	/// <summary>
	/// The gold object.
	/// </summary>
	private GameObject goldObj;
    /// <summary>
    /// The add number.
    /// </summary>
    private double AddNum;
    /// <summary>
    /// The type of the show.
    /// </summary>
    private GetShowType showType;

	/// <summary>
    /// Create the specified queueType, imgPath, labelStr, type and level.
    /// </summary>
    /// <param name="queueType">Queue type.</param>
    /// <param name="imgPath">Image path.</param>
    /// <param name="labelStr">Label string.</param>
    /// <param name="type">Type.</param>
    /// <param name="level">Level.</param>
	private static void Create(QueueType queueType, string imgPath, string labelStr, GetEnum type = GetEnum.Normal, int? level = null, double addNum = 0, GetShowType showType = GetShowType.Ruby)
	{
		// The popup is built inside a deferred action, so nothing is loaded until the queue
		// reaches this entry.
		Action action = () =>
		{
			ResourcesLoadBridge.LoadPrefab("UIPrefabs/PopUpUI/GetView", (prefab, objs) =>
				{
					if (prefab)
					{
						prefab.transform.SetParent(Main.Instance.TopCanvas.transform);
						prefab.transform.localScale = Vector3.one;
						// Uses the GetView already on the prefab, or adds one if the prefab has
						// none, so Setup always has a component to run on.
						GetView view = prefab.GetComponent<GetView>();
						if (!view)
						{
							view = prefab.gameObject.AddComponent<GetView>();
						}
						view.Setup(queueType, imgPath, labelStr, type, level, addNum, showType);
						// Play appear sound
						AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(11));
					}
				});
		};

        // Put the action into the queue.
		switch (queueType)
		{
		// Normal appends to the end of the queue, and AddFirst puts the popup at the front.
		// AddFirstAndExe puts it at the front through AddFirstActionExecute. Any other queueType
		// matches no case, so the popup is never queued.
		case QueueType.Normal:
			QueueActionManager.AddAction(QueueActionName.GetView, action);
			break;
		case QueueType.AddFirst:
			QueueActionManager.AddFirstAction(QueueActionName.GetView, action);
			break;
		case QueueType.AddFirstAndExe:
			QueueActionManager.AddFirstActionExecute(QueueActionName.GetView, action);
			break;
		}
	}

    /// <summary>
    /// Each branch sets the icon and the text for one reward type. Ruby, Coin and the time rewards
    /// format num through MoneyUnit, while Bottle adds num as it is, for example "+3". Discount and
    /// PortLevel pass the level and an amount of 0, because they show a level instead of a
    /// quantity. A type with no matching branch creates nothing.
    /// </summary>
    public static void Create(QueueType queueType, GetShowType type, double num, int? level = null)
	{
        if (type == GetShowType.Vip)
        {
            // VIP, speed and coin-buff rewards pass an empty label, because Setup writes their
            // text through the special label or shows nothing.
            Create(queueType, "Textures/zhujiemian@VIP", string.Empty, GetEnum.Normal, null, num, type);
        }
		else if (type == GetShowType.Ruby)
		{
			Create(queueType, "Textures/public1@ruby_big", "+" + MoneyUnit.MoneyToStr(num), GetEnum.Normal, null, num, type);
		}
		else if (type == GetShowType.Discount)
		{
			Create(queueType, "Textures/shangdian@shop_shipyard", string.Empty, GetEnum.ShipyardLvUp, level,0, type);
        }
        else if(type == GetShowType.AddSpeed)
        {
            Create(queueType, "Textures/public1@speed_buff", string.Empty, GetEnum.Normal, null, num, type);
        }
		else if (type == GetShowType.PortLevel)
		{
			Create(queueType, "Textures/shangdian@shop_port", string.Empty, GetEnum.PortLvUp, level,0, type);
		}
		else if (type == GetShowType.Bottle)
		{
			Create(queueType, "Textures/public1@bottle3_big", "+" + num, GetEnum.Normal, null, num, type);
		}
		else if (type == GetShowType.Coin)
		{
			Create(queueType, "Textures/public2@gold_big", "+" + MoneyUnit.MoneyToStr(num), GetEnum.Normal, null, num, type);
		}
        else if(type == GetShowType.Coin_buff)
        {
            Create(queueType, "Textures/public1@coin_buff", string.Empty, GetEnum.Normal, null, num, type);
        }
		else if (type == GetShowType.TimeHour)
		{
			Create(queueType, "Textures/turntable@time1", "+" + MoneyUnit.MoneyToStr(num), GetEnum.Normal, null, num, type);
		}
		else if (type == GetShowType.TimeDay)
		{
			Create(queueType, "Textures/turntable@time2", "+" + MoneyUnit.MoneyToStr(num), GetEnum.Normal, null, num, type);
		}
	}

	// Use this for initialization
	void Start()
    {
		
    }
	
	// Update is called once per frame
	void Update()
    {

    }

    /// <summary>
    /// Setup the specified imgPath, labelStr, type and level.
    /// </summary>
    /// <param name="imgPath">Image path.</param>
    /// <param name="labelStr">Label string.</param>
    /// <param name="type">Type.</param>
    /// <param name="level">Level.</param>
	public void Setup(QueueType queueType, string imgPath, string labelStr, GetEnum type, int? level, double addNum, GetShowType sType)
	{
        // Init variables.
        // Stores referance on components and objects to be used later.
        AddNum = addNum;
        showType = sType;
        // The child names Icon, Label, SpecialLabel, ConfirmBtn, SpecialNode, LabelBg1, LabelBg2,
        // Text1 to Text3 and Label/Gold must exist in the prefab, or these lookups fail while the
        // view is set up.
        this.icon = this.transform.Find("Icon").GetComponent<Image>();
        this.label = this.transform.Find("Label").GetComponent<Text>();
        this.specialLabelObj = this.transform.Find("SpecialLabel").gameObject;
        // The special label, the special node and the gold marker start hidden, and only the
        // branches below turn back on the ones that type uses.
        this.specialLabelObj.SetActive(false);
        this.confirmBtn = this.transform.Find("ConfirmBtn").GetComponent<Button>();
        this.specialNode = this.transform.Find("SpecialNode").gameObject;
        this.specialNode.SetActive(false);
        this.specialLabelBg1 = specialNode.transform.Find("LabelBg1").GetComponent<Image>();
        this.specialLabelBg2 = specialNode.transform.Find("LabelBg2").GetComponent<Image>();
        this.specialText1 = specialNode.transform.Find("Text1").GetComponent<Text>();
        this.specialText2 = specialNode.transform.Find("Text2").GetComponent<Text>();
		this.specialText3 = specialNode.transform.Find("Text3").GetComponent<Text>();
		this.goldObj = this.label.transform.Find("Gold").gameObject;
		this.goldObj.SetActive (false);
        // Register onClick event
        confirmBtn.onClick.AddListener(OnConfirmBtnClick);
        // Load the icon from path.
        ResourcesLoadBridge.LoadSprite(imgPath,(Sprite sp, object[] obj)=>
		{
			if (sp)
			{
				icon.sprite = sp;
				icon.SetNativeSize();
			}
		});
        // Init the label text.
        this.label.text = string.Empty;

		// The hour and day time rewards also show the gold marker next to the amount.
		if(sType == GetShowType.TimeDay || sType == GetShowType.TimeHour)
		{
			this.goldObj.SetActive (true);
		}
        // Depend on the type language match to the correct language string.
        LanguageMatch match = this.label.GetComponent<LanguageMatch>();
        LanguageMatch specialLanguageMatch = this.specialLabelObj.GetComponent<LanguageMatch>();
        // Defaults to the special label, and the Normal branch switches back to the plain label
        // when it has no special text.
        this.specialLabelObj.SetActive(true);
        this.label.gameObject.SetActive(false);
        switch (type)
        {
            case GetEnum.Normal:
                // Speed and coin-buff rewards write addNum through LanguageMatch with their own
                // text ids. Every other Normal reward shows labelStr in the plain label.
                if(sType == GetShowType.AddSpeed)
                {
                    specialLanguageMatch.SetMatchLanguageConteny(89, addNum.ToString());
                }
                else if(sType == GetShowType.Coin_buff)
                {
                    specialLanguageMatch.SetMatchLanguageConteny(88, addNum.ToString());
                }
                else
                {
                    this.label.gameObject.SetActive(true);
                    this.specialLabelObj.SetActive(false);
                    this.label.text = labelStr;
                }
                break;
            case GetEnum.ShipyardLvUp:
                this.specialNode.SetActive(true);
                // Load assets for shipyard upgrade level.
                ResourcesLoadBridge.LoadSprite("Textures/shangdian@shipyard_bg", (Sprite sp, object[] obj) =>
            {
                if (sp)
                {
                    this.specialLabelBg2.sprite = sp;
                    // Without a level, only the background sprite is set and the level texts stay
                    // as the prefab left them.
                    if (!level.HasValue)
                        return;
                    this.specialText1.text = "lv." + level;
                    // Config lists are indexed from zero, so level 1 reads entry 0. A decrease of
                    // 0.8 gives round((1 - 0.8) * 100) = 20, which is shown as "20%".
                    int percent = Mathf.RoundToInt((1 - Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().discountCardDatas[level.Value - 1].decrease) * 100);
                    this.specialText2.text = percent + "%";
                    Color color = new Color();
                    // The config stores colours without the leading '#', so it is added here
                    // before parsing.
                    ColorUtility.TryParseHtmlString("#" + Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().portLabelColor[level.Value - 1], out color);
                    this.specialLabelBg1.color = color;
                    specialLanguageMatch.SetMatchLanguageConteny(86, percent.ToString());
                }
            });
                break;
            case GetEnum.PortLvUp:
                this.specialNode.SetActive(true);
                // Load assets for port upgrade level.
                ResourcesLoadBridge.LoadSprite("Textures/shangdian@shop_port_icon", (Sprite sp, object[] obj) =>
            {
                if (sp)
                {
                    this.specialLabelBg2.sprite = sp;
                    if (!level.HasValue)
                        return;
                    this.specialText1.text = "lv." + level;
                    this.specialText2.text = string.Empty;
                    this.specialText3.text = string.Empty;
                    Color color = new Color();
                    ColorUtility.TryParseHtmlString("#" + Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().portLabelColor[level.Value - 1], out color);
                    this.specialLabelBg1.color = color;
                    // A port increase of 0.25 becomes 25 and goes into the special label text.
                    int percent = Mathf.RoundToInt(Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().portDatas[level.Value - 1].increased * 100);
                    specialLanguageMatch.SetMatchLanguageConteny(87, percent.ToString());
                }
            });
                break;
        }
	}

    /// <summary>
    /// What to do after the confirm button is pressed.
    /// </summary>
	private void OnConfirmBtnClick()
	{
        // Each reward type has its own effect. The credit is applied in a callback, either when a
        // fly effect finishes or on the last of a set of coin effects.
        if (showType == GetShowType.Vip)
        {
            Main.Instance.GamingUIView.PlayGetFlyEffect("Effect/xingxingtuowei/xingxingtuowei",
                Main.Instance.GamingUIView.ExpBar.transform.Find("MembarIcon").position, Vector2.zero,
                () => { Main.Instance.InitMember(); }, 0.7f);
        }
        else if(showType == GetShowType.Ruby)
        {
            ResourcesLoadBridge.LoadPrefab("Effect/ruby/rubyEff", (prefab, objs) =>
            {
                if (prefab)
                {
                    prefab.transform.parent = Main.Instance.TopEffectLayer;
                    prefab.transform.localPosition = Vector2.zero;
                    prefab.transform.localScale = Vector3.one;
                }
            });
            // The ten gem fly effects start half a second after the ruby effect prefab is
            // requested.
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.5f, () => 
            {
                // Ten fly effects play, but only the one at index 9 carries the callback, so the
                // gems are added once. The (Action)null cast gives both sides of the conditional
                // the same type.
                for (int i = 0; i < 10; i++)
                {
                    Main.Instance.GamingUIView.PlayOfflineAddMoneyEffect("Effect/exp/GemAdd"
                        , Main.Instance.GamingUIView.GemBar.transform.Find("GemIcon").position
                        , true, i == 9? () => {
                            // AddNum is cast to int before it is added, so any fraction is
                            // dropped.
                            Main.Instance.GamePlayer.Gem += (int)AddNum;
                        } : (Action)null);
                }
            }));
        }
        else if(showType == GetShowType.Discount)
        {
            Main.Instance.GamingUIView.PlayGetFlyEffect("Effect/xingxingtuowei/xingxingtuowei",
                Main.Instance.GamingUIView.ShopGroup.transform.Find("BuyCarBtn").position, Vector2.zero,
                null, 0.7f);
        }
        else if(showType == GetShowType.AddSpeed)
        {
            // The speed reward has no effect here and only calls CreateBuff.
            Main.Instance.CreateBuff();
        }
		else if(showType == GetShowType.PortLevel)
		{
			Main.Instance.GamingUIView.PlayGetFlyEffect("Effect/xingxingtuowei/xingxingtuowei",
				Main.Instance.MainCanvas.transform.Find("RaceTrack/finshIcon").position, Vector2.zero,
				() => 
				{
                    Main.Instance.GamingUIView.ExpBar.RefreshEarnSpeedIcon();
                    Main.Instance.GamingUIView.RefreshMoneyBar(Main.Instance.GamePlayer.GetCurMoneyPerSec());
                }, 0.7f);
		}
		else if(showType == GetShowType.Bottle)
        {
            GiftManager.Instance.DropMultipleEgg();
        }
        else if(showType == GetShowType.Coin)
        {
            // Coins are credited the same way as rubies, once, at the tenth money effect. Money
            // takes the double amount without a cast.
            for (int i = 0; i < 10; i++)
            {
                Main.Instance.GamingUIView.PlayOfflineAddMoneyEffect("Effect/exp/MoneyAdd1"
                    , Main.Instance.GamingUIView.transform.Find("MoneyBar/MoneyBG").position, false
                    , i == 9 ? () => {
                        Main.Instance.GamePlayer.Money += AddNum;
                    } : (Action)null);
            }
        }
        else if(showType == GetShowType.Coin_buff)
        {
            // The coin buff applies at once and refreshes the earn-speed icon and the
            // money-per-second display.
            Main.Instance.GamePlayer.IncomeMultiple((int)AddNum);
            Main.Instance.GamingUIView.PlayGoldShipAnimation();
            Main.Instance.GamingUIView.ExpBar.RefreshEarnSpeedIcon();
            Main.Instance.GamingUIView.RefreshMoneyBar(Main.Instance.GamePlayer.GetCurMoneyPerSec());
        }
		else if (showType == GetShowType.TimeHour)
		{
			for (int i = 0; i < 10; i++)
			{
				Main.Instance.GamingUIView.PlayOfflineAddMoneyEffect("Effect/exp/MoneyAdd1"
					, Main.Instance.GamingUIView.transform.Find("MoneyBar/MoneyBG").position, false
					, i == 9 ? () => {
						Main.Instance.GamePlayer.Money += AddNum;
					} : (Action)null);
			}
		}
		else if (showType == GetShowType.TimeDay)
		{
			for (int i = 0; i < 10; i++)
			{
				Main.Instance.GamingUIView.PlayOfflineAddMoneyEffect("Effect/exp/MoneyAdd1"
					, Main.Instance.GamingUIView.transform.Find("MoneyBar/MoneyBG").position, false
					, i == 9 ? () => {
						Main.Instance.GamePlayer.Money += AddNum;
					} : (Action)null);
			}
		}
		// The popup is destroyed and the queue is advanced on every confirm, whatever the type.
		// Without Next the queued popups after this one would never run.
		Destroy(this.gameObject);
		QueueActionManager.Next ();
	}
}
