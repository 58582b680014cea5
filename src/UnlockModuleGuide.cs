/*
 * Announces a newly unlocked feature as a queued step. Create enqueues a loader that parents the
 * prefab under the top canvas and calls Setup. Setup picks the icon sprite, the label text and the
 * world position of the matching game button for the given module type. The next mouse release
 * anywhere closes it: a fly effect plays using that button position, the unlock state is
 * refreshed, the object is destroyed and QueueActionManager.Next lets the following queued action
 * run.
 */
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class UnlockModuleGuide : MonoBehaviour
{
    private Image icon;
    private Text label;
    /// <summary>
    /// World position of the unlocked module's button, passed to the fly effect on close; stays
    /// zero for a type with no case in Setup.
    /// </summary>
    private Vector2 pos = Vector2.zero;

    public static void Create(UnlockModuleEnum type)
    {
        QueueActionManager.AddAction("UnlockModuleGuide", () =>
        {
            ResourcesLoadBridge.LoadPrefab("UIPrefabs/Guide/UnlockModuleGuide", (GameObject prefab, object[] objs) =>
            {
                if (prefab)
                {
                    prefab.transform.SetParent(Main.Instance.TopCanvas.transform, false);
                    var comp = prefab.GetComponent<UnlockModuleGuide>();
                    if (!comp)
                    {
                        comp = prefab.gameObject.AddComponent<UnlockModuleGuide>();
                    }
                    comp.Setup(type);
                }
            });
        });       
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        // Any mouse release anywhere closes the guide.
        if (Input.GetMouseButtonUp(0))
        {
            OnClose();
        }
    }

    private void Setup(UnlockModuleEnum type)
    {
        icon = transform.Find("IconNode/Icon").GetComponent<Image>();
        label = transform.Find("Label").GetComponent<Text>();

        // Each case sets icon, label and target position the same way; Rank additionally calls
        // InitRankDatas.
        switch (type)
        {
            case UnlockModuleEnum.Boots:

                // The sprite is applied in the load callback and only when it loaded, so a failed
                // load keeps the prefab's icon.
                ResourcesLoadBridge.LoadSprite("Textures/public2@boosts", (Sprite sp, object[] obj) =>
                {
                    if (sp)
                    {
                        icon.sprite = sp;
                    }
                });

                label.text = Main.Instance.ConfigMgr.GetConfig<Dialog>().GetInfoByID(22)[0];

                // Only x and y of the button's world position are kept.
                pos = Main.Instance.GamingUIView.BoostsButton.transform.position;

                break;

            case UnlockModuleEnum.Rank:

                ResourcesLoadBridge.LoadSprite("Textures/public2@rank", (Sprite sp, object[] obj) =>
                {
                    if (sp)
                    {
                        icon.sprite = sp;
                    }
                });

                label.text = Main.Instance.ConfigMgr.GetConfig<Dialog>().GetInfoByID(19)[0];

                pos = Main.Instance.GamingUIView.RankButton.transform.position;

                Main.Instance.GamePlayer.InitRankDatas();

                break;

            case UnlockModuleEnum.Task:

                ResourcesLoadBridge.LoadSprite("Textures/public2@quests", (Sprite sp, object[] obj) =>
                {
                    if (sp)
                    {
                        icon.sprite = sp;
                    }
                });

                label.text = Main.Instance.ConfigMgr.GetConfig<Dialog>().GetInfoByID(20)[0];

                pos = Main.Instance.GamingUIView.TaskButton.transform.position;

                break;

            case UnlockModuleEnum.Roulette:

                ResourcesLoadBridge.LoadSprite("Textures/public2@spin", (Sprite sp, object[] obj) =>
                {
                    if (sp)
                    {
                        icon.sprite = sp;
                    }
                });

                label.text = Main.Instance.ConfigMgr.GetConfig<Dialog>().GetInfoByID(21)[0];

                pos = Main.Instance.GamingUIView.RouletteButton.transform.position;

                break;
        }
        icon.SetNativeSize();
    }

    private void OnClose()
    {
        Main.Instance.GamingUIView.PlayGetFlyEffect("Effect/xingxingtuowei/xingxingtuowei", pos, Vector2.zero);
        // Destroy is deferred to the end of the frame, so RefreshUnlockModule and Next run before
        // the guide disappears.
        Main.Instance.GamingUIView.RefreshUnlockModule();
        Destroy(gameObject);
        QueueActionManager.Next();
    }
}
