/*
 * Plays the core loop through Game.Do command strings (tap, drag, wait, show, pause, quit) on
 * saves built by Game.Save, then checks both the Player model and the text dump that "show"
 * returns for a UI object. Each test begins with Game.Start; in the saves a ship is written
 * "level:slot", optionally with ":racing". The helpers read the grid from CarMgr.AllCars, where a
 * null entry is an empty slot and BtnN in a command is slot N. Restart tests keep the folder that
 * Game.Start returns and load it again with Game.Start(null, folder). Most tests end with a
 * Game.NoErrors check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// Issue 4: the core loop, played through typed commands on a save past the guide.
public class CoreLoopTests
{
    /// <summary>
    /// Counts occupied slots, eggs included, since an egg is a Car in state Egg; the egg-drop test
    /// relies on this when it expects 4.
    /// </summary>
    static int Ships()
    {
        return Array.FindAll(Game.Player.CarMgr.AllCars, c => c != null).Length;
    }

    /// <summary>
    /// Returns null for an empty slot, so callers use Assert.Null to check that a ship has left a
    /// slot.
    /// </summary>
    static Car At(int slot)
    {
        return Game.Player.CarMgr.AllCars[slot];
    }


    [Fact]
    public void QuickBuyPaysAndPutsAShipInTheFreeSlotAtARisingPrice()
    {
        // Slots 0 to 2 are taken and slot 3 is free for the quick buy; a level-1 ship costs 100 at
        // first, so money drops from 1000 to 900.
        Game.Start(Game.Save(money: 1000, ships: new[] { "1:0", "1:1", "2:2" }));
        Assert.Contains("Price \"100\"", Game.Do("show ShopGroup"));
        // After one purchase CarBuyCount[0] is 1 and the shown price has risen from 100 to 107;
        // the short wait lets the new ship appear in Btn3 before the dump.
        string screen = Game.Do("tap BuyCarBtn", "wait 0.5", "show ShopGroup", "show Btn3");
        Assert.Equal(900, Game.Player.Money);
        Assert.Equal(1, Game.Player.CarBuyCount[0]);
        Assert.Equal(1, At(3).Level);
        Assert.Contains("CarIcon [ship_1]", screen);
        Assert.Contains("Price \"107\"", screen);
        Game.NoErrors();
    }

    [Fact]
    public void QuickBuyIsRefusedWithoutAFreeSlotOrEnoughMoney()
    {
        // Four ships fill all four slots (Btn0 to Btn3), so the buy shows the refusal dialog and
        // neither money nor ships change.
        Game.Start(Game.Save(money: 1000, ships: new[] { "1:0", "1:1", "2:2", "2:3" }));
        Assert.Contains("No free slot or not enough coins!", Game.Do("tap BuyCarBtn", "show DialogView"));
        Assert.Equal(1000, Game.Player.Money);
        Assert.Equal(4, Ships());

        // With 99 coins against a price of 100 the shop greys the button with QuickBuyMask, and a
        // tap must neither buy a ship nor raise the dialog text checked below.
        Game.Start(Game.Save(money: 99, ships: new[] { "1:0" }));
        Assert.Contains("QuickBuyMask", Game.Do("show ShopGroup"));
        Assert.DoesNotContain("Baisc", Game.Do("tap BuyCarBtn", "wait 0.5", "show DialogView"));
        Assert.Equal(99, Game.Player.Money);
        Assert.Equal(1, Ships());
        Game.NoErrors();
    }

    [Fact]
    public void TappedEggOpensAtOnceAndUntouchedOneOpensByItself()
    {
        Game.Start(Game.Save(ships: new[] { "1:0" }));
        // The first egg drops at 60 s into the first free slot, slot 1; the extra 1.5 s is margin.
        Game.Do("wait 61.5");
        Assert.Equal(eCarState.Egg, At(1).CarState);
        Assert.Contains("PackageState [bottle1_2]", Game.Do("show Btn1"));
        // A tapped egg opens within the 1-s wait, and the slot then shows the level-1 ship icon
        // instead of the bottle.
        string screen = Game.Do("tap Btn1", "wait 1", "show Btn1");
        Assert.Equal(eCarState.Standby, At(1).CarState);
        Assert.Contains("CarIcon [ship_1]", screen);
        Assert.DoesNotContain("bottle1_2", screen);

        // At 121.5 s a second egg has dropped into slot 2; left alone, it opens by itself within
        // the next 8 s.
        Game.Do("wait 60");
        Assert.Equal(eCarState.Egg, At(2).CarState);
        Game.Do("wait 8");
        Assert.Equal(eCarState.Standby, At(2).CarState);
        Game.NoErrors();
    }

    [Fact]
    public void MergeMakesTheNextLevelAndOpensTheNewShipPanelAndModuleUnlock()
    {
        // maxCarLevel 3 makes level 4 a new level, so merging the two level-3 ships also opens the
        // new-ship panel.
        Game.Start(Game.Save(maxCarLevel: 3, ships: new[] { "3:0", "3:1", "1:2" }));
        int exp = Game.Player.Experience;
        // The merge effect appears in TopEffectLayer within 0.4 s; the result lands in the target
        // slot (1), the source slot is cleared and experience grows by 6.
        Assert.Contains("Car-3 [ship_4]", Game.Do("drag Btn0 Btn1", "wait 0.4", "show TopEffectLayer"));
        string panel = Game.Do("wait 2", "show NewCarShowUI");
        Assert.Null(At(0));
        Assert.Equal(4, At(1).Level);
        Assert.Equal(exp + 6, Game.Player.Experience);
        Assert.Contains("name \"Dinghy\"", panel);
        Assert.Contains("CarIcon [ship_4]", Game.Do("show Btn1"));

        // Closing the panel leads to the quests unlock guide, and the TaskButton is added to
        // GamingUI only once that guide is tapped.
        string unlock = Game.Do("tap closeButton", "wait 0.5", "show UnlockModuleGuide");
        Assert.Contains("Icon [quests]", unlock);
        Assert.DoesNotContain("TaskButton", Game.Do("show GamingUI"));
        Assert.Contains("TaskButton", Game.Do("tap UnlockModuleGuide", "wait 0.5", "show GamingUI"));
        Game.NoErrors();
    }

    [Fact]
    public void ShipsOfDifferentLevelsSwap()
    {
        // Ships of different levels do not merge: dragging level 1 onto level 2 swaps them.
        Game.Start(Game.Save(ships: new[] { "1:0", "2:1" }));
        Game.Do("drag Btn0 Btn1", "wait 0.5");
        Assert.Equal(2, At(0).Level);
        Assert.Equal(1, At(1).Level);
        Assert.Contains("CarIcon [ship_1]", Game.Do("show Btn1"));
        Game.NoErrors();
    }

    [Fact]
    public void ShipMovesToAnEmptySlot()
    {
        // Moving into an empty slot also updates the ship's own SlotIndex, not only its place in
        // AllCars.
        Game.Start(Game.Save(ships: new[] { "2:0" }));
        string screen = Game.Do("drag Btn0 Btn3", "wait 0.5", "show Btn3");
        Assert.Null(At(0));
        Assert.Equal(2, At(3).Level);
        Assert.Equal(3, At(3).SlotIndex);
        Assert.Contains("CarIcon [ship_2]", screen);
        Game.NoErrors();
    }

    [Fact]
    public void TrashPaysThePriceBackButKeepsTheLastShip()
    {
        // Trashing the level-2 ship pays back 210, so 1000 becomes 1210, shown as "1.21K"; the
        // second drag, on the only ship left, is refused and pays nothing.
        Game.Start(Game.Save(money: 1000, ships: new[] { "2:0", "1:1" }));
        Game.Do("drag Btn0 TrashBtn", "wait 2");
        Assert.Null(At(0));
        Assert.Equal(1210, Game.Player.Money);
        Assert.Contains("MoneyText \"1.21K\"", Game.Do("show MoneyBar"));

        Game.Do("drag Btn1 TrashBtn", "wait 2");
        Assert.NotNull(At(1));
        Assert.Equal(1210, Game.Player.Money);
        Game.NoErrors();
    }

    [Fact]
    public void ShipsRaceForMoneyUpToTheCapAndComeBackOnTap()
    {
        // Three of the four level-1 ships reach the track (StarArrowBtn sends one too); the fourth
        // stays Standby because the cap of 3 is reached, and income is 3 × 2 = 6 per second.
        Game.Start(Game.Save(money: 1000, ships: new[] { "1:0", "1:1", "1:2", "1:3" }));
        string track = Game.Do("drag Btn0 RaceTrack", "drag Btn1 StarArrowBtn", "drag Btn2 RaceTrack", "drag Btn3 RaceTrack",
            "wait 0.5", "show RaceTrack", "show MoneyBar", "show CarGroup");
        Assert.Equal(eCarState.Racing, At(0).CarState);
        Assert.Equal(eCarState.Racing, At(1).CarState);
        Assert.Equal(eCarState.Standby, At(3).CarState);
        Assert.Contains("Text \"3/3\"", track);
        Assert.Contains("PerSecText \"6/SEC\"", track);
        Assert.Contains("CarImage [ship_1_race]", track);

        // A lap from the start line takes 5 s at speed 100 and pays 2 per second.
        string lap = Game.Do("wait 5", "show MainEffectLayer");
        Assert.Contains("MakeMoneyEffect", lap);
        Assert.Contains("Text \"10\"", lap);
        // Each of the three racing ships finishes one lap worth 10, so 1000 + 3 × 10 = 1030.
        Assert.Equal(1030, Game.Player.Money);

        // Tapping a racing ship doubles its speed to 200 and shows SpeedTail; within 2 s it is
        // back to 100 with no tail.
        Assert.Contains("SpeedTail", Game.Do("tap MainCanvas/CarGroup/car", "wait 0.1", "show CarGroup"));
        Assert.Equal(200, Game.Player.GetRacingCars()[0].CarSpeed);
        Assert.DoesNotContain("SpeedTail", Game.Do("wait 2", "show CarGroup"));
        Assert.Equal(100, Game.Player.GetRacingCars()[0].CarSpeed);

        // Tapping the slot of a racing ship calls it back: the track shows 2/3 and income drops to
        // 2 × 2 = 4 per second.
        string back = Game.Do("tap Btn1", "wait 0.5", "show RaceTrack", "show MoneyBar");
        Assert.Equal(eCarState.Standby, At(1).CarState);
        Assert.Contains("Text \"2/3\"", back);
        Assert.Contains("PerSecText \"4/SEC\"", back);
        Game.NoErrors();
    }

    [Fact]
    public void IncomeBuffDoublesTheLapOnce()
    {
        Game.Start(Game.Save(money: 1000, ships: new[] { "1:0" }));
        // The 60-s income buff is confirmed before the ship starts racing, so its single 5-s lap
        // pays 20 instead of 10.
        GetView.Create(QueueType.Normal, GetShowType.Coin_buff, 60);
        Game.Do("wait 1", "tap TopCanvas/GetView/ConfirmBtn", "wait 0.5", "drag Btn0 RaceTrack");
        Assert.Contains("Text \"20\"", Game.Do("wait 5", "show MainEffectLayer"));
        Assert.Equal(1020, Game.Player.Money);
        Game.NoErrors();
    }

    [Fact]
    public void LevelUpShowsRewardsAndGrowsTheGrid()
    {
        // Merging two level-5 ships into level 6 gives enough experience for player level 2; the
        // +500 reward is shown on the level-up view but paid only once it is closed, and the grid
        // then grows from 4 to 5 slots.
        Game.Start(Game.Save(money: 1000, maxCarLevel: 6, ships: new[] { "5:0", "5:1" }));
        Assert.Contains("Btn3", Game.Do("show CarGrid"));
        string view = Game.Do("drag Btn0 Btn1", "wait 2", "show LevelUpView");
        Assert.Equal(2, Game.Player.PlayerLevel);
        Assert.Contains("levelText \"2\"", view);
        Assert.Contains("RewardItemSlots", view);
        Assert.Contains("Text \"+500\"", view);
        Assert.Equal(1000, Game.Player.Money);
        string grid = Game.Do("wait 1", "tap closeButton", "wait 3", "show CarGrid");
        Assert.Equal(1500, Game.Player.Money);
        Assert.Contains("Btn4", grid);
        Assert.Equal(5, Game.Player.MaxParkingSpaceCap);
        Assert.DoesNotContain("LevelUpView", Game.Do("show TopCanvas"));
        Assert.Contains("levelText \"2\"", Game.Do("show LevelBar"));
        Game.NoErrors();
    }

    [Fact]
    public void EggDropsIntoAFreeSlotEveryInterval()
    {
        // Slot 3 is the only free slot: at 59 s it is still empty, at 60.5 s it holds an egg.
        Game.Start(Game.Save(ships: new[] { "1:0", "1:1", "1:2" }));
        Game.Do("wait 59");
        Assert.Null(At(3));
        Game.Do("wait 1.5");
        Assert.Equal(eCarState.Egg, At(3).CarState);

        // With no free slot nothing drops.
        Game.Do("wait 60");
        // With all four slots taken, 60 more seconds add no egg.
        Assert.Equal(4, Ships());
        Game.NoErrors();
    }

    [Fact]
    public void QuitAndStartAgainBringsTheGameBack()
    {
        const string music = "TopCanvas/DialogView/SettingWindow/Content/Scroll View/Viewport/Content/MusicSet/Toggle";
        // The returned folder holds player.json and is loaded again below by Game.Start(null,
        // folder).
        string folder = Game.Start(Game.Save(money: 1000, gem: 42, dhb: 7, level: 3, maxCarLevel: 4, ships: new[] { "3:0", "1:1" }));
        // The steps buy a ship into slot 2, send slot 1 racing, take the free speed-up (the rush
        // buff), turn the music off, tap the racing ship and finally quit, which writes the save.
        Game.Do("tap BuyCarBtn", "drag Btn1 RaceTrack", "tap MainCanvas/GamingUI/SpeedUpBtn/SpeedUpBtn", "wait 0.5", "tap freeBtn",
            "wait 4", "tap SettingBtn", "wait 0.5", "tap " + music,
            "tap TopCanvas/DialogView/SettingWindow/Content/CloseBtn", "wait 0.5", "tap MainCanvas/CarGroup/car", "quit");
        double money = Game.Player.Money;
        int exp = Game.Player.Experience;
        // The rush buff is written to the save file under the name LocalRushBuff.
        Assert.Contains("LocalRushBuff", File.ReadAllText(Path.Combine(folder, "player.json")));

        // The racing ship may finish a lap while the game loads.
        Game.Start(null, folder);
        Assert.InRange(Game.Player.Money, money, money + 50);
        Assert.Equal(42, Game.Player.Gem);
        Assert.Equal(7, Game.Player.DHB);
        Assert.Equal(3, Game.Player.PlayerLevel);
        Assert.Equal(exp, Game.Player.Experience);
        Assert.Equal(4, Game.Player.MaxCarLevel);
        Assert.Equal(1, Game.Player.CarBuyCount[0]);
        Assert.False(Game.Player.IsMusicOn);
        Assert.Equal(3, At(0).Level);
        Assert.Equal(eCarState.Racing, At(1).CarState);
        Assert.Equal(1, At(2).Level);
        // The rush buff comes back with its remaining time in the given window, and the speed-up
        // button shows a countdown beginning with "01:".
        Assert.InRange(Game.Player.CarMgr.GetGlobalBuff("GlobalRushBuff").Survive, 100, 116);
        Assert.Contains("CarImage [ship_1_race]", Game.Do("show CarGroup"));
        Assert.Contains("SpeedTime \"01:", Game.Do("show SpeedUpBtn"));
        Game.NoErrors();
    }

    [Fact]
    public void OfflineEarningsOpenOnStartAndClosingPaysOnce()
    {
        // An hour away counts as the half-hour cap: 1800 s at 2 + 4 per second.
        Game.Start(Game.Save(money: 1000, quitSecondsAgo: 3600, ships: new[] { "1:0:racing", "2:1:racing" }));
        // 1800 s × (2 + 4) per second gives 10800, shown as "+10.8K".
        Assert.Contains("RewardText \"+10.8K\"", Game.Do("show CollectNotifyView"));
        var shown = new List<string>();
        // Two actions are queued behind the open offline-earnings popup.
        QueueActionManager.AddAction("a", () => shown.Add("a"));
        QueueActionManager.AddAction("b", () => shown.Add("b"));
        Game.Do("tap closeBtn");
        // Closing the popup pays the earnings once: 1000 + 10800 = 11800.
        Assert.Equal(11800, Game.Player.Money);
        Game.Do("wait 2");
        Assert.DoesNotContain("CollectNotifyView", Game.Do("show TopCanvas"));
        // Closed, it lets the next queued popup in, and only that one.
        Assert.Equal(new[] { "a" }, shown);
        Game.NoErrors();
    }

    [Fact]
    public void OfflineEarningsPayDoubleForTheAdAndTripleForGems()
    {
        // Both starts load the same save, so each begins with 1000 coins, 30 gems and the same
        // 10800 of earnings.
        string save = Game.Save(money: 1000, gem: 30, quitSecondsAgo: 3600, ships: new[] { "1:0:racing", "2:1:racing" });
        Game.Start(save);
        // The ad button doubles the earnings to 21.6K; the money range allows for laps during the
        // 3-s wait.
        Assert.Contains("Label \"+21.6K\"", Game.Do("tap rewardFreeButton", "wait 0.5", "show GetView"));
        Game.Do("tap ConfirmBtn", "wait 3");
        Assert.InRange(Game.Player.Money, 22600, 22700);

        Game.Start(save);
        // The gem button costs 10 gems (30 leaves 20) and triples the earnings to 32.4K.
        Assert.Contains("Label \"+32.4K\"", Game.Do("tap rewardGemButton", "wait 0.5", "show GetView"));
        Assert.Equal(20, Game.Player.Gem);
        Game.Do("tap ConfirmBtn", "wait 3");
        Assert.InRange(Game.Player.Money, 33400, 33500);
        Game.NoErrors();
    }

    [Fact]
    public void PauseOfOverFiveMinutesOffersTheEarnings()
    {
        Game.Start(Game.Save(money: 1000, ships: new[] { "1:0:racing", "2:1:racing" }));
        // A 250-s pause is under five minutes, so no earnings popup opens.
        Assert.DoesNotContain("CollectNotifyView", Game.Do("pause 250", "wait 0.5", "show TopCanvas"));
        double before = Game.Player.Money;
        // 400 s × 6 per second = 2400, shown as "+2.4K".
        Assert.Contains("RewardText \"+2.4K\"", Game.Do("pause 400", "wait 0.5", "show CollectNotifyView"));
        // Nothing is paid before a button: at most a lap of each ship (10 and 20).
        double money = Game.Player.Money;
        Assert.InRange(money, before, before + 30);
        Game.Do("tap closeBtn");
        // The earnings are paid only when the popup is closed: exactly 2400 on top of the money
        // seen before the tap.
        Assert.Equal(money + 2400, Game.Player.Money);
        Game.NoErrors();
    }
}
