/*
 * Drives drag and drop of cars on the parking grid for a single pointer. Views forward their
 * pointer events here. OnBeginDrag locks onto one pointer and shows the floating image,
 * OnPointerEnter records the last valid target, OnDrag moves the image, and OnEndDrag acts on the
 * recorded target. A drop on another grid item merges or swaps the cars, a drop on an empty slot
 * moves the car, the trash destroys it and the racing area sends it to the track; any other drop
 * flies the car back. A click on a grid item recalls a racing car or opens a gift box.
 */
using Framework;
using Framework.Data;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragTackingManager
{
    private static DragTackingManager _instance;
    private Transform _root;

    /// <summary>
    /// _isTouchDown and _touchId together make the drag exclusive: events from any other pointer
    /// are ignored until the active drag ends.
    /// </summary>
    private bool _isTouchDown;
    /// <summary>
    /// The last object entered that is a grid item, trash or racing area. A null value makes the
    /// drop fall through to the fly-back.
    /// </summary>
    private GameObject _currentEnter;
    private int _touchId = -1;
    public DragTackingManager(Transform root)
    {
        _root = root;
    }

    public static DragTackingManager Instance
    {
        get { return _instance; }
    }

    public static DragTackingManager CreateInstance(Transform root)
    {
        if (_instance == null)
        {
            _instance = new DragTackingManager(root);
        }
        return _instance;
    }

    private void showDragingImage(Sprite sp, int level, Rect rect)
    {
        if (!DragingImgView.HasInstance)
        {
            DragingImgView.CreateInstance(_root);
        }
        DragingImgView.Instance.ShowDragingImage(sp, level, rect);
    }

    private void DisableDragingImage()
    {
        if (DragingImgView.HasInstance)
        {
            DragingImgView.Instance.DisableDragingImage();
        }
    }

    public bool IsTouchDown
    {
        get { return _isTouchDown; }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A second finger that starts a drag while one is active is ignored.
        if(_isTouchDown)
        {
            return;
        }
        _currentEnter = null;
        CarGridItemView view = eventData.pointerPress.GetComponent<CarGridItemView>();
        // Only a car in the Standby state can be dragged; cars in other states, such as Racing or
        // Egg, stay put.
        if (view && view.HasCar && view.Car.CarState == eCarState.Standby)
        {
            _isTouchDown = true;
            _touchId = eventData.pointerId;
            view.IconVType = CarGridItemView.IconVTypeEnum.GhostIcon;
            Main.Instance.GamingUIView.CarGrid.ShowCombineEffect(view, true);
            view.HideSunEff();
            showDragingImage(view.GetCarImage(), view.Car.Level, view.GetCarIconRect());
            if(Main.Instance.GamingUIView.trashView)
            {
                Main.Instance.GamingUIView.trashView.PlayAnimator();
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_isTouchDown || _touchId != eventData.pointerId)
        {
            return;
        }
        if (DragingImgView.HasInstance)
        {
            // Converts the screen point through the main camera and keeps the image's current
            // depth, so the image stays on its plane.
            Vector3 point = Camera.main.ScreenToWorldPoint(eventData.position);
            point.z = DragingImgView.Instance.transform.position.z;
            DragingImgView.Instance.SetPosition(point);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_isTouchDown || _touchId != eventData.pointerId)
        {
            return;
        }
        // The dragged item comes from pointerDrag; _currentEnter holds the drop target.
        CarGridItemView draggedView = eventData.pointerDrag.GetComponent<CarGridItemView>();
        Main.Instance.GamingUIView.CarGrid.ShowCombineEffect(draggedView, false);

        DisableDragingImage();
        
        // Each handled branch below clears the grid hold state and _isTouchDown, then returns.
        // Falling through reaches the fly-back at the end.
        if (_currentEnter)
        {
            CarGridItemView view = _currentEnter.GetComponent<CarGridItemView>();
            RacingAreaView areaView = _currentEnter.GetComponent<RacingAreaView>();
            TrashView trashView = _currentEnter.GetComponent<TrashView>();
            
            if (view)
            {
                // A drop onto the item the car came from skips this block and falls through to the
                // fly-back.
                if (draggedView == null || draggedView != view)
                {
                    if (view.HasCar)
                    {
                        bool merged = false;
                        // Two Normal cars merge only at equal levels, and one Universal car merges
                        // with a Normal car of any level; two Universal cars never merge. For
                        // example, two Normal level-5 cars qualify, while Normal levels 5 and 6 do
                        // not.
                        if ((view.Car.Level == draggedView.Car.Level && view.Car.InfoType == CarLevelInfoItemType.Normal
                             && draggedView.Car.InfoType == CarLevelInfoItemType.Normal) ||
                            (view.Car.InfoType == CarLevelInfoItemType.Universal && draggedView.Car.InfoType == CarLevelInfoItemType.Normal) ||
                            (view.Car.InfoType == CarLevelInfoItemType.Normal && draggedView.Car.InfoType == CarLevelInfoItemType.Universal))
                        {
                            // Both cars must be parked and below LastCarLevel. With LastCarLevel
                            // at 30, two level-30 cars skip the merge and are swapped instead.
                            if (view.Car.CarState == eCarState.Standby && draggedView.Car.CarState == eCarState.Standby
                                && view.Car.Level < Main.Instance.GamePlayer.LastCarLevel && draggedView.Car.Level < Main.Instance.GamePlayer.LastCarLevel)
                            {
                                Main.Instance.GamingUIView.curNewShip = view;
                                draggedView.IconVType = CarGridItemView.IconVTypeEnum.HiddenIcon;
                                view.IconVType = CarGridItemView.IconVTypeEnum.HiddenIcon;
                                Car firstCar = null;
                                bool isUniv = false;
                                // firstCar is the first car given to PlayMergeEffect: the Normal car
                                // when a Universal car takes part, and the dragged car otherwise.
                                if (draggedView.Car.InfoType == CarLevelInfoItemType.Universal)
                                {
                                    firstCar = view.Car;
                                    isUniv = true;
                                }
                                else if (view.Car.InfoType == CarLevelInfoItemType.Universal)
                                {
                                    firstCar = draggedView.Car;
                                    isUniv = true;
                                }
                                else
                                {
                                    firstCar = draggedView.Car;
                                }

                                // Captured before the merge, so the hit stage can tell whether the
                                // merge unlocked a new highest level.
                                int oldMaxCarlevel = Main.Instance.GamePlayer.MaxCarLevel;
                                Debug.Log("Merge begin!!");

                                int addExp = draggedView.Car.ExpForCompound;		//需在合体前计算
                                Main.Instance.GamePlayer.CompositeCar(draggedView.Car, view.Car);		//因为fly特效需要获取前一辆车的Level
                                // The dragged item refreshes at once, while the target refreshes
                                // only at the effect's hit stage.
                                draggedView.RefreshStateByCarState();
                                TaskManager.Instance.RecordTask(TaskType.Daily, 10011);
                                Main.Instance.GamePlayer.totalMergeCount++;
                                Main.Instance.isMerging = true;
                                // The callback receives stage names. Both icons stay hidden until
                                // hit, the target turns to a ghost at end, and experience is added
                                // only at finish.
                                Main.Instance.PlayMergeEffect(firstCar, view.Car, isUniv, (state) =>
                                {
                                    if (state == "hit")
                                    {
                                        Main.Instance.GamingUIView.PlayExpEffect(view.transform.position);
                                        view.RefreshStateByCarState();
                                        view.HoldingEffect = true;
                                        Debug.Log("Merge hit!!");
                                        // A new highest level saves the player, opens the new car
                                        // dialog unless one is already open, and checks which
                                        // modules unlock.
                                        if (Main.Instance.GamePlayer.MaxCarLevel > oldMaxCarlevel)
                                        {
                                            Main.Instance.GamePlayer.SavePlayerData();
                                            if (!Main.Instance.GamingUIView.newCarOpen)
                                            {
                                                DialogManger.Instance.OpenNewCarshowDialog();
                                            }
                                            Main.Instance.GamingUIView.CheckUnlockModule(Main.Instance.GamePlayer.MaxCarLevel);
                                        }
                                        AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(1));
                                    }
                                    if (state == "end")
                                    {
                                        draggedView.IconVType = CarGridItemView.IconVTypeEnum.Normal;
                                        view.IconVType = CarGridItemView.IconVTypeEnum.GhostIcon;
                                        view.HoldingEffect = false;
                                        Debug.Log("Merge end!!");
                                    }
                                    if (state == "finish")
                                    {
                                        view.IconVType = CarGridItemView.IconVTypeEnum.Normal;
                                        draggedView.IconVType = CarGridItemView.IconVTypeEnum.Normal;
                                        Main.Instance.GamePlayer.AddExp(addExp);
                                        Debug.Log("Merge finish!!");
                                    }
									// This runs on every stage, so isMerging is false from the
									// first reported stage onward.
									Main.Instance.isMerging = false;
                                });
                                merged = true;
                            }
                        }
                        if (!merged)
                        {
                            // Without a merge, a parked target swaps places with the dragged car.
                            // A target in any other state keeps its slot, and the dragged car
                            // flies back.
                            if (view.Car.CarState == eCarState.Standby)
                            {
                                Main.Instance.GamePlayer.SwitchCar(draggedView.Car, view.Car);
                                draggedView.RefreshStateByCarState();
                                view.RefreshStateByCarState();
                                draggedView.CreateFlyBackObj(eventData.position);
                            }
                            else
                            {
                                draggedView.CreateFlyBackObj(eventData.position);
                            }
                        }

                    }
                    else
                    {
                        // Before the guide finishes, the move is skipped and both items only
                        // refresh to their current state.
                        if (Main.Instance.guideFinish)
                        {
                            Main.Instance.GamePlayer.MoveCar(draggedView.Car, view.Index);
                        }
                        draggedView.RefreshStateByCarState();
                        view.RefreshStateByCarState();
                    }
                    
                    Main.Instance.GamingUIView.CarGrid.SetHoldForGridItems(null, false);
                    _isTouchDown = false;
                    return;
                }
            }
            if (trashView)
            {
                // The player must own more than one car, so the last car is never destroyed. In
                // that case execution falls through to the racing-area check and the fly-back.
                if(Main.Instance.GamePlayer.allCarNum > 1)
                {
                    Main.Instance.GamePlayer.DestoryCar(draggedView.Car);
                    draggedView.RefreshStateByCarState();
                    trashView.PlayAnimator();
                    Main.Instance.GamingUIView.CarGrid.SetHoldForGridItems(null, false);
                    _isTouchDown = false;
                    return;
                }
                else
                {
                    Debug.Log("最后一辆车不能卖");
                }
            }
            if (areaView)
            {
                // When PutCarToTrack refuses the car, the car flies back to its slot.
                if(Main.Instance.GamePlayer.PutCarToTrack(draggedView.Car))
                {
                    Main.Instance.CarGroup.AddRacingCar(draggedView.Car);
                    draggedView.RefreshStateByCarState();
                    AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(16));
                }
                else
                {
                    draggedView.CreateFlyBackObj(eventData.position);
                }
                Main.Instance.GamingUIView.CarGrid.SetHoldForGridItems(null, false);
                _isTouchDown = false;
                return;
            }
        }
        if(draggedView)
        {
            draggedView.CreateFlyBackObj(eventData.position); /// 没有产生融合
        }
        Main.Instance.GamingUIView.CarGrid.SetHoldForGridItems(null, false);
        _isTouchDown = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!_isTouchDown || _touchId != eventData.pointerId)
        {
            return;
        }
        CarGridItemView view = eventData.pointerEnter.GetComponent<CarGridItemView>();
        RacingAreaView areaView = eventData.pointerEnter.GetComponent<RacingAreaView>();
        TrashView trashView = eventData.pointerEnter.GetComponent<TrashView>();
        // Entering anything else clears _currentEnter, so the last valid target entered before
        // release decides the drop.
        if (view || areaView || trashView)
        {
            if (view)
            {
                // Grid items are marked as the hover target; the trash and the racing area are
                // only recorded.
                Main.Instance.GamingUIView.CarGrid.SetHoldForGridItems(view, true);
            }
            _currentEnter = eventData.pointerEnter;
        }
        else
        {
            Main.Instance.GamingUIView.CarGrid.SetHoldForGridItems(null, false);
            _currentEnter = null;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks do not check the drag lock, so they are handled whether or not a drag is active.
        CarGridItemView view = eventData.pointerPress.GetComponent<CarGridItemView>();
        if (view && view.HasCar)
        {
            if(view.Car.CarState != eCarState.Standby)
            {
                if (view.Car.CarState == eCarState.Racing)
                {
                    // The racing view's position is read before the car is removed, so the
                    // fly-back starts where the car was on the track.
                    var pos = Main.Instance.CarGroup.GetRacingCarView(view.Car).transform.position;
                    Main.Instance.GamePlayer.PutCarToParkingSpace(view.Car);
                    Main.Instance.CarGroup.RemoveRacingCar(view.Car);
                    view.CreateFlyBackObj(pos);
                }
                else if (view.Car.CarState == eCarState.ShopPak || view.Car.CarState == eCarState.Egg || view.Car.CarState == eCarState.LuxEgg)
                {
                    view.OpenGiftBox(null);
                }

                // The click sound plays for every car that is not parked, including states with no
                // other action.
                AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(0));
            }
        }
    }
}
