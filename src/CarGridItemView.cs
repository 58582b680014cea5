/*
 * Shows one car slot in the grid. It keeps a slot index and looks up its Car through CarMgr on
 * every read. The car's state is mapped to an icon mode: the car sprite, a half-faded ghost with a
 * racing tag, or a package or egg sprite loaded on demand. Pointer and drag events all go straight
 * to DragTackingManager. Awake caches the child references that Setup and RefreshStateByCarState
 * depend on. OpenGiftBox plays an opening effect for package and egg states, sets the car to
 * Standby, and refreshes the cell when the effect raises its event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;

public class CarGridItemView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerClickHandler {
    #region Draging
    /// <summary>
    /// m_iconVType starts as Unset, the enum default, which lets Awake's first assignment of Normal
    /// actually apply.
    /// </summary>
    public enum IconVTypeEnum {
        Unset,
        Normal,
        GhostIcon,
        GhostIconWithRacingTag,
        HiddenIcon,
        ShopPackState,
        Egg,
        LuxEgg
    }
    /// <summary>
    /// Package sprites used in the ShopPak, Egg and LuxEgg states, in that order.
    /// </summary>
    private const string shopEggPath = "Textures/zhujiemian@bottle2_2";
    private const string normalEggPath = "Textures/zhujiemian@bottle1_2";
    private const string luxEggPath = "Textures/zhujiemian@bottle3_2";

    Image _racingStateImg;
    Image _packageStateImg;
    private bool _isInit;
    /// <summary>
    /// All five pointer and drag handlers forward the event unchanged, so the drag behaviour lives
    /// in DragTackingManager.
    /// </summary>
    public void OnPointerClick( PointerEventData eventData ) {
        DragTackingManager.Instance.OnPointerClick( eventData );
    }

    public void OnDrag( PointerEventData eventData ) {
        DragTackingManager.Instance.OnDrag( eventData );
    }

    public void OnBeginDrag( PointerEventData eventData ) {
        DragTackingManager.Instance.OnBeginDrag( eventData );
    }

    public void OnEndDrag( PointerEventData eventData ) {
        DragTackingManager.Instance.OnEndDrag( eventData );
    }

    public void OnPointerEnter( PointerEventData eventData ) {
        DragTackingManager.Instance.OnPointerEnter( eventData );
    }

    #endregion 

    Transform _fEffectT;
    Transform _blueCombineEffect;
    RectTransform _carIconRT;
    Image _carIcon;
    Image _wave;

    /// <summary>
    /// At most one temporary flying image per cell, together with its move tween.
    /// </summary>
    Image FlyBackIcon;
    Tween FlyBackAnim;
    public bool isInit {
        get {
            return _isInit;
        }
    }
    public Sprite GetCarImage() {
        return _carIcon.sprite;
    }

    public void ShowCombineEffect(bool onff)
    {
        _blueCombineEffect.gameObject.SetActive(onff);
    }

    /// <summary>
    /// A running tween is killed first, without its OnComplete, and an image left over from it is
    /// reused. Otherwise a new image sized to the car icon is created on TopEffectLayer. The image
    /// moves from startPos to this cell in 0.2 s, then it is destroyed and the cell refreshes from
    /// the car's state.
    /// </summary>
    public void CreateFlyBackObj(Vector3 startPos) {
        if (FlyBackAnim != null) {
            FlyBackAnim.Kill();
            FlyBackAnim = null;
        }
        if (FlyBackIcon == null) {
            var go = new GameObject("tmpFlyObj");
            FlyBackIcon = go.AddComponent<Image>();
            go.transform.SetParent(Main.Instance.TopEffectLayer, false);
            FlyBackIcon.rectTransform.sizeDelta = new Vector2(_carIcon.rectTransform.rect.width, _carIcon.rectTransform.rect.height);
            FlyBackIcon.raycastTarget = false;
            FlyBackIcon.preserveAspect = true;
        }
        FlyBackIcon.sprite = _carIcon.sprite;
         FlyBackIcon.transform.position  = startPos;
         FlyBackAnim = FlyBackIcon.transform.DOMove(this.transform.position, 0.2f).OnComplete(() =>
         {
            GameObject.Destroy(FlyBackIcon.gameObject);
             FlyBackIcon = null;
             FlyBackAnim = null;
             RefreshStateByCarState();
         });
    }

    public void CreateFlyBackObj( Vector2 pos ) {
        // Converts the screen position to world space with the main camera before delegating.
        Vector3 src = Camera.main.ScreenToWorldPoint( pos );
        CreateFlyBackObj( src );
    }

    private Image _carTag;
    private CanvasGroup _canvasGroup;
    private int _index = -1;
    private bool _visible;
    /// <summary>
    /// Effect objects cached by resource path.
    /// </summary>
    private Dictionary<string, GameObject> _effList = new Dictionary<string, GameObject>();

    private Sprite _box;

    private Sprite _eggSpGold;
    private Sprite _eggSp;
    private Sprite _eggSpLux;

    Tweener _carIconTweener;

    IconVTypeEnum m_iconVType;
    /// <summary>
    /// Looks up children by fixed names, so renaming any of them in the prefab breaks this. The
    /// wave animation starts at a random normalized time between 0 and 0.8, so cells begin at
    /// different phases.
    /// </summary>
    void Awake() {
        _canvasGroup = gameObject.AddComponent<CanvasGroup>();

        _fEffectT = transform.Find( "FilEffect" );

        _blueCombineEffect = base.transform.Find("combineEffect");
        _blueCombineEffect.gameObject.SetActive(false);

        _carIconRT = transform.Find("IconRect").GetComponent<RectTransform>();

        //Init Animator Rand Time

        Animator carAnimator = _carIconRT.Find("donghua").GetComponent<Animator>(); 
        carAnimator.Play( "lang3_ain", -1, Random.Range(0.0f,0.8f));

        _carIcon = _carIconRT.Find( "donghua/CarIcon" ).GetComponent<Image>();
        _wave = _carIconRT.Find( "donghua/lang" ).GetComponent<Image>();

        _racingStateImg = transform.Find("state").GetComponent<Image>();
        _packageStateImg = transform.Find( "PackageState" ).GetComponent<Image>();

        _box = _packageStateImg.sprite;

        // Because the field is still Unset here, the setter applies the full Normal styling: the
        // icon is shown and fades to opaque, and both tags are hidden.
        IconVType = IconVTypeEnum.Normal;
    }

    /// <summary>
    /// The refresh runs 0.05 s later through Invoke by method name, and only when a car already
    /// sits at the index.
    /// </summary>
    void Start() {
        if (this.Car != null) {
            Invoke("RefreshStateByCarState", 0.05f);
        }
    }

    void OnEnable() {
    }

    /// <summary>
    /// Changes only the CanvasGroup alpha. The object stays active, and its raycast setting is not
    /// touched.
    /// </summary>
    public bool Visible {
        get {
            return _visible;
        }
        set {
            _visible = value;
            if (_canvasGroup) {
                _canvasGroup.alpha = _visible ? 1 : 0;
            }
        }
    }

    /// <summary>
    /// Only real changes do anything; assigning the current mode is ignored. Each change kills the
    /// previous colour tween. Ghost modes fade the icon to half alpha over 0.25 s, and Normal fades
    /// it back to full.
    /// </summary>
    public IconVTypeEnum IconVType {
        get {
            return m_iconVType;
        }
        set {
            if (m_iconVType == IconVTypeEnum.Normal && value == IconVTypeEnum.Normal) {

            }
            else {
                if (m_iconVType != value) {
                    m_iconVType = value;
                    if (_carIconTweener != null) {
                        _carIconTweener.Kill();
                    }
                    switch (m_iconVType) {
                        case IconVTypeEnum.GhostIcon:
                            setCarIconState(true);
                            _carIconTweener = _carIcon.DOColor(new Color(1f, 1f, 1f, 0.5f), 0.25f);
                           
                            _packageStateImg.enabled = false;
                            _racingStateImg.enabled = false;
                            break;
                        case IconVTypeEnum.GhostIconWithRacingTag:
                            setCarIconState(true);
                            _carIconTweener = _carIcon.DOColor(new Color(1f, 1f, 1f, 0.5f), 0.25f);
                            _packageStateImg.enabled = false;
                            _racingStateImg.enabled = true;
                            break;
                        case IconVTypeEnum.HiddenIcon:
                            setCarIconState(false);
                            _packageStateImg.enabled = false;
                            _racingStateImg.enabled = false;
                            break;
                        case IconVTypeEnum.ShopPackState:
                            setCarIconState(false);
                            // The egg sprite is loaded once and then cached in its field. The
                            // package image is turned on at once, even if the load callback has
                            // not yet set the sprite. When the car's state does not match, the
                            // package image keeps its earlier enabled state.
                            if ( this.Car != null && this.Car.CarState == eCarState.ShopPak ) {
                                if ( !_eggSpGold ) {
                                    Framework.ResourcesLoadBridge.LoadSprite( shopEggPath, ( Sprite sp, object[] obj ) => {
                                        if ( sp ) {
                                            _eggSpGold = sp;
                                            _packageStateImg.sprite = _eggSpGold;
                                        }
                                    } );
                                }
                                else {
                                    _packageStateImg.sprite = _eggSpGold;
                                }
                                _packageStateImg.enabled = true;
                            }
                            _racingStateImg.enabled = false;
                            break;
                        case IconVTypeEnum.Egg:
                            setCarIconState( false );
                            if ( this.Car != null && this.Car.CarState == eCarState.Egg ) {
                                if ( !_eggSp ) {
                                    Framework.ResourcesLoadBridge.LoadSprite( normalEggPath, ( Sprite sp, object[] obj ) => {
                                        if ( sp ) {
                                            _eggSp = sp;
                                            _packageStateImg.sprite = _eggSp;
                                        }
                                    } );
                                }
                                else {
                                    _packageStateImg.sprite = _eggSp;
                                }
                                _packageStateImg.enabled = true;
                            }
                              _racingStateImg.enabled = false;
                            break;
                        case IconVTypeEnum.LuxEgg:
                            setCarIconState( false );
                            if ( this.Car != null && this.Car.CarState == eCarState.LuxEgg ) {
                                if ( !_eggSpLux ) {
                                    Framework.ResourcesLoadBridge.LoadSprite( luxEggPath, ( Sprite sp, object[] obj ) => {
                                        if ( sp ) {
                                            _eggSpLux = sp;
                                            _packageStateImg.sprite = _eggSpLux;
                                        }
                                    } );
                                }
                                else {
                                    _packageStateImg.sprite = _eggSpLux;
                                }
                                _packageStateImg.enabled = true;
                            }
                            _racingStateImg.enabled = false;
                            break;
                        case IconVTypeEnum.Normal:
                            setCarIconState(true);
                            _carIconTweener = _carIcon.DOColor(new Color(1f, 1f, 1f, 1f), 0.25f);
                            _packageStateImg.enabled = false;
                            _racingStateImg.enabled = false;
                            break;
                        default:
                            break;
                    }
                    // Resizes the package image to its sprite's native size as it stands at this
                    // moment.
                    _packageStateImg.SetNativeSize();
                }
            }
        }
    }

    /// <summary>
    /// If either image reference is missing, the whole cell is deactivated instead.
    /// </summary>
    private void setCarIconState(bool show) {
        if (_carIcon && _wave) {
            _carIcon.enabled = show;
            _wave.enabled = show;
        }
        else {
            this.gameObject.SetActive( false );
        }
    }




    bool _isHold;
    /// <summary>
    /// Switches the FilEffect child, and only when its active state differs from the requested one.
    /// </summary>
    public bool HoldingEffect {
        get {
            return _isHold;
        }
        set {
            _isHold = value;
            if (_isHold) {
                if (_fEffectT && !_fEffectT.gameObject.activeSelf) {
                    _fEffectT.gameObject.SetActive(true);
                }
            }
            else {
                if (_fEffectT && _fEffectT.gameObject.activeSelf) {
                    _fEffectT.gameObject.SetActive(false);
                }
            }
        }
    }



    public int Index {
        get {
            return _index;
        }
    }

    /// <summary>
    /// Resolved again on every access. Before Setup the index is -1, so Car is null.
    /// </summary>
    public Car Car {
        get {
            if (Index > -1) {
                return Main.Instance.GamePlayer.CarMgr.GetCarByIndex( _index );
            }
            return null;
        }
    }
    public bool HasCar {
        get {
            return Car != null;
        }
    }

    /// <summary>
    /// On a cache hit, the cached object is moved onto TopEffectLayer at this cell and activated.
    /// On a miss, the load callback caches the object. Because handle is local, the object is shown
    /// in this call only if the callback has already run by the time the check below executes;
    /// otherwise it waits for the next call.
    /// </summary>
    public void _addNewEffect(string path) {
        GameObject handle = null;
        if (_effList.ContainsKey(path)) {
            handle = _effList[path];
        }
        else {
            Framework.ResourcesLoadBridge.LoadPrefab( path, ( GameObject prefab, object[] objs ) => {
                if ( prefab ) {
                    _effList.Add( path , prefab );
                    handle = _effList[path];
                }
            } );
        }
        if (handle) {
            handle.transform.SetParent(Main.Instance.TopEffectLayer, false);
            handle.transform.position = transform.position;
            if (!handle.activeSelf) {
                handle.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Drops the path from the cache and destroys its object. An unknown path does nothing.
    /// </summary>
    public void _removeEffectFromCache(string path) {
        GameObject handle = null;
        if (_effList.ContainsKey(path)) {
            handle = _effList[path];
            _effList.Remove(path);
        }

        if (handle) {
            Destroy(handle.gameObject);
        }
    }


    /// <summary>
    /// Reloads the car sprite without a fade and clears the holding effect. The state then picks
    /// the mode: Racing shows the ghost with racing tag, ShopPak, Egg and LuxEgg show their package
    /// modes, and anything else, or no car, shows Normal.
    /// </summary>
    public void RefreshStateByCarState() {
        SetCarIcon(false);
        HoldingEffect = false;
        if (this.Car != null) {
            switch (this.Car.CarState) {
                case eCarState.Racing:
                    IconVType = IconVTypeEnum.GhostIconWithRacingTag; break;
                case eCarState.ShopPak:
                    IconVType = IconVTypeEnum.ShopPackState; break;
                case eCarState.Egg:
                    IconVType = IconVTypeEnum.Egg;
                    break;
                case eCarState.LuxEgg:
                    IconVType = IconVTypeEnum.LuxEgg;
                    break;
                default:
                    IconVType = IconVTypeEnum.Normal; break;
                    
            }
        }
        else {
            IconVType = IconVTypeEnum.Normal;
        }

        if ( this.HasCar )
        {
            // Indexes 0 and 1, so PackageState must carry at least two AnimRotByCurve components;
            // the first is turned off and the second on.
            var anims = _packageStateImg.GetComponents<AnimRotByCurve>();
            anims[0].enabled = false;
            anims[1].enabled = true;
        }
    }

    /// <summary>
    /// _index must be set before the refresh, because Car and SetCarIcon read it.
    /// </summary>
    public void Setup(int index, bool visible = true) {
        Visible = visible;
        _index = index;
        _isInit = true;
        RefreshStateByCarState();
    }

    string currentSpPath;
    /// <summary>
    /// Loads only when the car's image path differs from currentSpPath. With the same path nothing
    /// changes. The path is recorded only after a successful load, and a failed load, a missing car
    /// or an empty path clears the icon.
    /// </summary>
    public void SetCarIcon(bool fadeIn = false) {
        var car = Main.Instance.GamePlayer.CarMgr.GetCarByIndex( _index );
        if ( car != null && !string.IsNullOrEmpty( car.ParkingCarImg ) ) {
            if (currentSpPath != car.ParkingCarImg)
            {
                Framework.ResourcesLoadBridge.LoadSprite(car.ParkingCarImg, (Sprite sp, object[] objs) => {
                    if (sp) {
                        currentSpPath = car.ParkingCarImg;
                        SetCarIcon(sp, fadeIn);
                    }
                    else {
                        SetCarIcon(null, false);
                    }
                });
            }
        }
        else {
            SetCarIcon(null, false);
        }
    }

    public Rect GetCarIconRect() {
        if (_carIconRT) {
            return _carIconRT.rect;
        }
        return Rect.zero;
    }

    /// <summary>
    /// A null sprite hides the icon and the wave and clears currentSpPath, so the next path-based
    /// call loads again. With fadeIn, alpha goes from 0 to 1 over 0.25 s.
    /// </summary>
    public void SetCarIcon( Sprite carIcon , bool fadeIn = false ) {
        if ( carIcon ) {
            _carIcon.sprite = carIcon;
            _carIcon.SetNativeSize();
            if (fadeIn) {
                _carIcon.color = new Color(1f, 1f, 1f, 0f);
                _carIcon.DOColor(new Color(1f, 1f, 1f, 1f), 0.25f);
            }
            else 
            {
                _carIcon.color = new Color(1f, 1f, 1f, 1f);
            }
            if (!_carIcon.gameObject.activeSelf) {
                _carIcon.gameObject.SetActive(true);
                _wave.gameObject.SetActive(true);
            }
        }
        else {
            currentSpPath = null;
            _carIcon.sprite = null;
            if (_carIcon.gameObject.activeSelf) {
                _carIcon.gameObject.SetActive(false);
                _wave.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Does nothing without a car. The three branches differ only in the effect path.
    /// isBottleOpening is raised before the effect loads and cleared only if the effect arrives.
    /// The sound plays for any car, even one that is in none of these states.
    /// </summary>
    public void OpenGiftBox(System.Action call = null)
    {
        if (Car == null) return;
        if (Car.CarState == eCarState.ShopPak)
        {
            Main.Instance.isBottleOpening = true;
            Main.Instance.PlayEffect( "Objects/Gifts/AirdropGiftbox/GiftBoxOpen2", (GameObject prefab)=> {
                if ( prefab ) {
                    // Hides the icon and sets the car to Standby, which does not reset distance
                    // because the new state is not Racing. The cell refreshes later, when the
                    // effect raises OnAnimDispatchCEvt.
                    IconVType = IconVTypeEnum.HiddenIcon;
                    Car.CarState = eCarState.Standby;
                    Main.Instance.isBottleOpening = false;
                    prefab.transform.SetParent( Main.Instance.MainEffectLayer, false );
                    prefab.transform.position = transform.position;

                    var handle = prefab.GetComponent<EffectHandle>();
                    if ( handle ) {
                        handle.OnAnimDispatchCEvt += () => {
                            RefreshStateByCarState();
                        };
                    }
                }
            } );
        }
        else if (Car.CarState == eCarState.Egg)
        {
            Main.Instance.isBottleOpening = true;
            Main.Instance.PlayEffect( "Objects/Gifts/AirdropGiftbox/GiftBoxOpen1", ( GameObject prefab ) => {
                if ( prefab ) {
                    IconVType = IconVTypeEnum.HiddenIcon;
                    Car.CarState = eCarState.Standby;
                    Main.Instance.isBottleOpening = false;
                    prefab.transform.SetParent( Main.Instance.MainEffectLayer, false );
                    prefab.transform.position = transform.position;

                    var handle = prefab.GetComponent<EffectHandle>();
                    if ( handle ) {
                        handle.OnAnimDispatchCEvt += () => {
                            RefreshStateByCarState();
                        };
                    }
                }
            } );
        } else if (Car.CarState == eCarState.LuxEgg)
        {
            Main.Instance.isBottleOpening = true;
            Main.Instance.PlayEffect( "Objects/Gifts/AirdropGiftbox/GiftBoxOpen3", ( GameObject prefab ) => {
                if ( prefab ) {
                    IconVType = IconVTypeEnum.HiddenIcon;
                    Car.CarState = eCarState.Standby;
                    Main.Instance.isBottleOpening = false;
                    prefab.transform.SetParent( Main.Instance.MainEffectLayer, false );
                    prefab.transform.position = transform.position;

                    var handle = prefab.GetComponent<EffectHandle>();
                    if ( handle ) {
                        handle.OnAnimDispatchCEvt += () => {
                            RefreshStateByCarState();
                        };
                    }
                }
            } );
        }

        Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(17));
    }

    /// <summary>
    /// Turns off the SunShine child under IconRect.
    /// </summary>
    public void HideSunEff()
    {
        transform.Find("IconRect").Find("SunShine").gameObject.SetActive(false);
    }
}
