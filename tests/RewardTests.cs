// The reward pages: sign-in (page and panel), the lucky wheel and the treasure chests.
using System.Globalization;
using System.Linq;
using Xunit;

public class RewardTests : GameTest
{
    /// <summary>
    /// The amount in a text such as "1.25元" or "1.25 元已存入".
    /// </summary>
    private static float Amount(string text)
    {
        return float.Parse(text.Substring(0, text.IndexOf('元')).Trim(), CultureInfo.InvariantCulture);
    }

    private static float WheelAngle()
    {
        float z = Panel<TurntablePage>(UIPanelType.TURNTABLE_PAGE).turntable.localEulerAngles.z;
        return (z % 360 + 360) % 360;
    }

    /// <summary>
    /// Opens the wheel at level 2 past the first-spin guide with these tickets; with 90 phone
    /// cards every spin lands on the envelope, slot 5.
    /// </summary>
    private void OpenWheel(int tickets)
    {
        StartAt(2);
        Data.firstTurntable = 0;
        Data.phoneCards = 90;
        Data.TurntableNum = tickets;
        Click("turntableBtn");
    }

    [Fact]
    public void SignInCreditsTheDayAndKeepsIt()
    {
        StartAt(2);
        Data.IsFristJoin = false;
        Data.Hb = 10;
        Click("sigBtn");
        Wait(0.6f);
        Click("signBtns/day1/claim");
        Assert.IsType<SignPanle>(Top);
        Assert.Equal("第1天", TextAt("dayText"));
        // The panel deposits the day's amount as it opens ("元已存入"); Claim credits it once more.
        float amount = Amount(TextAt("coinNum"));
        Assert.InRange(amount, 3.8f, 4.68f);
        Assert.Equal(10 + amount, Data.Hb, 0.001);
        Click("getBtn");
        Assert.IsType<SignPage>(Top);
        Assert.Equal(amount, Data.HbCoin, 0.001);
        Assert.True(Shown("signBtns/day1/claimed"));
        Assert.False(Shown("signBtns/day1/claim"));
        Assert.Contains("getBtn (not interactable)", Look());

        Start(claim: false);
        Assert.True(Data.Days[0]);
        Assert.Equal(10 + 2 * amount, Data.Money, 0.001);
    }

    [Fact]
    public void SignButtonTakesTheFirstOpenDayAndTheSeventhOpensAnEnvelope()
    {
        StartAt(2);
        Data.IsFristJoin = false;
        Data.DaysList.AddRange(new[] { "a", "b" });
        Data.Days[0] = true;
        // Three days open so far, the first claimed: the page's own button claims day 2.
        Click("sigBtn");
        Wait(0.6f);
        Assert.True(Shown("signBtns/day1/claimed"));
        Assert.True(Shown("signBtns/day2/claim") && Shown("signBtns/day3/claim"));
        Assert.True(Shown("signBtns/day4/locked"));
        Click("getBtn");
        Assert.Equal("第2天", TextAt("dayText"));
        Click("getBtn");

        // The seventh day is claimed at once and pays by an envelope.
        Data.DaysList.AddRange(new[] { "c", "d", "e", "f" });
        for (int i = 0; i < 6; i++)
            Data.Days[i] = true;
        Click("homePageBtn");
        Wait(0.6f);
        Click("sigBtn");
        Wait(0.6f);
        Click("getBtn");
        Assert.IsType<HBPanel>(Top);
        Assert.True(Data.Days[6]);
    }

    [Fact]
    public void SingleSpinsPayAndStopOnTheSlotTheyPay()
    {
        OpenWheel(2);
        Assert.Equal("2", TextAt("lastTurntableText"));
        for (int spin = 1; spin <= 2; spin++)
        {
            float before = Data.HbCoin;
            Click("begainBtn");
            Wait(2.1f);
            Assert.Equal(300, WheelAngle(), 0.5);
            Assert.True(Shown("getPanle/single"));
            Assert.Equal(before + Amount(TextAt("getPanle/single/amount")), Data.HbCoin, 0.006);
            Assert.True(Data.HbCoin > before);
            Assert.Equal(2 - spin, Data.TurntableNum);
        }
        Assert.Equal("0", TextAt("lastTurntableText"));
    }

    [Fact]
    public void TripleSpinPaysItsThreePrizesAndDoubles()
    {
        OpenWheel(3);
        float before = Data.HbCoin;
        Click("threeTime");
        Assert.Equal(0, Data.TurntableNum);
        // Two envelopes (slot 5), then the big envelope (slot 0), one spin each 1.5 s.
        foreach (float slot in new[] { 300f, 300f, 0f })
        {
            Wait(1.2f);
            Assert.Equal(slot, WheelAngle(), 0.5);
            Wait(0.3f);
        }
        Wait(0.1f);
        Assert.True(Shown("getPanle/triple/p/bigHb") && Shown("getPanle/triple/p/hb"));
        Assert.False(Shown("getPanle/triple/p/phone"));
        float won = Amount(TextAt("getPanle/triple/p/bigHb/Text")) + Amount(TextAt("getPanle/triple/p/hb/Text"));
        Assert.Equal(before + won, Data.HbCoin, 0.011);
        Click("getPanle/doubleGet");
        Assert.Equal(before + 2 * won, Data.HbCoin, 0.022);
        Assert.False(Shown("getPanle"));
    }

    [Fact]
    public void SpinTicketsComeByAdAndTheTripleSpinNeedsThree()
    {
        OpenWheel(0);
        Click("threeTime");
        Assert.True(Shown("getTurntablePanle"));
        Assert.Equal(0, Data.TurntableNum);
        Click("getTurntablePanle/adGetBtn");
        Assert.False(Shown("getTurntablePanle"));
        Assert.Equal(1, Data.TurntableNum);
        Assert.Equal("1", TextAt("lastTurntableText"));
        Click("begainBtn");
        Wait(2.1f);
        Assert.Equal(0, Data.TurntableNum);

        // With no ticket left, the spin button's ad grants one and spends it at once.
        float coins = Data.HbCoin;
        Click("begainBtn");
        Wait(2.1f);
        Assert.Equal(0, Data.TurntableNum);
        Assert.True(Data.HbCoin > coins);
        Assert.Equal(1, Data.turntableTime);
    }

    [Fact]
    public void ChestsOpenByKeyThenByAdPayTheirPrizesAndDoublingPaysAgain()
    {
        StartAt(2);
        for (int i = 0; i < 11; i++)
            Data.Cars[i] = true;
        for (int i = 0; i < 8; i++)
            Data.House[i] = true;
        // Only the last car and the last theme are locked; all nine chests open the whole prize pool.
        int tickets = Data.TurntableNum;
        UIManager.Instance.PushPanel(UIPanelType.TREASURE_PAGE);
        Wait(2.1f);
        Assert.Equal(1, Data.Key);
        Click("chests/chest0");
        Assert.Equal(0, Data.Key);
        Assert.True(Shown("chests/chest0/BoxImg/prize"));
        Click("adB");
        Assert.True(Shown("chests/chest3/BoxImg"));
        foreach (int chest in new[] { 1, 2, 4, 5, 6, 7, 8 })
            Click("chests/chest" + chest);
        Assert.Equal(0, Data.Key);
        Assert.Equal("红包，转盘券可获取双倍奖励", TextAt("tipText"));

        var texts = Enumerable.Range(0, 9).Select(i => TextAt("chests/chest" + i + "/BoxImg/prizeText")).ToList();
        float cash = texts.Where(t => t.EndsWith("元")).Sum(Amount);
        Assert.Equal(5, texts.Count(t => t.EndsWith("元")));
        Assert.Equal(2, texts.Count(t => t == "转盘劵"));
        Assert.Equal(cash, Data.HbCoin, 0.001);
        Assert.Equal(tickets + 2, Data.TurntableNum);
        Assert.Equal(11, Data.NowCar);
        Assert.True(Data.Cars[11]);
        Assert.Equal(8, Data.NowHouse);
        Assert.True(Data.House[8]);

        Click("doubleBtn");
        Assert.Equal(cash, Data.Hb, 0.001);
        Assert.Equal(tickets + 4, Data.TurntableNum);
        Assert.IsType<HomePage>(Top);
        Assert.Equal(3, Data.Level);
    }
}
