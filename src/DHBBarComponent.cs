/*
 * Currency counter bar. UpdateDHB scrolls the displayed DHB value up to the player's current
 * total, and the add button opens DHBView.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

public class DHBBarComponent : MonoBehaviour
{
    public Text DHBText;
    public Button addBtn;
    public Transform icon;

    public float ScrollTime = 1f;
    
    double nowDHB;
    string DHBNum;

    Tween tw;

    bool gemEffecting;
    bool cancelEff;
  
    void Start()
    {
        addBtn.onClick.AddListener(OpenDHBShop);
    }

    public void UpdateDHB(double addDHB)
    {
        // Starts from the value before the gain: DHB 50 with addDHB 5 counts from 45 to 50 over
        // ScrollTime, after a 1.4 second wait when isDelayNumberEff is set.
        nowDHB = Main.Instance.GamePlayer.DHB - addDHB;

        if(tw!=null){
            tw.Kill();
        }
        
        float delaySeconds;
        if (Main.Instance.GamingUIView.isDelayNumberEff)
        {
            delaySeconds = 1.4f;
        }
        else
        {
            delaySeconds = 0;
        }
        DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(delaySeconds, () =>
        {
            tw = DOTween.To(() => nowDHB, x => nowDHB = x, Main.Instance.GamePlayer.DHB, ScrollTime).OnUpdate(() =>
            {
                DHBText.text = MoneyUnit.MoneyToStr(nowDHB);
            });
        }));
    }

    void OpenDHBShop()
    {
        DHBView.Create();
    }
}
