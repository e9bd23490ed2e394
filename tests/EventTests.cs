// Red tasks, ranking, envelope rain, and TimerManager's repeated key.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EventTests : GameTest
{
    /// <summary>
    /// Reboots on the same save folder, waits out the splash and takes the offline income, so what
    /// the earlier boot stored is read back.
    /// </summary>
    void Restart()
    {
        GameHost.Boot(save);
        Wait(12);
        Click("btnGet");
    }

    /// <summary>
    /// The amount an opened envelope shows, e.g. "1.05 元已存入".
    /// </summary>
    static float EnvelopeAmount()
    {
        // Fails here if the envelope panel is not on top; the number before the first space is
        // parsed with the invariant culture, so "1.05" reads with its dot in any locale.
        Assert.IsType<HBPanel>(Top);
        return float.Parse(TextAt("Popup/openPanel/moenyText").Split(' ')[0], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The ranking rows on screen: id and car count.
    /// </summary>
    static (int id, int cars)[] Rows()
    {
        // Only active rows count; a row whose id or cars text is not a whole number makes
        // int.Parse throw.
        var parent = Top.transform.Find("rankParent");
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(r => r.gameObject.activeSelf)
            .Select(r => (int.Parse(r.Find("id").GetComponent<Text>().text), int.Parse(r.Find("cars").GetComponent<Text>().text)))
            .ToArray();
    }

    [Fact]
    public void FinishedRedTaskPaysItsEnvelopeAndRollsANewTarget()
    {
        StartAt(5);
        Data.HbCoin = 10;
        Data.redTasks[0].progress = 9;
        Data.redTasks[0].target = 9;
        Click("taskBtn");
        Assert.IsType<RedTaskPage>(Top);
        Assert.Equal("9/9", TextAt("taskParent/task0/Progress/Text"));
        Assert.True(Shown("taskParent/task0/Btn/GetBtn"));

        // Collecting credits the shown amount on top of the 10, within 0.006 as the panel shows
        // two decimals; progress restarts at 0, a target of 2 to 4 is drawn and the row shows
        // 0/target with its go button.
        Click("taskParent/task0/Btn");
        float amount = EnvelopeAmount();
        Assert.True(amount > 0);
        Assert.Equal(10 + amount, Data.HbCoin, 0.006);
        var task = Data.redTasks[0];
        Assert.Equal(0, task.progress);
        Assert.InRange(task.target, 2, 4);
        var row = Panel<RedTaskPage>(UIPanelType.REDTASK_PAGE).transform.Find("taskParent/task0");
        Assert.Equal("0/" + task.target, row.Find("Progress/Text").GetComponent<Text>().text);
        Assert.True(row.Find("Btn/GoBtn").gameObject.activeSelf);

        // After the reboot target, progress and balance are unchanged, so they were saved.
        Restart();
        Assert.Equal(task.target, Data.redTasks[0].target);
        Assert.Equal(0, Data.redTasks[0].progress);
        Assert.Equal(10 + amount, Data.HbCoin, 0.006);
    }

    [Fact]
    public void UnfinishedRedTaskGoesBackAndTheWheelTaskOpensTheWheel()
    {
        StartAt(5);
        Click("taskBtn");
        // An unfinished task's button goes back home; task 2's opens the wheel over home, which
        // stays right under the top.
        Assert.True(Shown("taskParent/task0/Btn/GoBtn"));
        Click("taskParent/task0/Btn");
        Assert.IsType<HomePage>(Top);
        Click("taskBtn");
        Click("taskParent/task2/Btn");
        Assert.IsType<TurntablePage>(Top);
        Assert.IsType<HomePage>(UIManager.Instance.mPanelStack.ElementAt(1));
    }

    [Fact]
    public void RankingListsPlayersAndThePlayerSortedAndKeepsItsLengthAfterRestart()
    {
        StartAt(5);
        Data.DayCaishen = 60;
        Data.sportCar = 20;
        Click("rankBtn");
        Assert.IsType<RankPage>(Top);
        // A day total of 60 above the player's 20 leaves cars for generated players; the rows are
        // those players plus the player, sorted by cars, most first.
        int generated = Data.rankP.Count;
        Assert.True(generated > 0);
        var rows = Rows();
        Assert.Equal(generated + 1, rows.Length);
        Assert.Contains((Data.playerID, Data.sportCar), rows);
        Assert.Equal(rows.OrderByDescending(r => r.cars).Select(r => r.cars), rows.Select(r => r.cars));

        Click("exitBtn");
        // A reboot generates nobody new: the count and every row come back the same.
        Restart();
        Click("rankBtn");
        Assert.Equal(generated, Data.rankP.Count);
        Assert.Equal(rows, Rows());

        // With all of the day's cars the player's, no one else is generated.
        Data.rankP.Clear();
        Data.DayCaishen = Data.sportCar;
        Panel<RankPage>(UIPanelType.RANK_PAGE).RefershInfo();
        Assert.Empty(Data.rankP);
    }

    [Fact]
    public void EnvelopeRainCountsCatchesPaysAndCoolsDownOnHome()
    {
        StartAt(5);
        Click("hbRainBtn");
        Assert.IsType<HBRedPage>(Top);
        Assert.True(Shown("begain"));
        Assert.Equal(4, Data.hbRainNum);
        // Opening takes one rain off the count and adds one to red task 1.
        Assert.Equal(1, Data.redTasks[1].progress);

        // By 2.5 s the game runs with a 10 s countdown; a spawned envelope's y falls over the next
        // 0.6 s while the countdown reaches 9.
        Wait(2.5f);
        Assert.Equal("倒计时10秒", TextAt("gamePage/countdown"));
        var envelope = Top.transform.Find("hbs/hb(Clone)");
        float y = envelope.GetComponent<RectTransform>().anchoredPosition.y;
        Wait(0.6f);
        Assert.True(envelope.GetComponent<RectTransform>().anchoredPosition.y < y);
        Assert.Equal("倒计时9秒", TextAt("gamePage/countdown"));
        // A click hides the envelope's image and raises the catch text; a second click on the same
        // path makes it 2.
        Click("hbs/hb(Clone)");
        Assert.False(envelope.GetComponent<Image>().enabled);
        Assert.Equal("已经接到1个红包", TextAt("gamePage/count"));
        Click("hbs/hb(Clone)");
        Assert.Equal("已经接到2个红包", TextAt("gamePage/count"));

        float coins = Data.HbCoin;
        // 9.5 s more ends the rain and opens the envelope panel with its amount already credited
        // and HbyTimes at 1.
        Wait(9.5f);
        float amount = EnvelopeAmount();
        Assert.Equal(coins + amount, Data.HbCoin, 0.006);
        Assert.Equal(1, Data.HbyTimes);
        Click("Popup/openPanel/Exit2");
        Assert.IsType<HomePage>(Top);
        Wait(1);
        // Back home the button counts the cooldown down as hh:mm:ss, between 295 and 299 s a
        // second after the exit.
        var left = TimeSpan.Parse(TextAt("hbRainBtn/Text"));
        Assert.InRange(left.TotalSeconds, 295, 299);
    }

    [Fact]
    public void RainButtonOpensOnlyWhenCooledDownWithRainsLeft()
    {
        StartAt(5);
        // HBRainNum is the cooldown left in seconds: 60 shows as 00:01:00 and the button stays
        // shut.
        GameManager.Instance.HBRainNum = 60;
        Wait(0.1f);
        Assert.Equal("00:01:00", TextAt("hbRainBtn/Text"));
        Click("hbRainBtn");
        Assert.IsType<HomePage>(Top);

        // No cooldown but no rains left gives the next-day text and a shut button; one rain left
        // opens it.
        GameManager.Instance.HBRainNum = 0;
        Data.hbRainNum = 0;
        Wait(0.1f);
        Assert.Equal("次日零点刷新", TextAt("hbRainBtn/Text"));
        Click("hbRainBtn");
        Assert.IsType<HomePage>(Top);

        Data.hbRainNum = 1;
        Wait(0.1f);
        Assert.Equal("可开启", TextAt("hbRainBtn/Text"));
        Click("hbRainBtn");
        var rain = Assert.IsType<HBRedPage>(Top);

        // The page's own envelope credits the amount it shows.
        Data.HbCoin = 10;
        // The page's own envelope view is shown by hand; opening it shows hbCoinnum followed by 元
        // and credits that amount.
        rain.hbPage.SetActive(true);
        Click("hbPage/openHBBtn");
        Assert.Equal(rain.hbCoinnum + "元", rain.openHbPage.GetComponentInChildren<Text>().text);
        Assert.Equal(10 + rain.hbCoinnum, Data.HbCoin, 3);
    }

    [Fact]
    public void TimerManagerRepeatedKeyExtendsRestartsOrRerunsTheFirstTimer()
    {
        GameHost.Boot(save);
        var timers = TimerManager.Instance;
        int done = 0, other = 0;
        Timer Other() => new Timer("t", 5, () => other++, () => other++, null);
        timers.AddTimer("t", new Timer("t", 1, null, () => done++, null));
        Wait(0.5f);
        // A key in use keeps the first timer, ignoring Other, and pushes its end later: added 0.5
        // s in, done is still 0 at 1.7 s and 1 at 2.1 s.
        timers.AddTimer("t", Other());
        Wait(1.2f);
        Assert.Equal(0, done);
        Wait(0.4f);
        Assert.Equal(1, done);

        // After it ends the same key reruns it from 2.1 s; the restart flag at 2.7 s starts it
        // over, so done reaches 2 only between the checks at 3.3 s and 3.8 s.
        timers.AddTimer("t", Other());
        Wait(0.6f);
        timers.AddTimer("t", Other(), true);
        Wait(0.6f);
        Assert.Equal(1, done);
        Wait(0.5f);
        Assert.Equal(2, done);
        Assert.Equal(0, other);

        timers.ReMoveAllTimer();
        // With all timers removed the key is free, so Other itself runs and one of its callbacks
        // fires within 0.1 s.
        timers.AddTimer("t", Other());
        Wait(0.1f);
        Assert.Equal(1, other);
    }
}
