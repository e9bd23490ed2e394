using System.Linq;
using Xunit;

public class HouseRaceTests : GameTest
{
    void OpenHouse0()
    {
        Click("sigBtn");
        Wait(0.6f);
        Click("houseBtn");
        Assert.IsType<HousePage>(Top);
        Assert.DoesNotContain("prefabsTrans/wall", Look());
        Assert.StartsWith("tapped", GameHost.Tap("House0"));
    }

    [Fact]
    public void HouseViewBuysWallUnlocksExtraCollectsAndKeepsThemAfterRestart()
    {
        StartAt(10);
        Data.Coin = 1000;
        OpenHouse0();
        // Level 10 puts the four houses at stages 1, 0, 0, 0: 30 + 15 + 20 + 25 XP.
        Assert.Equal("0/3", TextAt("downTrans/prefabsTrans/wall/slider/Text"));
        Assert.Equal("90/120", TextAt("experienceBar/experienceText"));

        Click("downTrans/prefabsTrans/wall/buyBtn");
        Assert.Equal(700, Data.Coin);
        Assert.Equal("1/3", TextAt("downTrans/prefabsTrans/wall/slider/Text"));

        Click("downTrans/prefabsTrans/extra0/cov");
        Assert.IsType<HBPanel>(Top);
        Click("Popup/openPanel/Exit2");
        Assert.IsType<HousePage>(Top);
        Assert.Contains("extra0/owned = Owned", Look());
        // The wall adds 15 XP and the extra 10.
        Assert.Equal("115/120", TextAt("experienceBar/experienceText"));

        Click("tipTrans/tip0");
        Assert.Equal(800, Data.Coin);
        Assert.Equal("800", TextAt("coinBox/coinText"));
        // The income comes again after 300 s.
        Click("tipTrans/tip0");
        Assert.Equal(800, Data.Coin);
        Wait(300);
        Click("tipTrans/tip0");
        Assert.Equal(900, Data.Coin);

        Start();
        Assert.Equal(900, Data.Coin);
        OpenHouse0();
        Assert.Equal("1/3", TextAt("downTrans/prefabsTrans/wall/slider/Text"));
        Assert.Contains("extra0/owned = Owned", Look());
        Assert.Equal("115/120", TextAt("experienceBar/experienceText"));
        Data.Level = 2;
        Click("backBtn");
        Assert.IsType<HomePage>(Top);
        Assert.True(GameManager.Instance.mainCamera.gameObject.activeSelf);
    }

    [Fact]
    public void CarRaceWinsTheFirstRacePaysTheBetRuleThenRetriesAndGoesBack()
    {
        StartAt(10);
        UnityEngine.Random.InitState(3);
        Click("racingCarBtn");
        var page = Assert.IsType<RacingCarPage>(Top);

        // The first race is the guided one: car 1 (pays x2), one 10-point chip, no charge, a win.
        Click("carInfo/car0");
        Click("suerBtn");
        Click("xZpanel/bg/row0/addBtn");
        Click("xZpanel/beginBtn");
        Assert.Equal("0 1 0", TextAt("carInfo/car0/Integral"));
        Wait(17.2f);
        Assert.True(page.winPanel.gameObject.activeSelf);
        Assert.Equal("获得          + 0.20元", TextAt("winPanel/Score"));
        Assert.Equal(0.2f, Data.Hb, 3);
        Click("winPanel/GetBtn");
        Assert.Equal(0.4f, Data.Hb, 3);
        Assert.Equal("0 0 0", TextAt("carInfo/car0/Integral"));

        // A later race (count 11) charges the bet, ends with a result and pays 10 x 3 / 100 on a win.
        Data.CarTimes = 10;
        Click("carInfo/car1");
        Click("suerBtn");
        Click("xZpanel/bg/row0/addBtn");
        Click("xZpanel/beginBtn");
        Assert.Equal(0.3f, Data.Hb, 3);
        Click("backBtn");
        Assert.Same(page, Top);
        Wait(17.2f);
        bool won = page.winPanel.gameObject.activeSelf;
        Assert.NotEqual(won, page.failPanel.gameObject.activeSelf);
        Assert.Equal(won ? 0.6f : 0.3f, Data.Hb, 3);
        Assert.Equal(11, Data.CarTimes);

        Click(won ? "winPanel/GetBtn" : "failPanel/tryAgain");
        Assert.Equal(-1, page.choose);

        // A balance under the bet, 0.05 for 0.10, is not charged.
        Data.Hb = 0.05f - Data.HbCoin;
        Click("carInfo/car1");
        Click("suerBtn");
        Click("xZpanel/bg/row0/addBtn");
        Click("xZpanel/beginBtn");
        Assert.Equal(0.05f, Data.Money, 3);
        Wait(17.2f);
        Click(page.winPanel.gameObject.activeSelf ? "winPanel/GetBtn" : "failPanel/tryAgain");
        Click("backBtn");
        Assert.IsType<HomePage>(Top);
    }

    [Fact]
    public void RaceRanksAreThreeDifferentAndTheChosenCarWinsByTheCountRule()
    {
        Start();
        var page = Panel<RacingCarPage>(UIPanelType.RACINGCAR_PAGE);
        Wait(0.1f); // the cars' Start sets their default legs first
        // Cars that wait at the same time each go on after their own wait.
        foreach (var car in page.allCar)
        {
            car.InitCar();
            car.info = new System.Collections.Generic.List<string> { "0,1", "100,1", "110,1" };
            car.Run(0);
        }
        Wait(1.5f);
        Assert.All(page.allCar, c => Assert.True(c.GetComponent<UnityEngine.RectTransform>().anchoredPosition.x > -201));

        UnityEngine.Random.InitState(7);
        Assert.Equal(1f, WinShare(page, 1, 30));
        Data.isFrisrCar = false;
        // Race count -> share of wins for the chosen car: 80 %, 50 %, then 5..40 % (about 22 %).
        Assert.InRange(WinShare(page, 5, 100), 0.7f, 0.9f);
        Assert.InRange(WinShare(page, 6, 100), 0.4f, 0.6f);
        Assert.InRange(WinShare(page, 11, 100), 0.12f, 0.33f);
    }

    /// <summary>
    /// Starts races as race number count, betting on each car in turn; checks each race hands out
    /// the three ranks once and returns the chosen car's share of first places.
    /// </summary>
    static float WinShare(RacingCarPage page, int count, int races)
    {
        int wins = 0;
        for (int k = 0; k < races; k++)
        {
            Data.CarTimes = count - 1;
            page.choose = k % 3;
            page.StartRacing();
            var ranks = page.allCar.Select(c => c.info).ToList();
            Assert.True(ranks.Contains(page.one) && ranks.Contains(page.two) && ranks.Contains(page.three));
            if (page.allCar[page.choose].info == page.one)
                wins++;
        }
        return wins / (float)races;
    }
}
