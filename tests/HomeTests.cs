/*
 * Tests start-up and the home screen: a second boot reading the save, offline pay, the restart
 * button, the level hint, settings, the daily reset, the ten-level day run and the panel stack.
 * Each test gets its own save folder, so a first Start is a first run and any later Start reboots
 * on what the earlier one left; RestartAt uses this to begin at a chosen level. Stamp and Day
 * build the offline-time text and the day numbers the save keeps, so tests can forge times
 * relative to now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SecondStartTests : GameTest
{
    [Fact]
    public void SecondStartLoadsTheSave()
    {
        // Values set between boots survive the next Start: the title, the coins and level 5's four
        // cars all come from the save.
        Start();
        Data.Level = 5;
        Data.Coin = 300;
        Start();
        Assert.IsType<HomePage>(Top);
        Assert.Equal("关卡 5", TextAt("titleLevelNum"));
        Assert.Equal(300, Data.Coin);
        Assert.Equal(4, LoadScene.Instance.cars.Count);
    }

    [Fact]
    public void OfflinePagePaysTheTimeAwayOnTopOfTheBalance()
    {
        Start();
        Data.HbCoin = 10;
        // An hour ago, or midnight when the day is younger: the stamp stays on today.
        int minutes = Math.Min(60, (int)(DateTime.Now - DateTime.Today).TotalMinutes);
        // Ten-minute steps capped at 18, 50 each: 60 minutes gives 6 steps, 300; seven minutes
        // after midnight gives 0.
        int pay = Math.Min(minutes / 10, 18) * 50;
        Data.offLineTime = HomeTests.Stamp(DateTime.Now.AddMinutes(-minutes));
        // Saved before the reboot so the new boot's offline page reads the stamp; without the
        // claim that page stays on top.
        GameManager.Instance.SaveData();
        Start(claim: false);
        Assert.Equal(pay.ToString(), TextAt("text"));
        Click("btnGet");
        Assert.Equal(10f + pay, Data.HbCoin);
        Assert.Equal((10f + pay).ToString("F2"), TextAt("hbCoinText"));
    }
}

public class HomeTests : GameTest
{
    public static string Stamp(DateTime t)
    {
        // Month/day/hour/minute with no year and no padding: 9:05 on 3 January gives "1/3/9/5".
        return t.Month + "/" + t.Day + "/" + t.Hour + "/" + t.Minute;
    }

    static int Day(DateTime t)
    {
        // Month times 100 plus day: 3 March gives 303, so values order only within one year.
        return t.Month * 100 + t.Day;
    }

    /// <summary>
    /// Restarts on the same save at this level (from level 2 the home page takes input).
    /// </summary>
    void RestartAt(int level)
    {
        Start();
        Data.Level = level;
        Start();
    }

    static bool TakesInput(UIPanelType type)
    {
        CanvasGroup group = UIManager.Instance.GetPanel(type).GetComponent<CanvasGroup>();
        return group.interactable && group.blocksRaycasts;
    }

    static string Cars()
    {
        // Keeps only the car lines of the host's scene dump, so two layouts compare as plain
        // strings.
        return string.Join("\n", Look().Split('\n').Where(l => l.StartsWith("  car ")));
    }

    [Fact]
    public void RestartButtonReloadsTheLevel()
    {
        RestartAt(2);
        string parked = Cars();
        // Swiping car 0 changes the layout within a second; the restart button brings back the
        // parked one.
        GameHost.Swipe("0", "up");
        Wait(1);
        Assert.NotEqual(parked, Cars());
        Click("reStartBtn");
        Wait(0.5f);
        Assert.Equal(parked, Cars());
    }

    [Fact]
    public void HintShowsOnLevelsOneToThreeOnly()
    {
        // Levels 3 and 4 sit on each side of the hint's last level; both the home tip and a hint
        // car follow it.
        foreach (var (level, shown) in new[] { (3, true), (4, false) })
        {
            RestartAt(level);
            Assert.Equal(shown, Panel<HomePage>(UIPanelType.HOME_PAGE).tip.gameObject.activeSelf);
            Assert.Equal(shown, TipManager.Instance.tipCar != null || TipManager.Instance.tipMoveCar != null);
        }

        // The hint moves the nearest car in the way: on level 37 car 2 holds car 0, before car 1.
        RestartAt(37);
        var cars = LoadScene.Instance.cars;
        // GetDistance runs on every car and tipMoveCar is cleared first, so the assert sees only
        // what car 0's check picks.
        cars.ForEach(c => c.GetDistance());
        TipManager.Instance.tipMoveCar = null;
        cars[0].CheckTipCar();
        Assert.Same(cars[2], TipManager.Instance.tipMoveCar);
    }

    [Fact]
    public void SettingsToggleSoundAndVibrationAndKeepThem()
    {
        RestartAt(2);
        Click("settingBtn");
        Click("settingBtn/Sound");
        Click("settingBtn/Shock");
        Assert.False(Top.transform.Find("settingBtn/Sound/On").gameObject.activeSelf);
        Assert.True(Top.transform.Find("settingBtn/Shock/On").gameObject.activeSelf);
        // The 2 s wait lets earlier sounds finish, so a source still playing after the click and
        // drift could only come from them.
        Wait(2);
        Click("settingBtn"); // with sound off a click plays nothing
        AudioManager.Instance.PlaCarDrift();
        Assert.DoesNotContain(AudioManager.Instance.audioSources, s => s.isPlaying);
        Start();
        Assert.False(Data.IsSound);
        Assert.True(Data.IsShock);
    }

    [Fact]
    public void NewDayResetsTheDailyCountsAndKeepsProgress()
    {
        Start();
        Data.Level = 6;
        Data.Coin = 40;
        Data.Lottery = 0;
        Data.TurntableNum = 2;
        Data.hbRainNum = 0;
        Data.turntableTime = 0;
        Data.CanSign = false;
        Data.rankP.Add(new RankPeople());
        Data.tenLevelNum = 3;
        Data.DaysList = Enumerable.Range(1, 7).Select(i => "1/" + i).ToList();
        Data.Days = Enumerable.Repeat(true, 7).ToArray();
        float day = Data.dayEarnings, last = Data.lastEarnings, history = Data.HistoryEarnings;
        // Yesterday as month/day, the form DayTime keeps, so the reboot takes it as a new day.
        Data.DayTime = DateTime.Now.AddDays(-1).Month + "/" + DateTime.Now.AddDays(-1).Day;
        Start();
        string today = DateTime.Now.Month + "/" + DateTime.Now.Day;
        Assert.Equal(today, Data.DayTime);
        // The daily counts go back to their new-day values, sign-in opens, the ranking and week
        // marks clear, DaysList restarts with today's dated entry, and today's earnings move into
        // last with the old last added to history.
        Assert.Equal((3, 0, 5, 3, 0), (Data.Lottery, Data.TurntableNum, Data.hbRainNum, Data.turntableTime, Data.YesterDayLevel));
        Assert.True(Data.CanSign);
        Assert.Empty(Data.rankP);
        Assert.DoesNotContain(true, Data.Days);
        Assert.Equal(new[] { DateTime.Now.Year + "/" + today }, Data.DaysList);
        Assert.Equal((day, history + last), (Data.lastEarnings, Data.HistoryEarnings));
        Assert.Equal((6, 40, 3), (Data.Level, Data.Coin, Data.tenLevelNum));

        // The same day again changes nothing.
        Data.Lottery = 0;
        Data.CheckNewDayUpdateData();
        Assert.Equal(0, Data.Lottery);
        // A stamp later in the year is last year's: a new day.
        Data.DayTime = DateTime.Now.AddDays(1).Month + "/" + DateTime.Now.AddDays(1).Day;
        Data.CheckNewDayUpdateData();
        Assert.Equal(3, Data.Lottery);
    }

    [Fact]
    public void TenthLevelOfADayCountsTheDayOnce()
    {
        Start();
        int today = Day(DateTime.Now);
        Data.consecutiveDays = new List<int> { Day(DateTime.Now.AddDays(-2)), Day(DateTime.Now.AddDays(-1)) };
        Data.tenLevelNum = 0;
        Data.YesterDayLevel = 8;
        // From YesterDayLevel 8 one raise does not count the day and the third does, once: today
        // is appended and tenLevelNum becomes 1.
        Data.Level++;
        Assert.Equal((2, 0), (Data.consecutiveDays.Count, Data.tenLevelNum));
        Data.Level++;
        Data.Level++;
        Assert.Equal((3, 1), (Data.consecutiveDays.Count, Data.tenLevelNum));
        Assert.Equal(today, Data.consecutiveDays[2]);

        // A missed day starts the run again.
        Data.consecutiveDays = new List<int> { Day(DateTime.Now.AddDays(-5)) };
        // From 9 one raise counts the day; as the last entry is five days back the run restarts
        // with today alone.
        Data.YesterDayLevel = 9;
        Data.Level++;
        Assert.Equal(new[] { today }, Data.consecutiveDays);
    }

    [Fact]
    public void OfflinePayIsTenMinuteStepsOfTheSameDay()
    {
        Start();
        // Ten-minute steps of 50 up to 18 steps, for the times away that today holds; a stamp of
        // an earlier day with a later hour pays nothing.
        int sinceMidnight = (int)(DateTime.Now - DateTime.Today).TotalMinutes;
        foreach (var (minutes, pay) in new[] { (5, 0), (200, 900) })
        {
            // Times away longer than today so far would put the stamp on another day, so those
            // cases are skipped.
            if (minutes > sinceMidnight)
                continue;
            Data.offLineTime = Stamp(DateTime.Now.AddMinutes(-minutes));
            // 5 minutes is under one step, 0; 200 minutes is 20 steps capped at 18, 900.
            Assert.Equal(pay, Data.ShowOffLinePanle());
        }
        // At 23:59 yesterday's 23:59 would not be a later hour and minute, so the check runs only
        // before then.
        if (sinceMidnight < 23 * 60 + 59)
        {
            Data.offLineTime = Stamp(DateTime.Today.AddMinutes(-1));
            Assert.Equal(0, Data.ShowOffLinePanle());
        }
    }

    [Fact]
    public void PanelStackPushesPopsAndGoesBack()
    {
        RestartAt(2);
        UIManager ui = UIManager.Instance;
        ui.PushPanel(UIPanelType.SCENE_PAGE);
        Assert.IsType<ScenePage>(Top);
        // The scene page takes input and home stops, so the host refuses a click on home's restart
        // button.
        Assert.True(TakesInput(UIPanelType.SCENE_PAGE));
        Assert.False(TakesInput(UIPanelType.HOME_PAGE));
        Assert.StartsWith("refused", GameHost.Click("reStartBtn"));

        ui.PushPanel(UIPanelType.RANK_PAGE, true);
        Assert.IsType<RankPage>(Top);
        Assert.False(ui.GetPanel(UIPanelType.SCENE_PAGE).gameObject.activeSelf);
        Assert.Equal(3, ui.mPanelStack.Count);

        // One step back leaves home on top again, with the rank page hidden and home taking input
        // once more.
        ui.BackToLastPanel();
        Assert.IsType<HomePage>(Top);
        Assert.False(ui.GetPanel(UIPanelType.RANK_PAGE).gameObject.activeSelf);
        Assert.True(TakesInput(UIPanelType.HOME_PAGE));

        // Pushing with false empties the stack under the new page and hides home; going back from
        // a single page keeps it, and pushing the page already on top adds nothing.
        ui.PushPanel(UIPanelType.CASH_PAGE, false);
        Assert.Single(ui.mPanelStack);
        Assert.False(ui.GetPanel(UIPanelType.HOME_PAGE).gameObject.activeSelf);
        ui.BackToLastPanel();
        Assert.IsType<CashPage>(Top);
        Assert.True(TakesInput(UIPanelType.CASH_PAGE));
        ui.PushPanel(UIPanelType.CASH_PAGE);
        Assert.Single(ui.mPanelStack);
    }
}
