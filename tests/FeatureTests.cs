/*
 * Plays the side features (tasks, lucky wheel, reward popups, rescue ship, rank board, settings
 * and languages) through Game.Do commands on saves built by Game.Save, then checks the Player
 * model, config objects and the UI dump. Commands name UI objects by slash paths from a canvas,
 * and the constants below hold the shared prefixes. Restart tests keep the folder returned by
 * Game.Start and load it with Game.Start(null, folder); some edit player.json or config fields in
 * between to force a case. The helpers repeat common steps: merging the first two slots, fixing
 * the wheel's prize, waiting for the rescue ship and picking a language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Issue 6: tasks, lucky wheel, rewards, rescue ship, rank, settings and languages.
public class FeatureTests
{
    const string Grid = "MainCanvas/GamingUI/CarGrid/Grid/";
    const string Tasks = "TopCanvas/TaskView/";
    const string Settings = "TopCanvas/DialogView/SettingWindow/Content/";
    /// <summary>
    /// Builds on Settings, so option paths always lie inside the settings window's scroll content.
    /// </summary>
    const string Options = Settings + "Scroll View/Viewport/Content/";


    [Fact]
    public void TasksCountMergesAndShipsPayOnceAndSurviveARestart()
    {
        // Two level-4 ships with maxCarLevel 4: merging them makes a first level-5 ship, which
        // counts for both a daily task and an achievement.
        string folder = Game.Start(Game.Save(gem: 100, maxCarLevel: 4, ships: new[] { "4:0", "4:1" }));
        // Before the merge no task can be claimed, so the button has no Arrow.
        Assert.DoesNotContain("Arrow", Game.Do("show MainCanvas/GamingUI/TaskButton"));
        Merge();
        // A merge counts for the daily task; a level-5 ship finishes the first level-5 achievement.
        Assert.Contains("Arrow", Game.Do("show MainCanvas/GamingUI/TaskButton"));
        Game.Do("tap MainCanvas/GamingUI/TaskButton", "wait 1");
        // The first achievement reads (1/1); claiming it pays 5 gems, 100 becoming 105.
        Assert.Contains("Label \"(1/1)\"", Game.Do("show " + Tasks + "AchievementList/TaskItem"));
        Game.Do("tap " + Tasks + "AchievementList/TaskItem#1/BG", "wait 1");
        Assert.Equal(105, Game.Player.Gem);
        // Claimed once: the group shows its next task, which is not finished and pays nothing.
        string next = Game.Do("show " + Tasks + "AchievementList");
        Assert.DoesNotContain("Get 1 level-5 ship", next);
        Assert.Contains("Describe \"Get 5 level-5 ships\"", next);
        // Tapping the unfinished next task pays nothing, and after closing no claimable task is
        // left, so the Arrow disappears.
        Game.Do("tap " + Tasks + "AchievementList/TaskItem#1/BG", "tap " + Tasks + "CloseBtn", "wait 1");
        Assert.Equal(105, Game.Player.Gem);
        Assert.DoesNotContain("Arrow", Game.Do("show MainCanvas/GamingUI/TaskButton"));
        Game.NoErrors();
        Game.Do("quit");

        // After the restart the daily merge count (1/20) and the achievement group's move to its
        // second task (1/5) are both restored from the save.
        Game.Start(null, folder);
        Game.Do("tap MainCanvas/GamingUI/TaskButton", "wait 1");
        Assert.Contains("Label \"(1/20)\"", Game.Do("show " + Tasks + "DailyList"));
        Game.Do("tap " + Tasks + "AchievementBtn", "wait 1");
        string achievements = Game.Do("show " + Tasks + "AchievementList");
        Assert.DoesNotContain("Get 1 level-5 ship", achievements);
        Assert.Contains("Label \"(1/5)\"", achievements);
        Game.NoErrors();
    }

    static void Merge()
    {
        // Drags slot 0 onto slot 1, waits for the new-ship panel and closes it; the two ships must
        // be equal and their next level not yet reached, or no panel opens to close.
        Game.Do("drag " + Grid + "Area0/Btn0 " + Grid + "Area0/Btn1", "wait 3", "tap TopCanvas/DialogView/NewCarShowUI/closeButton", "wait 1");
    }

    [Fact]
    public void DailyTasksStartOverOnANewDayAchievementsDoNot()
    {
        string folder = Game.Start(Game.Save(maxCarLevel: 4, ships: new[] { "4:0", "4:1" }));
        Merge();
        Game.Do("quit");
        string file = Path.Combine(folder, "player.json");
        // Sets lastQuitDay to 0 in the save, so the next start takes it for a new day: daily
        // progress drops to (0/20) while the achievement keeps (1/1).
        File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "\"lastQuitDay\":\\s*\\d+", "\"lastQuitDay\": 0"));
        Game.Start(null, folder);
        Game.Do("tap MainCanvas/GamingUI/TaskButton", "wait 1", "tap " + Tasks + "DailyBtn");
        Assert.Contains("Label \"(0/20)\"", Game.Do("show " + Tasks + "DailyList"));
        Game.Do("tap " + Tasks + "AchievementBtn");
        Assert.Contains("Label \"(1/1)\"", Game.Do("show " + Tasks + "AchievementList"));
        Game.NoErrors();
    }

    static int Ships()
    {
        // Counts occupied slots, eggs and bottles included.
        return Game.Player.CarMgr.AllCars.Count(c => c != null);
    }

    // Makes only the given prize (1 speed-up .. 6 days of income, the wheel's order) drawable.
    static void OnlyPrize(int prize)
    {
        // Changes the config instance the game itself draws from, so the change holds for the
        // following spins in this game; the chosen prize gets weight 1 and every other weight 0.
        var p = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();
        p.boxItemSpeedUpTimeProbability = prize == 1 ? 1 : 0;
        p.boxItemIncomeMultipleProbability = prize == 2 ? 1 : 0;
        p.boxItemBoxCountProbability = prize == 3 ? 1 : 0;
        p.boxItemTimeProbability = prize == 4 ? 1 : 0;
        p.boxItemRewardGemProbability = prize == 5 ? 1 : 0;
        p.boxItemDayProbability = prize == 6 ? 1 : 0;
    }

    [Fact]
    public void WheelSpinsByAdOrGemsAndGivesEachPrize()
    {
        // A racing ship gives nonzero income for the income-based prizes to multiply.
        Game.Start(Game.Save(gem: 100, level: 2, maxCarLevel: 8, ships: new[] { "3:0:racing" }));
        // Indexed by prize number from OnlyPrize; index 0 is never used.
        string[] icons = { "", "[speed_buff]", "[coin_buff]", "[bottle3_big]", "[time1]", "[ruby_big]", "[time2]" };
        // Prize 3 comes first and is the only spin on the ad button; the other five spins cost 10
        // gems each.
        foreach (int prize in new[] { 3, 1, 2, 4, 5, 6 })
        {
            OnlyPrize(prize);
            Game.Do("tap MainCanvas/GamingUI/TopRightGroup/RouletteBtn", "wait 1");
            Assert.Contains("Text \"10\"", Game.Do("show TopCanvas/BoxView/Turntable/GemOpenButton"));
            Game.Do("tap TopCanvas/BoxView/Turntable/" + (prize == 3 ? "FreeOpenButton" : "GemOpenButton"), "wait 4");
            Assert.Contains("Icon " + icons[prize], Game.Do("show TopCanvas/GetView"));
            double money = Game.Player.Money, income = Game.Player.GetAllShipMoneyPerSec();
            int ships = Ships();
            Game.Do("tap TopCanvas/GetView/ConfirmBtn", "wait 4");
            // Prize 3 adds four ships; prize 1 adds the global rush buff and prize 2 turns on the
            // income multiple.
            if (prize == 3) Assert.Equal(ships + 4, Ships());
            if (prize == 1) Assert.NotNull(Game.Player.CarMgr.GetGlobalBuff("GlobalRushBuff"));
            if (prize == 2) Assert.True(Game.Player.isIncomeMultiple);
            // Prizes 4 and 6 pay at least 2 and 24 hours of the per-second income read before the
            // confirm; ">=" leaves room for laps during the waits.
            if (prize == 4) Assert.True(Game.Player.Money >= money + income * 2 * 3600);
            if (prize == 6) Assert.True(Game.Player.Money >= money + income * 24 * 3600);
        }
        // Five spins by gems, twenty gems won; the ad spin counts for the watch-ad task.
        Assert.Equal(100 - 50 + 20, Game.Player.Gem);
        Game.Do("tap MainCanvas/GamingUI/TaskButton", "wait 1", "tap " + Tasks + "DailyBtn");
        // The single ad spin counts as one of the three ads of the daily task.
        Assert.Contains("Label \"(1/3)\"", Game.Do("show " + Tasks + "DailyList"));
        Game.NoErrors();
    }

    [Fact]
    public void PopupsCallTheirCloseCallbackOnceAndThePortPopupNeverHoldsTheQueue()
    {
        Game.Start(Game.Save(gem: 100, level: 2, maxCarLevel: 4, ships: new[] { "3:0:racing" }));
        // Each counter collects one popup's close callback, which must run exactly once.
        int box = 0, ship = 0, settings = 0;
        BoxView.CreateBoxView(Main.Instance.TopCanvas.transform, () => box++);
        Game.Do("wait 1", "tap TopCanvas/BoxView/closeButton", "wait 1");
        Assert.Equal(1, box);
        OnlyPrize(5);
        // The second box is not closed but spun; its callback must still run once, after the prize
        // is confirmed.
        BoxView.CreateBoxView(Main.Instance.TopCanvas.transform, () => box++);
        Game.Do("wait 1", "tap TopCanvas/BoxView/Turntable/FreeOpenButton", "wait 4", "tap TopCanvas/GetView/ConfirmBtn", "wait 2");
        Assert.Equal(2, box);
        DialogManger.Instance.OpenNewCarshowDialog(() => ship++);
        Game.Do("wait 4", "tap TopCanvas/DialogView/NewCarShowUI/closeButton", "wait 1");
        Assert.Equal(1, ship);
        DialogManger.Instance.OpenSettingWindowDialog(() => settings++);
        Game.Do("wait 1", "tap " + Settings + "CloseBtn", "wait 1");
        Assert.Equal(1, settings);

        // Below port level 1 the port popup closes at once and the queue goes on.
        var shown = new List<string>();
        // The port popup below port level 1 closes at once, so the action added next runs straight
        // away, before any wait.
        PortView.Create();
        QueueActionManager.AddAction("next", () => shown.Add("next"));
        Assert.Equal(new[] { "next" }, shown);
        Assert.DoesNotContain("PortView", Game.Do("wait 0.5", "show TopCanvas"));
        Game.NoErrors();
    }

    [Fact]
    public void RewardPopupConfirmsEachCallerTypeAndIncomeBuffRunsOut()
    {
        Game.Start(Game.Save(money: 1000, ships: new[] { "1:0" }));
        // As the member, port and shipyard upgrades and offline income pass them: queued, one at a time.
        GetView.Create(QueueType.Normal, GetShowType.Vip, 1);
        GetView.Create(QueueType.Normal, GetShowType.PortLevel, 0d, 2);
        GetView.Create(QueueType.Normal, GetShowType.Discount, 0d, 3);
        GetView.Create(QueueType.Normal, GetShowType.Coin, 500);
        Game.Do("wait 1");
        Assert.Contains("Icon [VIP]", Game.Do("show TopCanvas/GetView"));
        Game.Do("tap TopCanvas/GetView/ConfirmBtn", "wait 2");
        // Confirming the VIP popup makes the player a member and puts the VIP icon on the level
        // bar; the next queued popup then shows.
        Assert.True(Main.Instance.IsMember);
        Assert.Contains("MembarIcon [VIP]", Game.Do("show MainCanvas/GamingUI/LevelBar"));
        Assert.Contains("SpecialLabel \"Port income +20%\"", Game.Do("show TopCanvas/GetView"));
        Game.Do("tap TopCanvas/GetView/ConfirmBtn", "wait 2");
        Assert.Contains("SpecialLabel \"Ship prices -15%\"", Game.Do("show TopCanvas/GetView"));
        Game.Do("tap TopCanvas/GetView/ConfirmBtn", "wait 2");
        Assert.Contains("Label \"+500\"", Game.Do("show TopCanvas/GetView"));
        double money = Game.Player.Money;
        Game.Do("tap TopCanvas/GetView/ConfirmBtn", "wait 2");
        // ">=" allows for laps paid during the 2-s wait.
        Assert.True(Game.Player.Money >= money + 500);
        Assert.DoesNotContain("GetView", Game.Do("show TopCanvas"));

        // The income buff (as the wheel and the rescue ship give it) with a 2-second countdown.
        GetView.Create(QueueType.Normal, GetShowType.Coin_buff, 2);
        Game.Do("wait 1");
        Assert.Contains("SpecialLabel \"Double income for 2 seconds\"", Game.Do("show TopCanvas/GetView"));
        Game.Do("tap TopCanvas/GetView/ConfirmBtn", "wait 0.5");
        // Confirming the income buff also opens the golden-ship guide; the multiplier of 2 shows
        // as "+100%" and goes back to 1 once the 2-s countdown ends, removing earnNode.
        Assert.Contains("Label \"A golden ship has arrived!", Game.Do("show TopCanvas/RescueGetGuide"));
        Assert.Contains("count \"+100%\"", Game.Do("show MainCanvas/GamingUI/LevelBar/earnNode"));
        Assert.Equal(2f, Game.Player.curIncomeMultiple);
        Game.Do("wait 2");
        Assert.False(Game.Player.isIncomeMultiple);
        Assert.Equal(1f, Game.Player.curIncomeMultiple);
        Assert.DoesNotContain("earnNode", Game.Do("show MainCanvas/GamingUI/LevelBar"));
        Game.NoErrors();
    }

    static void WaitForShip()
    {
        // Waits at most 200 game seconds, one at a time, and returns quietly if the ship never
        // appears, so the following asserts fail instead.
        for (int i = 0; i < 200 && GameObject.Find("TopCanvas/DamagedShip") == null; i++) Game.Do("wait 1");
    }

    [Fact]
    public void RescueShipAppearsIsExplainedOnceRewardsAndCanBeDeclined()
    {
        // 100 gems let the final check prove that declining spends none.
        Game.Start(Game.Save(gem: 100, maxCarLevel: 5, ships: new[] { "3:0:racing" }));
        WaitForShip();
        string screen = Game.Do("show TopCanvas");
        Assert.Contains("DamagedShip", screen);
        Assert.Contains("Label \"A damaged ship drifts nearby. Tap it to rescue it!\"", screen);
        // The first appearance also shows the guide text; a tap anywhere on MainCanvas dismisses
        // it.
        Game.Do("tap MainCanvas", "wait 1");
        Assert.DoesNotContain("RescueGuide", Game.Do("show TopCanvas"));
        Game.Do("tap TopCanvas/DamagedShip", "wait 1");
        string offer = Game.Do("show TopCanvas/RescueView");
        Assert.Contains("Text \"10\"", offer);
        // The reward is drawn at random: an offer showing "x4" gives four bottles, any other the
        // income buff, and both outcomes are checked.
        bool bottles = offer.Contains("x4");
        Game.Do("tap TopCanvas/RescueView/freeBtn", "wait 1");
        Assert.Contains(bottles ? "Icon [bottle3_big]" : "Icon [coin_buff]", Game.Do("show TopCanvas/GetView"));
        Game.Do("tap TopCanvas/GetView/ConfirmBtn", "wait 1");
        Assert.Equal(!bottles, Game.Player.isIncomeMultiple);

        // It comes back later (when depends on the reward), without the guide; closing its offer gives nothing.
        WaitForShip();
        Assert.DoesNotContain("RescueGuide", Game.Do("show TopCanvas"));
        Game.Do("tap TopCanvas/DamagedShip", "wait 1", "tap TopCanvas/RescueView/closeBtn", "wait 1");
        screen = Game.Do("show TopCanvas");
        Assert.DoesNotContain("RescueView", screen);
        Assert.DoesNotContain("GetView", screen);
        Assert.Equal(100, Game.Player.Gem);
        Game.NoErrors();
    }

    static string RivalScore(double seconds)
    {
        // Reproduces the top rival's score as its gold × seconds since joining × 1.005, formatted
        // by MoneyUnit as the board shows it.
        return MoneyUnit.MoneyToStr(Game.Player.rankDatas[0].gold * seconds * 1.005f);
    }

    [Fact]
    public void RankOpensOnceUnlockedJoinsAndRivalsGrowWithTime()
    {
        // A JSON fragment, starting with a comma, that adds 100 rivals named 1000 to 1099 with
        // gold 0 to the save.
        string rivals = ",\"rankDatas\":[" + string.Join(",", Enumerable.Range(0, 100).Select(i => "{\"name\":\"" + (1000 + i) + "\",\"gold\":0}")) + "]";
        // Merging the two level-5 ships makes level 6 and raises the player level, which unlocks
        // the rank button; before that it is absent.
        string folder = Game.Start(Game.Save(maxCarLevel: 5, extra: rivals, ships: new[] { "5:0", "5:1", "3:2:racing" }));
        Assert.DoesNotContain("RankBtn", Game.Do("show MainCanvas/GamingUI/TopRightGroup"));
        // Closes the new-ship panel and the level-up view in turn, after which the rank unlock
        // guide shows.
        Game.Do("drag " + Grid + "Area0/Btn0 " + Grid + "Area0/Btn1", "wait 4", "tap TopCanvas/DialogView/NewCarShowUI/closeButton",
            "wait 2", "tap TopCanvas/DialogView/LevelUpView/closeButton", "wait 4");
        Assert.Contains("Icon [rank]", Game.Do("show TopCanvas/UnlockModuleGuide"));
        Game.Do("tap MainCanvas", "wait 2", "tap MainCanvas/GamingUI/TopRightGroup/RankBtn", "wait 1");
        // Before joining only the first-enter node is shown, without the board's InfoNode.
        Assert.DoesNotContain("InfoNode", Game.Do("show TopCanvas/RankView"));
        Game.Do("tap TopCanvas/RankView/FirstEnterNode/Button", "wait 1");
        string board = Game.Do("show TopCanvas/RankView");
        // Splitting on "RankItem" yields one more piece than there are rows, so the board must
        // list exactly 100.
        Assert.Equal(100, board.Split("RankItem").Length - 1);
        Assert.Contains("RankText \"100\"", board);
        // The player, below the rivals, sees the own rank in the pinned row and at the top.
        string rank = Game.Do("show TopCanvas/RankView/InfoNode/SelfRank/RankText").Split('"')[1];
        Assert.True(int.Parse(rank) > 100);
        Assert.Contains("MyRankText \"" + rank + "\"", board);

        // An hour after joining the top rival's score is its base times the seconds since joining, read while the view opened.
        Game.Do("tap TopCanvas/RankView/CloseBtn", "wait 1");
        // Moves the join time an hour back instead of waiting an hour.
        Game.Player.unlockRankTime = Game.Player.unlockRankTime.AddHours(-1);
        double before = (DateTime.UtcNow - Game.Player.unlockRankTime).TotalSeconds;
        Game.Do("tap MainCanvas/GamingUI/TopRightGroup/RankBtn", "wait 1");
        string top = Game.Do("show TopCanvas/RankView/InfoNode/ScrollView/Viewport/Content/RankItem#1/DNANode/CountText").Split('"')[1];
        double after = (DateTime.UtcNow - Game.Player.unlockRankTime).TotalSeconds;
        Assert.True(before > 3600);
        // before and after bracket the moment the board was read; the shown text must match the
        // score at one of 101 evenly spaced times between them.
        Assert.Contains(top, Enumerable.Range(0, 101).Select(i => RivalScore(before + (after - before) * i / 100)));
        Game.NoErrors();

        // The time of joining is saved: the rivals go on from there after a restart.
        DateTime joined = Game.Player.unlockRankTime;
        Game.Do("quit");
        Game.Start(null, folder);
        // The saved join time must come back to within one second.
        Assert.Equal(joined, Game.Player.unlockRankTime, TimeSpan.FromSeconds(1));
    }

    static void PickLanguage(string item)
    {
        // Opens the dropdown, then taps the item by its name in the dump, such as "Item 2:
        // Español".
        Game.Do("tap " + Options + "Language/Dropdown", "tap " + Options + "Language/Dropdown/Dropdown List/" + item, "wait 1");
    }

    [Fact]
    public void SettingsSwitchAudioAndLanguageAndAreSaved()
    {
        string folder = Game.Start(Game.Save(maxCarLevel: 4, ships: new[] { "1:0" }));
        Game.Do("tap MainCanvas/GamingUI/LevelBar/SettingBtn", "wait 1");
        Assert.Contains("Toggle (on)", Game.Do("show " + Options + "MusicSet"));
        // Turning both toggles off mutes music (MuteBGM) and sound (MuteAC) at once.
        Game.Do("tap " + Options + "MusicSet/Toggle", "tap " + Options + "SoundSet/Toggle");
        Assert.True(AudioManager.Instance.MuteBGM);
        Assert.True(AudioManager.Instance.MuteAC);
        PickLanguage("Item 2: Español");
        // The new language applies at once, both to the open settings window and to the main UI
        // behind it.
        Assert.Contains("Text \"Ajustes\"", Game.Do("show " + Settings + "title"));
        Assert.Contains("Label \"Tienda\"", Game.Do("show MainCanvas/GamingUI/ShopGroup"));
        Game.Do("tap " + Settings + "CloseBtn", "wait 1", "quit");

        // Restored: audio off, Spanish; the restored tasks and the dialogs follow the next switch.
        Game.Start(null, folder);
        Assert.True(AudioManager.Instance.MuteBGM);
        Assert.True(AudioManager.Instance.MuteAC);
        Assert.Contains("Label \"Tienda\"", Game.Do("show MainCanvas/GamingUI/ShopGroup"));
        Game.Do("tap MainCanvas/GamingUI/LevelBar/SettingBtn", "wait 1");
        Assert.Contains("Toggle (off)", Game.Do("show " + Options + "SoundSet"));
        Game.Do("tap " + Options + "Language/Dropdown");
        // "(on)" marks the selected dropdown item in the dump, so Spanish survived the restart.
        Assert.Contains("Item 2: Español (on)", Game.Do("show " + Options + "Language"));
        PickLanguage("Item 3: Deutsch");
        Assert.Contains("Text \"Einstellungen\"", Game.Do("show " + Settings + "title"));
        Game.Do("tap " + Settings + "CloseBtn", "wait 1", "tap MainCanvas/GamingUI/TaskButton", "wait 1");
        // German also reaches the daily tasks restored from the save and the Dialog config text.
        Assert.Contains("Title \"Videozeit\"", Game.Do("show " + Tasks + "DailyList"));
        Assert.StartsWith("Ein beschädigtes Schiff", Main.Instance.ConfigMgr.GetConfig<Dialog>().GetInfoByID(5)[0]);
        Game.NoErrors();
    }

    [Fact]
    public void GemButtonsChargeGemsOrOpenTheGemShop()
    {
        // With 5 gems, below the 10-gem price, a gem button opens CrystalShopView and charges
        // nothing.
        Game.Start(Game.Save(gem: 5, maxCarLevel: 8, ships: new[] { "3:0:racing" }));
        Game.Do("tap MainCanvas/GamingUI/TopRightGroup/RouletteBtn", "wait 1", "tap TopCanvas/BoxView/Turntable/GemOpenButton", "wait 1");
        Assert.Contains("CrystalShopView", Game.Do("show TopCanvas"));
        Assert.Equal(5, Game.Player.Gem);
        Game.Do("tap TopCanvas/CrystalShopView/Close", "tap TopCanvas/BoxView/closeButton");
        WaitForShip();
        Game.Do("tap MainCanvas", "wait 1");
        Game.Do("tap TopCanvas/DamagedShip", "wait 1", "tap TopCanvas/RescueView/rubyBtn", "wait 1");
        Assert.Contains("CrystalShopView", Game.Do("show TopCanvas"));
        Assert.Equal(5, Game.Player.Gem);
        Game.Do("tap TopCanvas/CrystalShopView/Close", "wait 1");
        // Setting 50 gems directly lets the rescue ruby button pay its 10 gems, leaving 40, and
        // open the reward.
        Game.Player.Gem = 50;
        Game.Do("tap TopCanvas/RescueView/rubyBtn", "wait 1");
        Assert.Equal(40, Game.Player.Gem);
        Assert.Contains("GetView", Game.Do("show TopCanvas"));
        Game.NoErrors();
    }
}
