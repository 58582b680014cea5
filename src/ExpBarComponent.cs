/*
 * Drives the HUD strip with the player's level, experience slider, name, VIP badge, income and
 * speed multipliers, and a settings button. UpdateExp turns the player's experience within the
 * current level range into a 0–1 target. With fading it only raises a flag, and Update then eases
 * the slider toward that target each frame until it snaps. Start wires the settings button and
 * schedules the VIP and multiplier refreshes by name, and OnDestroy removes the button listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AorUI;
using DG.Tweening;
using UnityEngine.Events;

public class ExpBarComponent : MonoBehaviour {
    // 玩家等级
    public Text levelText;
    // 经验值, 用于换算显示等级进度百分比
    public Text ExpText;
    // 玩家的名字
    public Text playerNameText;
    // 经验条
    public Slider SliderBar;
    // 转盘叶子节点
    public Transform RudderTran;
    // VIP图标 
    public Image VIPIcon;
    // 光线特效节点
    public GameObject sunshineEff;
    // 倍率节点
    public GameObject earnNode;
    // 速度节点
    public GameObject speedUpNode;
    // 设置
    public Button SettingBtn;

    /// <summary>
    /// 经验值增长速度
    /// </summary>
    public float FadeSpeed = 0.1f;
    /// <summary>
    /// 修正经验值
    /// </summary>
    public float FadeStepLimit = 0.05f;

    /// <summary>
    /// True while Update is easing the slider; UpdateExp sets it, and it clears when the slider
    /// snaps or a non-fading update arrives.
    /// </summary>
    private bool _isFading;
    /// <summary>
    /// Fraction of the current level's experience range already earned. UpdateExp writes it and
    /// Update reads it every frame, so a new target takes effect even mid-fade.
    /// </summary>
    private float _targetPerValue;

    /// <summary>
    /// 更新玩家的经验值
    /// </summary>
    public void UpdateExp(int addExp, bool fading)
    {
        var resVec = Main.Instance.GamePlayer.ExperienceRange;
        // Width of the level's experience range, e.g. a range of 300 to 600 gives 300.
        var capacity = (int)Mathf.Abs(resVec.y - resVec.x);

        // 升级时显示的为清零后的经验值, 如: 291 / 300
        levelText.text = Main.Instance.GamePlayer.PlayerLevel.ToString();
        // Experience relative to the level start: with range 300–600 and 591 experience this is
        // 291, so the target below is 291 / 300 = 0.97.
        var curExp = Main.Instance.GamePlayer.Experience - resVec.x;
        ExpText.text = string.Empty;
        _targetPerValue = curExp / capacity;

        if (fading)
        {
            // A fade starts only when the slider differs from the target and none is already
            // running; a running fade simply follows the updated target.
            if (!SliderBar.value.Equals(_targetPerValue) && !_isFading)
            {
                _isFading = true;
            }
        }
        else
        {
            // Without fading the slider jumps straight to the target and any running fade stops.
            SliderBar.value = _targetPerValue;
            _isFading = false;
        }
    }

    public void UpdateExp(int addExp)
    {
        // The single-argument form always animates.
        UpdateExp(addExp, true);
    }

    void Start()
    {
        playerNameText.text = Main.Instance.GamePlayer.playerName;
        if (SettingBtn)
        {
            SettingBtn.onClick.AddListener(() =>
            {
                Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(0));
                DialogManger.Instance.OpenSettingWindowDialog();
            });
        }

        // Invoke finds the methods by name, so renaming either refresh method silently stops these
        // calls without a compile error.
        Invoke("RefreshVIPIcon", 0.4f);
        Invoke("RefreshEarnSpeedIcon", 0.4f);
    }

    void OnDestroy()
    {
        if (SettingBtn)
        {
            SettingBtn.onClick.RemoveAllListeners();
        }
    }

    void Update()
    {
        if (_isFading)
        {
            // Moves a FadeSpeed fraction of the remaining gap each frame: going from 0.2 toward
            // 0.8 with 0.1, the first step reaches 0.26.
            SliderBar.value += (_targetPerValue - SliderBar.value) * FadeSpeed;

            // Snaps once within FadeStepLimit below the target, e.g. at 0.75 or more for a target
            // of 0.8. When the target is below the current value this holds at once, so decreases
            // jump immediately.
            if (SliderBar.value + FadeStepLimit >= _targetPerValue)
            {
                SliderBar.value = _targetPerValue;
                _isFading = false;
            }
        }
    }

    public void RefreshMemberInfoNode()
    {
    }
    
    /// <summary>
    /// 转动转盘
    /// </summary>
    public void RotateRudder()
    {
        // Spins the rudder to 180 degrees on z over one second, then resets it to zero rotation so
        // the next call starts from the same pose.
        RudderTran.DORotate(new Vector3(0, 0, 180), 1f, RotateMode.Fast).OnComplete(() => 
        {
            RudderTran.transform.localRotation = Quaternion.Euler(Vector3.zero);
        });
    }

    /// <summary>
    /// 刷新vip图标
    /// </summary>
    public void RefreshVIPIcon()
    {
        if (Main.Instance.IsMember)
        {
            Framework.ResourcesLoadBridge.LoadSprite("Textures/zhujiemian@VIP", delegate(Sprite sp, object[] obj)
            {
                if (sp)
                {
                    VIPIcon.sprite = sp;
                }
            });
            sunshineEff.SetActive(true);
        }
    }

    /// <summary>
    /// 刷新速度和收益倍率的节点UI
    /// </summary>
    public void RefreshEarnSpeedIcon()
    {
        // The income multiplier is shown as a percent bonus: 1.25 gives 25 and the label "+25%".
        // Values that round to 0 or below hide the node.
        if (Mathf.RoundToInt((Main.Instance.GamePlayer.curIncomeMultiple - 1) * 100) > 0)
        {
            earnNode.SetActive(true);
            earnNode.transform.Find("count").GetComponent<Text>().text = "+" + Mathf.RoundToInt((Main.Instance.GamePlayer.curIncomeMultiple - 1) * 100) + "%";
        }
        else
        {
            earnNode.SetActive(false);
        }

        if (Main.Instance.IsMember || Main.Instance.GamePlayer.CarMgr.GetGlobalBuff("GlobalRushBuff") != null)
        {
            speedUpNode.SetActive(true);
            // Member and rush-buff bonuses multiply: member only shows ×1.5, buff only ×2, both
            // ×3.
            var speedNum = 1f;
            if (Main.Instance.IsMember)
            {
                speedNum *= 1.5f;
            }
            if (Main.Instance.GamePlayer.CarMgr.GetGlobalBuff("GlobalRushBuff") != null)
            {
                speedNum *= 2;
            }
            speedUpNode.transform.Find("count").GetComponent<Text>().text = "×" + speedNum.ToString();
        }
        else
        {
            speedUpNode.SetActive(false);
        }
    }
}
