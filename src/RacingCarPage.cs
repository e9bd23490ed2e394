/*
 * Runs a three-car betting race: the player toggles a car, opens the bet panel to stake up to five
 * chips across tiers worth 10, 20 and 30 points, then starts the race, normally after a rewarded
 * ad. StartRacing hands each car one of the rank lists one, two and three through GetPaiMing,
 * which draws from the shared paiming pool with odds set by the first-play flags, race count and
 * balance. StopRacing checks the chosen car, credits winnings and opens the win or fail panel.
 * AgainGame clears bets, choice, cars and timers. During a first play, guide highlights lead
 * through each button.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class RacingCarPage : BasePanel
{
    public Sprite[] carSprites;//头像
    public bool StartGame;//开始游戏开关。
    public Button suerBtn;//确认下注按钮。
    public RacingCar[] allCar;//所有的赛车。
    public List<string> one;//排名集合
    /// <summary>
    /// Rank lists for second and third place; GetPaiMing returns these list objects themselves.
    /// </summary>
    public List<string> two;
    public List<string> three;
    /// <summary>
    /// Set to -1 by AgainGame for no choice; InitUI skips the chosen-card display while it is -1.
    /// </summary>
    public int choose;//选择的赛车下标
    public Transform xZpanel;//下注界面
    /// <summary>
    /// Chip counts per tier; GetIntegral weighs index 0, 1 and 2 at 10, 20 and 30 points.
    /// </summary>
    public int[] xZnum;//下注的数量
    public Button beginBtn;//开始比赛按钮
    public Button giveUpBtn;
    public Transform carInfo;//赛车信息
    public Transform failPanel;//失败页面信息
    public Transform winPanel;//胜利页面
    public Button backBtn;
    public GameObject money;
    public Transform target;
    /// <summary>
    /// Ranks not yet handed out in the current race; StartRacing refills it, and each GetPaiMing
    /// call removes the rank it returns.
    /// </summary>
    List<int> paiming = new List<int>(3) { 1, 2, 3 };
    /// <summary>
    /// One roll from 0 to 99 per race, shared by all three GetPaiMing calls so the chosen car's win
    /// test and the other cars' exclusion of rank 1 agree.
    /// </summary>
    int rankInt;//几率
    /// <summary>
    /// Threshold from 5 to 40 inclusive, since the integer Random.Range excludes 41; used only
    /// after ten races.
    /// </summary>
    int gaiLv;
    public Text HBText;
    /// <summary>
    /// Balance label inside the bet panel; HBText is the one on the page itself.
    /// </summary>
    Text hbText;
    void Awake()
    {
        base.Awake();
        hbText = xZpanel.Find("hb").GetComponentInChildren<Text>();
        //判断是否是最开始玩赛车游戏的玩家，如果是的话弹出下注提示。
        carInfo.GetChild(0).GetComponent<Toggle>().onValueChanged.AddListener(x =>
        {
            // Only the first car's toggle drives the guide, pointing it at the confirm button.
            if (x && GameManager.Instance.data.isFristJoinCar)
            {
                UIRoot.Instance.UIGuidePanel.GetComponent<UIGuidePanel>().ShowGuideView(suerBtn.transform.GetComponent<RectTransform>(), "点击开始下注");
            }
        });
        // Back is ignored while a race runs, and a reset comes before leaving (InitUI needs the
        // page active) so the next visit starts clean.
        backBtn.onClick.AddListener(delegate ()
        {
            //游戏中不可返回。
            if (StartGame)
                return;
            AgainGame();
            UIManager.Instance.BackToLastPanel();
            UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().carTime = 59;
        });
        //观看视屏获得两倍奖励
        winPanel.Find("GetBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            // On a first play the payout is credited directly with no ad; otherwise it is credited
            // only in the ad's success callback. This credit comes on top of the one StopRacing
            // already made.
            if (GameManager.Instance.data.isFristJoinCar)
            {
                GameManager.Instance.data.isFristJoinCar = false;
                UIRoot.Instance.UIGuidePanel.GetComponent<UIGuidePanel>().CloseGuideView();
                GameManager.Instance.data.Hb += (GetIntegral() * ((float)choose + 2)) / 100;
                winPanel.gameObject.SetActive(false);
                AgainGame();
            }
            else
                ControlsBase<AdControl>.Instance.ShowRwAd("scs_jf_video", () =>
                {
                    GameManager.Instance.data.Hb += (GetIntegral() * ((float)choose + 2)) / 100;
                    winPanel.gameObject.SetActive(false);
                    AgainGame();
                }, () => { }, () => { });

            // Started on every press, whatever the ad later reports.
            StartCoroutine(GetHBCoinFun());
        });
        winPanel.Find("GiveUp").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AgainGame();
            winPanel.gameObject.SetActive(false);
        });
        failPanel.Find("tryAgain").GetComponent<Button>().onClick.AddListener(AgainGame);

        // Allocated before UpdateXzUI, which reads every entry.
        xZnum = new int[3];
        UpdateXzUI();

        suerBtn.onClick.AddListener(delegate ()
        {
            if (!IsChoose())
                return;
            if (GameManager.Instance.data.isFristJoinCar)
            {
                UIRoot.Instance.UIGuidePanel.GetComponent<UIGuidePanel>().ShowGuideView(xZpanel.Find("bg/").GetChild(0).Find("addBtn").transform.GetComponent<RectTransform>(), "选择下注筹码");
            }
            // If more than one toggle is on, the highest index ends up in choose.
            for (int i = 0; i < 3; i++)
            {
                if (carInfo.GetChild(i).GetComponent<Toggle>().isOn)
                {
                    choose = i;
                }
            }
            xZpanel.gameObject.SetActive(true);
        });
        xZpanel.Find("exitBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {//退出下注页面
            // Leaving the bet panel is blocked while isFrisrCar holds; otherwise leaving drops all
            // chips.
            if (!GameManager.Instance.data.isFrisrCar)
            {
                xZnum = new int[3];
                xZpanel.gameObject.SetActive(false);
                UpdateXzUI();
            }
        });
        for (int i = 0; i < 3; i++)
        {
            // Each closure needs its own copy: the loop variable is shared, so closures capturing
            // it would all see 3 and index past xZnum.
            int index = i;
            xZpanel.Find("bg/").GetChild(index).Find("addBtn").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                // Can caps the chips at five across all tiers.
                if (Can())
                {
                    if (GameManager.Instance.data.isFristJoinCar)
                    {
                        UIRoot.Instance.UIGuidePanel.GetComponent<UIGuidePanel>().ShowGuideView(beginBtn.transform.GetComponent<RectTransform>(), "");
                    }
                    xZnum[index] += 1;
                    UpdateXzUI();
                }
            });

            xZpanel.Find("bg/").GetChild(index).Find("cutBtn").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                // Keeps each tier's count from going below zero.
                if (xZnum[index] >= 1)
                {
                    xZnum[index] -= 1;
                    UpdateXzUI();
                }
            });
        }
        beginBtn.onClick.AddListener(delegate ()
        {
            // A race needs at least one chip.
            if (GetIntegral() == 0)
            {
                return;
            }
            // A first play starts at once without an ad.
            if (GameManager.Instance.data.isFristJoinCar)
            {
                StartRacing();
                UIRoot.Instance.UIGuidePanel.GetComponent<UIGuidePanel>().CloseGuideView();
                return;
            }
            // The race starts only in the ad's success callback; the two empty callbacks leave the
            // page waiting for another press.
            ControlsBase<AdControl>.Instance.ShowRwAd("scs_video", () =>
            {
                // The balance must cover the bet in yuan: 70 points need 0.70.
                if ((GameManager.Instance.data.Money - GetIntegral() / 100f) >= 0f)
                {
                    // Rounded to two decimals, so 50 points take 0.5; StartRacing below runs
                    // whether or not this deduction happened.
                    GameManager.Instance.data.Hb -= (float)Math.Round(GetIntegral() / 100f, 2);
                }
                StartRacing();
            }, () => { }, () => { });

        });
    }
    /// <summary>
    /// True when any of the first three car cards has its toggle on.
    /// </summary>
    public bool IsChoose()
    {
        for (int i = 0; i < 3; i++)
        {
            if (carInfo.GetChild(i).GetComponent<Toggle>().isOn)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Chips are cleared before InitUI so the chosen card's points show zero on entry.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        xZnum = new int[3];
        UpdateXzUI();
        InitUI();
    }

    /// <summary>
    /// 可以进行下注
    /// </summary>
    /// <returns></returns>
    public bool Can()
    {
        int number = 0;
        for (int i = 0; i < 3; i++)
        {
            number += xZnum[i];
        }
        if (number >= 5)
            return false;
        return true;
    }

    /// <summary>
    /// 刷新UI（下注数量）
    /// </summary>
    void UpdateXzUI()
    {
        for (int i = 0; i < 3; i++)
        {
            xZpanel.Find("bg/").GetChild(i).Find("num/Text").GetComponent<Text>().text = xZnum[i].ToString();
        }
    }
    /// <summary>
    /// 获取积分。
    /// </summary>
    /// <returns></returns>
    int GetIntegral()
    {
        return xZnum[0] * 10 + xZnum[1] * 20 + xZnum[2] * 30;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void InitUI()
    {
        if (GameManager.Instance.data.isFristJoinCar)
        {
            UIRoot.Instance.UIGuidePanel.GetComponent<UIGuidePanel>().ShowGuideView(carInfo.GetChild(0).transform.GetComponent<RectTransform>(), "选择下注赛车");
        }
        // While isFrisrCar holds, only tier 0 takes chips; later plays unlock tiers 1 and 2.
        if (GameManager.Instance.data.isFrisrCar)
        {
            for (int i = 1; i < 3; i++)
            {
                xZpanel.Find("bg/").GetChild(i).Find("addBtn").GetComponent<Button>().interactable = false;
                xZpanel.Find("bg/").GetChild(i).Find("cutBtn").GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            for (int i = 1; i < 3; i++)
            {
                xZpanel.Find("bg/").GetChild(i).Find("addBtn").GetComponent<Button>().interactable = true;
                xZpanel.Find("bg/").GetChild(i).Find("cutBtn").GetComponent<Button>().interactable = true;
            }
        }

        suerBtn.interactable = true;
        UpdateXzUI();
        // Each card is reset; cards other than the chosen one lock while a race runs and are
        // untoggled.
        for (int i = 0; i < 3; i++)
        {
            carInfo.GetChild(i).Find("Already").gameObject.SetActive(false);
            carInfo.GetChild(i).GetComponent<Toggle>().enabled = true;
            carInfo.GetChild(i).Find("Integral").GetComponent<Text>().text = "0 0 0";
            if (choose != i)
            {
                carInfo.GetChild(i).GetComponentInChildren<Toggle>().interactable = !StartGame;
                carInfo.GetChild(i).GetComponentInChildren<Button>().interactable = !StartGame;
                carInfo.GetChild(i).GetComponentInChildren<Toggle>().isOn = false;
            }
            // While isFrisrCar holds, only car 0 can be picked.
            if (GameManager.Instance.data.isFrisrCar && i > 0)
            {
                carInfo.GetChild(i).GetComponentInChildren<Toggle>().interactable = false;
                carInfo.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                carInfo.GetChild(i).GetComponentInChildren<Toggle>().isOn = false;

            }
        }
        // The guard keeps GetChild from being called with -1.
        if (choose != -1)
        {
            carInfo.GetChild(choose).Find("Already").gameObject.SetActive(StartGame);
            // Points are shown digit by digit: 70 gives "0 7 0".
            carInfo.GetChild(choose).Find("Integral").GetComponent<Text>().text = (GetIntegral() / 100) + " " + GetIntegral() / 10 % 10 + " " + GetIntegral() % 1;
        }
        hbText.text = GameManager.Instance.data.Money.ToString("f2") + "元";
        HBText.text = GameManager.Instance.data.Money.ToString("f2") + "元"; ;
    }

    /// <summary>
    /// 开始比赛（按钮）
    /// </summary>
    public void StartRacing()
    {
        // Counted before ranks are drawn, so GetPaiMing already sees this race in CarTimes.
        GameManager.Instance.data.CarTimes++;
        paiming = new List<int>(3) { 1, 2, 3 };
        xZpanel.gameObject.SetActive(false);
        // Set before InitUI so it locks the other cards and marks the chosen one as Already.
        StartGame = true;
        InitUI();
        for (int i = 0; i < 3; i++)
        {
            carInfo.GetChild(choose).GetComponent<Toggle>().enabled = false;
        }
        suerBtn.interactable = false;
        // Every Tires component under the page is started for the race.
        foreach (var item in transform.GetComponentsInChildren<Tires>())
        {
            item.StartT();
        }
        rankInt = Random.Range(0, 100);
        gaiLv = Random.Range(5, 41);
        // The chosen car draws its rank first, so a car set to lose always finds rank 2 or 3 left.
        for (int k = 0; k < 3; k++)
        {
            // Visits the chosen car first and wraps around, e.g. choose 2 gives order 2, 0, 1.
            int i = (choose + k) % 3;
            switch (i)
            {
                case 0:
                    allCar[i].info = GetPaiMing(i);
                    Debug.Log("第一辆车" + allCar[i].info[4]);
                    break;
                case 1:
                    allCar[i].info = GetPaiMing(i);
                    break;
                case 2:
                    allCar[i].info = GetPaiMing(i);
                    break;
            }
            // Each car is told to run right after it receives its rank list.
            allCar[i].Run(0);
        }
        transform.GetComponentInChildren<Map>().begin = true;
        AudioManager.Instance.PlaySourceLoop(SoundType.RacingCarDraw);
    }

    /// <summary>
    /// 获取排名
    /// </summary>
    /// <returns></returns>
    public List<string> GetPaiMing(int i)
    {
        // First play: the chosen car always takes rank 1, the others draw 2 or 3; removing 1 again
        // on later calls changes nothing.
        if (GameManager.Instance.data.isFrisrCar)
        {
            paiming.Remove(1);
            if (choose == i)
                return one;
            else
            {
                // Draws are made from a copy so that only the rank actually returned leaves the
                // shared pool.
                List<int> testpaiming = new List<int>();
                foreach (var item in paiming)
                    testpaiming.Add(item);
                var temp = testpaiming[Random.Range(0, testpaiming.Count)];
                if (temp == 2)
                {
                    paiming.Remove(2);
                    return two;
                }

                else if (temp == 3)
                {
                    paiming.Remove(3);
                    return three;
                }
            }
        }
        else if (GameManager.Instance.data.CarTimes <= 5 && GameManager.Instance.data.Money < 90)
        {
            if (choose == i)
            {
                if (rankInt < 80)
                {
                    paiming.Remove(1);
                    return one;
                }
                else
                {
                    List<int> testpaiming = new List<int>();
                    foreach (var item in paiming)
                        if (item != 1)
                            testpaiming.Add(item);
                    var temp = testpaiming[Random.Range(0, testpaiming.Count)];
                    if (temp == 2)
                    {
                        paiming.Remove(2);
                        return two;
                    }
                    else if (temp == 3)
                    {
                        paiming.Remove(3);
                        return three;
                    }
                }
            }
            else
            {
                List<int> testpaiming = new List<int>();
                foreach (var item in paiming)
                    testpaiming.Add(item);
                // When the chosen car won, rank 1 is dropped from this car's draw; otherwise this
                // car may take it.
                if (rankInt < 80)
                    testpaiming.Remove(1);
                var temp = testpaiming[Random.Range(0, testpaiming.Count)];
                if (temp == 1)
                {
                    paiming.Remove(1);
                    return one;
                }
                else if (temp == 2)
                {
                    paiming.Remove(2);
                    return two;
                }

                else if (temp == 3)
                {
                    paiming.Remove(3);
                    return three;
                }
            }
        }
        else if (GameManager.Instance.data.CarTimes > 5 && GameManager.Instance.data.CarTimes <= 10 && GameManager.Instance.data.Money < 90)
        {
            if (choose == i)
            {
                if (rankInt < 50)
                {
                    paiming.Remove(1);
                    return one;
                }
                else
                {
                    List<int> testpaiming = new List<int>();
                    foreach (var item in paiming)
                        if (item != 1)
                            testpaiming.Add(item);
                    var temp = testpaiming[Random.Range(0, testpaiming.Count)];
                    if (temp == 2)
                    {
                        paiming.Remove(2);
                        return two;
                    }
                    else if (temp == 3)
                    {
                        paiming.Remove(3);
                        return three;
                    }
                }
            }
            else
            {
                List<int> testpaiming = new List<int>();
                foreach (var item in paiming)
                    testpaiming.Add(item);
                if (rankInt < 50)
                    testpaiming.Remove(1);
                var temp = testpaiming[Random.Range(0, testpaiming.Count)];
                if (temp == 1)
                {
                    paiming.Remove(1);
                    return one;
                }
                else if (temp == 2)
                {
                    paiming.Remove(2);
                    return two;
                }

                else if (temp == 3)
                {
                    paiming.Remove(3);
                    return three;
                }
            }
        }
        else if ((GameManager.Instance.data.CarTimes > 10 && GameManager.Instance.data.Money < 90))
        {
            if (choose == i)
            {
                if (rankInt < gaiLv)
                {
                    paiming.Remove(1);
                    return one;
                }
                else
                {
                    List<int> testpaiming = new List<int>();
                    foreach (var item in paiming)
                        if (item != 1)
                            testpaiming.Add(item);
                    var temp = testpaiming[Random.Range(0, testpaiming.Count)];
                    if (temp == 2)
                    {
                        paiming.Remove(2);
                        return two;
                    }
                    else if (temp == 3)
                    {
                        paiming.Remove(3);
                        return three;
                    }
                }
            }
            else
            {
                List<int> testpaiming = new List<int>();
                foreach (var item in paiming)
                    testpaiming.Add(item);
                if (rankInt < gaiLv)
                    testpaiming.Remove(1);
                var temp = testpaiming[Random.Range(0, testpaiming.Count)];
                if (temp == 1)
                {
                    paiming.Remove(1);
                    return one;
                }
                else if (temp == 2)
                {
                    paiming.Remove(2);
                    return two;
                }

                else if (temp == 3)
                {
                    paiming.Remove(3);
                    return three;
                }
            }
        }
        else
        {
            if (choose == i)
            {
                List<int> testpaiming = new List<int>();
                foreach (var item in paiming)
                    if (item != 1)
                        testpaiming.Add(item);
                var temp1 = testpaiming[Random.Range(0, testpaiming.Count)];
                if (temp1 == 2)
                {
                    paiming.Remove(2);
                    return two;
                }
                else if (temp1 == 3)
                {
                    paiming.Remove(3);
                    return three;
                }
            }
            else
            {
                List<int> testpaiming = new List<int>();
                foreach (var item in paiming)
                    testpaiming.Add(item);
                if (GameManager.Instance.data.Money <= 35)
                    testpaiming.Remove(1);
                var temp = testpaiming[Random.Range(0, testpaiming.Count)];
                if (temp == 1)
                {
                    paiming.Remove(1);
                    return one;
                }
                else if (temp == 2)
                {
                    paiming.Remove(2);
                    return two;
                }

                else if (temp == 3)
                {
                    paiming.Remove(3);
                    return three;
                }
            }
        }
        // Reached only when no branch returned a list.
        return null;
    }

    public void StopRacing()
    {
        // Cleared and saved after the first race, so later races use the normal odds and unlocked
        // tiers.
        if (GameManager.Instance.data.isFrisrCar)
        {
            GameManager.Instance.data.isFrisrCar = false;
            GameManager.Instance.SaveData();
        }
        StartGame = false;
        // Stops the map with the now false StartGame.
        transform.GetComponentInChildren<Map>().begin = StartGame;
        foreach (var item in transform.GetComponentsInChildren<Tires>())
            item.Stop();
        for (int i = 0; i < 3; i++)
        {
            // Hides the third child of every car.
            allCar[i].transform.GetChild(2).gameObject.SetActive(false);
        }
        // The chosen car counts as winner when its GetX(4) equals 120.
        if (allCar[choose].GetX(4) == 120)
        {
            InitWinPanel();
            winPanel.gameObject.SetActive(true);
            // Payout is points times (choose + 2) over 100: 70 points on car 1 add 2.1.
            GameManager.Instance.data.Hb += (GetIntegral() * ((float)choose + 2)) / 100;
            GameManager.Instance.SaveData();
            AudioManager.Instance.PlaySourceEffect(SoundType.RacingCarWin);
        }
        else
        {
            failPanel.gameObject.SetActive(true);
            AudioManager.Instance.PlaySourceEffect(SoundType.Fail);
        }
    }

    /// <summary>
    /// Resets the whole round; choose becomes -1 before InitUI so no card stays marked.
    /// </summary>
    public void AgainGame()
    {
        xZnum = new int[3];
        StartGame = false;
        failPanel.gameObject.SetActive(false);
        choose = -1;
        InitUI();
        transform.GetComponentInChildren<Map>().InItUI();
        for (int i = 0; i < 3; i++)
        {
            allCar[i].InitCar();
        }
        // Clears every timer, including "W" from InitWinPanel.
        TimerManager.Instance.ReMoveAllTimer();
    }

    //胜利页面
    private void InitWinPanel()
    {
        // The win count goes up each time the win panel is prepared.
        GameManager.Instance.data.CarWinTimes++;
        if (GameManager.Instance.data.isFristJoinCar)
        {
            UIRoot.Instance.UIGuidePanel.ShowGuideView(winPanel.Find("GetBtn").GetComponent<RectTransform>(), "");
        }
        // Registers timer "W" with duration 2, whose callbacks show and hide GiveUp; GiveUp is
        // hidden right away.
        TimerManager.Instance.AddTimer("W", new Timer(2, () => { }, () => { winPanel.Find("GiveUp").gameObject.SetActive(true); }, () => { winPanel.Find("GiveUp").gameObject.SetActive(false); }), false);
        winPanel.Find("GiveUp").gameObject.SetActive(false);
        // Shows the same payout as StopRacing, formatted with two decimals: 70 points on car 1
        // read 2.10.
        winPanel.Find("Score").GetComponent<Text>().text = "获得          + " + ((GetIntegral() * (choose + 2)) / 100f).ToString("F2") + "元";
        winPanel.Find("Car").GetComponent<Image>().sprite = carSprites[choose];
    }

    void Start()
    {

    }
    /// <summary>
    /// Spawns ten coins, one per frame; each flies a straight path from (0, 128) through a random
    /// point (x from -200 to 199, y from 18 to 222) to the target in 0.8 seconds, shrinking to 0.8
    /// scale, and is destroyed on arrival.
    /// </summary>
    public IEnumerator GetHBCoinFun()
    {
        int i = 0;
        while (i < 10)
        {
            yield return null;
            GameObject item = Instantiate(money, transform);
            item.gameObject.SetActive(true);
            Vector2 pos1 = new Vector2(Random.Range(-200, 200), Random.Range(18, 223));

            //初始位置
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 128);
            //目标
            Vector2 pos3 = target.transform.localPosition;
            //路线
            Vector3[] path = { item.GetComponent<RectTransform>().anchoredPosition, pos1, pos3 };
            item.GetComponent<RectTransform>().DOScale(Vector3.one * 0.8f, 0.8f);
            item.GetComponent<RectTransform>().DOLocalPath(path, 0.8f, PathType.Linear, PathMode.Full3D)
                .OnComplete(() =>
                {
                    Destroy(item.gameObject);
                });
            i++;
        }
    }
    void Update()
    {
    }
}
