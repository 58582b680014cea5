// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject and the Android side of the SDK (ads, billing, analytics):
// a stand-in activity answers through UnitySendMessage, delivered to the named GameObject on the next frame.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public virtual void Call(string methodName, params object[] args) { }
        public virtual T Call<T>(string methodName, params object[] args) { return default(T); }
        public virtual T GetStatic<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string m_ClassName;

        public AndroidJavaClass(string className) { m_ClassName = className; }

        public override T GetStatic<T>(string fieldName)
        {
            if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)SdkActivity.Current;
            return default(T);
        }
    }

    // The game's activity with its ad, billing and analytics SDKs: every ad is watched in full, nothing is ever paid.
    public sealed class SdkActivity : AndroidJavaObject
    {
        internal static readonly SdkActivity Current = new SdkActivity();
        string m_Receiver, m_Method;

        // Gems a purchase place pays; null means billing answers unpaid. Only tests set it.
        public static Func<int, int> PaidGems;

        public override void Call(string methodName, params object[] args)
        {
            Debug.Log("SDK call " + methodName + "(" + string.Join(", ", args) + ")");
            switch (methodName)
            {
                case "init":
                    m_Receiver = (string)args[0];
                    m_Method = (string)args[1];
                    Send("init@success");
                    break;
                case "hasAdIsReady":
                case "requestAd":
                    Send(args[0] + "@true");
                    break;
                case "requestPurchase":
                    Send(PaidGems == null ? "getgem@fail" : "getgem@success|" + PaidGems((int)args[1]));
                    break;
                case "requestBuyMember":
                    Send(args[0] + "@fail");
                    break;
                case "isVIPValid":
                    Send("notvip");
                    break;
            }
        }

        void Send(string message)
        {
            string receiver = m_Receiver, method = m_Method;
            Engine.Post(() =>
            {
                GameObject go = GameObject.Find(receiver);
                if (go != null) go.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
            });
        }
    }
}
