/*
 * Drives the task button. Awake finds its Arrow child and wires the click. Start polls
 * CheckTaskArrow every half second, which shows the arrow and sets haveFinishTask while
 * TaskManager reports a reward to collect. A click opens the daily task page only when no queued
 * UI action is pending.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskComponent : MonoBehaviour
{
	private GameObject arrow;
	private bool haveFinishTask;

	private void Awake()
	{
		arrow = transform.Find("Arrow").gameObject;
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	void Start()
	{
		// InvokeRepeating finds the method by its name string, so renaming CheckTaskArrow stops
		// the polling without any error.
		InvokeRepeating("CheckTaskArrow", 0.5f, 0.5f);
	}

	void Update()
	{

	}

	private void OnClick()
	{
		if (QueueActionManager.QueueActions.Count < 1)
		{
			TaskView.Create(Main.Instance.TopCanvas.transform, haveFinishTask, TaskViewEnum.DailyPage);
		}
	}

	public void OpenTaskView(TaskViewEnum page)
	{
		TaskView.Create(Main.Instance.TopCanvas.transform, haveFinishTask, page);
	}

	public void CheckTaskArrow()
	{
		if (arrow)
		{
			// haveFinishTask can be up to 0.5 s out of date when passed to TaskView.
			if (TaskManager.Instance.CheckAllTaskGet())
			{
				arrow.SetActive(true);
				haveFinishTask = true;
			}
			else
			{
				arrow.SetActive(false);
				haveFinishTask = false;
			}
		}
	}
}
