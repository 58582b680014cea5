/*
 * Bridges the game to a native SDK: on Android through AndroidJavaObject calls on the current
 * Unity activity, while every iOS branch does nothing. Requests that expect an answer create a
 * fresh GUID, cache a success and a fail action under it, then pass the GUID to Java. Replies come
 * back as strings of the form key@cmd|params, and msgProcess splits them to find and run the
 * cached action. CreateInstance must run first because it calls init, and the request methods
 * return early until init has succeeded. Purchase and VIP replies skip the cache and act on Main
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using System;

public class SDKManager : MonoBehaviour
{

    public enum SDKPlatformEnum
    {
        Android,
        IOS,
    }

    /// <summary>
    /// Each value goes to Java as its int position, so inserting or reordering members changes what
    /// the native side receives; DoubleSpeed is 0 and NewCarNative is 8.
    /// </summary>
    public enum AdPlaceEnum
    {
        DoubleSpeed,
        FreeBuy,
        FreeUpgrade,
        OfflineDoubleIncome,
        FreeHelp,
        OpenBox,
        CloseShop,
        LevelUpNative,
        NewCarNative,
    }

    public enum PurchaseEnum
    {
        Gem1 = 0,
        Gem2 = 1,
        Gem3 = 2,
        Gem4 = 3,
        Gem5 = 4,
        Gem6 = 5,
    }

    public enum BuyMemberEnum
    {
        Member1 = 0,
        Member2 = 1,
        Member3 = 2,
    }

    /// <summary>
    /// Passed to recordEvent as an int in declaration order, so reordering changes the number sent
    /// for each event.
    /// </summary>
    public enum EventEnum
    {
        DoubleOfflineRewardShow,     //!<--在线收益翻倍显示
        DoubleOfflineRewardClick,    //!<--在线收益翻倍点击

        DoubleSpeedShow,     //!<--双倍加速显示
        DoubleSpeedClick,    //!<--双倍加速点击

        BoxDrop,     //!<--礼物掉落
        BoxOpen,     //!<--宝箱打开

        FreeBuyShow,     //!<--购车免费显示
        FreeBuyClick,    //!<--点击购车免费

        FreeUpgradeShow,     //!<--升车免费显示
        FreeUpgradeClick,    //!<--点击升车免费

        LevelUp,    //!<--升级弹窗
        NewCar,     //!<--新车辆弹窗
        CloseShop,     //!<--商店关闭的时候
    }

    private static SDKManager _instance;
    public bool queueUIAdRequested = false;
    private AndroidJavaClass m_Jclass;
    private AndroidJavaObject m_JObject;
    private HashSet<string> m_hsList = new HashSet<string>();
    /// <summary>
    /// m_hsList, m_succesList and m_failList share the same request id as key, and entries are
    /// added and removed in all three together.
    /// </summary>
    private Dictionary<string, Action> m_succesList = new Dictionary<string, Action>();
    private Dictionary<string, Action> m_failList = new Dictionary<string, Action>();
    /// <summary>
    /// Public so other code can register handlers by name; msgProcess invokes the one stored under
    /// DisplayAdStart when a pushstate message reports displayadstart.
    /// </summary>
    public Dictionary<string, Action> m_eventList = new Dictionary<string, Action>();

    public SDKManager() { }


    public static SDKManager Instance
    {
        get
        {
            return _instance;
        }
    }
    public static bool HasInstance
    {
        get
        {
            return _instance != null;
        }
    }


    /**
     * 创建SDK单例
     * @param	target 目标GameObject，需要组件化
     * @param 	platformEnum 平台
     * @return	SDK单例
     */
    public static SDKManager CreateInstance(GameObject target, SDKPlatformEnum platformEnum)
    {
        // Later calls return the existing instance and ignore both arguments, so the platform
        // chosen first stays in effect.
        if(!_instance)
        {
            if(!target)
                target = new GameObject("SDKManager");
            // Reuses a component already on the target, so a target that has one does not get a
            // second.
            _instance = target.GetComponent<SDKManager>();
            if (!_instance)
                _instance = target.AddComponent<SDKManager>();

            if (!target.activeSelf)
                target.SetActive(true);

            //第一次初始化SDK
            _instance.init(platformEnum);
        }
            
        return _instance;
    }


    // 首先得到context对象
    protected AndroidJavaObject Jobject
    {
        // Looks up the UnityPlayer class and its currentActivity on first use and caches both;
        // later calls reuse the cached activity.
        get
        {
            if (m_Jclass == null)
            {
                m_Jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            }

            if (m_JObject == null)
            {
                m_JObject = m_Jclass.GetStatic<AndroidJavaObject>("currentActivity");

            }
            return m_JObject;

        }
    }

    private SDKPlatformEnum _platform;
    private bool _isInit = false;
    public bool IsInit { get { return _isInit; } }

    /// <summary>
    /// Passes the receiving object name and callback method name to the native init. _isInit
    /// becomes true only if no exception was thrown; on iOS it becomes true with no native call.
    /// </summary>
    public void init(SDKPlatformEnum platformEnum)
    {
        _platform = platformEnum;
        try
        {
            switch (_platform)
            {
                case SDKPlatformEnum.Android:
                    Jobject.Call("init", "SDKManager", "onMsgFromAndroid");
                    break;
                case SDKPlatformEnum.IOS:
                    break;
            }
            _isInit = true;
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
    }


    /// <summary>
    /// Answers through callback: the cached success action calls it with true and the fail action
    /// with false. If init has not succeeded, the callback is never called.
    /// </summary>
    public void HasAdIsReady(AdPlaceEnum place, Action<bool> callback)
    {
        if (!_isInit) return;
        try
        {
            // Format N gives 32 hex digits with no separators, so the id cannot contain the @ or |
            // that msgProcess splits on.
            string id = Guid.NewGuid().ToString("N");
            _addActionToCache(id, () =>
            {
                if (callback != null)
                {
                    callback(true);
                }
            }, () =>
            {
                if (callback != null)
                {
                    callback(false);
                }
            });
            Debug.LogWarning("* SDK.HasAdIsReady > id = " + id);
            switch (_platform)
            {
                case SDKPlatformEnum.Android:
                    Jobject.Call("hasAdIsReady", id, (int)place);
                    break;
                case SDKPlatformEnum.IOS:
                    break;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /**
     * 请求播放广告
     * @return 
     */
    public void RequestAd(AdPlaceEnum place, Action onSuccess = null, Action onFail = null)
    {
        if (!_isInit) return;
        try
        {

            string id = Guid.NewGuid().ToString("N");
            // The cached success action runs the caller's onSuccess. For the six placements listed
            // below it then records daily task 10101; CloseShop, LevelUpNative and NewCarNative
            // don't count.
            _addActionToCache(id, () =>
            {
                if (onSuccess != null)
                {
                    onSuccess();
                }
                if (place == AdPlaceEnum.OfflineDoubleIncome
                    || place == AdPlaceEnum.DoubleSpeed
                    || place == AdPlaceEnum.OpenBox
                    || place == AdPlaceEnum.FreeBuy
                    || place == AdPlaceEnum.FreeUpgrade
                    || place == AdPlaceEnum.FreeHelp)
                {
                    TaskManager.Instance.RecordTask(TaskType.Daily, 10101);
                }
            }, onFail);
            Debug.LogWarning("* SDK.RequestAd > id = " + id);
            switch (_platform)
            {
                case SDKPlatformEnum.Android:
                    Jobject.Call("requestAd", id, (int)place);
                    break;
                case SDKPlatformEnum.IOS:
                    break;
            }

        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /**
	 * 请求购买
	 * @return 
	 */
    public void RequestPurchase(PurchaseEnum place)
    {
        if (!_isInit) return;
        try
        {
            switch (_platform)
            {
                case SDKPlatformEnum.Android:
                    // Sends the fixed key getgem instead of a cached id, so the reply is handled
                    // by the getgem branch in msgProcess rather than by a cached action.
                    Jobject.Call("requestPurchase", "getgem", (int)place);
                    break;
                case SDKPlatformEnum.IOS:
                    break;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /**
	 * 请求购买会员
	 * @return 
	 */
    public void RequestBuyMember(Action onSuccess = null, Action onFail = null)
    {
        if (!_isInit) return;
        try
        {
            string id = Guid.NewGuid().ToString("N");
            // Both actions are cached under the new id; the native call always passes 0 as its
            // second argument.
            _addActionToCache(id, onSuccess, onFail);
            switch (_platform)
            {
                case SDKPlatformEnum.Android:
                    Jobject.Call("requestBuyMember", id, 0);
                    break;
                case SDKPlatformEnum.IOS:
                    break;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
    }


/**
 * 关闭原生广告
 * @return 
 */
	public void CloseNativeAD(AdPlaceEnum place)
    {
        switch (_platform)
        {
            case SDKPlatformEnum.Android:
                Jobject.Call("closeNativeAD", (int)place);
                break;
            case SDKPlatformEnum.IOS:
                break;
        }
    }



    /**
     * 发送当前玩家等级信息给后端
     * @param	lv 玩家等级
     */
    public void RecordPlayerLevel(int lv, double money, int maxCarLv)
    {
        switch (_platform)
        {
            case SDKPlatformEnum.Android:
                Jobject.Call("recordPlayerLevel", lv, money, maxCarLv);
                break;
            case SDKPlatformEnum.IOS:
                break;
        }
    }


    /**
     * 检查是否是会员
     */
    public void CheckIsMember()
    {
        switch (_platform)
        {
            case SDKPlatformEnum.Android:
                // Nothing is returned here; msgProcess handles the isvip and notvip messages that
                // set Main.Instance.IsMember.
                Jobject.Call("isVIPValid");
                break;
            case SDKPlatformEnum.IOS:
                break;
        }
    }


    /**
    * 收集遥测数据
    * @param	gameEvent 事件
    */
    public void RecordEvent(EventEnum gameEvent)
    {
        switch (_platform)
        {
            case SDKPlatformEnum.Android:
                Jobject.Call("recordEvent", (int)gameEvent);
                break;
            case SDKPlatformEnum.IOS:
                break;
        }
    }


    #region Callbacks

    /// <summary>
    /// Keeps the three collections in step. An id already present is ignored, so the first pair of
    /// actions registered for it is the one kept.
    /// </summary>
    protected void _addActionToCache(string hash, Action onSuccess = null, Action onFail = null)
    {
        if (!m_hsList.Contains(hash))
        {
            m_hsList.Add(hash);
            m_succesList.Add(hash, onSuccess);
            m_failList.Add(hash, onFail);
        }
    }

    protected void _removeActionFormCache(string hash)
    {
        m_hsList.Remove(hash);
        m_succesList.Remove(hash);
        m_failList.Remove(hash);
    }

    protected void onMsgFromAndroid(string str)
    {
        msgProcess(str);
    }

    protected void onMsgFromIOS(string str)
    {
        msgProcess(str);
    }

    protected void msgProcess(string str)
    {
        // The VIP replies contain no @ and are matched whole before any splitting; isvip also runs
        // Main's member setup.
        if (str == "isvip")
        {
            Main.Instance.IsMember = true;
            Main.Instance.InitMember();
            return;
        }
        else if (str == "notvip")
        {
            Main.Instance.IsMember = false;
            return;
        }
        // Messages take the shape key@cmd or key@cmd|p1|p2. For abc@success|3 this yields key abc,
        // cmd success and params [3]; for abc@1 the cmd is 1 and params stays a single null entry.
        string[] strs = str.Split('@');
        //str@suc|*params     结果 + 自定义信息
        if (strs[0].ToLower() == "init")
        {
            return;
        }
        string _key = strs[0];
        string[] _params = new string[1];
        string _cmd;
        if (strs[1].Contains("|"))
        {
            var cmds = strs[1].Split('|');
            _cmd = cmds[0];
            _params = new string[cmds.Length - 1];
            for (int i = 0; i < _params.Length; i++)
            {
                _params[i] = cmds[i + 1];
            }

        }
        else
        {
            _cmd = strs[1];
        }


        Debug.LogWarning("!!* SDK.onMsgFromSDK : key = " + _key + ", cmd = " + _cmd);
        // A purchase reply counts only when it carries a parameter, because without | the one
        // params slot stays null. For getgem@success|2 the action calls BuyGemSuccess(2). The
        // action is stored on Main so it can run later if loading has not finished; otherwise it
        // runs now.
        if (_key.CompareTo("getgem") == 0
            && _cmd.CompareTo("success") == 0
            && _params[0] != null)
        {
            Main.Instance.buyGemSuccessAction = () =>
            {
                Main.Instance.BuyGemSuccess(int.Parse(_params[0]));
            };

            if (Main.Instance.loadFinish)
                Main.Instance.buyGemSuccessAction();
            return;
        }


        if (m_hsList.Contains(_key))
        {

            // Both actions are read and removed before either runs, so each id fires at most once
            // and a callback may start a new request without affecting this entry.
            Action onSuccess = m_succesList[_key];
            Action onFail = m_failList[_key];
            _removeActionFormCache(_key);
            // Matching ignores case: true, 1 or success run the success action; false, 0 or fail
            // run the fail action. Anything else only logs, and the entry has already been
            // dropped.
            switch (_cmd.ToLower())
            {
                case "true":
                case "1":
                case "success":
                    if (onSuccess != null)
                    {
                        Debug.LogWarning("* SDK.onMsgFromSDK do sucess()");
                        onSuccess();

                    }
                    else
                    {
                        Debug.LogError("*** SDK.onMsgFromSDK no sucess Action to do");
                    }
                    break;
                case "false":
                case "0":
                case "fail":
                    if (onFail != null)
                    {
                        Debug.LogWarning("* SDK.onMsgFromSDK do fail()");
                        onFail();

                    }
                    else
                    {
                        Debug.LogError("*** SDK.onMsgFromSDK no fail Action to do");
                    }
                    break;
                default:
                    Debug.LogWarning("* SDKManager.onMsgFromIOS" + str);
                    break;
            }
            onSuccess = null;
            onFail = null;

        }
        else if (_key.ToLower() == "pushstate")
        {

            // Only displayadstart does anything, by invoking the handler stored under
            // DisplayAdStart; the other push states are accepted and ignored.
            switch (_cmd.ToLower())
            {
                case "adloading":
                    break;
                case "displayadstart":
                    m_eventList["DisplayAdStart"]();
                    break;
                case "displayadexit":
                    break;
                case "adpreload":
                    break;
            }
        }
    }

    #endregion


}
