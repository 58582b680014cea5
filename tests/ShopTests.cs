/*
 * Plays the shops and boosts through Game.Do, which takes typed commands (tap, show, type, wait,
 * pause) on paths in the scene and returns text that show fills with the named subtree, then
 * checks that text and the player's coins, gems, construction funds and ships. Each test starts
 * from its own save, so prices, free slots and levels come from the ship list given there. Random
 * outcomes are pinned by reseeding Unity's generator in NextRoll, and SdkActivity.PaidGems decides
 * what a gem purchase pays only inside one try block.
 */
using System;
using UnityEngine;
using Xunit;

// Shops and boosts, played through the start program's typed commands.
public class ShopTests
{
    /// <summary>
    /// The tests append a row number after the #, so Ships + "1" is the first ship row.
    /// </summary>
    const string Ships = "TopCanvas/ShopWindow/Content/ShipScrollView/Viewport/Content/ShopWindowItem#";
    const string Works = "TopCanvas/ShopWindow/Content/ConstructionScrollView/Viewport/Content/ShopWindowConstructionItem#";
    const string Dhb = "TopCanvas/ConstructionFundsUI/";


    /// <summary>
    /// Ships are found by slot index in AllCars, the same slot the save's level:slot strings give.
    /// </summary>
    static Car InSlot(int slot)
    {
        return Game.Player.CarMgr.AllCars[slot];
    }

    // Seeds the dice so that the next Random.Range(0, 1) is at or under p (or above it).
    static void NextRoll(float p, bool under)
    {
        // Tries seeds from 0 upward and keeps the first whose first draw falls on the wanted side
        // of p.
        for (int seed = 0; ; seed++)
        {
            UnityEngine.Random.InitState(seed);
            if ((UnityEngine.Random.Range(0f, 1f) <= p) == under)
            {
                // The check used up that draw; seeding again makes the game's next Random.Range(0,
                // 1) repeat it.
                UnityEngine.Random.InitState(seed);
                return;
            }
        }
    }

    [Fact]
    public void ShopListsGoodsBuysABoxAndCloses()
    {
        Game.Start(Game.Save(money: 50000, level: 3, maxCarLevel: 4, ships: new[] { "1:0", "2:1" }));
        Game.Do("tap ShopMenuBtn");
        Assert.Contains("NameLabel \"Raft\"", Game.Do("show " + Ships + "1"));
        Assert.Contains("Label \"100\"", Game.Do("show " + Ships + "1/BuyBtn"));
        Assert.Contains("GemBtn\n    Label \"10\"", Game.Do("show " + Ships + "2"));
        Assert.Contains("LockBtn", Game.Do("show " + Ships + "3"));

        // Slots 0 and 1 are taken, so the new box lands in slot 2 at level 1; 50000 - 100 leaves
        // 49900.
        Game.Do("tap " + Ships + "1/BuyBtn", "wait 0.5");
        Assert.Equal(49900, Game.Player.Money);
        Assert.Equal(eCarState.ShopPak, InSlot(2).CarState);
        Assert.Equal(1, InSlot(2).Level);
        // The next Raft costs 107, 100 * 1.07, the price the money test in RulesTests also uses.
        Assert.Contains("Label \"107\"", Game.Do("show " + Ships + "1/BuyBtn"));

        Game.Do("tap TopCanvas/ShopWindow/Content/CloseBtn", "wait 1");
        Assert.DoesNotContain("ShopWindow", Game.Do("show TopCanvas"));
        Game.NoErrors();
    }

    [Fact]
    public void NoSlotGivesTheTextDialogAndRowsTooDearAreDisabled()
    {
        // Six ships fill slots 0 to 5, so every buy here finds no free slot.
        Game.Start(Game.Save(money: 50000, gem: 100, level: 3, maxCarLevel: 4, ships: new[] { "1:0", "2:1", "3:2", "4:3", "1:4", "2:5" }));
        Game.Do("tap ShopMenuBtn", "tap " + Ships + "1/BuyBtn", "wait 0.1");
        Assert.Contains("Label \"No free slot or not enough coins!\"", Game.Do("show TopCanvas/DialogView"));
        // The gem buy must fail the same way, spending neither gems nor coins.
        Game.Do("wait 3", "tap " + Ships + "2/GemBtn", "wait 0.1");
        Assert.Contains("Label \"No free slot or not enough coins!\"", Game.Do("show TopCanvas/DialogView"));
        Assert.Equal(100, Game.Player.Gem);
        Assert.Equal(50000, Game.Player.Money);

        // Coins spent elsewhere while the shop is open: the Raft's buy button goes off.
        Game.Player.Money = 50;
        // 50 is under the Raft's 100, and the open row must update without reopening the shop.
        Assert.Contains("BuyBtn (disabled)", Game.Do("show " + Ships + "1"));
        Game.Do("tap " + Ships + "1/BuyBtn");
        // A tap on the disabled button spends nothing.
        Assert.Equal(50, Game.Player.Money);
        Game.NoErrors();
    }

    [Fact]
    public void DiscountedPriceInReachEnablesTheBuyButton()
    {
        // discountCardLevel 1 takes 5% off, so the 100-coin Raft shows 95.
        Game.Start(Game.Save(money: 97, level: 3, maxCarLevel: 4, extra: ",\"discountCardLevel\":1", ships: new[] { "1:0" }));
        Game.Do("tap ShopMenuBtn");
        Assert.Contains("BuyBtn\n    Label \"95\"", Game.Do("show " + Ships + "1"));
        // Coins spent elsewhere while the shop is open, still covering the discounted price.
        Game.Player.Money = 96;
        Assert.DoesNotContain("(disabled)", Game.Do("show " + Ships + "1/BuyBtn"));
        Game.Do("tap " + Ships + "1/BuyBtn", "wait 0.5");
        Assert.Equal(1, Game.Player.Money, 3);
        Assert.Equal(eCarState.ShopPak, InSlot(1).CarState);
        Game.NoErrors();
    }

    [Fact]
    public void FreeButtonComesAfterItsIntervalAndGivesABoxForAnAd()
    {
        Game.Start(Game.Save(level: 3, maxCarLevel: 4, ships: new[] { "1:0", "2:1" }));
        Game.Do("tap ShopMenuBtn");
        Assert.DoesNotContain("FreeBtn", Game.Do("show " + Ships + "1"));
        // The shop is closed and reopened after pause 301, so the row is built again and must now
        // show FreeBtn.
        Game.Do("tap TopCanvas/ShopWindow/Content/CloseBtn", "pause 301", "wait 1", "tap ShopMenuBtn");
        Assert.Contains("FreeBtn", Game.Do("show " + Ships + "1"));
        Game.Do("tap " + Ships + "1/FreeBtn", "wait 0.5");
        Assert.Equal(eCarState.ShopPak, InSlot(2).CarState);
        // The save's 50000 coins are untouched: the free box costs no coins.
        Assert.Equal(50000, Game.Player.Money);
        // Taking the free box also closes the shop.
        Assert.DoesNotContain("ShopWindow", Game.Do("show TopCanvas"));
        Game.NoErrors();
    }

    [Fact]
    public void FreeUpgradeOfferGivesTheHigherShipForAnAdOrGemsOrTheBoughtOneOnGiveUp()
    {
        // The Dinghy is row 4 and costs 926 coins, as the give-up round below shows.
        Game.Start(Game.Save(money: 50000, gem: 100, level: 7, maxCarLevel: 8, ships: new[] { "8:0" }));
        string dinghy = "tap " + Ships + "4/BuyBtn";
        Game.Do("tap ShopMenuBtn");
        // A first draw at or under 0.2 turns the Dinghy purchase into the upgrade offer of the
        // Fishing Boat.
        NextRoll(0.2f, true);
        Game.Do(dinghy);
        string offer = Game.Do("show TopCanvas/FreeUpgradeView");
        Assert.Contains("Name1 \"Fishing Boat\"", offer);
        Assert.Contains("Name2 \"Dinghy\"", offer);
        // The ad option gives the level 5 Fishing Boat in slot 1 for no coins and closes the shop,
        // so each later round opens it again.
        Game.Do("tap TopCanvas/FreeUpgradeView/FreeUpgradeBtn", "wait 0.5");
        Assert.Equal(5, InSlot(1).Level);
        Assert.Equal(50000, Game.Player.Money);
        Assert.DoesNotContain("ShopWindow", Game.Do("show TopCanvas"));

        Game.Do("tap ShopMenuBtn");
        NextRoll(0.2f, true);
        // The gem option costs 10 of the 100 gems and fills slot 2 with the level 5 ship.
        Game.Do(dinghy, "tap TopCanvas/FreeUpgradeView/RubyUpgradeBtn", "wait 0.5");
        Assert.Equal(5, InSlot(2).Level);
        Assert.Equal(90, Game.Player.Gem);

        Game.Do("tap ShopMenuBtn");
        NextRoll(0.2f, true);
        // Giving up keeps the bought Dinghy at level 4 in slot 3 and charges its 926 coins; the ad
        // and gem rounds charged nothing.
        Game.Do(dinghy, "tap TopCanvas/FreeUpgradeView/GiveUpBtn", "wait 0.5");
        Assert.Equal(4, InSlot(3).Level);
        Assert.Equal(50000 - 926, Game.Player.Money);
        Assert.DoesNotContain("FreeUpgradeView", Game.Do("show TopCanvas"));
        Game.NoErrors();
    }

    [Fact]
    public void ConstructionTabSellsPortAndShipyardLevelsForDhb()
    {
        // 5 funds pay for both buildings and 2 are left, so the two cost 3 together.
        Game.Start(Game.Save(money: 50000, dhb: 5, level: 3, maxCarLevel: 4, ships: new[] { "1:0:racing" }));
        Game.Do("tap ShopMenuBtn", "tap TopCanvas/ShopWindow/Content/constructionBtn");
        string port = Game.Do("show " + Works + "1");
        Assert.Contains("NameLabel \"Port Lv.1\"", port);
        Assert.Contains("buffDesc \"Income +10%\"", port);
        Assert.Contains("Shipyard Lv.1", Game.Do("show " + Works + "2"));

        Game.Do("tap " + Works + "1/BuyBtn", "tap " + Works + "2/BuyBtn");
        // The Shipyard raises discountCardLevel, the level that cut the Raft to 95 above; the Port
        // gives the 1.1 income multiple.
        Assert.Equal(1, Game.Player.PortLevel);
        Assert.Equal(1, Game.Player.discountCardLevel);
        Assert.Equal(2, Game.Player.DHB);
        Assert.Equal(1.1f, Game.Player.curIncomeMultiple, 3);
        Assert.Contains("OwnedBtn", Game.Do("show TopCanvas/ShopWindow/Content/ConstructionScrollView"));

        // The rewards wait in the popup queue behind the open shop.
        Game.Do("tap TopCanvas/ShopWindow/Content/CloseBtn", "wait 0.5");
        // The rewards come in buy order: Port first, then Shipyard.
        Assert.Contains("SpecialLabel \"Port income +10%\"", Game.Do("show TopCanvas/GetView"));
        Game.Do("tap TopCanvas/GetView/ConfirmBtn", "wait 0.5");
        Assert.Contains("SpecialLabel \"Ship prices -5%\"", Game.Do("show TopCanvas/GetView"));
        Game.Do("tap TopCanvas/GetView/ConfirmBtn", "wait 1");
        Assert.Contains("count \"+10%\"", Game.Do("show MainCanvas/GamingUI/LevelBar/earnNode"));
        Assert.Contains("lvText \"lv.1\"", Game.Do("show MainCanvas/RaceTrack/lv"));

        double before = Game.Player.Money;
        Game.Do("tap MainCanvas/GamingUI/ShopGroup/BuyCarBtn");
        // The bottom buy button charges 95, the Raft's 100 less the Shipyard's 5%.
        Assert.Equal(95, before - Game.Player.Money, 3);
        Game.NoErrors();
    }

    [Fact]
    public void PortViewShowsTheBonusesAndOpensTheConstructionTab()
    {
        // portLevel 1 must show Lv.1 at +10%, with +20% for the next level.
        Game.Start(Game.Save(level: 3, maxCarLevel: 4, extra: ",\"portLevel\":1", ships: new[] { "1:0" }));
        Game.Do("tap MainCanvas/RaceTrack/finshIcon/btn");
        string view = Game.Do("show TopCanvas/PortView");
        Assert.Contains("levelText \"Lv.1\"", view);
        Assert.Contains("curInc \"+10%\"", view);
        Assert.Contains("nextInc \"+20%\"", view);
        // Level up closes PortView and opens the shop straight on the construction tab: its button
        // is selected and the ship list is not built.
        Game.Do("tap TopCanvas/PortView/levelUpBtn");
        string shop = Game.Do("show TopCanvas/ShopWindow/Content");
        Assert.Contains("constructionBtn\n    selectImage", shop);
        Assert.DoesNotContain("ShipScrollView", shop);
        Assert.DoesNotContain("PortView", Game.Do("show TopCanvas"));
        Game.NoErrors();
    }

    [Fact]
    public void DhbExchangeSetsTheAmountAndPaysCoins()
    {
        Game.Start(Game.Save(money: 50000, dhb: 5, ships: new[] { "1:0" }));
        Game.Do("tap MainCanvas/GamingUI/DHBBar/addBtn");
        // The exchange opens at 1 fund for 10K coins, so each fund costs 10000.
        Assert.Contains("InputField {1}\n  priceStr \"10K\"", Game.Do("show TopCanvas/ConstructionFundsUI"));
        // 1 + 1 + 1 - 1 = 2 funds, shown as 20K.
        Game.Do("tap " + Dhb + "addBtn", "tap " + Dhb + "addBtn", "tap " + Dhb + "minusBtn");
        Assert.Contains("priceStr \"20K\"", Game.Do("show TopCanvas/ConstructionFundsUI"));
        // Max picks 5, since 50000 / 10000 = 5.
        Game.Do("tap " + Dhb + "maxBtn");
        Assert.Contains("InputField {5}", Game.Do("show TopCanvas/ConstructionFundsUI"));
        Game.Do("tap " + Dhb + "minBtn", "type " + Dhb + "InputField 3");
        Assert.Contains("InputField {3}\n  priceStr \"30K\"", Game.Do("show TopCanvas/ConstructionFundsUI"));

        // 50000 - 30000 leaves 20000 coins and 5 + 3 gives 8 funds, which the top bar must show
        // too.
        Game.Do("tap " + Dhb + "exchangeBtn", "wait 2");
        Assert.Equal(20000, Game.Player.Money);
        Assert.Equal(8, Game.Player.DHB);
        Assert.Contains("DHBText \"8\"", Game.Do("show TopCanvas/DHBBar"));
        Game.Do("tap " + Dhb + "CloseBtn", "wait 1");
        Assert.DoesNotContain("ConstructionFundsUI", Game.Do("show TopCanvas"));
        Game.NoErrors();
    }

    [Fact]
    public void DhbExchangeButtonFollowsTheAmountHoweverItIsSet()
    {
        // 45000 coins cover 4.5 funds, so 5 is out of reach.
        Game.Start(Game.Save(money: 45000, dhb: 5, ships: new[] { "1:0" }));
        // Typed past the coins the exchange button turns off.
        Game.Do("tap MainCanvas/GamingUI/DHBBar/addBtn", "type " + Dhb + "InputField 5", "tap " + Dhb + "exchangeBtn");
        // With the button off the tap shows no no-money dialog and spends nothing.
        Assert.DoesNotContain("no money!", Game.Do("show TopCanvas/DialogView"));
        Assert.Equal(45000, Game.Player.Money);
        // Min, a typed amount and Max each turn it on again once the amount is in reach.
        Game.Do("tap " + Dhb + "minBtn", "tap " + Dhb + "exchangeBtn");
        // Min sets 1 fund: 45000 - 10000 = 35000.
        Assert.Equal(35000, Game.Player.Money);
        // Three adds reach 4 funds, 40000 over 35000, so this tap spends nothing.
        Game.Do("tap " + Dhb + "addBtn", "tap " + Dhb + "addBtn", "tap " + Dhb + "addBtn", "tap " + Dhb + "exchangeBtn");
        Assert.Equal(35000, Game.Player.Money);
        // 2 typed funds cost 20000: 35000 - 20000 = 15000.
        Game.Do("type " + Dhb + "InputField 2", "tap " + Dhb + "exchangeBtn");
        Assert.Equal(15000, Game.Player.Money);
        // Max picks 15000 / 10000 = 1.5, a fraction, so coins reach 0 and funds 5 + 1 + 2 + 1.5 =
        // 9.5.
        Game.Do("tap " + Dhb + "addBtn", "tap " + Dhb + "addBtn", "tap " + Dhb + "maxBtn", "tap " + Dhb + "exchangeBtn");
        Assert.Equal(0, Game.Player.Money);
        Assert.Equal(9.5, Game.Player.DHB);
        Game.NoErrors();
    }

    [Fact]
    public void BoostsShopSellsHoursOfIncomeForGemsOrOpensTheGemShop()
    {
        Game.Start(Game.Save(money: 50000, gem: 100, level: 5, maxCarLevel: 7, ships: new[] { "7:0:racing" }));
        Game.Do("tap BoostsBtn");
        // The 2-hour item gives 2 * 3600 seconds of all ships' income per second, shown in the
        // money text format.
        double gain = Game.Player.GetAllShipMoneyPerSec() * 2 * 3600;
        string income = MoneyUnit.MoneyToStr(gain);
        string shop = Game.Do("show TopCanvas/TimePropShopUI");
        Assert.Contains("proptitle \"2 Hours Income\"", shop);
        Assert.Contains("goldNum \"" + income + "\"\n    diamondPrice \"20\"", shop);

        // 20 of the 100 gems are spent.
        Game.Do("tap TopCanvas/TimePropShopUI/TimePropItem(Clone)#1/BuyBtn", "wait 0.1");
        Assert.Equal(80, Game.Player.Gem);
        Assert.Contains("Label \"+" + income + "\"", Game.Do("show TopCanvas/GetView"));
        double before = Game.Player.Money;
        Game.Do("tap TopCanvas/GetView/ConfirmBtn", "wait 3");
        // Checked as at least the gain, as coins may rise by more during wait 3; the message gives
        // both sides if it fails.
        Assert.True(Game.Player.Money - before >= gain, (Game.Player.Money - before) + " < " + gain);

        // Item 3 is not bought with the 80 gems left; the gem shop opens instead.
        Game.Do("tap BoostsBtn", "tap TopCanvas/TimePropShopUI/TimePropItem(Clone)#3/BuyBtn");
        Assert.Equal(80, Game.Player.Gem);
        Assert.Contains("CrystalShopView", Game.Do("show TopCanvas"));
        Game.NoErrors();
    }

    [Fact]
    public void GemShopAddsGemsOnlyWhenBillingPays()
    {
        Game.Start(Game.Save(gem: 100, ships: new[] { "1:0" }));
        Game.Do("tap MainCanvas/GamingUI/GemBar/addBtn");
        Assert.Contains("Text \"330\"\n  Price \"$ 4.99\"", Game.Do("show TopCanvas/CrystalShopView/Items/Gem2"));
        // With no PaidGems set the tap pays nothing and the gem shop stays open.
        Game.Do("tap TopCanvas/CrystalShopView/Items/Gem2/BG", "wait 1");
        Assert.Equal(100, Game.Player.Gem);
        Assert.Contains("CrystalShopView", Game.Do("show TopCanvas"));

        // Billing answers 330 gems for place 1 and none for any other; the finally resets the
        // static hook so no later test sees it.
        SdkActivity.PaidGems = place => place == 1 ? 330 : 0;
        try
        {
            Game.Do("tap TopCanvas/CrystalShopView/Items/Gem2/BG", "wait 0.5");
        }
        finally
        {
            SdkActivity.PaidGems = null;
        }
        // A paid purchase closes the gem shop and shows +330; the gems land after Confirm, 100 +
        // 330 = 430.
        Assert.DoesNotContain("CrystalShopView", Game.Do("show TopCanvas"));
        Assert.Contains("Label \"+330\"", Game.Do("show TopCanvas/GetView"));
        Game.Do("tap TopCanvas/GetView/ConfirmBtn", "wait 3");
        Assert.Equal(430, Game.Player.Gem);
        Game.NoErrors();
    }

    [Fact]
    public void VipSubscriptionIsUnpaidFromBothOpeners()
    {
        Game.Start(Game.Save(ships: new[] { "1:0" }));
        Assert.False(Main.Instance.IsMember);
        Game.Do("tap VIPBtn");
        Assert.Contains("Text2 \"+50%\"", Game.Do("show TopCanvas/MemberView/SubscribeNode"));
        // BuyBtn leaves the player a non-member and MemberView open.
        Game.Do("tap TopCanvas/MemberView/SubscribeNode/BuyBtn", "wait 1");
        Assert.False(Main.Instance.IsMember);
        Assert.Contains("MemberView", Game.Do("show TopCanvas"));
        // GridAddimage is the second opener and must show the same SubscribeNode.
        Game.Do("tap TopCanvas/MemberView/CloseBtn", "wait 1", "tap GridAddimage");
        Assert.Contains("SubscribeNode", Game.Do("show TopCanvas/MemberView"));
        Game.NoErrors();
    }

    [Fact]
    public void SpeedUpDoublesRacingShipsUntilItsTimeRunsOut()
    {
        Game.Start(Game.Save(gem: 200, level: 3, maxCarLevel: 4, ships: new[] { "3:0:racing", "2:1" }));
        Car ship = InSlot(0);
        float speed = ship.CarSpeed;
        Game.Do("tap MainCanvas/GamingUI/SpeedUpBtn/SpeedUpBtn");
        // Before any boost the timer reads 00:00.
        Assert.Contains("timeText \"00:00\"", Game.Do("show TopCanvas/WindView"));
        Game.Do("tap TopCanvas/WindView/freeBtn", "wait 0.5");
        Assert.Contains("WindGuide", Game.Do("show TopCanvas"));
        Game.Do("wait 4");
        // After the free ad the racing ship's speed and the player's multiple are doubled.
        Assert.Equal(speed * 2, ship.CarSpeed);
        Assert.Equal(2, Game.Player.speedUpMultiple);
        // The cap of twelve keep times is 1440 s, so one keep time is 120 s; 0.5 + 4 s after the
        // start the button reads 01:55.
        Assert.Contains("SpeedTime \"01:5", Game.Do("show MainCanvas/GamingUI/SpeedUpBtn"));

        // Gems add the keep time again, up to twelve times it.
        Game.Do("tap MainCanvas/GamingUI/SpeedUpBtn/SpeedingNode/SpeedBackground", "tap TopCanvas/WindView/rubyBtn", "wait 0.1");
        // One gem tap adds another 120 s, about 03:55.
        Assert.Contains("timeText \"03:5", Game.Do("show TopCanvas/WindView"));
        for (int i = 0; i < 12; i++) Game.Do("tap TopCanvas/WindView/rubyBtn");
        // Twelve more taps would pass 1440, so Survive stops at it.
        Assert.Equal(1440f, Game.Player.CarMgr.GetGlobalBuff("GlobalRushBuff").Survive, 0);
        // pause 1500 outlasts the most the buff can hold, 1440 s.
        Game.Do("tap TopCanvas/WindView/closeBtn", "pause 1500", "wait 1");
        Assert.Equal(speed, ship.CarSpeed);
        Assert.Equal(1, Game.Player.speedUpMultiple);
        string button = Game.Do("show MainCanvas/GamingUI/SpeedUpBtn");
        // The idle button is back and the running-timer node is gone.
        Assert.Contains("SpeedUpBtn\n  SpeedUpBtn", button);
        Assert.DoesNotContain("SpeedingNode", button);
        Game.NoErrors();
    }

    [Fact]
    public void SpeedUpConfirmViewPaysGemsOrWatchesAnAd()
    {
        // 15 gems cover one 10-gem payment but not a second.
        Game.Start(Game.Save(gem: 15, level: 3, ships: new[] { "1:0" }));
        int paid = 0, watched = 0, closed = 0;
        // Create takes the parent and the pay, watch and close callbacks; counting each shows
        // which ran.
        Action open = () => SpeedUpConfirmView.Create(Main.Instance.TopCanvas.transform, () => paid++, () => watched++, () => closed++);
        open();
        Assert.Contains("GemButton\n    Text \"10\"", Game.Do("show TopCanvas/SpeedUpConfirmView"));
        Game.Do("tap TopCanvas/SpeedUpConfirmView/GemButton", "wait 0.1");
        // Paying also runs the close callback.
        Assert.Equal((1, 0, 1), (paid, watched, closed));
        open();
        Game.Do("tap TopCanvas/SpeedUpConfirmView/FreeButton", "wait 0.1");
        // The free button runs watch only; close stays at 1.
        Assert.Equal((1, 1, 1), (paid, watched, closed));
        open();
        Game.Do("tap TopCanvas/SpeedUpConfirmView/GemButton", "wait 0.1");
        // With 5 gems left, 10 is out of reach: nothing is paid, close runs, the gem shop opens
        // and the confirm view is gone.
        Assert.Equal((1, 1, 2), (paid, watched, closed));
        Assert.Contains("CrystalShopView", Game.Do("show TopCanvas"));
        Assert.DoesNotContain("SpeedUpConfirmView", Game.Do("show TopCanvas"));
        Game.NoErrors();
    }
}
