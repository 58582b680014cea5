/*
 * Shows one task row. Create loads the prefab, and Setup fills in the title, description, progress
 * and reward (gems if ruby is non-zero, otherwise gold). It wires the row's background button to
 * OnReward and calls Refresh to decide whether the row is visible. OnReward grants the reward with
 * effects, records it in TaskManager and refreshes every item in the task view. TaskData is the
 * serializable progress record behind each row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TaskItemView : MonoBehaviour
{
	private TaskData taskData;

	private Text title;
	private Text describe;
	private Slider progress;
	private Text progressLabel;

	private Text gemCount;

	private Image icon;
	private Image iconBG;

	private GameObject sunshine;
	private GameObject getIcon;

	private GameObject completedMask;


	private Button bgButton;

	public static TaskItemView Create(Transform parent, TaskData data)
	{
		TaskItemView view = null;
		Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().TaskItemAssetPath, (prefab, objs) =>
		{
			if (prefab)
			{
				prefab.transform.SetParent(parent, false);
				view = prefab.GetComponent<TaskItemView>();
				if (!view)
				{
					view = prefab.gameObject.AddComponent<TaskItemView>();
				}
				view.Setup(data);
			}
		});
		// view is assigned inside the load callback, so this is null unless LoadPrefab calls back
		// before returning.
		return view;
	}

	void Awake()
	{
		title = transform.Find("Title").GetComponent<Text>();
		describe = transform.Find("Describe").GetComponent<Text>();
		progress = transform.Find("Slider").GetComponent<Slider>();
		progressLabel = progress.transform.Find("Label").GetComponent<Text>();
		icon = transform.Find("RigitNode/Icon").GetComponent<Image>();
		iconBG = transform.Find("RigitNode/IconBG").GetComponent<Image>();
		gemCount = transform.Find("RigitNode/CountText").GetComponent<Text>();
		sunshine = transform.Find("RigitNode/SunShine").gameObject;
		getIcon = transform.Find("RigitNode/get").gameObject;
		completedMask = transform.Find("Mask").gameObject;

		bgButton = transform.Find("BG").GetComponent<Button>();

	}

	void Start()
	{

	}


	void Update()
	{

	}

	private void Setup(TaskData data)
	{
		taskData = data;
		title.text = data.taskConfig.title;
		describe.text = data.taskConfig.describe;
		// Float division gives the fill fraction, for example 3 of 5 gives 0.6. Unity's Slider
		// clamps the value, so 7 of 5 shows as full.
		progress.value = (float)data.count / (float)data.taskConfig.count;
		progressLabel.text = "(" + data.count + "/" + data.taskConfig.count + ")";
		// A gem reward keeps the prefab's icon. A gold reward swaps in the gold icon and
		// background and shows the gold amount.
		if (data.taskConfig.ruby != 0)
		{
			gemCount.text = data.taskConfig.ruby.ToString();
		}
		else
		{
			Framework.ResourcesLoadBridge.LoadSprite("Textures/public1@gold_small", (sp, obj) =>
			{
				if (sp)
				{
					icon.sprite = sp;
					icon.SetNativeSize();
				}
			});
			Framework.ResourcesLoadBridge.LoadSprite("Textures/public1@level-up_09", (sp, obj) =>
			{
				if (sp)
				{
					iconBG.sprite = sp;
					iconBG.SetNativeSize();
				}
			});
			gemCount.text = data.taskConfig.gold.ToString();
		}

		// Setup is called once per instance from Create, so only one reward listener is added.
		bgButton.onClick.AddListener(OnReward);
		Refresh();
	}

	private void OnReward()
	{
		//给予玩家奖励
		if (taskData.taskConfig.ruby != 0)
		{
			Framework.ResourcesLoadBridge.LoadPrefab("Effect/ruby/rubyEff", (prefab, objs) =>
			{
				if (prefab)
				{
					prefab.transform.parent = Main.Instance.TopEffectLayer;
					prefab.transform.localPosition = Vector2.zero;
					prefab.transform.localScale = Vector3.one;

				}
			});
			// The ten gem effects start after 0.5 s, but the gems themselves are added immediately
			// below.
			DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.5f, () =>
			{
				for (int i = 0; i < 10; i++)
				{
					Main.Instance.GamingUIView.PlayOfflineAddMoneyEffect("Effect/exp/GemAdd", Main.Instance.GamingUIView.GemBar.transform.Find("GemIcon").position, true);
				}
			}));
			Main.Instance.GamePlayer.Gem += taskData.taskConfig.ruby;
		}
		else
		{
			for (int i = 0; i < 10; i++)
			{
				Main.Instance.GamingUIView.PlayOfflineAddMoneyEffect("Effect/exp/MoneyAdd1", Main.Instance.GamingUIView.TopMoneyBar.transform.Find("MoneyIcon").position, false);
			}
			Main.Instance.GamePlayer.Money += taskData.taskConfig.gold;
		}
		// The reward is recorded before the task view refreshes its items, so the refresh sees the
		// new state.
		TaskManager.Instance.RecordTaskRewarded(taskData);
		Main.Instance.GamingUIView.taskView.RefreshAllItem();
		Main.Instance.GamingUIView.taskView.rewardedGem = true;
	}

	public void Refresh()
	{
		// Rewarded rows are hidden.
		if (taskData.rewarded)
		{
			gameObject.SetActive(false);
		}
		else
		{
			// Reaching the target shows the get icon and glow and enables the button. Nothing in
			// this method turns them off again.
			if (taskData.count >= taskData.taskConfig.count)
			{
				getIcon.SetActive(true);
				sunshine.SetActive(true);
				bgButton.enabled = true;
			}
			// A row in a group is shown only while the group's getRewardCount equals its
			// indexInGroup. With getRewardCount 2, only the task with indexInGroup 2 is visible,
			// so grouped tasks appear one at a time.
			if (taskData.groupIdx != -1 &&
				TaskManager.Instance.taskGroupRecord.records[taskData.groupIdx].getRewardCount != taskData.taskConfig.indexInGroup)
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
			}
		}


	}
}

/// <summary>
/// Serializable progress of one task: its type, current count, config, whether it has been
/// rewarded, and its group index.
/// </summary>
[Serializable]
public class TaskData
{
	public TaskType type;
	public int count;
	public Task taskConfig;
	public bool rewarded;
	/// <summary>
	/// -1 means the task belongs to no group, so Refresh skips the group check.
	/// </summary>
	public int groupIdx = -1;
	public TaskData()
	{

	}

	public TaskData(Task task, TaskType type,int groupIdx = -1)
	{
		this.taskConfig = task;
		this.type = type;
		this.groupIdx = groupIdx;
	}

	public void InitTaskData(Task task)
	{
		taskConfig = task;
	}
}
