/*
 * Checks the game's own rules directly, apart from the screens: money text, ship income and sale
 * prices, the popup queue, timed delayed actions and the weighted random pool. Three tests first
 * start a game from a built save, so Game.Player and the static managers hold that game's state;
 * the money and pool tests only call static code or a new object.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules of the project's own classes that the jobs rest on.
public class RulesTests
{
    [Fact]
    public void MoneyIsShortenedPerThousandAndPlainUnderAThousand()
    {
        // 999.9 gives 999, not 1000: under a thousand the fraction is dropped, not rounded.
        Assert.Equal("999", MoneyUnit.MoneyToStr(999.9));
        Assert.True(double.TryParse(MoneyUnit.MoneyToStr(250), out double back) && back == 250);
        Assert.Equal("1.5K", MoneyUnit.MoneyToStr(1500));
        // 12345 is 12.345K, cut to two decimals rather than rounded up to 12.35K.
        Assert.Equal("12.34K", MoneyUnit.MoneyToStr(12345));
        // The floating error is not cut: 2050 / 1000 * 100 is 204.999..., a price of 100 * 1.07f is 107.0000052.
        Assert.Equal("2.05K", MoneyUnit.MoneyToStr(2050));
        // 200 - 107.0000052 is 92.9999948, yet the text must be 93, not the 92 a plain cut would
        // give.
        Assert.Equal("93", MoneyUnit.MoneyToStr(200 - 100 * 1.07f));
        Assert.Equal("2M", MoneyUnit.MoneyToStr(2e6));
        Assert.Equal("3aa", MoneyUnit.MoneyToStr(3e15));
    }

    [Fact]
    public void ShipMoneyFollowsTheMoneyRatioAndSalesKeepBigPrices()
    {
        // Ship strings read as level:slot, and :racing puts that ship on the track.
        Game.Start(Game.Save(maxCarLevel: 26, ships: new[] { "1:0:racing", "25:1" }));
        Car racer = Game.Player.CarMgr.AllCars[0];
        racer.GetMoneyRatio = 1.1f;
        // With the ratio raised to 1.1, income per second must equal one second of generated
        // money, to three decimals.
        Assert.Equal(racer.GenerateMoney(1f), racer.GetCurMoneyPerSec(), 3);
        double money = Game.Player.Money;
        Game.Player.CarSelling(Game.Player.CarMgr.AllCars[1], 1f);
        // Exact equality: the level 25 ship's sale must add the whole 5.41e9 at this size.
        Assert.Equal(money + 5.41e9, Game.Player.Money);
    }

    [Fact]
    public void PopupQueueShowsOneAtATimeInOrder()
    {
        Game.Start(Game.Save(ships: new[] { "1:0" }));
        var shown = new List<string>();
        QueueActionManager.AddAction("a", () => shown.Add("a"));
        QueueActionManager.AddAction("b", () => shown.Add("b"));
        QueueActionManager.AddFirstAction("c", () => shown.Add("c"));
        // a runs at once on the empty queue; b and c wait while a is showing, with c put ahead of
        // b.
        Assert.Equal(new[] { "a" }, shown);
        QueueActionManager.AddFirstActionExecute("now", () => shown.Add("now"));
        Assert.Equal(new[] { "a", "now" }, shown);
        // Two popups are up now, a and now, so this Next only ends one of them and shows nothing
        // new.
        QueueActionManager.Next();
        Assert.Equal(2, shown.Count);
        QueueActionManager.Next();
        Assert.Equal(new[] { "a", "now", "c" }, shown);
        QueueActionManager.Next();
        Assert.Equal("b", shown[3]);
        Assert.Empty(QueueActionManager.QueueActions);
    }

    [Fact]
    public void DelayedActionsRunOnTimeAndAreDropped()
    {
        Game.Start(Game.Save(ships: new[] { "1:0" }));
        int next = 0, late = 0, removed = 0;
        DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() => next++));
        DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(1f, () => late++));
        var gone = new DelayBySeconds(0.5f, () => removed++);
        DelayActionManager.Instance.AddDelayAction(gone);
        DelayActionManager.Instance.RemoveDelayActionByHash(gone.hash);
        Engine.Run(0.5f);
        // After 0.5 s the next-frame action has run once and the 1 s one not yet.
        Assert.Equal(1, next);
        Assert.Equal(0, late);
        Engine.Run(1f);
        // Still 1 after another second: the next-frame action runs once and is then dropped.
        Assert.Equal(1, next);
        Assert.Equal(1, late);
        // Removed by its hash before its 0.5 s was up, it never runs.
        Assert.Equal(0, removed);
    }

    [Fact]
    public void RandomPoolPicksByWeightAndNeverAZeroWeight()
    {
        // A fixed seed makes the 2000 draws repeatable.
        Random.InitState(7);
        var pool = new RandomPool(new[] { 0f, 30f, 70f }, new object[] { 0, 1, 2 }, 100, 3);
        var counts = new int[3];
        for (int i = 0; i < 2000; i++) counts[(int)pool.PopValueFromRandomPool(0, 3)]++;
        Assert.Equal(0, counts[0]);
        // Weight 70 of a total 100 should give about 70% of draws.
        Assert.InRange(counts[2] / 2000.0, 0.65, 0.75);
    }
}
