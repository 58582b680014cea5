/*
 * Shows the player's money and counts the displayed value up to the new total whenever money
 * changes. A scale pulse plays on gains, and any previous count tween is killed first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MoneyBarComponent : MonoBehaviour {

    public Text MoenyText;
    public float ScrollTime = 1.5f;

    private Animator anim;
    private double nowMoney;  //改变时显示的动态数值
    private string MoneyNum;
    private Tween tw;

    void OnEnable() {
        MoenyText.text = MoneyUnit.MoneyToStr(Main.Instance.GamePlayer.Money);
    }

    public void UpdateMoney(double addMoney) {
        // Starts the count from the value before the change. For example, Money 1500 with addMoney
        // 500 counts from 1000 up to 1500.
        nowMoney = Main.Instance.GamePlayer.Money - addMoney;

        anim = gameObject.GetComponent<Animator>();
        // Only the object named "MoneyBar" pulses, and only for gains.
        if (addMoney > 0 && gameObject.name == "MoneyBar") {
            ScaleEff();
        }
        if (Main.Instance.GamingUIView.dhbView != null) {
            Main.Instance.GamingUIView.dhbView.CheckExchangeBtn();
        }

        if (tw != null) {
            // Kill(false) stops the old tween without completing it, so two tweens never write the
            // text at once.
            tw.Kill(false);
        }

        float delay;
        if (Main.Instance.GamingUIView.isDelayNumberEff) {
            delay = 1.4f;
        } else {
            delay = 0f;
        }

        DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(delay, () => {
            // The target is read when the delay ends, so any money changes made during the delay
            // are included.
            tw = DOTween.To(() => nowMoney, x => nowMoney = x, Main.Instance.GamePlayer.Money, ScrollTime).OnUpdate(() => {
                MoenyText.text = MoneyUnit.MoneyToStr(nowMoney);
            });
        }));
    }

    public void ScaleEff() {
        MoenyText.transform.DOScale(1.6f, 0.2f).SetEase(Ease.Linear).OnComplete(() => {
            MoenyText.transform.DOScale(1f, 0.2f).SetEase(Ease.Linear);
        });
    }
}
