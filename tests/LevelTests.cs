// Level play, the win and lose flows, the ICE panel and the win page, then the rules they rest on:
// the level map reader and the envelope amounts.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Cars in LoadScene's list, in the order the level built them.
    /// </summary>
    static Car Car(int index)
    {
        return LoadScene.Instance.cars[index];
    }

    /// <summary>
    /// Loads level n the way a retry does.
    /// </summary>
    static void Load(int n)
    {
        // LoadLevel takes no number, so the level to build is set in Data.Level before the old one
        // is cleared; 0.1 s then passes before the test acts.
        Data.Level = n;
        LoadScene.Instance.ClaenLevel();
        GameManager.Instance.LoadLevel();
        Wait(0.1f);
    }

    static void Swipe(int car, string direction)
    {
        // A refused swipe fails at its call instead of at a later check.
        Assert.StartsWith("swiped", GameHost.Swipe(car.ToString(), direction));
    }

    /// <summary>
    /// Lets game time pass in small steps until done holds, failing after limit seconds.
    /// </summary>
    static void Until(Func<bool> done, float limit = 6)
    {
        // done is checked before each 0.1 s step, so an already true condition costs no time; past
        // limit seconds the assert fails.
        for (float t = 0; !done(); t += 0.1f)
        {
            Assert.True(t < limit, "timed out");
            Wait(0.1f);
        }
    }

    /// <summary>
    /// A win as the last car's arrival starts it: the envelope drops onto the home page.
    /// </summary>
    static void Win()
    {
        // DownHB is called straight away, so a win takes no cars out; 0.6 s covers the drop.
        Panel<HomePage>(UIPanelType.HOME_PAGE).DownHB();
        Wait(0.6f);
    }

    static string Popup(string path)
    {
        return TextAt("Popup/" + path);
    }

    [Fact]
    public void SwipesTakeCarsOutByTheRoadABumpStopsACarAndClearingAllWins()
    {
        Start();
        // Level 3's car 0 slides two rows down onto car 1.
        Load(3);
        Vector3 parked = Car(1).transform.position;
        // Car 0 stops in its lot near z 0 without reaching the road, car 1 is not pushed, and the
        // level loses its steady mark.
        Swipe(0, "down");
        Wait(1);
        Assert.False(Car(0).isInRoad);
        Assert.InRange(Car(0).transform.position.z, -0.2f, 0.2f);
        Assert.Equal(parked, Car(1).transform.position);
        Assert.False(LoadScene.Instance.isSteady);

        Load(1);
        // On level 1 car 0 reaches the road within 0.3 s; once car 1 also passes, the envelope
        // panel opens, red task 0 counts the level and the envelope shows the name it has on a new
        // save.
        Swipe(0, "up");
        Wait(0.3f);
        Assert.True(Car(0).isInRoad);
        Until(() => Car(0).isPass);
        Swipe(1, "up");
        Until(() => Top is HBPanel);
        Assert.True(Car(1).isPass);
        Assert.Equal(1, Data.RedTasks[0].progress);
        Assert.Equal("新人专属红包", Popup("closePanel/HBName"));

        // With every expression image showing, one more passing car shows none.
        var home = Panel<HomePage>(UIPanelType.HOME_PAGE);
        home.imgTrans.GetComponentsInChildren<UnityEngine.UI.Image>(true).ToList().ForEach(i => i.gameObject.SetActive(true));
        // The call must cope with no image left to show: any exception it logs fails the test in
        // Dispose.
        home.ShowExpressionImg(true, Car(1), Vector3.zero);
    }

    [Fact]
    public void TheEnvelopeOpensByAdDoublesAndItsExitLoadsLevelTwo()
    {
        Start();
        // From the sixth envelope on, doubling is offered; the sixth pays 2.88.
        Data.IsFristJoin = false;
        // Level 1 is cleared by swiping its two cars up; opening credits 2.88 and the ad doubles
        // the total to 5.76.
        Data.HbTimes = 6;
        Swipe(0, "up");
        Swipe(1, "up");
        Until(() => Top is HBPanel);
        Click("Popup/closePanel/openBtn");
        Assert.Equal("2.88 元已存入", Popup("openPanel/moenyText"));
        Assert.Equal(2.88f, Data.HbCoin, 3);
        Click("Popup/openPanel/adBtn");
        Assert.Equal("5.76 元已存入", Popup("openPanel/moenyText"));
        Assert.Equal(5.76f, Data.HbCoin, 3);
        // The exit leads home and loads level 2 with its three cars.
        Click("Popup/openPanel/Exit2");
        Assert.IsType<HomePage>(Top);
        Assert.Equal(2, Data.Level);
        Assert.Equal(3, LoadScene.Instance.cars.Count);

        // Opened by hand at x4 the button offers x4; the close callback runs once after doubling.
        int closed = 0;
        HBPanel.OpenHBPanel("", "", 1, 4, false, false, () => closed++);
        Click("Popup/closePanel/openBtn");
        Assert.Equal("hb_btn_x4", Top.GetComponent<HBPanel>().adBtn.GetComponent<UnityEngine.UI.Image>().sprite.name);
        Click("Popup/openPanel/adBtn");
        Click("Popup/openPanel/Exit2");
        Assert.Equal(1, closed);
    }

    [Fact]
    public void TheEnvelopeAfterLevelThreeLeadsToTheTreasuresAndAfterAPhoneLevelToThePhoneReward()
    {
        Start();
        // After level 3 the exit leads to the treasure page and the level number stays 3.
        Load(3);
        Win();
        Click("Popup/closePanel/openBtn");
        Click("Popup/openPanel/Exit2");
        Assert.IsType<TreasurePage>(Top);
        Assert.Equal(3, Data.Level);

        // Level 5 is the last reward left on the schedule.
        Data.phoneNum.RemoveRange(1, Data.phoneNum.Count - 1);
        Load(5);
        Win();
        Click("Popup/closePanel/openBtn");
        Click("Popup/openPanel/Exit2");
        Assert.IsType<GetPhonePanel>(Top);
        int cards = Data.phoneCards;
        Assert.Equal("华为mate40 Pro 碎片 x" + cards, TextAt("ms"));
        Click("getBtn");
        Assert.Empty(Data.phoneNum);
        Assert.IsType<HomePage>(Top);
        Assert.Equal(6, Data.Level);
        Win();
        Click("Popup/closePanel/openBtn");
        Click("Popup/openPanel/Exit2");
        Assert.IsType<TreasurePage>(Top);
    }

    [Fact]
    public void HittingTheWalkerOpensTheLosePageAfterItsFadeReviveResetsTheCarsAndRetryReloads()
    {
        Start();
        // Level 26's car 0 slides down along the walker's whole path.
        Load(26);
        Vector3 parked = Car(0).transform.position;
        Swipe(0, "down");
        Until(() => Top is LosePage);
        // The revive button refuses 2.5 s after the lose page is on top and is taken 0.6 s later.
        Wait(2.5f);
        Assert.StartsWith("refused", GameHost.Click("resurrectionBtn"));
        Wait(0.6f);
        Click("resurrectionBtn");
        Assert.IsType<HomePage>(Top);
        // Reviving parks car 0 back where it was and puts its child back at zero local offset.
        Assert.Equal(parked, Car(0).transform.position);
        Assert.Equal(Vector3.zero, Car(0).transform.GetChild(0).localPosition);

        Swipe(0, "down");
        Until(() => Top is LosePage);
        Car hit = Car(0);
        // Retry refuses at first and is taken after 5 s; it reloads level 26, so car 0 is a new
        // object in the same lot.
        Assert.StartsWith("refused", GameHost.Click("againBtn"));
        Wait(5);
        Click("againBtn");
        Wait(0.6f);
        Assert.IsType<HomePage>(Top);
        Assert.NotSame(hit, Car(0));
        Assert.Equal(parked, Car(0).transform.position);
        Assert.Equal(26, Data.Level);
    }

    [Fact]
    public void AfterASkippedEnvelopeTheNextWinOffersTheICEPanel()
    {
        Start();
        // As after the first envelope: the next one pays 18.88.
        Data.IsFristJoin = false;
        Data.HbTimes = 2;
        Win();
        Assert.Equal("现金红包", Popup("closePanel/HBName"));
        // The close button is pressed only after 4.2 s; skipping the envelope still moves on to
        // level 2 and sets WillICE to 1.
        Wait(4.2f);
        Click("Popup/closePanel/close");
        Assert.IsType<HomePage>(Top);
        Assert.Equal(2, Data.Level);
        Assert.Equal(1, Data.WillICE);

        // The next win shows the ICE panel in place of the envelope, offering the 18.88;
        // collecting credits it and moves to level 3.
        Win();
        Assert.IsType<ICEPanel>(Top);
        Assert.Equal("18.88元", TextAt("getText"));
        Click("getBtn");
        Assert.Equal(18.88f, Data.HbCoin, 3);
        Assert.IsType<HomePage>(Top);
        Assert.Equal(3, Data.Level);
    }

    [Fact]
    public void TheWinPagePaysTheLevelCoinsAndTheFinishedTasks()
    {
        Start();
        // At 4 of 5 levels, this win completes task 0.
        Data.tasks[0].progress = 4;
        int coins = Data.Coin;
        // Right after an opened envelope the page skips the interstitial once, and clears the mark.
        HBPanel.isOpenHB = true;
        UIManager.Instance.PushPanel(UIPanelType.WIN_PAGE);
        Assert.False(HBPanel.isOpenHB);
        int levelCoin = int.Parse(TextAt("coinText"));
        Assert.InRange(levelCoin, 14, 25);
        // The balance gains the level coins, 14 to 25, plus 150 from the finished tasks; the ad
        // button offers ten times the level coins.
        Assert.Equal(coins + levelCoin + 150, Data.Coin);
        Assert.Equal("完成关卡数量（5/5）", TextAt("Task/Task0/TaskText"));
        Assert.True(Top.transform.Find("Task/Task0/Gou").gameObject.activeSelf);
        Assert.Equal("开出汽车数量（2/50）", TextAt("Task/Task1/TaskText"));
        Assert.Equal("+50", TextAt("Task/Task1/Coin/Text"));
        Assert.Equal("平稳通过关卡数（1/10）", TextAt("Task/Task2/TaskText"));
        Assert.Equal((levelCoin * 10).ToString(), TextAt("adButton/Text"));
        // After 2.6 s the skin progress shows 25%, and closing goes home on level 2.
        Wait(2.6f);
        Assert.Equal("25%", TextAt("skin/skinProgressText"));
        Click("closeBtn");
        Wait(0.6f);
        Assert.IsType<HomePage>(Top);
        Assert.Equal(2, Data.Level);
    }

    [Fact]
    public void TheMapReaderMakesCarsByColourRailingsOnTheBorderPropsInsideAndTheWalkersPath()
    {
        Start();
        LoadScene.Instance.ClaenLevel();
        Wait(0.1f);
        // The texture is loaded straight from Resources after a clear, so only level 34's map is
        // built.
        LoadScene.Instance.LoadLevel(Resources.Load<Texture2D>("Level/34"));

        // Level 34 is 9 by 9, so pixel (x, y) stands at (x - 4, y - 4).
        var cars = LoadScene.Instance.cars.Select(c => (c.carLenth, c.carState, c.transform.position)).ToArray();
        // Five cars in map order, each as length, CarState and centre; every centre sits at y 0.5.
        Assert.Equal(new[]
        {
            (2, CarState.Z, new Vector3(2.5f, 0.5f, -1.5f)),
            (4, CarState.X, new Vector3(-0.5f, 0.5f, -1.5f)),
            (3, CarState.X, new Vector3(0f, 0.5f, 1.5f)),
            (2, CarState.Z, new Vector3(-2.5f, 0.5f, 0.5f)),
            (2, CarState.Z, new Vector3(-2.5f, 0.5f, 2.5f)),
        }, cars);

        var railing = LoadScene.Instance.transform.Find("Railing");
        var items = Enumerable.Range(0, railing.childCount).Select(i => railing.GetChild(i)).ToList();
        // The map's border holds 15 railings; the other two children are props at (0, 0, 0) and
        // (-1, 0, -3), and the item at (4, 0, -2) is turned 90°.
        Assert.Equal(15, items.Count(t => t.name.StartsWith("Railing")));
        var props = items.Where(t => !t.name.StartsWith("Railing")).Select(t => t.position).ToList();
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(-1, 0, -3) }, props);
        Assert.Equal(90, items.Single(t => t.position == new Vector3(4, 0, -2)).eulerAngles.y, 3);

        var walker = LoadScene.Instance.transform.Find("Woman").GetComponentInChildren<Woman>();
        // The walker's path runs along x 2 from z 0 to z 3, then along z 3 from x 1 to x -1, one
        // cell apart.
        Assert.Equal(new[]
        {
            new Vector3(2, 0, 0), new Vector3(2, 0, 1), new Vector3(2, 0, 2), new Vector3(2, 0, 3),
            new Vector3(1, 0, 3), new Vector3(0, 0, 3), new Vector3(-1, 0, 3)
        }, walker.posList);
    }

    [Fact]
    public void EnvelopeAmountsFollowTheOpenedCountThenTheBalanceBands()
    {
        Start();
        float[] fixedAmounts = { 18.88f, 10.88f, 6.66f, 3.88f, 2.88f };
        Data.HbCoin = 50;
        // HbTimes 2 to 6 pick fixed amounts in order whatever the balance: times 6 reads index 4,
        // 2.88.
        for (int times = 2; times <= 6; times++)
        {
            Data.HbTimes = times;
            Assert.Equal(fixedAmounts[times - 2], GameManager.Instance.RandomHB());
        }

        // From 7 on the amount is drawn: each band's balance must give 20 draws inside its range,
        // for RandomHBNum and RandomHB alike.
        Data.HbTimes = 7;
        var hb = new (float money, float lo, float hi)[]
        {
            (20, 3.8f, 4.68f), (50, 1.7f, 2.3f), (68, 1f, 1.5f), (77, 0.58f, 0.97f), (80, 0.28f, 0.52f),
            (85, 0.11f, 0.23f), (90, 0f, 0.12f), (93, 0.03f, 0.07f), (97, 0.01f, 0.01f), (99, 0f, 0f)
        };
        var hbNum = new (float money, float lo, float hi)[]
        {
            (50, 1.8f, 2.88f), (70, 1f, 2.5f), (85, 0.5f, 1f), (87, 0.1f, 0.3f), (95, 0.001f, 0.001f)
        };
        // The balances take no change once the money is over 98, so the bands run upward.
        foreach (var (bands, roll) in new[] { (hbNum, (Func<float>)GameManager.Instance.RandomHBNum), (hb, GameManager.Instance.RandomHB) })
        {
            foreach (var band in bands)
            {
                Data.HbCoin = band.money;
                for (int i = 0; i < 20; i++)
                    Assert.InRange(roll(), band.lo, band.hi);
            }
        }
        Data.HbCoin = 50;
        Data.Hb = 1;
        // Writing Hb moves the balance too: with HbCoin at 50, Hb 1 reads back as HbCoin 99 and Hb
        // 0.
        Assert.Equal((99f, 0f), (Data.HbCoin, Data.Hb));
    }
}
