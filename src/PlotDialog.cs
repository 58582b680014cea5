/*
 * Shows a multi-line plot dialog from the Dialog config as a queued step. Create enqueues a loader
 * that parents the prefab, under the top canvas by default, and calls Setup with the dialog ID.
 * Each mouse release anywhere advances one line until the last, and the next release closes the
 * dialog, releases the mask and calls QueueActionManager.Next.
 */
using Framework;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlotDialog : MonoBehaviour
{
    private GameObject nextBtn;
    private GameObject closeBtn;
    private Text label;
    private int curContentIdx;
    private string[] content;

    public static void Create(int ID, Transform parent = null)
    {
        QueueActionManager.AddAction("PlotDialog", () =>
        {
            ResourcesLoadBridge.LoadPrefab("UIPrefabs/Guide/PlotDialog", (GameObject prefab, object[] objs) =>
            {
                if (prefab)
                {
                    if (parent == null)
                    {
                        parent = Main.Instance.TopCanvas.transform;
                    }
                    prefab.transform.SetParent(parent, false);
                    var comp = prefab.GetComponent<PlotDialog>();
                    if (!comp)
                    {
                        comp = prefab.gameObject.AddComponent<PlotDialog>();
                    }
                    comp.Setup(ID);
                }
            });
        });
    }

    private void Start()
    {

    }

    private void Update()
    {
        // Any mouse release counts, not only presses on the buttons; this class only shows or
        // hides them to mark whether more lines remain.
        if (Input.GetMouseButtonUp(0))
        {
            // With three lines, two releases reach index 2 and the third closes.
            if (curContentIdx < content.Length - 1)
            {
                OnNextClick();
            }
            else
            {
                OnCloseClick();
            }
        }
    }

    private void Setup(int ID)
    {
        closeBtn = transform.Find("CloseButton").gameObject;
        nextBtn = transform.Find("NextButton").gameObject;
        label = transform.Find("Label").GetComponent<Text>();
        content = Main.Instance.ConfigMgr.GetConfig<Dialog>().GetInfoByID(ID);
        label.text = content[0];
        // Turns literal backslash-n sequences in the config text into real line breaks.
        label.text = label.text.Replace("\\n", "\n");
        MaskUIManager.Instance.EnableMask(0.5f);
        RefreshBtn();
    }

    private void OnNextClick()
    {
        curContentIdx++;
        label.text = content[curContentIdx];
        label.text = label.text.Replace("\\n", "\n");
        RefreshBtn();
    }

    private void RefreshBtn()
    {
        // For a one-line dialog the Close button shows at once and the first release closes.
        if (curContentIdx < content.Length - 1)
        {
            nextBtn.gameObject.SetActive(true);
            closeBtn.gameObject.SetActive(false);
        }
        else
        {
            nextBtn.gameObject.SetActive(false);
            closeBtn.gameObject.SetActive(true);
        }
    }

    private void OnCloseClick()
    {
        MaskUIManager.Instance.DisableMask(0.5f);
        Destroy(gameObject);
        QueueActionManager.Next();
    }
}
