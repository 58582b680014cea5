/*
 * Builds the task window from a prefab. Create loads it asynchronously under parent. Setup then
 * wires the buttons, makes one TaskItemView per daily and achievement TaskData, picks the starting
 * page and records the window on GamingUIView. The taskOpen flag there is what Create checks, so
 * Create does nothing while a window is open. OnClose undoes Setup's side effects: it clears that
 * reference and flag, disables the mask and moves the top bars back to their main parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Values must equal TaskViewEnum's, because Setup casts a page straight to TaskType.
/// </summary>
public  enum TaskType
{
    Daily = 0,
    Achievement = 1
}

/// <summary>
/// Values double as indexes into pages and pageBtns in ShowPage.
/// </summary>
public  enum TaskViewEnum
{
    DailyPage = 0,
    AchievementPage = 1
}

/// <summary>
/// The task window: a daily page and an achievement page of TaskItemView rows under TopCanvas,
/// with the mask on and the money bars on top. Opened directly, not through the popup queue.
/// </summary>
public class TaskView : MonoBehaviour
{
    // Set by an item when its reward is taken.
    public bool rewardedGem;

    private Button closeBtn;
    private Button[] pageBtns;
    private GameObject[] pages;
    /// <summary>
    /// Holds every created row from both pages, so RefreshAllItem can update them together.
    /// </summary>
    private List<TaskItemView> items = new List<TaskItemView>();

    public static void Create(Transform parent, bool haveFinishTask, TaskViewEnum page)
    {
        // taskOpen is set in Setup and cleared in OnClose, so this check skips the load while a
        // window is open.
        if (Main.Instance.GamingUIView.taskOpen)
        {
            return;
        }
        Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().TaskViewAssetPath, (prefab, objs) =>
        {
            if (prefab)
            {
                // Passing false keeps the prefab's local layout instead of keeping its world
                // position under the new parent.
                prefab.transform.SetParent(parent, false);
                TaskView view = prefab.GetComponent<TaskView>();
                if (!view)
                {
                    // The component is added when the prefab lacks one, so Setup always has an
                    // instance to run on.
                    view = prefab.AddComponent<TaskView>();
                }
                view.Setup(haveFinishTask, page);
            }
        });
    }

    private void Setup(bool haveFinishTask, TaskViewEnum page)
    {
        // Child names are fixed; if a child is missing, Find returns null and the call after it
        // throws.
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        pageBtns = new[]
        {
            transform.Find("DailyBtn").GetComponent<Button>(),
            transform.Find("AchievementBtn").GetComponent<Button>()
        };
        pages = new[]
        {
            transform.Find("DailyList").gameObject,
            transform.Find("AchievementList").gameObject
        };
        closeBtn.onClick.AddListener(OnClose);
        pageBtns[0].onClick.AddListener(() => ShowPage(TaskViewEnum.DailyPage));
        pageBtns[1].onClick.AddListener(() => ShowPage(TaskViewEnum.AchievementPage));

        // Index 0 gets the daily rows and index 1 the achievement rows, matching the enum values
        // ShowPage compares against.
        AddItems(pages[0].transform, TaskManager.Instance.dailyTaskData);
        AddItems(pages[1].transform, TaskManager.Instance.achievementTaskData);

        // With a reward waiting, open on a page that has one (page values match TaskType).
        TaskViewEnum other = page == TaskViewEnum.DailyPage ? TaskViewEnum.AchievementPage : TaskViewEnum.DailyPage;
        // Switches only when CheckTaskGet is false for the requested page and true for the other.
        // For example, DailyPage with nothing on daily but something on achievement opens
        // AchievementPage. If both or neither have something, the requested page stays.
        if (haveFinishTask && !TaskManager.Instance.CheckTaskGet((TaskType)page) && TaskManager.Instance.CheckTaskGet((TaskType)other))
        {
            page = other;
        }
        ShowPage(page);

        Main.Instance.GamingUIView.taskView = this;
        Main.Instance.GamingUIView.taskOpen = true;
        MaskUIManager.Instance.EnableMask(0.5f);
        Main.Instance.GamingUIView.SetTopPartToTopParent();
    }

    private void AddItems(Transform parent, List<TaskData> datas)
    {
        for (int i = 0; i < datas.Count; i++)
        {
            TaskItemView item = TaskItemView.Create(parent, datas[i]);
            // Rows that fail to create are skipped, so items can hold fewer entries than the data
            // lists.
            if (item)
            {
                items.Add(item);
            }
        }
    }

    private void ShowPage(TaskViewEnum page)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            // For DailyPage (0), page 0 is shown with its button disabled, and page 1 is hidden
            // with its button enabled.
            pages[i].SetActive(i == (int)page);
            // The selected page's button is the one that cannot be pressed.
            pageBtns[i].interactable = i != (int)page;
        }
    }

    /// <summary>
    /// Refreshes rows on both pages, including rows on the hidden page.
    /// </summary>
    public void RefreshAllItem()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Refresh();
        }
    }

    private void OnClose()
    {
        // Destroy takes effect at the end of the frame, so the cleanup below still runs.
        Destroy(gameObject);
        Main.Instance.GamingUIView.taskView = null;
        Main.Instance.GamingUIView.taskOpen = false;
        MaskUIManager.Instance.DisableMask(0.5f);
        Main.Instance.GamingUIView.SetTopPartToMainParent();
    }
}
