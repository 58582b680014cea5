/*
 * Shows the level-up reward popup through the shared action queue. CreateLevelUpView enqueues a
 * loader; when the queue runs it, the prefab is parented, given this component and filled by
 * Setup, and the level-up flag and native ad are switched on. Setup spawns one staggered reward
 * item per positive reward and places gem-level markers on a progress slider spanning the current
 * configured stage. It also arms the close button after a configured delay. Pressing close
 * destroys the object, and OnDestroy runs the close callback, closes the ad, clears the flag and
 * calls QueueActionManager.Next so the queue moves to its next action.
 */
using System;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelUpView : MonoBehaviour
{
    /// <summary>
    /// Run from OnDestroy, so it fires on every destruction path, not only the close button.
    /// </summary>
    public System.Action OnClose { get; set; }
    private bool isFirstQueue;

    private Button _CloseBtn;
    private Transform _content;

    private Text _levelText;

    private Slider _levelSlider;
    private GameObject _rubyLevelPrefab;
    private Text _rubyLevelStartText;

    /// <summary>
    /// The arguments are captured by the lambda and reach Setup only when the queue runs the action
    /// and the prefab finishes loading; nothing is shown before that.
    /// </summary>
    public static void CreateLevelUpView(Transform parent, int addParkingSpace, int addDriveCarNum, double money, int gem, System.Action onClose = null)
    {
        Action QueueAction = () =>
        {
            ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().LevelUpViewAssetPath, (prefab, objs) =>
            {
                if (prefab)
                {
                    prefab.transform.SetParent(parent, false);
                    var comp = prefab.GetComponent<LevelUpView>();
                    if (!comp)
                    {
                        comp = prefab.gameObject.AddComponent<LevelUpView>();
                    }
                    comp.Setup(addParkingSpace, addDriveCarNum, money, gem);
                    comp.OnClose = onClose;
                    // Set here and cleared in OnDestroy, so the flag tracks the lifetime of the
                    // loaded view.
                    Main.Instance.GamingUIView.levelUpOpen = true;
                    if (SDKManager.HasInstance)
                    {
                        SDKManager.Instance.RequestAd(SDKManager.AdPlaceEnum.LevelUpNative);
                    }
                }
            });
        };
        // While the new-car view is flagged open, the action is queued with AddFirstAction instead
        // of AddAction.
        if (Main.Instance.GamingUIView.newCarOpen)
        {
            QueueActionManager.AddFirstAction("LevelUpView", QueueAction);
        }
        else
        {
            QueueActionManager.AddAction("LevelUpView", QueueAction);
        }

    }

    private void Awake()
    {

    }

    private void ShowCloseBtn()
    {
        _CloseBtn.gameObject.SetActive(true);
    }

    private void _createAwardItem(int type, float delaySec, long money, int gem)
    {
        // Type is 1-based: type 3 reads RewardItemAssetPaths[2], so the array needs at least four
        // entries for the calls Setup makes.
        var strAssetPath = Main.Instance.ConfigMgr.GetConfig<GameInfo>().RewardItemAssetPaths[type - 1];
        ResourcesLoadBridge.LoadPrefab(strAssetPath, (prefab, objs) =>
        {
            if (prefab)
            {
                prefab.transform.SetParent(_content, false);
                var delayComp = prefab.GetComponent<AnimtorDelayHandler>();
                // Delay and label are applied only when the prefab has an AnimtorDelayHandler;
                // otherwise the item keeps its prefab text.
                if (delayComp)
                {
                    delayComp.DelaySeconds = delaySec;
                    // Type 3 shows the money amount and type 4 the gem amount; parking space and
                    // drive-car items fall through to "+1".
                    if (type == 3 && money > 0)
                    {
                        prefab.transform.Find("Icon/Text").GetComponent<Text>().text = "+" + MoneyUnit.MoneyToStr(money);
                    }
                    else if (type == 4 && gem > 0)
                    {
                        prefab.transform.Find("Icon/Text").GetComponent<Text>().text = "+" + MoneyUnit.MoneyToStr(gem);
                    }
                    else
                    {
                        prefab.transform.Find("Icon/Text").GetComponent<Text>().text = "+1";
                    }
                }
            }
        });
    }

    void OnEnable()
    {
        // Unsubscribed in OnDisable, so the pair stays balanced across enable cycles.
        Main.Instance.GamePlayer.OnLanguageTagChanged += _onLanguageChanged;

        // 防止mask在吸收气泡前先关闭，引发错乱
        DelayActionManager.Instance.AddDelayAction(new DelayForCondition(() => MaskUIManager.HasInstance, () => { MaskUIManager.Instance.EnableMask(0.5f); }));
    }

    void OnDisable()
    {
        Main.Instance.GamePlayer.OnLanguageTagChanged -= _onLanguageChanged;

        if (MaskUIManager.HasInstance)
        {
            MaskUIManager.Instance.DisableMask(0.5f);
        }
    }

    void OnDestroy()
    {
        if (null != OnClose)
            OnClose();
        if (SDKManager.HasInstance)
        {
            SDKManager.Instance.CloseNativeAD(SDKManager.AdPlaceEnum.LevelUpNative);
        }
        Main.Instance.GamingUIView.levelUpOpen = false;
        // Hands the queue on to its next action, pairing with the enqueue in CreateLevelUpView.
        QueueActionManager.Next();
    }

    public void Setup(int addParkingSpace, int addDriveCarNum, double money, int gem)
    {
        // Setup looks up children by fixed paths; a renamed or missing child makes Find return
        // null and the GetComponent call throw.
        _CloseBtn = transform.Find("closeButton").GetComponent<Button>();
        _CloseBtn.gameObject.SetActive(false);
        _content = transform.Find("Content");

        _levelText = transform.Find("Sun/levelText").GetComponent<Text>();

        _levelSlider = transform.Find("progress").GetComponent<Slider>();
        _rubyLevelPrefab = transform.Find("progress/Image").gameObject;

        _rubyLevelStartText = transform.Find("progress/levelText0").GetComponent<Text>();

        _CloseBtn.onClick.AddListener(() =>
        {
            Destroy(gameObject);
        });

        // Invoke locates the method by its string name, so renaming ShowCloseBtn silently stops
        // the close button from appearing.
        Invoke("ShowCloseBtn", Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().levelUpCloseBtnDelayTime);

        // The delay grows by 0.25 seconds only after an item is created, so skipped rewards leave
        // no gap: with only drive cars and gems, they appear at 0.25 and 0.5 seconds.
        float fDelay = 0.25f;
        if (addParkingSpace > 0)
        {
            _createAwardItem(1, fDelay, 0, 0);
            fDelay += 0.25f;
        }
        if (addDriveCarNum > 0)
        {
            _createAwardItem(2, fDelay, 0, 0);
            fDelay += 0.25f;
        }
        if (money > 0)
        {
            // The cast truncates any fractional money before formatting.
            _createAwardItem(3, fDelay, (long)money, 0);
            fDelay += 0.25f;
        }
        if (gem > 0)
        {
            _createAwardItem(4, fDelay, 0, gem);
        }
        int playerLevel = Main.Instance.GamePlayer.PlayerLevel;
        _levelText.text = playerLevel.ToString();

        var gameParamConfig = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();
        var playerLevelConfig = Main.Instance.ConfigMgr.GetConfig<PlayerLevelInfo>();
        // 设置钻石阶级
        var maxLevel = playerLevelConfig.GetMaxLevel();
        var startShowLv = 1;
        var endShowLv = 1;
        // Stages are scanned in array order: each stage below the level becomes the start, and the
        // first stage at or above it becomes the end, capped at maxLevel. With stages 5, 10, 20
        // and level 7, start is 5 and end is 10.
        for (int i = 0; i < gameParamConfig.levelUpShowRubyLvStage.Length; i++)
        {
            if (gameParamConfig.levelUpShowRubyLvStage[i] >= playerLevel)
            {
                endShowLv = gameParamConfig.levelUpShowRubyLvStage[i];
                if (endShowLv > maxLevel)
                {
                    endShowLv = maxLevel;
                }
                break;
            }
            else
            {
                startShowLv = gameParamConfig.levelUpShowRubyLvStage[i];
            }
        }
        // When the level is past every stage, end stays 1; with stages 5, 10, 20, level 25 and
        // maxLevel 15, start is capped to 15 and the next check sets end to 15, an empty range.
        if (startShowLv > maxLevel)
        {
            startShowLv = maxLevel;
        }
        if (endShowLv < startShowLv)
        {
            endShowLv = maxLevel;
        }

        _rubyLevelStartText.text = "Lv." + startShowLv;

        var pRect = _levelSlider.transform as RectTransform;
        for (int i = startShowLv; i <= endShowLv; i++)
        {
            PlayerLevelInfoItem playerLevelConfigData = playerLevelConfig.GetPlayerInfoByLevel(i);
            // Markers go only on levels whose upgrade grants gems, and never on the start level,
            // which is labeled by _rubyLevelStartText instead.
            if (playerLevelConfigData.upgradeAwardGem > 0 && i != startShowLv)
            {
                var rubyLevelIns = GameObject.Instantiate(_rubyLevelPrefab);
                rubyLevelIns.SetActive(true);
                rubyLevelIns.transform.SetParent(pRect);
                rubyLevelIns.transform.Find("levelText").GetComponent<Text>().text = "Lv." + i;
                // Levels already passed show their GotText.
                if (Main.Instance.GamePlayer.PlayerLevel > i)
                {
                    rubyLevelIns.transform.Find("GotText").gameObject.SetActive(true);
                }
                var pRect2 = rubyLevelIns.transform as RectTransform;

                float fTargetX = pRect.rect.width / 2;
                if ((endShowLv - startShowLv) > 0)
                {
                    // Positions run from -width/2 at startShowLv to +width/2 at endShowLv; with 5
                    // to 10 and width 400, level 8 lands at 3/5*400-200 = 40.
                    fTargetX = (((float)i - startShowLv) / (endShowLv - startShowLv) * pRect.rect.width) - pRect.rect.width / 2f;
                }
                pRect2.anchoredPosition = new Vector2(fTargetX, 0);
                pRect2.localScale = Vector3.one;
            }
        }
        float sliderValue = 1f;
        if ((endShowLv - startShowLv) > 0)
        {
            // Level 7 in the 5 to 10 stage gives (7-5)/5 = 0.4; an empty range leaves the slider
            // full at 1.
            sliderValue = (float)(playerLevel - startShowLv) / (endShowLv - startShowLv);
        }
        _levelSlider.value = sliderValue;

        Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(10));
        _onLanguageChanged();
        // 用户升级到5以上才开始上传
        if (SDKManager.HasInstance && Main.Instance.GamePlayer.MaxCarLevel > 5)
        {
            SDKManager.Instance.RecordEvent(SDKManager.EventEnum.LevelUp);
        }
    }

    void _onLanguageChanged()
    {
    }

    void RefreshRemark()
    {
    }
}
