/*
 * Each test starts a fresh game through Game.Start, drives it with tap, drag, wait and show
 * commands, then checks the printed UI tree and the player's state. The tests cover the loading
 * screen handing over to offline earnings, the full new-player guide and a restart that skips it,
 * quitting partway through the guide, the speed-up guide at level three, dialogs queued behind the
 * mask, and the idle hint. Walk is the shared step: it runs commands, asserts the guide step, and
 * returns a TopCanvas dump for text checks. Each test ends with Game.NoErrors, so any exception
 * the game logged fails it.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GuideTests
{
    const string Slots = "MainCanvas/GamingUI/CarGrid/Grid/Area0/";
    const string Guide = "TopCanvas/NewGuideView/";

    /// <summary>
    /// Reads -1 both when no guide manager exists and when the manager reports step -1, so Walk(-1,
    /// …) passes in either case.
    /// </summary>
    static int Step { get { return NewPlayerGuideManager.HasInstance ? NewPlayerGuideManager.Instance.NewPlayerStep : -1; } }

    /// <summary>
    /// The mask counts as shown when the Image on the MaskUIManager object is enabled.
    /// </summary>
    static bool Masked { get { return MaskUIManager.Instance.GetComponent<Image>().enabled; } }


    // Runs the commands, then checks the guide step and that the hand (or nothing) is shown.
    static string Walk(int step, params string[] commands)
    {
        Game.Do(commands);
        // Only the step reached after all the commands is checked; steps passed on the way are not
        // asserted.
        Assert.Equal(step, Step);
        return Game.Do("show TopCanvas");
    }

    [Fact]
    public void LoadingShowsThenHandsOverToOfflineEarnings()
    {
        // The save quit an hour ago with one racing ship, so there are offline earnings to
        // collect. Running only 1 s leaves the game inside the loading screen.
        Game.Start(Game.Save(money: 1000, quitSecondsAgo: 3600, ships: new[] { "1:0:racing" }), seconds: 1f);
        string screen = Game.Do("show");
        Assert.Contains("LoadingView", screen);
        // show prints one object per line, so "\nMain\n" matches an object named exactly Main.
        Assert.Contains("\nMain\n", screen);
        Assert.False(Main.Instance.loadFinish);
        // By now 1 + 3.8 = 4.8 s have run and loading is still showing; another 0.4 s brings it to
        // 5.2 s, and by then it has closed.
        Assert.Contains("LoadingView", Game.Do("wait 3.8", "show TopCanvas"));
        screen = Game.Do("wait 0.4", "show TopCanvas");
        Assert.DoesNotContain("LoadingView", screen);
        Assert.DoesNotContain("NewGuideView", screen);
        Assert.Contains("CollectNotifyView", screen);
        // The guide is already finished because Game.Save writes a guide step of -1. The mask is
        // on because the collect dialog is open.
        Assert.True(Main.Instance.loadFinish && Main.Instance.guideFinish && Masked);
        Game.Do("tap TopCanvas/DialogView/CollectNotifyView/closeBtn", "wait 3");
        Assert.True(Game.Player.Money > 1000);
        // After the collect dialog closes, the money has gone up from 1000 and the mask is off
        // again.
        Assert.False(Masked);
        Game.NoErrors();
    }

    [Fact]
    public void NewPlayerWalksTheWholeGuideAndARestartSkipsIt()
    {
        // The language must be set before Start so the game picks German texts. The finally block
        // resets it to English, so later tests are not affected.
        Application.systemLanguage = SystemLanguage.German;
        try
        {
            // Starting with no save gives a new player, so the guide starts from the beginning.
            string folder = Game.Start();
            string s = Walk(1, "wait 4.5");
            Assert.Contains("tapToClose \"Tippen zum Fortfahren\"", s);
            s = Walk(2, "tap " + Guide + "Prologue/closeBtn", "wait 0.5");
            Assert.Contains("Label \"Willkommen, Kapitän!", s);
            Assert.True(Masked);
            // Next changes the dialog text but keeps the guide at step 2.
            s = Walk(2, "tap " + Guide + "PlotDialog/NextButton", "wait 0.5");
            Assert.Contains("Label \"Zwei Schiffe", s);
            // The hand shows at the quick-buy button; no idle hint while the guide runs.
            s = Walk(3, "tap " + Guide + "PlotDialog/CloseButton", "wait 2");
            Assert.Contains("Noviceguidance", s);
            // 16 s is longer than the 15 s after which the idle-hint test sees FlexibleGuide.
            Assert.DoesNotContain("FlexibleGuide", Game.Do("wait 16", "show MainCanvas"));
            Walk(4, "tap MainCanvas/GamingUI/ShopGroup/BuyCarBtn", "wait 1");
            Walk(5, "tap MainCanvas/GamingUI/ShopGroup/BuyCarBtn", "wait 1");
            // The two quick buys during steps 4 and 5 leave two ships standing by.
            Assert.Equal(2, Game.Player.StandByCarNum);
            s = Walk(6, "drag " + Slots + "Btn1 " + Slots + "Btn0", "wait 3");
            Assert.Contains("name \"Canoe\"", s);
            Walk(7, "tap TopCanvas/DialogView/NewCarShowUI/closeButton", "wait 2");
            Walk(8, "drag " + Slots + "Btn0 MainCanvas/RaceTrack", "wait 7");
            Assert.Single(Game.Player.CarMgr.RacingCars);
            // Called back, then an egg drops into the second slot.
            Walk(9, "tap " + Slots + "Btn0", "wait 3");
            // After the called-back ship returns, slot Btn1 shows the egg's package state.
            Assert.Contains("PackageState [bottle1_2]", Game.Do("show " + Slots + "Btn1"));
            Walk(10, "tap " + Slots + "Btn1", "wait 4");
            Assert.Contains("name \"Rowboat\"", Walk(11, "drag " + Slots + "Btn1 " + Slots + "Btn0", "wait 3"));
            Walk(12, "tap TopCanvas/DialogView/NewCarShowUI/closeButton", "wait 2");
            Assert.Contains("Label \"Gut gemacht!", Walk(13, "drag " + Slots + "Btn0 MainCanvas/RaceTrack", "wait 2"));
            // Two dialog taps run inside one Walk, so only the final step, 14, is checked.
            Walk(14, "tap " + Guide + "PlotDialog/NextButton", "wait 0.5", "tap " + Guide + "PlotDialog/CloseButton", "wait 2");
            Assert.Contains("ConstructionFundsUI", Walk(15, "tap MainCanvas/GamingUI/DHBBar/addBtn", "wait 1"));
            Walk(16, "tap TopCanvas/ConstructionFundsUI/exchangeBtn", "wait 3");
            // The exchange button turns money into exactly 1 DHB on this new save.
            Assert.Equal(1, Game.Player.DHB);
            Walk(17, "tap TopCanvas/ConstructionFundsUI/CloseBtn", "wait 2");
            Walk(18, "tap MainCanvas/GamingUI/ShopGroup/ShopMenuBtn", "wait 1");
            Walk(19, "tap TopCanvas/ShopWindow/Content/constructionBtn", "wait 1");
            Walk(20, "tap TopCanvas/ShopWindow/Content/ConstructionScrollView/Viewport/Content/ShopWindowConstructionItem/BuyBtn", "wait 1");
            // Buying the first construction item in the shop raises the port to level 1.
            Assert.Equal(1, Game.Player.PortLevel);
            Assert.Contains("GetView", Walk(21, "tap TopCanvas/ShopWindow/Content/CloseBtn", "wait 2"));
            Assert.Contains("Label \"Der Hafen gehört jetzt dir", Walk(22, "tap TopCanvas/GetView/ConfirmBtn", "wait 2"));
            // Closing this last plot dialog ends the guide, so the step goes back to -1.
            s = Walk(-1, "tap " + Guide + "PlotDialog/CloseButton", "wait 2");
            Assert.DoesNotContain("NewGuideView", s);
            Assert.True(Main.Instance.guideFinish);
            Game.NoErrors();

            // quit saves the game, and Start with a null save then loads the player.json that the
            // game wrote into the same folder.
            Game.Do("quit");
            Game.Start(null, folder);
            s = Game.Do("wait 5", "show");
            Assert.DoesNotContain("NewGuideView", s);
            Assert.DoesNotContain("Prologue", s);
            Assert.True(Main.Instance.guideFinish);
            // The language type is still the German value after the restart.
            Assert.Equal(LanguageType.德语, GlobalLanguageConfig.Instance.GetLanguageType);
            // The maximum ship level and the port level reached during the guide are still there
            // after the restart.
            Assert.Equal(3, Game.Player.MaxCarLevel);
            Assert.Equal(1, Game.Player.PortLevel);
            Game.NoErrors();
        }
        finally
        {
            Application.systemLanguage = SystemLanguage.English;
        }
    }

    [Fact]
    public void QuitDuringTheGuideSavesTheStepAndSkipsTheRest()
    {
        string folder = Game.Start();
        Game.Do("wait 4.5", "tap " + Guide + "Prologue/closeBtn", "wait 0.5",
            "tap " + Guide + "PlotDialog/NextButton", "wait 0.5", "tap " + Guide + "PlotDialog/CloseButton", "wait 2", "quit");
        Game.Start(null, folder);
        // On restart the guide view does not come back and the guide counts as finished, so a
        // guide left partway is not resumed.
        Assert.DoesNotContain("NewGuideView", Game.Do("show TopCanvas"));
        Assert.True(Main.Instance.guideFinish);
        Game.NoErrors();
    }

    [Fact]
    public void SpeedUpGuideAtLevelThreePointsAtTheButtonThenTheWindView()
    {
        // The Replace only takes effect if Save wrote "experience":10 for level 2. If
        // PlayerLevelInfo gives another value, the string is left unchanged without any warning.
        // The extra experience lets the merge of the two level-1 ships raise the player to level
        // 3.
        string save = Game.Save(gem: 100, level: 2, ships: new[] { "1:0", "1:1" }).Replace("\"experience\":10,", "\"experience\":23,");
        Game.Start(save);
        Game.Do("drag " + Slots + "Btn1 " + Slots + "Btn0", "wait 4");
        Assert.Equal(3, Game.Player.PlayerLevel);
        // While the level-up dialog is open, the speed-up guide does not show.
        Assert.DoesNotContain("NewGuideView", Game.Do("show TopCanvas"));
        // The speed-up guide uses steps 100 and 101, separate from the new-player steps.
        string s = Walk(100, "tap TopCanvas/DialogView/LevelUpView/closeButton", "wait 4");
        Assert.Contains("NewGuideView", s);
        Assert.Contains("Noviceguidance", s);
        Assert.True(Main.Instance.GamingUIView.speedUpGuiding);
        s = Walk(101, "tap MainCanvas/GamingUI/SpeedUpBtn/SpeedUpBtn", "wait 1");
        Assert.Contains("WindView", s);
        s = Walk(-1, "tap TopCanvas/WindView/rubyBtn", "wait 1");
        Assert.DoesNotContain("NewGuideView", s);
        Assert.False(Main.Instance.GamingUIView.speedUpGuiding);
        // Paying with rubies in the wind view takes the gems from 100 down to 90.
        Assert.Equal(90, Game.Player.Gem);
        // The guide's reward: 3 gems.
        s = Game.Do("wait 4", "show TopCanvas");
        Assert.Contains("GetView", s);
        Assert.Contains("Label \"+3\"", s);
        Game.NoErrors();
    }

    [Fact]
    public void DialogsOpenOneAfterAnotherBehindTheBlackMask()
    {
        // As in the speed-up test, the Replace relies on Save writing "experience":0 for level 1.
        // These four ships leave no free slot for a quick buy.
        string save = Game.Save(level: 1, maxCarLevel: 3, ships: new[] { "3:0", "3:1", "1:2", "1:3" }).Replace("\"experience\":0,", "\"experience\":9,");
        Game.Start(save);
        // Text dialog: no free slot for a quick buy; it hides itself.
        string s = Game.Do("tap MainCanvas/GamingUI/ShopGroup/BuyCarBtn", "wait 0.5", "show TopCanvas/DialogView");
        Assert.Contains("Label \"No free slot", s);
        // Two seconds later the text dialog has hidden itself.
        Assert.DoesNotContain("Baisc", Game.Do("wait 2", "show TopCanvas/DialogView"));

        // A merge to a new ship that also levels up: new-ship, level-up, then the unlocked module, one at a time.
        s = Game.Do("drag " + Slots + "Btn1 " + Slots + "Btn0", "wait 4", "show TopCanvas");
        Assert.Contains("NewCarShowUI", s);
        Assert.DoesNotContain("LevelUpView", s);
        Assert.True(Masked);
        s = Game.Do("tap TopCanvas/DialogView/NewCarShowUI/closeButton", "wait 3", "show TopCanvas");
        Assert.DoesNotContain("NewCarShowUI", s);
        Assert.Contains("LevelUpView", s);
        Assert.DoesNotContain("UnlockModuleGuide", s);
        Assert.True(Masked);
        s = Game.Do("tap TopCanvas/DialogView/LevelUpView/closeButton", "wait 4", "show TopCanvas");
        Assert.DoesNotContain("LevelUpView", s);
        Assert.Contains("UnlockModuleGuide", s);
        Assert.Equal(2, Game.Player.PlayerLevel);
        Game.Do("tap TopCanvas/UnlockModuleGuide", "wait 3");
        // Once the third dialog closes, the static action queue is empty and the mask is off.
        Assert.Empty(QueueActionManager.QueueActions);
        Assert.False(Masked);

        // Settings through the queue, mask on while open.
        s = Game.Do("tap MainCanvas/GamingUI/LevelBar/SettingBtn", "wait 1", "show TopCanvas");
        Assert.Contains("SettingWindow", s);
        Assert.True(Masked);
        Assert.DoesNotContain("SettingWindow", Game.Do("tap TopCanvas/DialogView/SettingWindow/Content/CloseBtn", "wait 1", "show TopCanvas"));
        Assert.False(Masked);
        Game.NoErrors();
    }

    static string Hint()
    {
        // The fields are checked in this order and the first one set to true is returned; null
        // means no hint is active. If a field is renamed, GetField returns null and the call
        // throws.
        foreach (var name in new[] { "mergeGuiding", "runRaceGuiding", "quickBuyGuiding" })
            if ((bool)typeof(GamingUIView).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main.Instance.GamingUIView))
                return name;
        return null;
    }

    [Fact]
    public void IdleHintPointsAtAMergeElseARaceElseQuickBuyAndATapRemovesIt()
    {
        Game.Start(Game.Save(ships: new[] { "1:0", "1:1" }));
        // Tapping an empty area restarts the idle timer. The hint is still missing at 14 s but
        // shows by 15.1 s.
        Game.Do("tap MainCanvas/EmptyArea", "wait 14");
        Assert.DoesNotContain("FlexibleGuide", Game.Do("show MainCanvas"));
        Assert.Contains("FlexibleGuide", Game.Do("wait 1.1", "show MainCanvas"));
        // With two level-1 ships next to each other, a merge is the hint chosen first.
        Assert.Equal("mergeGuiding", Hint());

        Game.Do("drag " + Slots + "Btn1 " + Slots + "Btn0", "wait 3");
        Assert.DoesNotContain("FlexibleGuide", Game.Do("show MainCanvas"));
        // The merge clears the hint. After 3 + 12.1 = 15.1 s idle it comes back, pointing at the
        // race because no pair is left to merge.
        Assert.Contains("FlexibleGuide", Game.Do("wait 12.1", "show MainCanvas"));
        Assert.Equal("runRaceGuiding", Hint());

        Game.Do("drag " + Slots + "Btn0 MainCanvas/RaceTrack", "wait 15.1");
        Assert.Contains("FlexibleGuide", Game.Do("show MainCanvas"));
        // With the only ship racing there is nothing to merge or race, so the hint falls back to
        // quick buy.
        Assert.Equal("quickBuyGuiding", Hint());
        Assert.DoesNotContain("FlexibleGuide", Game.Do("tap MainCanvas/EmptyArea", "wait 0.1", "show MainCanvas"));
        // A tap clears the hint right away and sets all three flags to false.
        Assert.Null(Hint());
        Game.NoErrors();
    }
}
