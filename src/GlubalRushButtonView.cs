/*
 * Switches the global rush control between a speed-up button and a countdown. Update polls CarMgr
 * for the buff named GlobalRushBuff, shows its remaining time while it lives, and goes back to the
 * button once it is dead. _createBuff doubles speedUpMultiple and either adds a new buff or
 * extends the one already running. Both buttons open the wind view.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class GlubalRushButtonView : MonoBehaviour
{
    public Button speedupBtn;
    public Button speedingBtn;

    public Text timer;
    public Transform arrow;

    private GameObject speedingNode;

    private GlobalBuffComponent _currentBuff;

    private bool _isTimerVisible;


    private void Awake()
    {
        speedupBtn = transform.Find("SpeedUpBtn").gameObject.GetComponent<Button>();
        speedingBtn = transform.Find("SpeedingNode/SpeedBackground").gameObject.GetComponent<Button>();
        speedingNode = transform.Find("SpeedingNode").gameObject;

        if (!timer)
        {
            timer = speedingNode.transform.Find("SpeedTime").GetComponent<Text>();
        }
        arrow = this.transform.Find("Arrow");
    }

    void FixedUpdate()
    {

    }

    void OnEnable()
    {
        // Listeners are added on enable and removed on disable, so they are never registered
        // twice.
        speedupBtn.onClick.AddListener(_onClick);
        speedingBtn.onClick.AddListener(_onClick);
    }
    void OnDisable()
    {
        speedupBtn.onClick.RemoveListener(_onClick);
        speedingBtn.onClick.RemoveListener(_onClick);
    }
    private void _onClick()
    {
        WindView.Create();
    }

    void Update()
    {
        if (!_updateCondition())
        {
            return;
        }

        // Reuses a buff created elsewhere, so the countdown appears even when _createBuff did not
        // run here.
        if (null == _currentBuff)
        {
            _currentBuff = Main.Instance.GamePlayer.CarMgr.GetGlobalBuff("GlobalRushBuff");
        }

        if (null == _currentBuff || _currentBuff.Dead)
        {
            // A dead buff is cleared once and Refresh restores the button. After that the lookup
            // continues each frame.
            if (null != _currentBuff && _currentBuff.Dead)
            {
                _currentBuff = null;
                Refresh();
            }

            return;
        }
        arrow.gameObject.SetActive(false);
        speedupBtn.gameObject.SetActive(false);
        speedingNode.SetActive(true);
        timer.text = TimerUnit((int)_currentBuff.Survive);
    }

    private bool _updateCondition()
    {
        return Main.Instance != null && Main.Instance.GamePlayer != null && Main.Instance.GamePlayer.CarMgr != null;
    }

    public void Refresh()
    {
        if (null != _currentBuff)
        {
            speedupBtn.gameObject.SetActive(false);
            speedingNode.SetActive(true);
            timer.text = TimerUnit((int)_currentBuff.Survive);
        }
        else
        {
            speedupBtn.gameObject.SetActive(true);
            speedingNode.SetActive(false);
        }
		Main.Instance.GamingUIView.ExpBar.RefreshEarnSpeedIcon();
    }

    public void _createBuff()
    {
        Main.Instance.GamePlayer.speedUpMultiple = 2;
        if (_currentBuff == null)
        {
            _currentBuff = new GlobalRushBuff();
            Main.Instance.GamePlayer.CarMgr.AddGlobalBuffComponent(_currentBuff);
        }
        else
        {
            // A second activation adds speedUpKeepTime to the running buff instead of creating
            // another one.
            _currentBuff.Survive += Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpKeepTime;
        }
        Refresh();
    }

	private string TimerShortUnit(int second)
	{
		// Gives only the seconds within the minute, so 125 gives "5".
		second %= 3600;
		second %= 60;

		return string.Format("{0}", second);
	}

    /// <summary>
    /// Only minutes and seconds within the hour are formatted, so 125 gives "02:05" and 3725 also
    /// gives "02:05".
    /// </summary>
    public string TimerUnit(int second)
    {
        long day, hour, minute;
        day = second / 24 / 3600;
        second %= 86400;
        hour = second / 3600;
        second %= 3600;
        minute = second / 60;
        second %= 60;

        return string.Format("{0:D2}:{1:D2}", minute, second);
    }
}
