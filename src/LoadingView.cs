/*
 * Holds the loading screen for a fixed time, then hands over to the game. Start activates the main
 * object, fades the image in and schedules LoadingComplete. LoadingComplete removes the screen,
 * may open the offline-earnings view, reparents the top effect layer, checks the guide, marks
 * loading finished and runs any pending gem-purchase action.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Framework.Utils;

/// <summary>
/// 加载界面
/// </summary>
public class LoadingView : MonoBehaviour
{

    // ==================================================================
    // ---------------------脚本调用部分------------------------
    // ==================================================================
    public static LoadingView Loading;

    // ==================================================================
    // -------------编辑器链接部分----------------
    // ==================================================================
    public Main GameMain;

    public GameObject removeObj;

    private Tween loadingTw;

    // ==================================================================
    // ---------------------生命周期部分------------------------
    // ==================================================================
    private void Awake()
    {
        // Exposes this instance to other scripts through the static Loading field.
        Loading = this;
    }

    public void LoadingComplete()
    {
        // Destroy is deferred to the end of the frame, so the rest of this method still runs on
        // this instance.
        Destroy(gameObject);

        // Offline earnings show only when the guide is finished, the player reports them as
        // showable and the amount is nonzero.
        if (Main.Instance.guideFinish && Main.Instance.GamePlayer.IsOfflineEarningShow())
        {
            double offlineEarning = Main.Instance.GamePlayer.GetOfflineEarning();

            if (offlineEarning != 0)
            {
                if (SDKManager.HasInstance)
                {
                    Main.Instance.OpenCollectNotifyView(offlineEarning);
                }
                else
                {
                    Main.Instance.OpenCollectNotifyView(offlineEarning);
                }
            }
        }

        Main.Instance.TopEffectLayer.parent = Main.Instance.TopCanvas.transform;
        Main.Instance.CheckGuide();
        Main.Instance.loadFinish = true;

        if (null != Main.Instance.buyGemSuccessAction)
            Main.Instance.buyGemSuccessAction();
    }

    // Use this for initialization
    void Start()
    {
        GameMain.gameObject.SetActive(true);

        // Five seconds on devices and one in the editor, passed to Invoke by method name.
        float lastTime = 5f;
        if (Application.isEditor)
        {
            lastTime = 1.0f;
        }

        Invoke("LoadingComplete", lastTime);

        Image img = transform.Find("Image").GetComponent<Image>();

        img.DOColor(Color.white, 0.5f);

        if(removeObj)
        {
            Destroy(removeObj);
        }
    }

}
