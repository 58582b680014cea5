/*
 * Drives the main gameplay HUD: Setup instantiates the car grid, race track, resource bars, shop
 * group, buttons and top-right group from prefab paths in a GamingUIResInfo, except for fields
 * already assigned. It then wires button clicks and subscribes the bars to the player's money,
 * gem, DHB and experience events; OnDestroy removes those subscriptions only once Setup has
 * finished. Every frame, Update runs an idle-hint timer that points the player at a merge, a race
 * start or a quick buy, and counts down the timed income multiplier. Other methods fly
 * DOTween-driven effects toward HUD targets, move the top bars between canvases, reveal modules by
 * car level, and tear down popups under TopCanvas before advancing QueueActionManager.
 */
using System;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Framework.UI;
using AorBaseUtility.Reflection;
using UnityEngine.EventSystems;

public class GamingUIView : MonoBehaviour {
	public CarGridView CarGrid;

	public ExpBarComponent ExpBar;
	public MoneyBarComponent MoneyBar;
	public MoneyBarComponent TopMoneyBar;
	public GemBarComponent GemBar;
	public DHBBarComponent DHBBar;
	public PerMoneyBarComponent perMoneyBar;
	public ShopComponent ShopGroup;
	public TaskComponent taskComponent;

	public GameObject SpeedUpBtn;

	public ShopWindowView ShopWindow;
	public TaskView taskView;
	public CrystalShopView crystalShopView;
	public WindView windView;
	public NewCarshowUIView newCarshowUIView;

	private GameObject _raceTrack;
	/// <summary>
	/// Popup open flags. closeSomeWindow clears shopWindowOpen, settingOpen, boxWindowOpen,
	/// taskOpen, speedUpConfirmOpen, freeUpgradeViewOpen, crystalShopViewOpen and rankViewOpen when
	/// it closes the matching window; the remaining flags are not written anywhere in this class.
	/// </summary>
	public bool shopWindowOpen = false;
	public bool boxWindowOpen = false;
	public bool freeUpgradeViewOpen = false;
	public bool levelUpOpen = false;
	public bool newCarOpen = false;
	public bool settingOpen = false;
	public bool taskOpen = false;
	public bool doubleIncomeOpen = false;
	public bool speedUpConfirmOpen = false;
	public bool crystalShopViewOpen = false;
	public bool rankViewOpen = false;
	public bool dhbViewOpen = false;
	/// <summary>
	/// Set true when PlayOfflineAddMoneyEffect or PlayGetFlyEffect starts a flight, and set false
	/// when the first tween of any such flight completes. It is a single shared bool, so with
	/// several effects in flight the first one to land clears it.
	/// </summary>
	public bool isDelayNumberEff = false;

	public EndPointView EndPoint;

	public Button TrashButton;

	public Button TaskButton;
	public Transform TrashButtonEffectPoint;
	public TrashView trashView;
	public DHBView dhbView;
	public Button RankButton;
	public Button VIPButton;
	public Button BoostsButton;
	public Button RouletteButton;

	public Transform topRightGroup;

	/// <summary>
	/// Read-only access to the resource paths passed to Setup. It stays null until Setup runs.
	/// </summary>
	public GamingUIResInfo info {
		get { return _info; }
	}

	private GamingUIResInfo _info;
	private GameObject _starArrowGoup;

	private GameObject arrowEffect;
    private Text _arrowText;
    private Image _arrowIcon;
	private bool _isInit = false;

	/// <summary>
	/// Seconds of idle time counted by FlexibleGuide. Any click resets it, and a new hint is
	/// considered once it passes 15.
	/// </summary>
	private float flexibleGuideTime = 0;

	/// <summary>
	/// At most one of these three is set by the hint flow. Each is set inside a prefab-load
	/// callback, and the next click clears all three.
	/// </summary>
	private bool mergeGuiding = false;
	private bool runRaceGuiding = false;
	private bool quickBuyGuiding = false;
	/// <summary>
	/// Public but NonSerialized, so Unity neither saves these in the scene nor shows them in the
	/// inspector.
	/// </summary>
	[NonSerialized] public bool boxGuiding = false;
	[NonSerialized] public bool speedUpGuiding = false;
	/// <summary>
	/// Checked with gemRemindObj by CheckGemRemind; the reminder is dismissed on the first click
	/// while this is true.
	/// </summary>
	[NonSerialized] public bool gemReminding = false;
	private GameObject flexibleGuideObj;
	private GameObject gemRemindObj;
	[NonSerialized] public CarGridItemView curNewShip;

	[NonSerialized] public float shopShipListY;
	[NonSerialized] public float shopConstructionListY;
	
	void Start() {
		GlobalRushBuff gb = (GlobalRushBuff)Main.Instance.GamePlayer.CarMgr.GetGlobalBuff("GlobalRushBuff");

		// OnDestroy removes this handler unconditionally, unlike the economy handlers that Setup
		// adds.
		Main.Instance.GamePlayer.OnLanguageTagChanged += _onLanguageChanged;
	}

	// Update is called once per frame
	void Update() {
		// Order per frame: idle hint first, then the income multiplier countdown.
		FlexibleGuide();
		IncomeMultipleCheck();
	}

	/// <summary>
	/// The race track is parented to MainCanvas in Setup. This keeps it as the canvas's first
	/// child, so it draws behind every later sibling even when other code inserts objects ahead of
	/// it. The check runs every physics step.
	/// </summary>
	void FixedUpdate() {
		if (_raceTrack && _raceTrack.transform.GetSiblingIndex() != 0)
			_raceTrack.transform.SetAsFirstSibling();
	}

	void CheckAchievement() {
	}

	public void CheckGemRemind() {
		// Left button or touch press while a gem reminder is shown destroys it, clears the flag
		// and advances QueueActionManager by one step.
		if (Input.GetMouseButtonDown(0) && gemReminding) {
			Destroy(gemRemindObj);
			gemRemindObj = null;
			gemReminding = false;

			QueueActionManager.Next();
		}
	}

	void FlexibleGuide() {
        // Idle hints are disabled entirely until the main guide is finished.
        if (!Main.Instance.guideFinish)
        {
			return;
        }
			
		// Any press dismisses the current hint and restarts the idle count, even when no hint is
		// showing.
		if (Input.GetMouseButtonDown(0)) {
			if (mergeGuiding || runRaceGuiding || quickBuyGuiding) {
				Destroy(flexibleGuideObj);
				flexibleGuideObj = null;
			}

			flexibleGuideTime = 0;

			mergeGuiding = false;
			runRaceGuiding = false;
			quickBuyGuiding = false;
		}
		if (!mergeGuiding && !runRaceGuiding && !quickBuyGuiding) {
			// If a child named FlexibleGuide already exists on MainCanvas, the idle count is
			// frozen rather than advanced.
			if (Main.Instance.MainCanvas.transform.Find("FlexibleGuide"))
				return;

			flexibleGuideTime += Time.deltaTime;
			// Priority once 15 s of idle pass: a merge hint, else a start-race hint, else a
			// quick-buy hint. The first two return immediately after requesting their prefab.
			if (flexibleGuideTime > 15f) {
				// check idle car can merge
				List<int> mergePoses = Main.Instance.GamePlayer.CarMgr.findHighestCanMergerCarPlace();
				// Needs two grid indexes. Both must be inside CarGrid.datas, otherwise the flow
				// falls through to the race check.
				if (mergePoses != null && mergePoses.Count > 1) {
					if (mergePoses[0] < CarGrid.datas.Count && mergePoses[1] < CarGrid.datas.Count) {
						Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/NewGuideView/FlexibleGuide", (prefab, objs) => {
							if (prefab) {
								flexibleGuideObj = prefab;
								prefab.transform.SetParent(Main.Instance.MainCanvas.transform, false);
								mergeGuiding = true;
								FlexibleGuide fg = prefab.GetComponent<FlexibleGuide>();
								// The guide animates from the first car to the second, over the
								// 1-second argument.
								fg.MoveGuide(CarGrid.datas[mergePoses[0]].transform.position, CarGrid.datas[mergePoses[1]].transform.position, 1f);
								// Restarts the idle count once the merge hint is actually placed.
								flexibleGuideTime = 0;
							}
						});

						return;
					}
				}

				// check car can be laid up, places < max cap
				int placeId = Main.Instance.GamePlayer.CarMgr.findHighestIdleCarPlace();
				// A result above -1 means an idle car was found. A hint is only useful if a racing
				// slot is free, e.g. cap 5 with 3 racing shows it, but 5 racing does not.
				if (placeId > -1 && Main.Instance.GamePlayer.RacingCarNum < Main.Instance.GamePlayer.MaxRacingCap) {
					Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/NewGuideView/FlexibleGuide", (prefab, objs) => {
						if (prefab) {
							flexibleGuideObj = prefab;
							prefab.transform.SetParent(Main.Instance.MainCanvas.transform, false);
							Vector3 idleCarPos = CarGrid.datas[placeId].transform.position;
							FlexibleGuide fg = prefab.GetComponent<FlexibleGuide>();
							// GameObject.Find searches the whole scene by name, so a StarArrowBtn
							// must exist somewhere active or this throws.
							fg.MoveGuide(idleCarPos, GameObject.Find("StarArrowBtn").transform.position, 1f);
							runRaceGuiding = true;
						}
					});

					return;
				}

				// check quick buy
				int racingCarNum = Main.Instance.GamePlayer.CarMgr.RacingCars.Count + Main.Instance.GamePlayer.CarMgr.StandByCars.Count;
				if (Main.Instance.GamePlayer.CarMgr.HasPlace()) {
					// Quick buy is hinted when every car fits under the cap with none on standby,
					// or when there are more cars than the cap and the track is full. For example,
					// with cap 5: 3 racing and 0 standby gives 3<=5 and 3==3, so it shows; 3
					// racing and 1 standby gives 4!=3, so it does not; 5 racing and 2 standby
					// gives 7>5 and 5==5, so it shows.
					if ((racingCarNum <= Main.Instance.GamePlayer.MaxRacingCap && racingCarNum == Main.Instance.GamePlayer.CarMgr.RacingCars.Count) || (racingCarNum > Main.Instance.GamePlayer.MaxRacingCap && Main.Instance.GamePlayer.CarMgr.RacingCars.Count == Main.Instance.GamePlayer.MaxRacingCap)) {
						Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/NewGuideView/FlexibleGuide", (prefab, objs) => {
							if (prefab) {
								flexibleGuideObj = prefab;
								prefab.transform.SetParent(Main.Instance.MainCanvas.transform, false);
								FlexibleGuide fg = prefab.GetComponent<FlexibleGuide>();
								fg.PointGuide(ShopGroup.QuickBuyBtn.transform.position);
								quickBuyGuiding = true;
							}
						});
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds the HUD and hooks it to the player. Everything after the load blocks dereferences the
	/// fields set in their callbacks (TrashButton, _raceTrack, CarGrid, the bars, the buttons). So
	/// each load's callback must have run before LoadPrefab returns, or the field must already be
	/// assigned in the inspector.
	/// </summary>
	public void Setup(GamingUIResInfo info) {
		_info = info;

		// The new-car-show prefab is instantiated only to be destroyed 0.2 s later through
		// DelayActionManager; no reference to it is kept.
		Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NewCarShowAssetPath, (prefab, objs) => {
			DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.2f, () => {
				Destroy(prefab);
			}));
		});

		// Each block below loads only when its field is unset, so references assigned in the
		// inspector are kept as they are.
		if (!CarGrid) {
			Framework.ResourcesLoadBridge.LoadPrefab(_info.CarGrid, (prefab, objs) => {
				if (prefab) {
					prefab.transform.SetParent(transform, false);
					// Placed first among this view's children, so the grid draws beneath the other
					// HUD pieces.
					prefab.transform.SetAsFirstSibling();
					CarGrid = prefab.GetComponent<CarGridView>();
				}
				else {
				}
			});
		}

		if (!_raceTrack) {
			Framework.ResourcesLoadBridge.LoadPrefab(_info.RaceTrack, (prefab, objs) => {
				if (prefab) {
					_raceTrack = prefab;
                    // EndPoint comes from the child named finshIcon. If that child is missing,
                    // Find returns null and GetComponent throws.
                    EndPoint = _raceTrack.transform.Find("finshIcon").GetComponent<EndPointView>();
					// The race track is parented to MainCanvas rather than this view; FixedUpdate
					// keeps it as that canvas's first child.
					_raceTrack.transform.SetParent(Main.Instance.MainCanvas.transform, false);
				}
				else {
				}
			});
		}

		if (!ExpBar) {
			Framework.ResourcesLoadBridge.LoadPrefab(_info.LevelBar, (prefab, objs) => {
				if (prefab) {
					prefab.transform.SetParent(transform, false);
					ExpBar = prefab.GetComponent<ExpBarComponent>();
				}
				else {
				}
			});
		}

		if (!MoneyBar) {
			Framework.ResourcesLoadBridge.LoadPrefab(_info.MoneyBar, (prefab, objs) => {
				if (prefab) {
					prefab.transform.SetParent(transform, false);
					MoneyBar = prefab.GetComponent<MoneyBarComponent>();
					// The per-second income label lives inside the money bar prefab;
					// RefreshMoneyBar writes into it.
					perMoneyBar = prefab.transform.Find("PerMoneyBar").GetComponent<PerMoneyBarComponent>();
				}
				else {
				}
			});
		}

		if (!GemBar) {
			Framework.ResourcesLoadBridge.LoadPrefab(_info.GemBar, (prefab, objs) => {
				if (prefab) {
					prefab.transform.SetParent(transform, false);
					GemBar = prefab.GetComponent<GemBarComponent>();
				}
				else {
				}
			});
		}

		if (!DHBBar) {
			Framework.ResourcesLoadBridge.LoadPrefab(_info.DHBBar, (prefab, objs) => {
				if (prefab) {
					prefab.transform.SetParent(transform, false);
					DHBBar = prefab.GetComponent<DHBBarComponent>();
				}
				else {
				}
			});
		}

		if (!TopMoneyBar) {
			Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/GamingUI/TopMoneyBar", (prefab, objs) => {
				if (prefab) {
					// TopMoneyBar sits on TopCanvas and stays hidden until SetTopPartToTopParent
					// shows it.
					prefab.transform.SetParent(Main.Instance.TopCanvas.transform, false);
					TopMoneyBar = prefab.GetComponent<MoneyBarComponent>();
					TopMoneyBar.gameObject.SetActive(false);
				}
				else {
				}
			});
		}

		if (!ShopGroup) {
			Framework.ResourcesLoadBridge.LoadPrefab(_info.ShopGroup, (prefab, objs) => {
				if (prefab) {
					prefab.transform.SetParent(transform, false);
					ShopGroup = prefab.GetComponent<ShopComponent>();
				}
				else {
				}
			});
		}

		if (!SpeedUpBtn) {
			Framework.ResourcesLoadBridge.LoadPrefab(_info.SpeedUpBtn, (prefab, objs) => {
				if (prefab) {
					prefab.transform.SetParent(transform, false);
					SpeedUpBtn = prefab;
					SpeedUpBtn.SetActive(false);
				}
				else {
				}
			});
		}

		if (!TrashButton) {
			Framework.ResourcesLoadBridge.LoadPrefab(_info.TrashBtn, (prefab, objs) => {
				if (prefab) {
					prefab.transform.SetParent(transform, false);
					TrashButton = prefab.GetComponent<Button>();
					// One prefab supplies both the Button and the TrashView.
					trashView = prefab.GetComponent<TrashView>();
				}
				else {
				}
			});
		}

		if (!TaskButton) {
			Framework.ResourcesLoadBridge.LoadPrefab(_info.TaskButton, (prefab, objs) => {
				if (prefab) {
					prefab.transform.SetParent(transform, false);
					TaskButton = prefab.GetComponent<Button>();
                    taskComponent=prefab.GetComponent<TaskComponent>();
                }
				else {
				}
			});
		}

		if (!TrashButtonEffectPoint) {
			// Depends on TrashButton having been set by the load above.
			TrashButtonEffectPoint = TrashButton.transform.Find("EffectPoint");
		}

		if (!_starArrowGoup) {
			// Both lookups depend on _raceTrack from the load above. RefreshDataStartArrowUI later
			// fills _starArrowGoup and writes _arrowText.
			_starArrowGoup = _raceTrack.transform.Find("content/StarArrowGroup").gameObject;
		}
		if (!_arrowText) {
			_arrowText = _raceTrack.transform.Find("content/Text").GetComponent<Text>();
		}


		if (!topRightGroup) {
			Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/GamingUI/TopRightGroup", (prefab, objs) => {
				if (prefab) {
					prefab.transform.SetParent(transform, false);
					topRightGroup = prefab.transform;

					RankButton = topRightGroup.Find("RankBtn").GetComponent<Button>();
					VIPButton = topRightGroup.Find("VIPBtn").GetComponent<Button>();
					BoostsButton = topRightGroup.Find("BoostsBtn").GetComponent<Button>();
					RouletteButton = topRightGroup.Find("RouletteBtn").GetComponent<Button>();
				}
				else {
				}
			});
		}

		// Each of the four buttons plays the click sound at index 0 and then opens its view under
		// TopCanvas. A button that is still null at this point gets no listener.
		if (RankButton) {
			RankButton.onClick.AddListener(delegate () {
				Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(0));
				RankView.CreateRankView(Main.Instance.TopCanvas.transform);
			});
		}

		if (VIPButton) {
			VIPButton.onClick.AddListener(delegate () {
				Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(0));
				MemberView.Create();
			});
		}

		if (BoostsButton) {
			BoostsButton.onClick.AddListener(delegate () {
				Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(0));
				BoostsShopView.CreateBoostsShopView(Main.Instance.TopCanvas.transform);
			});
		}

		if (RouletteButton) {
			RouletteButton.onClick.AddListener(delegate () {
				Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(0));
				BoxView.CreateBoxView(Main.Instance.TopCanvas.transform);
			});
		}

		// For screens with a height rate above 2, a full-stretch TopUINode with a top-center pivot
		// is created. One frame later, through DelayActionManager, the top widgets are moved into
		// it and the node is placed at MainCanvas's TopUIDownMovePoint. Until then, the widgets
		// stay where they were.
		if (ScreenFitter.ScreenHeightRate > 2) {
			RectTransform topUINodeRec = UIRuntimeUtility.CreateUI_base("TopUINode", transform, 0, 0, 0, 0, 0, 0, 1f, 1f);
			topUINodeRec.pivot = new Vector2(0.5f, 1f);
			topUINodeRec.anchoredPosition = Vector2.zero;

			DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() => {
				topRightGroup.SetParent(topUINodeRec.transform);
				GemBar.transform.SetParent(topUINodeRec.transform);
				DHBBar.transform.SetParent(topUINodeRec.transform);
				ExpBar.transform.SetParent(topUINodeRec.transform);
				TopMoneyBar.transform.SetParent(topUINodeRec.transform);

				topUINodeRec.transform.position = Main.Instance.MainCanvas.transform.Find("TopUIDownMovePoint").position;
			}));
		}

		// Buttons are revealed for the current level, and the grid is refreshed before the bars
		// are wired up.
		RefreshUnlockModule();
		CarGrid.RefreshData();
		CarGrid.OpenAllBottle();
		// Each bar is called once with 0 before it is subscribed to its player event. OnDestroy
		// removes these same six handlers.
		MoneyBar.UpdateMoney(0);
		GemBar.UpdateGem(0);
		DHBBar.UpdateDHB(0);
		Main.Instance.GamePlayer.OnMoneyChange += MoneyBar.UpdateMoney;
		Main.Instance.GamePlayer.OnMoneyChange += TopMoneyBar.UpdateMoney;
		Main.Instance.GamePlayer.OnMoneyChange += ShopGroup.UpdateMainShopButton;
		Main.Instance.GamePlayer.OnGemChange += GemBar.UpdateGem;
		Main.Instance.GamePlayer.OnDHBChange += DHBBar.UpdateDHB;
		ExpBar.UpdateExp(0);
		Main.Instance.GamePlayer.OnExperienceChange += ExpBar.UpdateExp;
		ShopGroup.UpdateMainShopButton(0);
		ShopGroup.OnShopMenuBtnClick();
		// Advances the shared action queue by one step, now that the HUD exists.
		QueueActionManager.Next();

		RefreshDataStartArrowUI();

		// Set only after every step above succeeds; if Setup throws earlier, OnDestroy skips the
		// economy unsubscriptions.
		_isInit = true;
		// Invoke calls by method name, so renaming MainUILanguageShow silently breaks this delayed
		// call.
		Invoke("MainUILanguageShow", 0.1f);
	}

	void MainUILanguageShow() {
		_onLanguageChanged();
	}

	void OnDestroy() {
		Main.Instance.GamePlayer.OnLanguageTagChanged -= _onLanguageChanged;
		// Guards the unsubscriptions, which dereference the bars and the shop group, so that a
		// view destroyed before Setup finished does not touch them.
		if (_isInit) {
			Main.Instance.GamePlayer.OnMoneyChange -= MoneyBar.UpdateMoney;
			Main.Instance.GamePlayer.OnMoneyChange -= TopMoneyBar.UpdateMoney;
			Main.Instance.GamePlayer.OnMoneyChange -= ShopGroup.UpdateMainShopButton;
			Main.Instance.GamePlayer.OnGemChange -= GemBar.UpdateGem;
			Main.Instance.GamePlayer.OnDHBChange -= DHBBar.UpdateDHB;
			Main.Instance.GamePlayer.OnExperienceChange -= ExpBar.UpdateExp;
		}
	}

	#region car arrow

	/// <summary>
	/// Rebuilds the start-arrow row. Existing children are disposed, then one StarArrowBtn is
	/// loaded per racing slot, and the slots already occupied are made non-interactable. Example:
	/// cap 4 with 2 racing gives slots 0 and 1 disabled, slots 2 and 3 clickable, and the label
	/// "2/4".
	/// </summary>
	public void RefreshDataStartArrowUI() {
		Framework.Extends.TransformExtends.DisposeChildren(_starArrowGoup.transform);
		Player gp = Main.Instance.GamePlayer;

		int cap = gp.MaxRacingCap;
		for (int i = 0; i < cap; i++) {
			// A for-loop variable is shared by all closures in C#, so the index is copied for each
			// load callback.
			int idx = i;
			Framework.ResourcesLoadBridge.LoadPrefab(_info.StarArrowBtn, (prefab, objs) => {
				if (prefab) {
					prefab.transform.SetParent(_starArrowGoup.transform, false);
					if (idx < gp.RacingCarNum) {
						prefab.GetComponent<Button>().interactable = false;
					}
				}
				else {

				}
			});
		}

		_arrowText.text = Main.Instance.GamePlayer.RacingCarNum + "/" + cap;

		//remove mulBuff
		GlobalMaxCullOnTraceBuff mulBuff = (GlobalMaxCullOnTraceBuff)Main.Instance.GamePlayer.CarMgr
			.GetGlobalBuff("GlobalMaxCullOnTraceBuff");
		// If a GlobalMaxCullOnTraceBuff is active, its finish callback runs first and then the
		// buff component is removed.
		if (mulBuff != null) {
			mulBuff.m_OnBuffFinish();
			Main.Instance.GamePlayer.CarMgr.RemoveGlobalBuffComponent(mulBuff);
		}
	}

	#endregion car arrow

	#region money bar

	public void RefreshMoneyBar(double moneyPerSec) {
		// The formatted amount from MoneyUnit.MoneyToStr gets a "/SEC" suffix.
		perMoneyBar.PerSecText.text = MoneyUnit.MoneyToStr(moneyPerSec) + "/SEC";
	}

	#endregion  money bar

	#region effect

	public void PlayExpEffect(Vector3 startPos) {
		// The effect flies from startPos to the ExpBar's Rudder child in 0.5 s; the rudder rotates
		// on arrival.
		Main.Instance.GamingUIView.PlayGetFlyEffect("Effect/xingxingtuowei/xingxingtuowei", Main.Instance.GamingUIView.ExpBar.transform.Find("Rudder").position, startPos, () => {
			ExpBar.RotateRudder();
		}, 0.5f);
	}

    public void PlayComboAddMoneyEffect(Vector3 startPos, System.Action Onfinish)
    {
        Framework.ResourcesLoadBridge.LoadPrefab("Effect/exp/MoneyAdd", (obj, parmas) => {
            GameObject go = obj;
            if (go)
            {
                // The ParticleSmoke2 child is cleared before the effect is shown, and the effect
                // is placed on TopEffectLayer at startPos.
                go.transform.Find("ParticleSmoke2").GetComponent<ParticleSystem>().Clear();
                go.transform.SetParent(Main.Instance.TopEffectLayer, false);
                go.transform.position = startPos;
                var tm = MoneyBar.transform.Find("Money/MoneyBG") as RectTransform;
                // The effect moves to the money bar's MoneyBG over 0.8 s.
                go.transform.DOMove(tm.position, 0.8f);
                // Onfinish is handed to the EffectHandle's OnDestroy member rather than to the
                // tween's completion.
                go.GetComponent<EffectHandle>().OnDestroy = Onfinish;
            }
        });
    }

    /// <summary>
    /// Flies a pickup effect to pos. For non-ruby pickups, it starts at a random point within the
    /// canvas's full width and middle half of its height. For example, on a 1080x1920 canvas, local
    /// x is in [-540, 540] and local y is in [-480, 480] before the point is transformed to world
    /// space. Ruby pickups start at the world origin.
    /// </summary>
    public void PlayOfflineAddMoneyEffect(string prefabPath, Vector2 pos, bool isRuby, Action callBack = null, float time = 0) {
		Framework.ResourcesLoadBridge.LoadPrefab(prefabPath, (obj, parmas) => {
			GameObject go = obj;
			if (go) {
				var parent = Main.Instance.MainCanvas.transform as RectTransform;
				var parentRect = parent.rect;
				Vector3 earnGoldPos = Vector3.zero;
				if (!isRuby) {
					earnGoldPos = parent.TransformPoint(UnityEngine.Random.Range(-parentRect.width / 2f, parentRect.width / 2f), UnityEngine.Random.Range(-parentRect.height / 4f, parentRect.height / 4f), 0);
				}
				go.transform.SetParent(Main.Instance.TopEffectLayer, false);
				// Moving the effect layer to last sibling draws it above the rest of its parent's
				// children.
				Main.Instance.TopEffectLayer.SetAsLastSibling();
				go.transform.position = earnGoldPos;
				if (time == 0) {
					// A time of 0 means random: 0.6 to 1.6 s. The same value also sets the
					// EffectHandle's LifeTime.
					time = UnityEngine.Random.Range(0.6f, 1.6f);
				}
				obj.transform.GetComponent<EffectHandle>().LifeTime = time;
				if (!isDelayNumberEff) {
					isDelayNumberEff = true;
				}
				// On arrival, sound 13 plays for rubies and 14 otherwise, the shared flag is
				// cleared, and then the callback runs.
				go.transform.DOMove(pos, time).SetEase(Ease.Linear).OnComplete(() => {
					if (isRuby) {
						Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(13));
					}
					else {
						Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(14));
					}
					if (isDelayNumberEff) {
						isDelayNumberEff = false;
					}
                    if(callBack != null)
                    {
                        callBack();
                    }
				});
			}
		});
	}

    /// <summary>
    /// One- or two-leg flight on MainEffectLayer. With no fromPos, it starts at a random point in
    /// the canvas's full width and middle half of its height. A time of 0 becomes a random 1 to 1.5
    /// s. Without lastPos, the callback runs when the effect reaches targetPos. With lastPos, the
    /// effect continues to lastPos over the same time, then the callback runs and any root
    /// ParticleSystem is paused.
    /// </summary>
    public void PlayGetFlyEffect(string prefabPath, Vector2 targetPos, Vector2? fromPos = null, Action callBack = null, float time = 0,Vector2? lastPos = null)
    {
        Framework.ResourcesLoadBridge.LoadPrefab(prefabPath, (obj, parmas) => {
            GameObject eff = obj;
            if (eff)
            {
                var parent = Main.Instance.MainCanvas.transform as RectTransform;
                if(parent == null)
                {
                    return;
                }
                var parentRect = parent.rect;
                if (!fromPos.HasValue)
                {
                    fromPos = parent.TransformPoint(UnityEngine.Random.Range(-parentRect.width / 2f, parentRect.width / 2f), UnityEngine.Random.Range(-parentRect.height / 4f, parentRect.height / 4f), 0);
                }
                // A root ParticleSystem, if present, is cleared so that no particles from the
                // spawn point remain when the effect is moved to fromPos.
                if (eff.transform.GetComponent<ParticleSystem>() != null)
                {
                    eff.transform.GetComponent<ParticleSystem>().Clear();
                }
                eff.transform.SetParent(Main.Instance.MainEffectLayer, false);
                Main.Instance.MainEffectLayer.SetAsLastSibling();
                eff.transform.position = fromPos.Value;
                if (time == 0)
                {
                    time = UnityEngine.Random.Range(1f, 1.5f);
                }
                if (!isDelayNumberEff)
                {
                    isDelayNumberEff = true;
                }
                eff.transform.DOMove(targetPos, time).SetEase(Ease.Linear).OnComplete(() => {

                    if (isDelayNumberEff)
                    {
                        isDelayNumberEff = false;
                    }
                    // With lastPos set, the callback is held back for the second leg, so it runs
                    // only once.
                    if (callBack != null && !lastPos.HasValue)
                    {
                        callBack();
                    }

                    if (lastPos.HasValue)
                    {
                        eff.transform.DOMove(lastPos.Value, time).SetEase(Ease.Linear).OnComplete(() => {
                            if (callBack != null)
                            {
                                callBack();
                            }
                            if (eff.transform.GetComponent<ParticleSystem>() != null)
                            {
                                eff.transform.GetComponent<ParticleSystem>().Pause();
                            }
                        });
                    }
                });
            }
        });
    }

    void PlayAddTitleEffect(int titleIdx) {
	}

	#endregion  effect


	/// <summary>
	/// Setting transform.parent keeps each bar's world position. DHB and gem bars move under
	/// TopCanvas, the top money bar is shown in front, and the experience bar is hidden.
	/// </summary>
	public void SetTopPartToTopParent() {
		DHBBar.transform.parent = Main.Instance.TopCanvas.transform;
		GemBar.transform.parent = Main.Instance.TopCanvas.transform;
		TopMoneyBar.transform.parent = Main.Instance.TopCanvas.transform;
		TopMoneyBar.gameObject.SetActive(true);
		TopMoneyBar.transform.SetAsLastSibling();
		ExpBar.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns early if MainCanvas has already been destroyed. TopMoneyBar stays on TopCanvas; it
	/// is only hidden.
	/// </summary>
	public void SetTopPartToMainParent() {
		if (!Main.Instance.MainCanvas) {
			return;
		}
		DHBBar.transform.parent = Main.Instance.MainCanvas.transform;
		GemBar.transform.parent = Main.Instance.MainCanvas.transform;
		TopMoneyBar.gameObject.SetActive(false);
		ExpBar.gameObject.SetActive(true);
	}

	/// <summary>
	/// Only ever turns buttons on. VIP is always shown. unlockModuleConfigs entries 0, 1, 2 and 3
	/// gate Rank, Task, Boosts and Roulette respectively, so the array needs at least four entries.
	/// For example, if entry 0 had level 5 and MaxCarLevel were 6, Rank would appear.
	/// </summary>
	public void RefreshUnlockModule() {
        VIPButton.gameObject.SetActive(true);
        if (Main.Instance.GamePlayer.MaxCarLevel >= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().unlockModuleConfigs[0].level)
        {
            RankButton.gameObject.SetActive(true);
        }
        if (Main.Instance.GamePlayer.MaxCarLevel >= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().unlockModuleConfigs[3].level)
        {
            RouletteButton.gameObject.SetActive(true);
        }
        if (Main.Instance.GamePlayer.MaxCarLevel >= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().unlockModuleConfigs[2].level)
        {
            BoostsButton.gameObject.SetActive(true);
        }
        if (Main.Instance.GamePlayer.MaxCarLevel >= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().unlockModuleConfigs[1].level)
        {
            TaskButton.gameObject.SetActive(true);
        }
	}

    public void IncomeMultipleCheck()
    {
        if (Main.Instance.GamePlayer.isIncomeMultiple)
        {
            // Counts the multiplier's remaining time down by frame time, once per Update.
            Main.Instance.GamePlayer.incomeMultipleTime -= Time.deltaTime;

            if(Main.Instance.GamePlayer.incomeMultipleTime <= 0)
            {
                // When time runs out, the configured bonus is subtracted once and the flag is
                // cleared so it does not repeat. For example, with a current multiple of 3 and a
                // config value of 2, the multiple becomes 1.
                Main.Instance.GamePlayer.curIncomeMultiple -= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().incomeMultiple;
                Main.Instance.GamePlayer.isIncomeMultiple = false;
                ExpBar.RefreshEarnSpeedIcon();
            }
        }
    }

    /// <summary>
    /// Sound 18 plays immediately, before either prefab has loaded. The sequence then shows the
    /// dialog (first line of Dialog entry 7) and the gold-ship effect for 3 s, destroys both, and
    /// plays a full-screen effect. After another 60 s, it destroys that effect and calls
    /// SetDShipWaitBorn(true).
    /// </summary>
    public void PlayGoldShipAnimation()
    {
        Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/Guide/RescueGetGuide", (objDialog, parmas1) =>
        {
            objDialog.transform.SetParent(Main.Instance.TopCanvas.transform, false);
            objDialog.transform.Find("DialogNode/Label").GetComponent<Text>().text = Main.Instance.ConfigMgr.GetConfig<Dialog>().GetInfoByID(7)[0];
            Framework.ResourcesLoadBridge.LoadPrefab("Effect/goldship/GoldShipRun", (obj, parmas) =>
            {
                GameObject go = obj;
                if (go)
                {
                    go.transform.SetParent(Main.Instance.TopEffectLayer, false);

                    GameObject gold = null;
                    Sequence mySequence = DOTween.Sequence();
                    mySequence.AppendInterval(3);
                    mySequence.AppendCallback(() => {
                        Destroy(go);
                        Destroy(objDialog);
                        Main.Instance.PlayEffect("Effect/quanpingjinbi/quanpingjingbi", (GameObject fx) =>
                        {
                            // The full-screen effect arrives in a callback and is kept so that the
                            // final step of the sequence can destroy it.
                            gold = fx;
                        });
                    });
                    mySequence.AppendInterval(60);
                    mySequence.AppendCallback(() => {
                        Destroy(gold);
                        Main.Instance.GamePlayer.SetDShipWaitBorn(true);
                    });
                    mySequence.SetAutoKill(true);
                }
            });
        });
        Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(18));
    }


    public void CheckUnlockModule(int level)
    {
        // Uses exact equality, so a guide is created only when level matches a config level. It is
        // skipped when that module's button is already visible, and if several entries share the
        // level, each gets its own guide.
        for (int i = 0; i < Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().unlockModuleConfigs.Length; i++) {
            if (level == Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().unlockModuleConfigs[i].level)
            {
                if (!CheckModuleIsUnlocked(Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().unlockModuleConfigs[i].unlockEnum))
                {
                    UnlockModuleGuide.Create(Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().unlockModuleConfigs[i].unlockEnum);
                }
            }
        }
    }

    /// <summary>
    /// A module counts as unlocked when its button is active and enabled in the hierarchy, so a
    /// hidden parent also reads as locked. Enum values not listed here always read as locked.
    /// </summary>
    bool CheckModuleIsUnlocked(UnlockModuleEnum type)
    {
        switch (type)
        {
            case UnlockModuleEnum.Boots:
                return BoostsButton.IsActive();
            case UnlockModuleEnum.Rank:
                return RankButton.IsActive();
            case UnlockModuleEnum.Roulette:
                return RouletteButton.IsActive();
            case UnlockModuleEnum.Task:
                return TaskButton.IsActive();
            default:
                return false;
        }
    }

    /// <summary>
    /// 关闭主界面上的弹出窗口
    /// </summary>
    public void closeSomeWindow()
    {
        // Each lookup is a name or path directly under TopCanvas, and a missing window simply
        // yields null.
        Transform sw = Main.Instance.TopCanvas.transform.Find("ShopWindow");
        Transform sew = Main.Instance.TopCanvas.transform.Find("DialogView/SettingWindow");
        Transform bw = Main.Instance.TopCanvas.transform.Find("BoxView");
        Transform cw = Main.Instance.TopCanvas.transform.Find("DialogView/CollectNotifyView");
        Transform tw = Main.Instance.TopCanvas.transform.Find("TaskView");
        Transform sw2 = Main.Instance.TopCanvas.transform.Find("SpeedUpConfirmView");
        Transform fw = Main.Instance.TopCanvas.transform.Find("FreeUpgradeView");
        Transform cs = Main.Instance.TopCanvas.transform.Find("CrystalShopView");
        Transform rw = Main.Instance.TopCanvas.transform.Find("RankView");
        Transform cfu = Main.Instance.TopCanvas.transform.Find("ConstructionFundsUI");
        Transform grs = Main.Instance.TopCanvas.transform.Find("TimePropShopUI");
        Transform rsv = Main.Instance.TopCanvas.transform.Find("RescueView");
        Transform mv = Main.Instance.TopCanvas.transform.Find("MemberView");
        Transform rv = Main.Instance.TopCanvas.transform.Find("PortView");

        if (rv)
        {
            Destroy(rv.gameObject);
        }
        if (mv)
        {
            Destroy(mv.gameObject);
        }
        if (rsv)
        {
            Destroy(rsv.gameObject);
        }
        if (grs)
        {
            Destroy(grs.gameObject);
        }

        if (cfu)
        {
            Destroy(cfu.gameObject);
            // Closing the construction-funds, shop, box or task window also puts the top bars back
            // on MainCanvas.
            SetTopPartToMainParent();
        }
        if (sw)
        {
            // The shop window is kept alive and moved off-screen to (9999, 9999) rather than
            // destroyed.
            Main.Instance.GamingUIView.ShopWindow.transform.position = Vector2.one * 9999;
            Main.Instance.GamingUIView.shopWindowOpen = false;
            if (MaskUIManager.HasInstance)
            {
                MaskUIManager.Instance.DisableMask(0.5f);
            }
            Main.Instance.GamingUIView.SetTopPartToMainParent();
        }

        if (sew)
        {
            Destroy(sew.gameObject);
            settingOpen = false;
        }

        if (bw)
        {
            Destroy(bw.gameObject);
            boxWindowOpen = false;
            SetTopPartToMainParent();
        }

        if (cw)
        {
            Destroy(cw.gameObject);
        }

        if (tw)
        {
            Destroy(tw.gameObject);
            taskOpen = false;
            SetTopPartToMainParent();
        }

        if (sw2)
        {
            Destroy(sw2.gameObject);
            speedUpConfirmOpen = false;
        }
        if (fw)
        {
            Destroy(fw.gameObject);
            freeUpgradeViewOpen = false;
        }
        if (cs)
        {
            Destroy(cs.gameObject);
            crystalShopViewOpen = false;
        }
        if (rw)
        {
            Destroy(rw.gameObject);
            rankViewOpen = false;
        }
        // Runs after every call, whatever was found: the mask is disabled over 0.5 s and the
        // action queue advances one step.
        MaskUIManager.Instance.DisableMask(0.5f);
        QueueActionManager.Next();
    }

    #region languageshow

    void _onLanguageChanged() {

    }


	#endregion
}
