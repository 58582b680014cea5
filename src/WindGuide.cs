/*
 * Plays a wind animation as a queued guide step. Create enqueues loading the prefab under the top
 * canvas, and Start sets the label, moves the clouds and plays a sound. When the slowest cloud
 * finishes, the speed-up buff is created, the object destroyed and the queue advanced.
 */
using DG.Tweening;
using Framework;
using UnityEngine;

public class WindGuide : MonoBehaviour
{
    public Transform[] cloudTrans;

    public UnityEngine.UI.Text label;

    public static void Create()
    {
        QueueActionManager.AddAction("WindGuide", () =>
        {
            ResourcesLoadBridge.LoadPrefab("UIPrefabs/Guide/WindGuide", (GameObject prefab, object[] objs) =>
            {
                if (prefab)
                {
                    prefab.transform.SetParent(Main.Instance.TopCanvas.transform, false);
                    var comp = prefab.GetComponent<WindGuide>();
                    if (!comp)
                    {
                        comp = prefab.gameObject.AddComponent<WindGuide>();
                    }
                }
            });
        });
    }

    private void Start()
    {
        label.text = Main.Instance.ConfigMgr.GetConfig<Dialog>().GetInfoByID(6)[0];
        label.text = label.text.Replace("\\n", "\n");
        CloudMove();

        AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(15));
    }

    private void Update()
    {
        
    }

    private void CloudMove()
    {
        // All five clouds rise to 1.2 screen heights; only cloud 4, at 3 seconds the longest,
        // calls WindFinish, so it runs after every cloud has stopped. cloudTrans needs at least
        // five entries.
        cloudTrans[0].DOLocalMoveY(Screen.height * 1.2f, 2).SetEase(Ease.Linear);
        cloudTrans[1].DOLocalMoveY(Screen.height * 1.2f, 2.7f).SetEase(Ease.Linear);
        cloudTrans[2].DOLocalMoveY(Screen.height * 1.2f, 2.6f).SetEase(Ease.Linear);
        cloudTrans[3].DOLocalMoveY(Screen.height * 1.2f, 2.2f).SetEase(Ease.Linear);
        cloudTrans[4].DOLocalMoveY(Screen.height * 1.2f, 3f).SetEase(Ease.Linear).OnComplete(WindFinish);
    }

    private void WindFinish()
    {
        Main.Instance.GamingUIView.SpeedUpBtn.GetComponent<GlubalRushButtonView>()._createBuff();
        Destroy(gameObject);
        QueueActionManager.Next();
    }
}
