/*
 * Drives the gem counter in the top bar: UpdateGem rolls the displayed amount up to the player's
 * current gem total with a DOTween number tween, and the add button opens the crystal shop on the
 * top canvas.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GemBarComponent : MonoBehaviour
{
    public Text GemText;
    public Button addBtn;

    private long nowGem = 0;
    private string GemNum;
    public float ScrollTime = 1;
    private Tween tw;

    private bool gemEffecting;
    private bool cancelEff;

    // Use this for initialization
    void Start()
    {
        addBtn.onClick.AddListener(OpenGemShop);
    }

    public void UpdateGem(int addGem)
    {
        // Starts the roll from the total before the gain, so Gem 150 with addGem 50 shows 100 and
        // counts up to 150.
        nowGem = Main.Instance.GamePlayer.Gem - addGem;
        if (tw != null)
        {
            // Stops an earlier roll so two tweens never write nowGem at once.
            tw.Kill();
        }
        float delay;
        if (Main.Instance.GamingUIView.isDelayNumberEff)
        {
            delay = 1.4f;
        }
        else
        {
            delay = 0;
        }
        DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(delay, () =>
        {
            tw = DOTween.To(() => nowGem, x => nowGem = x, Main.Instance.GamePlayer.Gem, ScrollTime)
            .OnUpdate(() =>
            {
                GemText.text = MoneyUnit.MoneyToStr(nowGem);
        });
        }));
    }

    private void OpenGemShop()
    {
        CrystalShopView.Create(Main.Instance.TopCanvas.transform);
    }
}
