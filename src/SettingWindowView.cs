/*
 * Runs the settings popup. CreateSettingWindow queues the prefab load behind other queued actions,
 * and the loaded view binds the music and sound toggles and the language dropdown to player and
 * language state. Enabling calls EnableMask(0.5f) once the mask manager exists, and disabling
 * calls DisableMask. Closing destroys the object; OnDestroy then fires the close callback if it is
 * still set and advances the action queue so the next queued action can run.
 */
using Framework;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingWindowView : MonoBehaviour
{
	private bool _isInit = false;
	private Button _closeBtn;
	private Text _title;
	private Toggle _musicOnOff;
	private Image _musicOnImg;
	private Image _musicOffImg;

	private Toggle _soundOnOff;
	private Dropdown _languageDropdown;
	private Image _musicSetNameImg;
	private Image _soundSetNameImg;
	private Image _languageNameImg;

	private Action _onClose;



	public static void CreateSettingWindow(Transform parent, Action onClose = null)
	{
        // The load runs only when QueueActionManager reaches this action; the call to Next in
        // OnDestroy releases the queue afterwards.
        QueueActionManager.AddAction("SettingWindowView", () =>
        {
            ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().SettingWindowAssetPath, (prefab, objs) =>
            {
                if (prefab)
                {
                    // Passing false for worldPositionStays keeps the prefab's local layout under
                    // the new parent.
                    prefab.transform.SetParent(parent, false);
                    SettingWindowView view = prefab.GetComponent<SettingWindowView>();
                    if (!view)
                    {
                        view = prefab.gameObject.AddComponent<SettingWindowView>();
                    }
                    view.Setup(onClose);
                    Main.Instance.GamingUIView.settingOpen = true;
                }
            });
        });
	}

	void Awake()
	{
		_closeBtn = transform.Find("Content/CloseBtn").GetComponent<Button>();
		_title = transform.Find("Content/title/Text").GetComponent<Text>();
		Transform musicSetTrans = transform.Find("Content/Scroll View/Viewport/Content/MusicSet");
		_musicOnOff = musicSetTrans.Find("Toggle").GetComponent<Toggle>();
		Transform soundSetTrans = transform.Find("Content/Scroll View/Viewport/Content/SoundSet");
		_soundOnOff = soundSetTrans.Find("Toggle").GetComponent<Toggle>();
        Transform languageTrans = transform.Find("Content/Scroll View/Viewport/Content/Language");
        _languageDropdown = languageTrans.Find("Dropdown").GetComponent<Dropdown>();
        // This is set in Awake, before OnEnable adds the listener, so showing the current language
        // does not trigger a language change.
        _languageDropdown.value = (int)GlobalLanguageConfig.Instance.GetLanguageType;
		_musicSetNameImg = musicSetTrans.Find("Name").GetComponent<Image>();
		_soundSetNameImg = soundSetTrans.Find("Name").GetComponent<Image>();
	}
	void OnEnable()
	{
		// The listener is added before isOn is set, so a state change here calls the handler,
		// which writes the same value back to GamePlayer.
		_musicOnOff.onValueChanged.AddListener(_onMusicToggleChanged);
		if (Main.Instance.GamePlayer.IsMusicOn)
		{
			_musicOnOff.isOn = true;
		}
		else
		{
			_musicOnOff.isOn = false;
		}
		_soundOnOff.onValueChanged.AddListener(_onSoundToggleChanged);
		if (Main.Instance.GamePlayer.IsSoundOn)
		{
			_soundOnOff.isOn = true;
		}
		else
		{
			_soundOnOff.isOn = false;
        }
        _languageDropdown.onValueChanged.AddListener(_onLanguageToggleChanged);

        _closeBtn.onClick.AddListener(_onCloseBtnClick);
        // Deferred until MaskUIManager has an instance, then shows the mask with 0.5f.
        DelayActionManager.Instance.AddDelayAction(new DelayForCondition(() =>
        {
            return MaskUIManager.HasInstance;
        }, () =>
        {
            MaskUIManager.Instance.EnableMask(0.5f);
        }));
    }


    public void Setup(Action onClose = null)
	{
		_onClose = onClose;
		_isInit = true;
	}
	void OnDisable()
	{
		if (MaskUIManager.HasInstance)
		{
			MaskUIManager.Instance.DisableMask(0.5f);
        }
		_closeBtn.onClick.RemoveAllListeners();
		_musicOnOff.onValueChanged.RemoveAllListeners();
		_soundOnOff.onValueChanged.RemoveAllListeners();
	}

	void OnDestroy()
	{
		// _isInit turns true only in Setup, so a view that was never set up skips the callback and
		// does not advance the queue.
		if (_isInit)
		{
			if (_onClose != null)
			{
				_onClose();
			}
            QueueActionManager.Next();
            _onClose = null;
		}
	}
	#region Button Events 
	private void _onCloseBtnClick()
	{
		// Destroy takes effect after this frame, so the lines below still run. _onClose is cleared
		// after use so that OnDestroy does not call it a second time.
		GameObject.Destroy(this.gameObject);

		Main.Instance.GamingUIView.settingOpen = false;

		if (_onClose != null)
		{
			_onClose();
			_onClose = null;
		}
	}

	private void _onMusicToggleChanged(bool isOn)
	{
		Debug.Log("** SettingWindowView._onMusicToggleChanged :: " + isOn);
		Main.Instance.GamePlayer.IsMusicOn = isOn;

	}

	private void _onSoundToggleChanged(bool isOn)
	{
		Debug.Log("** SettingWindowView._onSoundToggleChanged :: " + isOn);
		Main.Instance.GamePlayer.IsSoundOn = isOn;
	}

	private void _onLanguageToggleChanged(int idx)
	{
		// Dropdown indices 0 to 5 each map to a language; any other index keeps the current
		// language but still reparses and refreshes the labels.
		switch (idx)
		{
			case 0:
				GlobalLanguageConfig.Instance.GetLanguageType = LanguageType.英文;
                break;
			case 1:
				GlobalLanguageConfig.Instance.GetLanguageType = LanguageType.葡萄牙文;
                break;
			case 2:
				GlobalLanguageConfig.Instance.GetLanguageType = LanguageType.西班牙文;
                break;
			case 3:
				GlobalLanguageConfig.Instance.GetLanguageType = LanguageType.德语;
                break;
			case 4:
				GlobalLanguageConfig.Instance.GetLanguageType = LanguageType.中文;
                break;
			case 5:
				GlobalLanguageConfig.Instance.GetLanguageType = LanguageType.日文;
                break;

        }

        MultiLanguageHandler.ParseMultiLanguage();
        ChangeOnLanguageChanged();
	}



    void _onLanguageChanged()
    {

    }

    void ChangeOnLanguageChanged()
	{
		// Adds a LanguageMatch to the title if missing, then reapplies text ids to the title, the
		// shop menu label and whichever of the exp bar's earn and speed-up labels is active;
		// inactive ones are skipped.
		LanguageMatch titleLanguage = _title.GetComponent<LanguageMatch>();
		if(titleLanguage == null)
		{
			titleLanguage = _title.gameObject.AddComponent<LanguageMatch>();
		}
		titleLanguage.SetMatchLanguageConteny(83,string.Empty);
        Main.Instance.GamingUIView.ShopGroup.ShopMenuBtn.transform.Find("Label").GetComponent<LanguageMatch>().SetMatchLanguageConteny(25,string.Empty);
		if(Main.Instance.GamingUIView.ExpBar.earnNode.activeSelf)
		{
            Main.Instance.GamingUIView.ExpBar.earnNode.transform.Find("label").GetComponent<LanguageMatch>().SetMatchLanguageConteny(6, string.Empty);
        }
		if(Main.Instance.GamingUIView.ExpBar.speedUpNode.activeSelf)
		{
            Main.Instance.GamingUIView.ExpBar.speedUpNode.transform.Find("label").GetComponent<LanguageMatch>().SetMatchLanguageConteny(7, string.Empty);
        }

    }
	#endregion	
}
