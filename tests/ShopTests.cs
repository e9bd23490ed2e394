/*
 * Drives the cash-withdrawal page, the phone-fragment lottery, the theme page and the car page
 * through the GameTest helpers, checking saved data and on-screen texts after each click. Refusals
 * are checked by calling GameHost.Click directly and expecting a reply that starts with "refused".
 * Several tests end by booting GameHost again on the same save folder and waiting, then check
 * which values survived the restart.
 */
using System;
using System.IO;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Returns everything the action writes to the console; the finally block restores the previous
    /// writer even when the action throws, so a failed assertion inside cannot leave later output
    /// going into a discarded buffer.
    /// </summary>
    private static string Printed(Action action)
    {
        var old = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return output.ToString();
    }

    /// <summary>
    /// Counts non-overlapping matches: "a x b x" split on "x" gives three pieces, so two matches;
    /// text without part gives one piece and so zero.
    /// </summary>
    private static int Count(string text, string part)
    {
        return text.Split(part).Length - 1;
    }

    [Fact]
    public void WithdrawNeedsLevelFiveThenGoesThroughWeChatOnce()
    {
        // Level 4 is one short of the task's target, as the "4/5" text shows, so the withdraw
        // button must be refused.
        StartAt(4);
        Click("hbBtn");
        Assert.IsType<CashPage>(Top);
        Assert.Equal("当前关卡4/5", TextAt("taskTip/Task1/nowlevelText"));
        Assert.StartsWith("refused", GameHost.Click("cashBtnParent/can"));
        Click("backBtn");
        Data.Level = 5;
        Click("hbBtn");
        Assert.Equal("0.3 元", TextAt("boxPanent/box3/amount"));
        // Counting exactly one withdraw line and one event line ensures a single click does not
        // send the withdrawal twice.
        string printed = Printed(() => Click("cashBtnParent/can"));
        Assert.Equal(1, Count(printed, "[wechat] withdraw 'HB1': success"));
        Assert.Equal(1, Count(printed, "event '03_get' = 5"));
        Assert.True(Data.isGetMoney);
        // Once a withdrawal is done, the task text turns into a count, the third box rises from
        // 0.3 to 20, and a second click is refused.
        Assert.Equal("完成次数0 / 10", TextAt("taskTip/Task1/nowlevelText"));
        Assert.Equal("20 元", TextAt("boxPanent/box3/amount"));
        Assert.StartsWith("refused", GameHost.Click("cashBtnParent/can"));
        // Rebooting on the same save reloads from disk; isGetMoney must persist, while txGet is
        // expected to read false.
        GameHost.Boot(save);
        Wait(12);
        Assert.True(Data.isGetMoney);
        Assert.False(Data.txGet);
    }

    [Fact]
    public void PhoneTicketSpinsForFragmentsTaskPaysExchangeAnswers()
    {
        StartAt(10);
        Click("phoneBtn");
        Assert.IsType<PhonePanel>(Top);
        Click("beginBtn");
        Assert.Equal("2", TextAt("tickets/lotText"));
        Assert.StartsWith("refused", GameHost.Click("beginBtn"));
        // The wait lets the spin finish before the fragment count is read.
        Wait(8);
        // The first spin always lands on slot 4, worth 10 fragments.
        Assert.Equal(10, Data.phoneCards);
        Assert.Equal("P40手机碎片 10/100", TextAt("progress/Text"));
        // The first task pays 8 fragments (10 to 18), and it can be taken only once.
        Click("scroll/taskParent/task1/btn");
        Assert.Equal("P40手机碎片 18/100", TextAt("progress/Text"));
        Assert.StartsWith("refused", GameHost.Click("scroll/taskParent/task1/btn"));
        Click("duiHBtn");
        Assert.Equal("条件未满足", TextAt("tip/Text"));
        // At 100 fragments the exchange passes its condition check but reports no stock instead of
        // paying.
        Data.phoneCards = 100;
        Click("duiHBtn");
        Assert.Equal("库存不足,正在采购中", TextAt("tip/Text"));
        GameHost.Boot(save);
        Wait(12);
        Assert.True(Data.level10);
    }

    [Fact]
    public void PhoneRefusesSpinWithoutTicketAndTaskBelowItsLevel()
    {
        StartAt(9);
        Data.Lottery = 0;
        Click("phoneBtn");
        Click("beginBtn");
        Assert.Equal("抽奖券不足", TextAt("tip/Text"));
        // At level 9 the task pays nothing: after the wait, fragments stay at 0 and level10 stays
        // false.
        Click("scroll/taskParent/task1/btn");
        Wait(8);
        Assert.Equal(0, Data.phoneCards);
        Assert.False(Data.level10);
        Assert.Equal("P40手机碎片 0/100", TextAt("progress/Text"));
    }

    [Fact]
    public void ThemeIsChosenWhenUnlockedAndUnlockedByAd()
    {
        StartAt(5);
        Data.House[1] = true;
        Click("sceneBtn");
        Assert.IsType<ScenePage>(Top);
        // The current theme object is kept so its removal can be checked; Unity's == treats a
        // destroyed object as null.
        var theme = LoadScene.Instance.transform.Find("Theme");
        var old = theme.GetChild(0).gameObject;
        Click("trans/scene1");
        Assert.True(old == null);
        Assert.Equal(3, theme.childCount);
        Assert.Equal(1, Data.NowHouse);
        Assert.True(Top.transform.Find("trans/scene1/now").gameObject.activeSelf);
        Assert.False(Top.transform.Find("trans/scene0/now").gameObject.activeSelf);
        // Theme 3 is still locked, so clicking it must not change the selection.
        Click("trans/scene3");
        Assert.Equal(1, Data.NowHouse);
        // The lock button unlocks theme 2 by ad and selects it at once; the lock cannot be used
        // twice.
        Click("trans/scene2/lock");
        Assert.Equal(2, Data.NowHouse);
        Assert.StartsWith("refused", GameHost.Click("trans/scene2/lock"));
        // A theme's reward is taken once; theme 0's counts as taken.
        Assert.False(Shown("trans/scene0/reward"));
        float coins = Data.HbCoin;
        Click("trans/scene1/reward");
        Wait(3);
        Click("popupPanle/Image/GetBtn");
        // The int argument is a precision: both values are rounded to three decimals before
        // comparing.
        Assert.Equal(coins + 0.5f, Data.HbCoin, 3);
        Assert.False(Shown("trans/scene1/reward"));
        GameHost.Boot(save);
        Wait(12);
        Assert.Equal(2, Data.NowHouse);
        Assert.True(Data.House[2]);
    }

    [Fact]
    public void CarIsSelectedAndUpgradedByCoinOrAdEvenOnTheLastCard()
    {
        StartAt(12);
        Data.Coin = 1000;
        Data.Cars[11] = true;
        Click("sceneBtn");
        Click("carBtn");
        Assert.IsType<CarPage>(Top);
        Click("panleTrans/car2");
        Assert.Equal(0, Data.NowCar);
        Click("panleTrans/car1");
        Assert.Equal(1, Data.NowCar);
        Assert.True(Top.transform.Find("panleTrans/car1/Use").gameObject.activeSelf);
        Assert.False(Top.transform.Find("panleTrans/car0/Use").gameObject.activeSelf);
        // Taking the last car's cash reward must not point later upgrades past the last card.
        Click("panleTrans/car11/Hb");
        Click("Popup/openPanel/Exit2");
        Assert.IsType<CarPage>(Top);
        // Upgrading car 0 costs 100 (1000 to 900) and raises the next cost to 150.
        Click("panleTrans/car0/UpButton");
        Assert.Equal(900, Data.Coin);
        Assert.Equal("Lv2", TextAt("panleTrans/car0/LevelAndNameText"));
        Assert.Equal("150", TextAt("panleTrans/car0/UpButton/CoinText"));
        Click("panleTrans/car0/ADButton");
        Assert.Equal("Lv3", TextAt("panleTrans/car0/LevelAndNameText"));
        // Car 11 costs 650 here (900 to 250), so costs differ per car.
        Click("panleTrans/car11/UpButton");
        Assert.Equal(250, Data.Coin);
        Assert.Equal("Lv2", TextAt("panleTrans/car11/LevelAndNameText"));
        // From level 14, one ad upgrade takes car 11 to its maximum.
        Data.carsLevel[11] = 14;
        Click("panleTrans/car11/ADButton");
        Assert.True(GameManager.hbDataManager.isMaxLevel(11));
        Data.Coin = 100;
        // With too few coins the Tip shows, and coins and level stay unchanged.
        Click("panleTrans/car1/UpButton");
        Assert.True(Top.transform.Find("Tip").gameObject.activeSelf);
        Assert.Equal(100, Data.Coin);
        Assert.Equal(0, Data.carsLevel[1]);
        // A car unlocked by video is in use at once; a balance equal to the cost upgrades it.
        Data.Coin = 200;
        Click("panleTrans/car2/LockBtn");
        Assert.Equal(2, Data.NowCar);
        Assert.True(Shown("panleTrans/car2/Use"));
        Assert.False(Shown("panleTrans/car1/Use"));
        Click("panleTrans/car2/UpButton");
        Assert.Equal(0, Data.Coin);
        Click("panleTrans/car2/ADButton");
        // One coin upgrade and one ad upgrade give level 2, which the page shows as "Lv3", as car
        // 0 did.
        Assert.Equal(2, Data.carsLevel[2]);
        // The car envelope pays the amount it shows.
        var page = Assert.IsType<CarPage>(Top);
        float coins = Data.HbCoin;
        // The envelope panel is switched on directly so its button can be clicked.
        page.closeHBPage.SetActive(true);
        Click("closeHBPage/hb/Button");
        // The shown amount is read from the panel's first child's second child, then parsed with
        // the trailing 元 removed.
        string shown = page.panle.transform.GetChild(0).GetChild(1).GetComponentInChildren<UnityEngine.UI.Text>().text;
        Assert.Equal(coins + float.Parse(shown.TrimEnd('元'), System.Globalization.CultureInfo.InvariantCulture), Data.HbCoin, 3);
        GameHost.Boot(save);
        Wait(12);
        Assert.Equal(2, Data.NowCar);
        // The selected car and car 0's level 2 both survive the reboot.
        Assert.Equal(2, Data.carsLevel[0]);
    }
}
