/*
 * Opens the game's dialogs under one root object, held in a single instance that a scene launcher
 * creates. Every open call first moves the root to last sibling, so the new dialog draws above the
 * other UI. The basic dialog is loaded once per prefab path and cached, and later calls reuse and
 * restart that same object. When the level-up dialog closes, it queues fly effects for money and
 * gems, and the rewards reach the player only when the last effect of each batch finishes.
 */
using Framework.UI;
using UnityEngine;
using System;
using System.Collections.Generic;
using static Player;

public class DialogManger
{
    private static DialogManger _instance;
    private GameObject _root;
    private DialogTypeInfo _info;
    /// <summary>
    /// Maps a prefab load path to the dialog object created from it. An entry may point to a
    /// destroyed object, and the open methods treat that entry as absent and load again.
    /// </summary>
    private Dictionary<string, GameObject> _DialogPrefabCache = new Dictionary<string, GameObject>();
    public DialogManger(GameObject root, DialogTypeInfo info)
    {
        _root = root;
        _info = info;
    }

    public static DialogManger Instance
    {
        get { return _instance; }
    }

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    /// <summary>
    /// Returns the existing instance when there is one, so a later call ignores its arguments.
    /// </summary>
    public static DialogManger CreateInstance(GameObject root, DialogTypeInfo info)
    {
        if (_instance == null)
        {
            _instance = new DialogManger(root, info);
        }
        return _instance;
    }

    public void OpenTextDialog(string mess)
    {
        // Text and image dialogs both use the Baisc entry, so they share one cached object.
        string path = _info.Infos.Find(i => i.type == DialogTypeEnum.Baisc).prefabLoadPath;
        _root.transform.SetAsLastSibling();
        Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(8));
        // When the cached object is alive, turning it off and on again replays its enable logic
        // with the new text instead of loading another copy.
        if (_DialogPrefabCache.ContainsKey(path) && _DialogPrefabCache[path] != null)
        {
            BaseDialogView view = _DialogPrefabCache[path].GetComponent<BaseDialogView>();
            if (view)
            {
                view.gameObject.SetActive(false);
                view.Label.text = mess;
                view.gameObject.SetActive(true);
            }
        }
        else
        {
            // The cache is filled only inside this callback, so a call made before the callback
            // runs starts another load.
            Framework.ResourcesLoadBridge.LoadPrefab(path, (prefab, objs) =>
            {
                if (prefab != null)
                {
                    prefab.transform.SetParent(this._root.transform, false);
                    BaseDialogView view = prefab.GetComponent<BaseDialogView>();
                    if (view)
                    {
                        view.Label.text = mess;
                    }
                    // The key can already exist when the earlier cached object was destroyed, so
                    // it is overwritten rather than added twice.
                    if (_DialogPrefabCache.ContainsKey(path))
                        _DialogPrefabCache[path] = view.gameObject;

                    else
                        _DialogPrefabCache.Add(path, view.gameObject);
                }
            });
        }
    }


    public void OpenImageDialog(string imageName)
    {
        string path = _info.Infos.Find(i => i.type == DialogTypeEnum.Baisc).prefabLoadPath;
        _root.transform.SetAsLastSibling();
        Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(8));
        if (_DialogPrefabCache.ContainsKey(path) && _DialogPrefabCache[path] != null)
        {
            BaseDialogView view = _DialogPrefabCache[path].GetComponent<BaseDialogView>();
            if (view)
            {
                view.gameObject.SetActive(false);
                view.gameObject.SetActive(true);
            }
        }
        else
        {
            Framework.ResourcesLoadBridge.LoadPrefab(path, (prefab, objs) =>
            {
                if (prefab != null)
                {
                    prefab.transform.SetParent(this._root.transform, false);
                    BaseDialogView view = prefab.GetComponent<BaseDialogView>();

                    if (_DialogPrefabCache.ContainsKey(path))
                        _DialogPrefabCache[path] = view.gameObject;

                    else
                        _DialogPrefabCache.Add(path, view.gameObject);
                }
            });
        }
    }

    /// <summary>
    /// Defers the real open to the next frame through DelayActionManager and passes no close
    /// callback.
    /// </summary>
    public void OpenLevelUpDialog(LevelUpData level)
    {
        _root.transform.SetAsLastSibling();
        DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
        {
            OpenLevelUpDialog(level, null);
        }));
    }

    public void OpenLevelUpDialog(LevelUpData level, Action closeAction)
    {
        // This callback runs when the level-up view closes, so all reward handling happens on
        // close, not on open.
        LevelUpView.CreateLevelUpView(_root.transform, level.ParkingSpace, level.DriveCarNum, level.Money, level.Gem, () =>
        {
            if (closeAction != null)
            {
                closeAction();
            }

            if (level.ParkingSpace > 0)
            {
                Main.Instance.GamingUIView.CarGrid.RefreshData(level.ParkingSpace);
            }

            if (level.Money > 0.0f)
            {
                // The queue advances only through QueueActionManager.Next in the tenth effect's
                // callback, so later queued actions wait until every coin has flown.
                QueueActionManager.AddFirstAction("FlyGold", () =>
                {
                    // Ten effects are spawned, but only the one with i == 9 gets a callback, so
                    // the money is added once and not ten times.
                    for (int i = 0; i < 10; ++i)
                    {
                        Main.Instance.GamingUIView.PlayOfflineAddMoneyEffect("Effect/exp/MoneyAdd1", Main.Instance.GamingUIView.transform.Find("MoneyBar/MoneyBG").position, false,
                            i == 9 ? new Action(() =>
                            {
                                Main.Instance.GamePlayer.Money += level.Money;
                                QueueActionManager.Next();
                            }) : null);
                    }
                });
            }

            if (level.Gem > 0)
            {
                // Gems follow the same pattern: the ruby effect appears, and 0.5 seconds later ten
                // gem effects fly, with the last one adding the gems and advancing the queue.
                QueueActionManager.AddFirstAction("FlyRuby", () =>
                {
                    Framework.ResourcesLoadBridge.LoadPrefab("Effect/ruby/rubyEff", (prefab, objs) =>
                    {
                        if (prefab != null)
                        {
                            // Setting parent directly keeps the world transform, so local position
                            // and scale are reset right after to centre the effect at unit size.
                            prefab.transform.parent = Main.Instance.TopEffectLayer;
                            prefab.transform.localPosition = Vector2.zero;
                            prefab.transform.localScale = Vector3.one;
                        }
                    });

                    DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.5f, () =>
                    {
                        for (int i = 0; i < 10; ++i)
                        {
                            Main.Instance.GamingUIView.PlayOfflineAddMoneyEffect("Effect/exp/GemAdd", Main.Instance.GamingUIView.GemBar.transform.Find("GemIcon").position, true,
                                i == 9 ? new Action(() =>
                                {
                                    Main.Instance.GamePlayer.Gem += level.Gem;
                                    QueueActionManager.Next();
                                }) : null);
                        }
                    }));
                });
            }

            // The check runs after the rewards are queued, so the speed-up guide is added only
            // when the player is exactly level 3 at close time.
            if (Main.Instance.GamePlayer.PlayerLevel == 3)
            {
                Main.Instance.StartDoubleSpeedCheck();
                QueueActionManager.AddAction("SpeedUpStep1", Main.Instance.SpeedUpGuide);
            }

            // curNewShip is set by the drag code to the merge target; here that item returns to
            // the normal icon.
            if (Main.Instance.GamingUIView.curNewShip != null)
            {
                Main.Instance.GamingUIView.curNewShip.IconVType = CarGridItemView.IconVTypeEnum.Normal;
                Main.Instance.GamingUIView.curNewShip.RefreshStateByCarState();
            }
        });

        // This runs when the dialog opens, unlike the reward handling above, which waits for
        // close.
        if (level.DriveCarNum > 0)
        {
            Main.Instance.GamingUIView.RefreshDataStartArrowUI();
        }
    }
    public void OpenNewCarshowDialog(Action closeAction = null)
    {
        _root.transform.SetAsLastSibling();
        NewCarshowUIView.CreateNewCarshowUI(_root.transform, Main.Instance.GamePlayer.MaxCarLevel, closeAction);
    }

    public void OpenCollectNotifyViewDialog(double money)
    {
        Main.Instance.GamingUIView.closeSomeWindow();
        _root.transform.SetAsLastSibling();
        CollectNotifyView.CreateCollectNotifyView(_root.transform, money);
    }

    public void OpenSettingWindowDialog(Action closeAction = null)
    {
        _root.transform.SetAsLastSibling();
        SettingWindowView.CreateSettingWindow(_root.transform, closeAction);
    }
}
