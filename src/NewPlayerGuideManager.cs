/*
 * Runs a scripted tutorial as a polled state machine. NewPlayerStep holds the current stage, and
 * Update calls that stage's StepNCheck every frame. When a check sees its game condition and
 * _isCreat shows the stage's visuals are in place, it removes the pointer, advances NewPlayerStep,
 * and schedules the next StepN through DelayActionManager. Most StepN methods load one pointer
 * prefab asynchronously and move it, together with the view's FocusRect0, FocusRect1 and
 * circularMask, onto a target UI element. Setup chooses between the main track (1 to 22), a
 * two-stage track (100, 101), or skipping the guide; Dispose destroys the shared GameObject and
 * fires OnGuideMgrDestroy.
 */
using System;
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lives on the same GameObject as the NewGuideView it drives. The static reference can be set
/// either by CreateInstance or by Awake, whichever runs first, and both settle on the same
/// component.
/// </summary>
public class NewPlayerGuideManager : MonoBehaviour
{
    #region 单例模式

    //单例对象
    static NewPlayerGuideManager _instance;

    /// <summary>
    /// A plain getter with no lazy creation, so it returns null until CreateInstance or Awake has
    /// run. Callers that may run before the guide exists should test HasInstance first.
    /// </summary>
    public static NewPlayerGuideManager Instance
    {
        get { return _instance; }
    }
    /// <summary>
    /// Raised from OnDestroy and then cleared, so every subscriber added before destruction is
    /// called exactly once.
    /// </summary>
    public System.Action OnGuideMgrDestroy;
    /// <summary>
    /// Uses UnityEngine.Object's overloaded inequality, so a component that has been destroyed but
    /// is still referenced also counts as absent.
    /// </summary>
    public static bool HasInstance { get { return _instance != null; } }

    //---CreateInstance
    public static NewPlayerGuideManager CreateInstance(NewGuideView view, int step = 1)
    {
        // Only the first call does any work. Later calls return the existing instance and ignore
        // view and step, so a running guide is never restarted or moved to another stage by
        // calling this again.
        if (!_instance)
        {
            // Reuses a component already placed on the view's object before falling back to adding
            // one, so at most one manager is attached per view.
            _instance = view.GetComponent<NewPlayerGuideManager>();

            if (!_instance)
            {
                // On an active object AddComponent runs Awake immediately, and Awake already
                // assigns _instance. This assignment then stores the same reference.
                _instance = view.gameObject.AddComponent<NewPlayerGuideManager>();
            }
            // Setup must run here so that _view is set before any stage touches FocusRect0,
            // FocusRect1 or circularMask. The first stage is itself deferred a frame inside Setup.
            _instance.Setup(view, step);
        }
        return _instance;
    }

    //---Dispose
    public void Dispose()
    {
        // Destroys the whole GameObject, not only this component. That removes the view and every
        // child parented under this transform, such as the prologue and PlotDialog instances, and
        // triggers OnDestroy, which raises OnGuideMgrDestroy.
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
            // Cleared immediately because Destroy is deferred to the end of the frame. Without
            // this, CreateInstance called in the same frame would return the dying instance.
            _instance = null;
        }
    }
    #endregion


#region Unity回调

    void Awake()
    {
        //单例判断代码
        if (!_instance)
        {
            // The first component to wake becomes the singleton. CreateInstance later reuses it
            // rather than adding another.
            _instance = this;
        }
        else if (_instance != this)
        {
            // A second copy removes only itself. The GameObject and the existing singleton stay
            // intact.
            Destroy(this);
        }
        // A fully transparent Image with raycastTarget on gives this object's rect a UI graphic
        // that receives pointer raycasts while drawing nothing. This lets the overlay stand
        // between the player and the UI beneath it. Any sprite already set on an existing Image is
        // cleared.
        Image image = this.GetComponent<Image>();
        if (!image)
        {
            image = gameObject.AddComponent<Image>();
        }
        // Guards the case where AddComponent returned null, which Unity does when another Graphic
        // already occupies the object. In that case no overlay settings are applied.
        if (image)
        {
            image.sprite = null;
            image.color = new Color(0, 0, 0, 0); 
            image.raycastTarget = true;
        }
        
    }

#endregion

    /// <summary>
    /// The null check keeps destruction without subscribers harmless. Clearing the delegate
    /// afterwards drops the references so the handlers are not kept alive.
    /// </summary>
    void OnDestroy()
    {
        if (OnGuideMgrDestroy != null)
        {
            OnGuideMgrDestroy();
            OnGuideMgrDestroy = null;
        }
    }
    
    /// <summary>
    /// Stage selector read by Update each frame. Values 1 to 22 are the main track, 100 and 101 the
    /// speed-up track, and -1 means finished. Any value without a case in Update, including 0 and
    /// -1, leaves the guide idle. It is public, so setting it from outside jumps straight to that
    /// stage's check, which waits until _isCreat is set.
    /// </summary>
    public int NewPlayerStep = 1;

    /// <summary>
    /// Source of the three RectTransforms the stages reposition: FocusRect0, FocusRect1 and
    /// circularMask. Setup assigns it, and every stage dereferences it without a null check.
    /// </summary>
    private NewGuideView _view;
    /// <summary>
    /// Set when a stage's visuals are in place and cleared when its check advances. Every check
    /// requires it, so a stage cannot advance before it has shown anything or advance twice. In
    /// most pointer stages it is set inside the load callback, so the check waits for the
    /// asynchronous load to finish.
    /// </summary>
    private bool _isCreat;
    /// <summary>
    /// Holds the one pointer instance loaded from NoviceguidanceEffectAssetPath. A stage loads a
    /// new pointer only when this is empty, and checks destroy and null it before advancing so the
    /// next stage gets a fresh one.
    /// </summary>
    private GameObject _novHandCache;
    

    public void Setup(NewGuideView view, int step)
    {
        _view = view;
        NewPlayerStep = step;
        // A starting step above 1 that is not 100 skips the guide. The step becomes -1 and the
        // global guideFinish flag is set. For example, step 5 gives -1 and guideFinish true. Step
        // 0 or a negative step keeps its value, matches no case, and leaves guideFinish unchanged.
        if (step > 1 && step !=100)
        {
            NewPlayerStep = -1;
            Main.Instance.guideFinish = true;
        }

        // The first stage is deferred to the next frame through DelayActionManager, so it runs
        // after the caller, such as CreateInstance, has returned.
        DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
        {
            // Switches on NewPlayerStep at run time, not on the step argument. A -1 set above
            // therefore falls to default and starts nothing.
            switch (NewPlayerStep)
            {
                case 1:
                    Step1();
                    break;
                case 100:
                    SpeedUpStep1();
                    break;
                default:
                    break;
            }
        }));
    }

    private void Step1()
    {
        // Loads the prologue prefab asynchronously and parents it under this transform. Step1Check
        // waits until no child named Prologue is found here, so the stage lasts as long as that
        // child exists.
        ResourcesLoadBridge.LoadPrefab("UIPrefabs/Guide/Prologue", (prefab, objs) =>
        {
            if (prefab)
            {
                prefab.transform.SetParent(transform);
                prefab.transform.localScale = Vector3.one;
                // Enlarges the circular mask far beyond any screen size while the prologue shows.
                // Step2 sets the same 9999 size again.
                _view.circularMask.sizeDelta = new Vector2(9999f, 9999f);
            }
        });

        // Set right after the load is requested rather than in its callback, unlike most pointer
        // stages. Step1Check therefore starts polling for the Prologue child from the next frame.
        _isCreat = true;
    }

    private void Step1Check()
    {
        // Ends the stage once a Prologue child has been requested and transform.Find no longer
        // returns one, whether it was destroyed or moved elsewhere.
        if (_isCreat && transform.Find("Prologue") == null)
        {
            NewPlayerStep = 2;
            _isCreat = false;

            // Step2 runs on the following frame; NewPlayerStep is already 2, so Update polls
            // Step2Check meanwhile.
            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step2();
            }));
        }
    }

    private void Step2()
    {
        // Once the dialog is up, a repeated call returns here rather than creating a second
        // PlotDialog.
        if (_isCreat)
        {
            return;
        }

        // Requires a child named WhiteMask under this object, because Find's result is used
        // directly. That child is hidden for the rest of the guide.
        transform.Find("WhiteMask").gameObject.SetActive(false);
        Debug.Log("第二步");
        _isCreat = true;
        _view.circularMask.sizeDelta = new Vector2(9999f, 9999f);
        // Creates dialog 2 under this transform. Step2Check looks for a child named PlotDialog, so
        // the stage lasts until that child is gone.
        PlotDialog.Create(2, transform);
    }

    private void Step2Check()
    {
        if (_isCreat && transform.Find("PlotDialog") == null)
        {
            NewPlayerStep = 3;
            _isCreat = false;

            // After the dialog closes there is a 0.8 second pause before the first pointer stage.
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.8f,
                () => { Step3(); }));
        }
    }

    private void Step3()
    {
        Debug.Log("第三步");
        // Shares the pattern of the later pointer stages. The loaded pointer is parented under
        // TopEffectLayer with worldPositionStays false, so it keeps its prefab-local layout. It is
        // then moved last among its siblings so it draws on top, and its world position is set to
        // the target.
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        // The target is the first child of ShopGroup. The pointer, both focus
                        // rects and the mask are all moved to that child's world position.
                        var addNodeTraFrom = Main.Instance.GamingUIView.ShopGroup.transform.GetChild(0)
                            .transform.position;
                        _novHandCache.transform.position = addNodeTraFrom;

                        _view.FocusRect0.transform.position = addNodeTraFrom;
                        _view.FocusRect0.sizeDelta = new Vector2(288, 128);

                        _view.FocusRect1.transform.position = addNodeTraFrom;
                        _view.FocusRect1.sizeDelta = new Vector2(288, 128);

                        _view.circularMask.transform.position = addNodeTraFrom;
                        // The mask starts at 400 by 400 scaled 3 times, covering 1200 by 1200
                        // units. A DOTween scale tween then brings it back to scale 1 over 0.6
                        // seconds, so it closes in on the target.
                        _view.circularMask.sizeDelta = new Vector2(400, 400f);
                        _view.circularMask.transform.localScale = new Vector2(3, 3f);
                        _view.circularMask.transform.DOScale(1f, 0.6f);

                        // Set only after the visuals exist, so Step3Check cannot advance while the
                        // prefab is still loading.
                        _isCreat = true;
                        // Starts the config refresh coroutine on this component. As a Unity
                        // coroutine it stops if this object is destroyed or deactivated.
                        StartCoroutine(HotUpdate.Instance.UpdateConfig());
                    }
                });
        }
    }

    private void Step3Check()
    {
        // Advances once StandByCarNum equals 1. Step4Check later waits for the same count to reach
        // 2.
        if (_isCreat && Main.Instance.GamePlayer.StandByCarNum == 1)
        {
            // Nulled explicitly because Destroy takes effect only at the end of the frame. The
            // next stage's !_novHandCache test then loads a new pointer even if it runs within the
            // same frame.
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 4;
            _isCreat = false;

            DelayActionManager.Instance
                .AddDelayAction(new DelayToNextFrame(() => { Step4(); }));
        }
    }

    /// <summary>
    /// Public, unlike the other stages. It targets ShopGroup child 0 exactly as Step3 does, but
    /// without the config refresh, and it is reached from Step3Check on the next frame.
    /// </summary>
    public void Step4()
    {
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        var addNodeTraFrom = Main.Instance.GamingUIView.ShopGroup.transform.GetChild(0)
                            .transform.position;
                        _novHandCache.transform.position = addNodeTraFrom;

                        _view.FocusRect0.transform.position = addNodeTraFrom;
                        _view.FocusRect0.sizeDelta = new Vector2(288, 128);

                        _view.FocusRect1.transform.position = addNodeTraFrom;
                        _view.FocusRect1.sizeDelta = new Vector2(288, 128);

                        _view.circularMask.transform.position = addNodeTraFrom;
                        _view.circularMask.sizeDelta = new Vector2(400, 400f);
                        _view.circularMask.transform.localScale = new Vector2(3, 3f);
                        _view.circularMask.transform.DOScale(1f, 0.6f);

                        _isCreat = true;
                    }
                });
        }
    }

    private void Step4Check()
    {
        // Requires StandByCarNum to reach 2, one more than Step3Check needed.
        if (_isCreat && Main.Instance.GamePlayer.StandByCarNum == 2)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 5;
            _isCreat = false;

            DelayActionManager.Instance
                .AddDelayAction(new DelayToNextFrame(() => { Step5(); }));
        }
    }

    private void Step5()
    {
        Debug.Log("第五步");
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        // The target comes from the child index path 1, 0, 1 under CarGrid. Any
                        // change to the grid's hierarchy moves or breaks this lookup.
                        var addNodeTraFrom = Main.Instance.GamingUIView.CarGrid.transform.GetChild(1)
                            .GetChild(0).GetChild(1).transform.position;
                        _novHandCache.transform.position = addNodeTraFrom;
                        // Plays animator state Noviceguidance02 on the pointer. Other stages use
                        // Noviceguidance01 and Noviceguidance03 for their targets.
                        _novHandCache.GetComponent<Animator>().Play("Noviceguidance02");

                        // Uses fixed anchoredPosition and size values instead of the target's
                        // world position. These numbers depend on the rects' anchors and parent
                        // layout, not on where the grid actually is.
                        _view.FocusRect0.anchoredPosition = new Vector2(0, 345.3f);
                        _view.FocusRect0.sizeDelta = new Vector2(575f, 122.5f);

                        _view.FocusRect1.anchoredPosition = new Vector2(0, 345.3f);
                        _view.FocusRect1.sizeDelta = new Vector2(575f, 164.86f);

                        _view.circularMask.anchoredPosition = new Vector2(1, 333f);
                        _view.circularMask.sizeDelta = new Vector2(600, 600f);

                        _view.circularMask.transform.localScale = new Vector2(3, 3f);
                        _view.circularMask.transform.DOScale(1f, 0.5f);

                        _isCreat = true;
                    }
                });
        }
    }

    private void Step5Check()
    {
        // Advances when StandByCarNum is back to 1, down from the 2 that ended Step4.
        if (_isCreat && Main.Instance.GamePlayer.StandByCarNum == 1)
        {
            // If index 0 of AllCars is empty, the next frame moves the car at index 1 into index 0
            // and refreshes grid item 0. This keeps the remaining car in the first slot for the
            // stages that follow.
            if (null == Main.Instance.GamePlayer.CarMgr.AllCars[0])
            {
                DelayActionManager.Instance
                    .AddDelayAction(new DelayToNextFrame(() =>
                    {
                        Main.Instance.GamePlayer.MoveCar(
                            Main.Instance.GamePlayer.CarMgr.AllCars[1], 0);

                        var _gridItem = Main.Instance.GamingUIView.CarGrid.GetItemViewByIndex(0);
                        if (_gridItem)
                        {
                            _gridItem.RefreshStateByCarState();
                        }
                    }));
            }

            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 6;
            _isCreat = false;
            // The mask is hidden during the pause and re-enabled by Step6.
            _view.circularMask.gameObject.SetActive(false);

            // The delay is the configured newCarCloseBtnDelayTime plus 0.2 seconds; a configured
            // 1.0 gives 1.2 seconds. Step6 looks up DialogView/NewCarShowUI/closeButton, so that
            // node must exist when its load completes.
            DelayActionManager.Instance.AddDelayAction(
                new DelayBySeconds(Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().newCarCloseBtnDelayTime + 0.2f,
                    () => { Step6(); }));
        }
    }

    private void Step6()
    {
        Debug.Log("第六步");
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        // The path lookup is used without a null check. If the node is missing,
                        // the callback throws before _isCreat is set, and Step6Check keeps
                        // waiting.
                        Vector2 endPoint = Main.Instance.TopCanvas.transform.Find("DialogView/NewCarShowUI/closeButton").position;

                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        _novHandCache.transform.position = endPoint;
                        // A Z rotation of -67 degrees angles the pointer. Every close-button stage
                        // (6, 11, 16 and 20) applies the same rotation.
                        _novHandCache.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, -67));

                        _view.FocusRect0.transform.position = endPoint;
                        _view.FocusRect0.sizeDelta = new Vector2(124, 120);

                        _view.FocusRect1.transform.position = endPoint;
                        _view.FocusRect1.sizeDelta = new Vector2(124, 120);

                        _view.circularMask.gameObject.SetActive(true);
                        _view.circularMask.transform.position = endPoint;
                        _view.circularMask.sizeDelta = new Vector2(400, 400f);
                        _view.circularMask.transform.localScale = new Vector2(3, 3f);
                        _view.circularMask.transform.DOScale(1f, 0.5f);

                        // The view and then TopEffectLayer are each moved to the end of their own
                        // sibling list. If they share a parent, the pointer layer ends above the
                        // view, and both sit above the dialog.
                        _view.transform.SetAsLastSibling();
                        Main.Instance.TopEffectLayer.SetAsLastSibling();

                        _isCreat = true;
                    }
                });
        }
    }

    private void Step6Check()
    {
        // Needs two conditions together: MaxCarLevel equals 2 and the new-car window is closed,
        // shown by newCarOpen being false.
        if (_isCreat && Main.Instance.GamePlayer.MaxCarLevel == 2 && !Main.Instance.GamingUIView.newCarOpen)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 7;
            _isCreat = false;
            // Zeroing position and size collapses both focus rects, so nothing is framed during
            // the 0.8 second pause.
            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;
            if (_view.circularMask.gameObject.activeSelf)
            {
                _view.circularMask.gameObject.SetActive(false);
            }

            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.8f,
                () => { Step7(); }));
        }
    }

    private void Step7()
    {
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        // The target is CarGrid's child path 1, 0, 0, the first entry of the same
                        // container Step5 used.
                        var addNodeTraFrom = Main.Instance.GamingUIView.CarGrid.transform.GetChild(1)
                            .GetChild(0).GetChild(0).transform.position;
                        _novHandCache.transform.position = addNodeTraFrom;
                        _novHandCache.GetComponent<Animator>().Play("Noviceguidance03");

                        _view.FocusRect0.anchoredPosition = new Vector2(-145, 340);
                        _view.FocusRect0.sizeDelta = new Vector2(236, 122);

                        // FocusRect1 is given a separate tall region of 361 by 861 units, away
                        // from FocusRect0, so two areas are framed at once.
                        _view.FocusRect1.anchoredPosition = new Vector2(-466,-133);
                        _view.FocusRect1.sizeDelta = new Vector2(361, 861);

                        _view.circularMask.gameObject.SetActive(true);
                        _view.circularMask.anchoredPosition = new Vector2(-290.0f, 166f);
                        _view.circularMask.sizeDelta = new Vector2(900, 900f);

                        // The mask starts at 4 times its 900 size, covering 3600 units, and
                        // shrinks to scale 1 over 0.5 seconds.
                        _view.circularMask.transform.localScale = new Vector2(4, 4f);
                        _view.circularMask.transform.DOScale(1f, 0.5f);

                        _isCreat = true;
                    }
                });
        }
    }

    private void Step7Check()
    {
        // Advances when exactly one car is in RacingCars.
        if (_isCreat && Main.Instance.GamePlayer.CarMgr.RacingCars.Count == 1)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 8;
            _isCreat = false;

            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step8();
            }));
        }
    }

    private void Step8()
    {
        _view.FocusRect0.anchoredPosition = Vector2.zero;
        _view.FocusRect0.sizeDelta = Vector2.zero;
        _view.FocusRect1.anchoredPosition = Vector2.zero;
        _view.FocusRect1.sizeDelta = Vector2.zero;
        if (_view.circularMask.gameObject.activeSelf)
        {
            _view.circularMask.gameObject.SetActive(false);
        }

        // The pause before the pointer depends on the highest car level's base speed: LapLength
        // divided by baseSpeed, times 0.6. For example, LapLength 100 and baseSpeed 20 give 100 /
        // 20 * 0.6 = 3 seconds. A config entry must exist for MaxCarLevel.
        CarLevelInfoItem _item = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(Main.Instance.GamePlayer.MaxCarLevel);
        float second = CourtManager.LapLength / _item.baseSpeed * 0.6f;

        DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(second,
            () =>
            {
                // Loading starts only after the delay, so _isCreat stays false and Step8Check
                // cannot fire during the wait.
                if (!_novHandCache)
                {
                    ResourcesLoadBridge.LoadPrefab(
                        Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                        (prefab, objs) =>
                        {
                            if (prefab)
                            {
                                _novHandCache = prefab;
                                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                                _novHandCache.transform.SetAsLastSibling();

                                var addNodeTraFrom = Main.Instance.GamingUIView.CarGrid.transform.GetChild(1)
                                    .GetChild(0).GetChild(0).transform.position;
                                _novHandCache.transform.position = addNodeTraFrom;
                                _novHandCache.GetComponent<Animator>().Play("Noviceguidance01");

                                _view.FocusRect0.anchoredPosition = new Vector2(-145, 340);
                                _view.FocusRect0.sizeDelta = new Vector2(236, 122);

                                _view.FocusRect1.anchoredPosition = new Vector2(-145, 340);
                                _view.FocusRect1.sizeDelta = new Vector2(236, 122);

                                _view.circularMask.gameObject.SetActive(true);
                                _view.circularMask.anchoredPosition = new Vector2(-150.0f, 325f);
                                _view.circularMask.sizeDelta = new Vector2(400, 400f);

                                _view.circularMask.transform.localScale = new Vector2(3, 3f);
                                _view.circularMask.transform.DOScale(1f, 0.6f);

                                _isCreat = true;
                            }
                        });
                }
            }));
    }

    private void Step8Check()
    {
        // Advances when RacingCars is empty again, after holding one car at the end of Step7.
        if (_isCreat && Main.Instance.GamePlayer.CarMgr.RacingCars.Count == 0)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 9;
            _isCreat = false;

            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step9();
            }));
        }
    }

    private void Step9()
    {
        // When no car exists at index 1, a level 2 gift in the Egg state is created first.
        // Step9Check then waits on the car at that index.
        if (Main.Instance.GamePlayer.CarMgr.GetCarByIndex(1) == null)
        {
            GiftManager.Instance.CreateGiftByLevel(2, eCarState.Egg);
        }

        _view.FocusRect0.anchoredPosition = Vector2.zero;
        _view.FocusRect0.sizeDelta = Vector2.zero;
        _view.FocusRect1.anchoredPosition = Vector2.zero;
        _view.FocusRect1.sizeDelta = Vector2.zero;
        if (_view.circularMask.gameObject.activeSelf)
        {
            _view.circularMask.gameObject.SetActive(false);
        }

        // The pointer loads 1.5 seconds after the focus rects and mask are cleared.
        DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(1.5f,
            () =>
            {
                if (!_novHandCache)
                {
                    ResourcesLoadBridge.LoadPrefab(
                        Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                        (prefab, objs) =>
                        {
                            if (prefab)
                            {
                                _novHandCache = prefab;
                                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                                _novHandCache.transform.SetAsLastSibling();

                                var addNodeTraFrom = Main.Instance.GamingUIView.CarGrid.transform.GetChild(1)
                                    .GetChild(0).GetChild(1).transform.position;
                                _novHandCache.transform.position = addNodeTraFrom;

                                _view.FocusRect0.anchoredPosition = new Vector2(144, 340);
                                _view.FocusRect0.sizeDelta = new Vector2(250, 150);

                                _view.FocusRect1.anchoredPosition = new Vector2(144, 340);
                                _view.FocusRect1.sizeDelta = new Vector2(250, 150);

                                _view.circularMask.gameObject.SetActive(true);
                                _view.circularMask.anchoredPosition = new Vector2(153.0f, 325f);
                                _view.circularMask.sizeDelta = new Vector2(400, 400f);

                                _view.circularMask.transform.localScale = new Vector2(3, 3f);
                                _view.circularMask.transform.DOScale(1f, 0.5f);
                                _isCreat = true;
                            }
                        });
                }
            })); 
    }

    private void Step9Check()
    {
        // Reads GetCarByIndex(1).CarState directly, so a car must be at index 1 whenever _isCreat
        // is true. The stage ends when that car leaves the Egg state.
        if (_isCreat && Main.Instance.GamePlayer.CarMgr.GetCarByIndex(1).CarState != eCarState.Egg)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 10;
            _isCreat = false;
            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;
            if (_view.circularMask.gameObject.activeSelf)
            {
                _view.circularMask.gameObject.SetActive(false);
            }

            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.8f,
                () =>
                {
                    Step10();
                }));
        }
    }

    private void Step10()
    {
        // The whole load is deferred by 1 second. With Step9Check's 0.8 second pause, the pointer
        // appears about 1.8 seconds after the egg changes state.
        DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(1f,
            () =>
            {
                if (!_novHandCache)
                {
                    ResourcesLoadBridge.LoadPrefab(
                        Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                        (prefab, objs) =>
                        {
                            if (prefab)
                            {
                                _novHandCache = prefab;
                                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                                _novHandCache.transform.SetAsLastSibling();

                                var addNodeTraFrom = Main.Instance.GamingUIView.CarGrid.transform.GetChild(1)
                                    .GetChild(0).GetChild(1).transform.position;
                                _novHandCache.transform.position = addNodeTraFrom;
                                // Uses the same grid path and animation as Step5, but with
                                // slightly different rect numbers and a larger 700-unit mask.
                                _novHandCache.GetComponent<Animator>().Play("Noviceguidance02");

                                _view.FocusRect0.anchoredPosition = new Vector2(0f, 342f);
                                _view.FocusRect0.sizeDelta = new Vector2(575, 150);

                                _view.FocusRect1.anchoredPosition = new Vector2(0f, 342f);
                                _view.FocusRect1.sizeDelta = new Vector2(575, 150);

                                _view.circularMask.gameObject.SetActive(true);
                                _view.circularMask.anchoredPosition = new Vector2(1f, 340f);
                                _view.circularMask.sizeDelta = new Vector2(700, 700);
                                _view.circularMask.transform.localScale = new Vector2(3, 3f);
                                _view.circularMask.transform.DOScale(1f, 0.5f);

                                _isCreat = true;
                            }
                        }); 
                }
            }));
    }

    private void Step10Check()
    {
        // Works like Step5Check, keyed on MaxCarLevel reaching 3. It applies the same slot 0
        // repair and the same configured close-button delay before Step11.
        if (_isCreat && Main.Instance.GamePlayer.MaxCarLevel == 3)
        {
            if (null == Main.Instance.GamePlayer.CarMgr.AllCars[0])
            {
                DelayActionManager.Instance
                    .AddDelayAction(new DelayToNextFrame(() =>
                    {
                        Main.Instance.GamePlayer.MoveCar(
                            Main.Instance.GamePlayer.CarMgr.AllCars[1], 0);

                        var _gridItem = Main.Instance.GamingUIView.CarGrid.GetItemViewByIndex(0);
                        if (_gridItem)
                        {
                            _gridItem.RefreshStateByCarState();
                        }
                    }));
            }

            Destroy(_novHandCache);
            _novHandCache = null;


            // Hidden before the delay so no mask shows while the new-car window opens. Step11
            // enables it again.
            _view.circularMask.gameObject.SetActive(false);
            NewPlayerStep = 11;
            _isCreat = false;
            DelayActionManager.Instance.AddDelayAction(
                new DelayBySeconds(Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().newCarCloseBtnDelayTime + 0.2f,
                    () =>
                    {
                        Step11();
                    }));
        }
    }

    private void Step11()
    {
        // Repeats Step6's close-button layout for the second new-car window.
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        Vector2 endPoint =Main.Instance.TopCanvas.transform
                            .Find("DialogView/NewCarShowUI/closeButton").position;

                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        _novHandCache.transform.position = endPoint;
                        _novHandCache.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, -67));

                        _view.FocusRect0.transform.position = endPoint;
                        _view.FocusRect0.sizeDelta = new Vector2(124, 120);

                        _view.FocusRect1.transform.position = endPoint;
                        _view.FocusRect1.sizeDelta = new Vector2(124, 120);

                        _view.circularMask.gameObject.SetActive(true);
                        _view.circularMask.transform.position = endPoint;
                        _view.circularMask.sizeDelta = new Vector2(400, 400f);

                        _view.circularMask.transform.localScale = new Vector2(3, 3f);
                        _view.circularMask.transform.DOScale(1f, 0.5f);

                        _view.transform.SetAsLastSibling();
                        Main.Instance.TopEffectLayer.SetAsLastSibling();
                        _isCreat = true;
                    }
                });
        }
    }

    private void Step11Check()
    {
        // Unlike Step6Check, this waits only for newCarOpen to turn false and does not check the
        // car level.
        if (_isCreat && !Main.Instance.GamingUIView.newCarOpen)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 12;
            _isCreat = false;
            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;
            if (_view.circularMask.gameObject.activeSelf)
            {
                _view.circularMask.gameObject.SetActive(false);
            }

            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.8f,
                () =>
                {
                    Step12();
                }));
        }
    }

    private void Step12()
    {
        // Repeats Step7's two-region layout on grid path 1, 0, 0.
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        var addNodeTraFrom = Main.Instance.GamingUIView.CarGrid.transform.GetChild(1)
                            .GetChild(0).GetChild(0).transform.position;
                        _novHandCache.transform.position = addNodeTraFrom;
                        _novHandCache.GetComponent<Animator>().Play("Noviceguidance03");

                        _view.FocusRect0.anchoredPosition = new Vector2(-145, 340);
                        _view.FocusRect0.sizeDelta = new Vector2(236, 122);

                        _view.FocusRect1.anchoredPosition = new Vector2(-466f,-133f);
                        _view.FocusRect1.sizeDelta = new Vector2(361, 861);

                        _view.circularMask.gameObject.SetActive(true);
                        _view.circularMask.anchoredPosition = new Vector2(-290.0f, 166f);
                        _view.circularMask.sizeDelta = new Vector2(900, 900f);

                        _view.circularMask.transform.localScale = new Vector2(4, 4f);
                        _view.circularMask.transform.DOScale(1f, 0.5f);

                        _isCreat = true;
                    }
                });
        }
        // Started outside the _novHandCache guard, so the config refresh runs on every call of
        // Step12, whether or not a pointer is loaded.
        StartCoroutine(HotUpdate.Instance.UpdateConfig());
    }

    private void Step12Check()
    {
        // Same condition as Step7Check: exactly one car in RacingCars. It also clears all framing
        // before the next dialog.
        if (_isCreat && Main.Instance.GamePlayer.CarMgr.RacingCars.Count == 1)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 13;
            _isCreat = false;
            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;
            if (_view.circularMask.gameObject.activeSelf)
            {
                _view.circularMask.gameObject.SetActive(false);
            }

            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.8f,
                () =>
                {
                    Step13();
                }));
        }
    }

    private void Step13()
    {
        // Set before the dialog is created, so Step13Check can begin polling for the PlotDialog
        // child on the next frame.
        _isCreat = true;
        // Creates dialog 3 under this transform. No pointer or mask is shown during this stage.
        PlotDialog.Create(3, transform);
    }

    private void Step13Check()
    {
        // Ends once the PlotDialog child is gone, after which Step14 follows 0.5 seconds later.
        if (_isCreat && transform.Find("PlotDialog") == null)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 14;
            _isCreat = false;
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.5f,
                () =>
                {
                    Step14();
                }));
        }
    }

    private void Step14()
    {
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        // The target is DHBBar's world position. The rects and mask are centred on
                        // it.
                        Vector2 _dhbbarpos = Main.Instance.GamingUIView.DHBBar.transform.position;
                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        // The pointer alone sits 0.5 world units below the bar's centre. For
                        // example, a bar at y = 2 puts the pointer at y = 1.5.
                        _novHandCache.transform.position = new Vector2(_dhbbarpos.x,_dhbbarpos.y - 0.5f);

                        _view.FocusRect0.transform.position = _dhbbarpos;
                        _view.FocusRect0.sizeDelta = new Vector2(124, 120);

                        _view.FocusRect1.transform.position = _dhbbarpos;
                        _view.FocusRect1.sizeDelta = new Vector2(124, 120);

                        _view.circularMask.gameObject.SetActive(true);
                        _view.circularMask.transform.position = _dhbbarpos;
                        _view.circularMask.sizeDelta = new Vector2(400, 400f);

                        _view.circularMask.transform.localScale = new Vector2(3, 3f);
                        _view.circularMask.transform.DOScale(1f, 0.5f);

                        _view.transform.SetAsLastSibling();
                        Main.Instance.TopEffectLayer.SetAsLastSibling();
                        _isCreat = true;
                    }
                });
        }
    }

    private void Step14Check()
    {
        // Transform's implicit bool conversion makes this true as soon as a ConstructionFundsUI
        // child exists on TopCanvas. Steps 15 and 16 then work inside that panel.
        if (_isCreat && Main.Instance.TopCanvas.transform.Find("ConstructionFundsUI"))
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 15;
            _isCreat = false;
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.5f,
                () =>
                {
                    Step15();
                }));
        }
    }

    private void Step15()
    {
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        // Requires ConstructionFundsUI with an exchangeBtn child. Both Find
                        // results are used without null checks.
                        Vector2 _exchangebtnpos = Main.Instance.TopCanvas.transform.Find("ConstructionFundsUI").Find("exchangeBtn").position;
                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        _novHandCache.transform.position = _exchangebtnpos;

                        _view.FocusRect0.transform.position = _exchangebtnpos;
                        _view.FocusRect0.sizeDelta = new Vector2(300, 120);

                        _view.FocusRect1.transform.position = _exchangebtnpos;
                        _view.FocusRect1.sizeDelta = new Vector2(300, 120);

                        // The mask is not re-enabled here; it is still active because Step14Check
                        // did not hide it.
                        _view.circularMask.transform.position = _exchangebtnpos;
                        _view.circularMask.sizeDelta = new Vector2(400, 400f);

                        _view.circularMask.transform.localScale = new Vector2(3, 3f);
                        _view.circularMask.transform.DOScale(1f, 0.5f);

                        _view.transform.SetAsLastSibling();
                        Main.Instance.TopEffectLayer.SetAsLastSibling();
                        _isCreat = true;
                    }
                });
        }
    }

    private void Step15Check()
    {
        // The stage ends once DHB is positive. A player who already holds DHB passes as soon as
        // the pointer is placed.
        if (_isCreat && Main.Instance.GamePlayer.DHB > 0)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 16;
            _isCreat = false;
            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;
            if (_view.circularMask.gameObject.activeSelf)
            {
                _view.circularMask.gameObject.SetActive(false);
            }

            // A 2.5 second pause, the longest fixed pause in the main track, before the
            // close-button stage.
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(2.5f,
                () =>
                {
                    Step16();
                }));
        }
    }

    private void Step16()
    {
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        // Points at CloseBtn inside the same ConstructionFundsUI panel.
                        Vector2 endPoint = Main.Instance.TopCanvas.transform
                            .Find("ConstructionFundsUI/CloseBtn").position;

                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        _novHandCache.transform.position = endPoint;
                        _novHandCache.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, -67));

                        _view.FocusRect0.transform.position = endPoint;
                        _view.FocusRect0.sizeDelta = new Vector2(124, 120);

                        _view.FocusRect1.transform.position = endPoint;
                        _view.FocusRect1.sizeDelta = new Vector2(124, 120);

                        _view.circularMask.gameObject.SetActive(true);
                        _view.circularMask.transform.position = endPoint;
                        _view.circularMask.sizeDelta = new Vector2(400, 400f);
                        _view.circularMask.transform.localScale = new Vector2(3, 3f);
                        _view.circularMask.transform.DOScale(1f, 0.5f);

                        _view.transform.SetAsLastSibling();
                        Main.Instance.TopEffectLayer.SetAsLastSibling();
                        _isCreat = true;
                    }
                });
        }
    }

    private void Step16Check()
    {
        // Ends once the panel is no longer found under TopCanvas.
        if (_isCreat && Main.Instance.TopCanvas.transform.Find("ConstructionFundsUI") == null)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 17;
            _isCreat = false;
            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;
            if (_view.circularMask.gameObject.activeSelf)
            {
                _view.circularMask.gameObject.SetActive(false);
            }

            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.8f,
                () =>
                {
                    Step17();
                }));
        }
    }

    private void Step17()
    {
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        // The target is ShopGroup's second child, the neighbour of the first-child
                        // target used in Steps 3 and 4.
                        var addNodeTraFrom = Main.Instance.GamingUIView.ShopGroup.transform.GetChild(1)
                            .transform.position;
                        _novHandCache.transform.position = addNodeTraFrom;

                        _view.FocusRect0.transform.position = addNodeTraFrom;
                        _view.FocusRect0.sizeDelta = new Vector2(131, 135);

                        _view.FocusRect1.transform.position = addNodeTraFrom;
                        _view.FocusRect1.sizeDelta = new Vector2(131, 135);

                        _view.circularMask.gameObject.SetActive(true);
                        _view.circularMask.transform.position = addNodeTraFrom;
                        _view.circularMask.sizeDelta = new Vector2(400, 400f);
                        _view.circularMask.transform.localScale = new Vector2(3, 3f);
                        _view.circularMask.transform.DOScale(1f, 0.6f);

                        _isCreat = true;
                    }
                });
        }
    }

    private void Step17Check()
    {
        // Advances when the shop window reports it is open. The next stage runs one frame later,
        // inside that window.
        if (_isCreat && Main.Instance.GamingUIView.shopWindowOpen)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 18;
            _isCreat = false;

            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step18();
            }));
        }
    }

    private void Step18()
    {
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        // Looked up by path under TopCanvas, so ShopWindow must be a direct child
                        // of TopCanvas there.
                        Vector2 _constructionBtnpos =
                            Main.Instance.TopCanvas.transform.Find("ShopWindow/Content/constructionBtn").position;

                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        _novHandCache.transform.position = _constructionBtnpos;

                        _view.FocusRect0.transform.position = _constructionBtnpos;
                        _view.FocusRect0.sizeDelta = new Vector2(124, 120);

                        _view.FocusRect1.transform.position = _constructionBtnpos;
                        _view.FocusRect1.sizeDelta = new Vector2(124, 120);

                        // The mask is not re-enabled here; it is still active from Step17, which
                        // turned it on and was not cleared by Step17Check.
                        _view.circularMask.transform.position = _constructionBtnpos;
                        _view.circularMask.sizeDelta = new Vector2(400, 400f);

                        _view.circularMask.transform.localScale = new Vector2(3, 3f);
                        _view.circularMask.transform.DOScale(1f, 0.5f);

                        _view.transform.SetAsLastSibling();
                        Main.Instance.TopEffectLayer.SetAsLastSibling();
                        _isCreat = true;
                    }
                });
        }
    }

    private void Step18Check()
    {
        // Advances when the shop's selected tab index becomes 1.
        if (_isCreat && Main.Instance.GamingUIView.ShopWindow.curSelectIndex == 1)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 19;
            _isCreat = false;
            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step19();
            }));
        }
    }

    private void Step19()
    {
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        // The target is the BuyBtn/Label of the first entry in the construction
                        // scroll list. The list must already contain at least one item.
                        Vector2 constructionBtnpos = Main.Instance.GamingUIView.ShopWindow.transform
                            .Find("Content/ConstructionScrollView/Viewport/Content").GetChild(0)
                            .Find("BuyBtn/Label").position;
                        _novHandCache.transform.position = constructionBtnpos;

                        // Each anchoredPosition assignment is replaced by the world position set
                        // on the next line, so only constructionBtnpos decides where the rects end
                        // up. Their sizes remain at Step18's 124 by 120 because Step18Check did
                        // not reset them.
                        _view.FocusRect0.anchoredPosition = new Vector2(214, 515);
                        _view.FocusRect0.transform.position = constructionBtnpos;

                        _view.FocusRect1.anchoredPosition = new Vector2(214, 515);
                        _view.FocusRect1.transform.position = constructionBtnpos;

                        _view.circularMask.transform.position = constructionBtnpos;
                        _view.circularMask.sizeDelta = new Vector2(360, 360f);
                        _view.circularMask.transform.localScale = new Vector2(3, 3f);
                        _view.circularMask.transform.DOScale(1f, 0.6f);

                        _view.transform.SetAsLastSibling();
                        Main.Instance.TopEffectLayer.SetAsLastSibling();

                        _isCreat = true;
                    }
                });
        }
    }

    private void Step19Check()
    {
        // Advances once PortLevel is positive.
        if (_isCreat && Main.Instance.GamePlayer.PortLevel > 0)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 20;
            _isCreat = false;
            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step20();
            }));
        }
    }

    private void Step20()
    {
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        // Points at the shop window's own Content/CloseBtn, reached through
                        // GamingUIView rather than a TopCanvas path.
                        Vector2 endPoint = Main.Instance.GamingUIView.ShopWindow.transform
                            .Find("Content/CloseBtn").position;

                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        _novHandCache.transform.position = endPoint;
                        _novHandCache.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, -67));

                        _view.FocusRect0.transform.position = endPoint;
                        _view.FocusRect0.sizeDelta = new Vector2(124, 120);

                        _view.FocusRect1.transform.position = endPoint;
                        _view.FocusRect1.sizeDelta = new Vector2(124, 120);

                        _view.circularMask.transform.position = endPoint;
                        _view.circularMask.sizeDelta = new Vector2(400, 400f);

                        _view.circularMask.transform.localScale = new Vector2(3, 3f);
                        _view.circularMask.transform.DOScale(1f, 0.5f);


                        _view.transform.SetAsLastSibling();
                        Main.Instance.TopEffectLayer.SetAsLastSibling();
                        _isCreat = true;
                    }
                });
        }
    }

    private void Step20Check()
    {
        // The shop is closed once shopWindowOpen is false, and the framing is then cleared.
        if (_isCreat && !Main.Instance.GamingUIView.shopWindowOpen)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 21;
            _isCreat = false;
            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;
            if (_view.circularMask.gameObject.activeSelf)
            {
                _view.circularMask.gameObject.SetActive(false);
            }

            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step21();
            }));
        }
    }

    private void Step21()
    {
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(
                Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,
                (prefab, objs) =>
                {
                    if (prefab)
                    {
                        // Requires GetView/ConfirmBtn under TopCanvas. The mask is neither moved
                        // nor enabled, so it stays hidden from Step20Check and only the rects and
                        // pointer frame the button.
                        Vector2 _confirmBtnpos = Main.Instance.TopCanvas.transform.Find("GetView/ConfirmBtn").position;

                        _novHandCache = prefab;
                        _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                        _novHandCache.transform.SetAsLastSibling();

                        _novHandCache.transform.position = _confirmBtnpos;

                        _view.FocusRect0.transform.position = _confirmBtnpos;
                        _view.FocusRect0.sizeDelta = new Vector2(300, 150);

                        _view.FocusRect1.transform.position = _confirmBtnpos;
                        _view.FocusRect1.sizeDelta = new Vector2(300, 150);


                        _view.transform.SetAsLastSibling();
                        Main.Instance.TopEffectLayer.SetAsLastSibling();
                        _isCreat = true;
                    }
                });
        }
    }

    private void Step21Check()
    {
        // Ends once GetView is gone from TopCanvas, then waits 1.5 seconds.
        if (_isCreat && Main.Instance.TopCanvas.transform.Find("GetView") == null)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 22;
            _isCreat = false;

            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(1.5f,
                () =>
                {
                    Step22();
                }));
        }
    }

    private void Step22()
    {
        // A second call returns here while the closing dialog is up.
        if (_isCreat)
        {
            return;
        }

        _isCreat = true;
        // Both focus rects are deactivated rather than zeroed, since no later main stage uses
        // them.
        _view.FocusRect0.gameObject.SetActive(false);
        _view.FocusRect1.gameObject.SetActive(false);
        PlotDialog.Create(4, transform);
    }

    private void Step22Check()
    {
        if (_isCreat && transform.Find("PlotDialog") == null)
        {
            // Finishing sets -1 so Update idles and raises guideFinish. Dispose then destroys the
            // guide object along with this component.
            NewPlayerStep = -1;
            Main.Instance.guideFinish = true;
            _isCreat = false;
            Dispose();
        }
    }

    private void SpeedUpStep1()
    {
        if (!_novHandCache)
        {
            ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath,(prefab, objs) =>
            {
                if (prefab)
                {
                    _novHandCache = prefab;
                    // Unlike the main track, the pointer is parented under this transform instead
                    // of TopEffectLayer. It therefore sorts within the guide object and goes away
                    // with it.
                    _novHandCache.transform.SetParent(this.transform, false);
                    _novHandCache.transform.SetAsLastSibling();
                    // The target is the speed-up button's world position; the rects and a 350-unit
                    // mask are centred on it.
                    Vector2 speedUpBtnPos = Main.Instance.GamingUIView.SpeedUpBtn.transform.position;
                    _novHandCache.transform.position = speedUpBtnPos;

                    _view.FocusRect0.transform.position = speedUpBtnPos;
                    _view.FocusRect0.sizeDelta = new Vector2(263.9f, 247.5f);

                    _view.FocusRect1.transform.position = speedUpBtnPos;
                    _view.FocusRect1.sizeDelta = new Vector2(263.9f, 247.5f);

                    _view.circularMask.transform.position = speedUpBtnPos;
                    _view.circularMask.sizeDelta = new Vector2(350, 350f);
                    _view.circularMask.transform.localScale = new Vector2(3, 3f);
                    _view.circularMask.transform.DOScale(1f, 0.5f);

                    _isCreat = true;
                }
            });
        }
    }

    private void SpeedUpStep1Check()
    {
        // Advances once a WindView appears under TopCanvas.
        if (_isCreat && Main.Instance.TopCanvas.transform.Find("WindView") != null)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 101;
            _isCreat = false;
            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                SpeedUpStep2();
            }));
        }
    }

    private void SpeedUpStep2()
    {
        if (!_novHandCache)
        {
            // This object is moved to the end of its sibling list before loading. If it shares a
            // parent with WindView, the guide draws over the window.
            this.transform.SetAsLastSibling();
            ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (prefab)
                {
                    _novHandCache = prefab;
                    _novHandCache.transform.SetParent(this.transform, false);
                    _novHandCache.transform.SetAsLastSibling();

                    // The target is windView's rubyBtn, reached through GamingUIView.
                    Vector2 speedUpBtnPos = Main.Instance.GamingUIView.windView.rubyBtn.transform.position;
                    _novHandCache.transform.position = speedUpBtnPos;

                    _view.FocusRect0.transform.position = speedUpBtnPos;
                    _view.FocusRect0.sizeDelta = new Vector2(263.9f, 247.5f);

                    _view.FocusRect1.transform.position = speedUpBtnPos;
                    _view.FocusRect1.sizeDelta = new Vector2(263.9f, 247.5f);

                    _view.circularMask.transform.position = speedUpBtnPos;
                    _view.circularMask.sizeDelta = new Vector2(350, 350f);
                    _view.circularMask.transform.localScale = new Vector2(3, 3f);
                    _view.circularMask.transform.DOScale(1f, 0.5f);

                    _isCreat = true;
                }
            });

        }
    }

    private void SpeedUpStep2Check()
    {
        // Ends once WindView has closed.
        if ( _isCreat && Main.Instance.TopCanvas.transform.Find("WindView") == null)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            // Set to -1 before Dispose so Update polls nothing while the object waits for its
            // deferred destruction.
            NewPlayerStep = -1;
            // The GetView is shown 3.5 seconds later through DelayActionManager. Its callback
            // references nothing on this object, so it can still fire after Dispose has destroyed
            // the guide.
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(3.5f,
                () =>
                {
                    GetView.Create(QueueType.Normal, GetShowType.Ruby, 3);
                }));
            Dispose();
            _isCreat = false;
        }
    }

    private void BoxStep()
    {

    }

    private void BoxStepCheck()
    {

    }

    /// <summary>
    /// Each frame only the check for the current NewPlayerStep runs. A check that advances also
    /// changes NewPlayerStep, so the next frame polls the new stage's check, which waits until that
    /// stage sets _isCreat.
    /// </summary>
    void Update()
    {
        switch (NewPlayerStep)
        {
            case 1:
                Step1Check();
                break;
            case 2:
                Step2Check();
                break;
            case 3:
                Step3Check();
                break;
            case 4:
                Step4Check();
                break;
            case 5:
                Step5Check();
                break;
            case 6:
                Step6Check();
                break;
            case 7:
                Step7Check();
                break;
            case 8:
                Step8Check();
                break;
            case 9:
                Step9Check();
                break;
            case 10:
                Step10Check();
                break;
            case 11:
                Step11Check();
                break;
            case 12:
                Step12Check();
                break;
            case 13:
                Step13Check();
                break;
            case 14:
                Step14Check();
                break;
            case 15:
                Step15Check();
                break;
            case 16:
                Step16Check();
                break;
            case 17:
                Step17Check();
                break;
            case 18:
                Step18Check();
                break;
            case 19:
                Step19Check();
                break;
            case 20:
                Step20Check();
                break;
            case 21:
                Step21Check();
                break;
            case 22:
                Step22Check();
                break;
            case 100:
                SpeedUpStep1Check();
                break;
            case 101:
                SpeedUpStep2Check();
                break;
            default:
                {
                    break;
                }
        }
        if (Input.GetMouseButtonDown(0))
        {

        }
    }
}
