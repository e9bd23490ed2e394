/*
 * The home panel of a Unity game, driven by three sources: button listeners registered in Awake,
 * Unity lifecycle callbacks, and a per-frame Update. Most buttons open another panel through
 * UIManager, usually behind a check on the cars held by RoadManager and LoadScene, and some
 * actions first play a rewarded ad through AdControl. All persistent state is read from and
 * written to GameManager.Instance.data. UpdateUI redraws labels, red-dot badges and unlock states
 * from that data, and runs on enter, on resume and after a level skip. Update advances a dividend
 * counter, a once-a-day stats refresh, the red-packet rain countdown and the racing-car countdown.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomePage : BasePanel
{
    public Text cashTipText;
    public Button reStartBtn;
    public Button signBtn;
    public Button sceneBtn;
    public Button houseBtn;
    public Button carBtn;
    public Button hbRainBtn;
    public Transform imgTrans;
    public Text titleLevelNum;
    public Text hbCoinText;
    public Button hbBtn;
    public Button turntableBtn;//转盘按钮
    public Button taskBtn;     //任务按钮
    public Button rankBtn;//排行榜按钮

    public Sprite rankTrueBtn;  //解锁排行榜按钮图片
    public Sprite rankFalseBtn; //未解锁排行榜按钮图片
    public RectTransform coinAnimation;
    public GameObject hbG;
    public UITip tip;
    [HideInInspector]
    public GameObject cameraAndLight;
    public Tween coinTween;

    public bool canCar = true;

    //新手提示
    public Transform tipLevelOne;
    public Transform hbCoinTrans;   //进度条的 “钱”

    public Button settingBtn;
    public Button sigBtn;
    public Text cashText;//msg 还差xxx关才能提现
    public Button racingCarBtn;
    /// <summary>
    /// Reset to 0 in OnClickHbFlyBtn; not advanced anywhere in this class.
    /// </summary>
    public float hbTime = 0;
    public Sprite hbOnSprite;
    public Sprite hbOffSprite;
    /// <summary>
    /// Set to "month/day" in OnEnter only, so it keeps the day the panel was entered;
    /// RefreshDividendData compares it with data.refreshDate.
    /// </summary>
    public string nowDay;
    public Transform FH;//分红Transform
    /// <summary>
    /// Seconds left on the racing-car countdown; Update decreases it only once data.CarTimes is 5
    /// or more.
    /// </summary>
    public float carTime = 0;//Team界面倒计时
    /// <summary>
    /// Seconds since the last dividend tick; RefreshDividendData adds frame time and resets it, and
    /// OnEnter resets it to 0.
    /// </summary>
    public float times = 0;//分红用次数

    public Button phoneBtn;
    public Text phoneText;   //提示信息

    protected override void Awake()
    {
        phoneBtn.onClick.AddListener(delegate ()
        {
            // phone_iconu is sent only on the first click: the flag is cleared and saved right
            // away, so later clicks skip this block and send only phone_iconp.
            if (GameManager.Instance.data.phone_iconu)
            {
                GameManager.Instance.data.phone_iconu = false;
                GameManager.Instance.SaveData();
                ControlsBase<AdControl>.Instance.SendEvent("phone_iconu");
            }
            ControlsBase<AdControl>.Instance.SendEvent("phone_iconp");
            SwitchToPage(UIPanelType.PHONE_PANEL);
        });
        racingCarBtn.onClick.AddListener(delegate ()
        {
            canCar = true;
            SwitchToPage(UIPanelType.RACINGCAR_PAGE);
        });
        SetTarget();
        sigBtn.onClick.AddListener(delegate ()
        {
            SwitchToPage(UIPanelType.SIGN_PAGE);
        });
        settingBtn.onClick.AddListener(ShowSetting);
        // Child 0 of the settings button is the sound toggle and child 1 is the vibration toggle;
        // ShowSetting, SoundBtn and ShockBtn use the same indices.
        settingBtn.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(SoundBtn);
        settingBtn.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(ShockBtn);
        hbBtn.onClick.AddListener(delegate ()
        {
            SwitchToPage(UIPanelType.CASH_PAGE);

        });
        reStartBtn.onClick.AddListener(ReStartLevel);
        signBtn.onClick.AddListener(delegate ()
        {
            SwitchToPage(UIPanelType.SIGN_PAGE);
        });
        sceneBtn.onClick.AddListener(delegate ()
        {
            SwitchToPage(UIPanelType.SCENE_PAGE);
        });
        carBtn.onClick.AddListener(delegate ()
        {
            SwitchToPage(UIPanelType.SCENE_PAGE);
        });
        houseBtn.onClick.AddListener(SwitchToHousePage);
        turntableBtn.onClick.AddListener(delegate ()
        {
            SwitchToPage(UIPanelType.TURNTABLE_PAGE);
        });
        hbRainBtn.onClick.AddListener(delegate ()
        {
            SwitchToHBRainPage();
            // The button's UIZoom pulse is stopped when clicked, whether or not SwitchToHBRainPage
            // actually opens the page.
            hbRainBtn.transform.GetComponent<UIZoom>().Stop();
        });
        rankBtn.onClick.AddListener(delegate ()
        {
            SwitchToPage(UIPanelType.RANK_PAGE);
        });
        taskBtn.onClick.AddListener(delegate ()
        {
            SwitchToPage(UIPanelType.REDTASK_PAGE);
        });
        // Runs after every listener above is registered and before the base panel's Awake.
        GameManager.Instance.ButtonAddSound(transform);
        base.Awake();
    }
    public void ShowSetting()
    {
        settingBtn.transform.GetChild(0).gameObject.SetActive(true);
        settingBtn.transform.GetChild(1).gameObject.SetActive(true);
        settingBtn.transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPosX(-105, 0.5f);
        settingBtn.transform.GetChild(1).GetComponent<RectTransform>().DOAnchorPosX(-210, 0.5f);

        // The position is read right after the opening tweens are started, so a negative x means
        // the two toggles were already slid out; closing tweens back to 0 are then started, and
        // they hide both toggles when done, which makes a second click fold the menu away.
        if (settingBtn.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x < 0)
        {
            settingBtn.transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f);

            settingBtn.transform.GetChild(1).GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f).OnComplete(delegate ()
            {
                settingBtn.transform.GetChild(0).gameObject.SetActive(false);
                settingBtn.transform.GetChild(1).gameObject.SetActive(false);
            });
        }
        // Each toggle's child 0 is its on-marker, synced to the saved flag every time the menu is
        // opened or closed.
        settingBtn.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(GameManager.Instance.data.IsSound);
        settingBtn.transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(GameManager.Instance.data.IsShock);
    }

    /// <summary>
    /// Flips data.IsSound and refreshes its on-marker; the change is only written to data, not
    /// saved here.
    /// </summary>
    public void SoundBtn()
    {
        if (GameManager.Instance.data.IsSound)
        {
            GameManager.Instance.data.IsSound = false;
        }
        else
        {
            GameManager.Instance.data.IsSound = true;
        }
        settingBtn.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(GameManager.Instance.data.IsSound);
    }

    public void ShockBtn()
    {
        if (GameManager.Instance.data.IsShock)
        {
            GameManager.Instance.data.IsShock = false;

        }
        else
        {
            GameManager.Instance.data.IsShock = true;
        }
        settingBtn.transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(GameManager.Instance.data.IsShock);
    }

    //设置资源分红目标
    public void SetTarget()
    {
        // A target of 0 marks a task with no target yet, so this fills only unset tasks.
        // Random.Range on ints excludes the maximum: randomMin 3 and randomMax 6 yield 3, 4 or 5.
        // Equal bounds yield the minimum, and a result of 0 leaves the task unset until the next
        // call.
        for (int i = 0; i < GameManager.Instance.data.RedTasks.Length; i++)
        {
            if (GameManager.Instance.data.RedTasks[i].target == 0)
            {
                int target = UnityEngine.Random.Range(GameManager.Instance.data.RedTasks[i].randomMin, GameManager.Instance.data.RedTasks[i].randomMax);
                GameManager.Instance.data.RedTasks[i].target = target;
            }
        }
    }

    /// <summary>
    /// Opens the page only when every car in RoadManager has passed and at least one car in
    /// LoadScene has not. A car still on the road or a fully cleared level blocks it. An empty
    /// RoadManager list counts as all passed.
    /// </summary>
    private void SwitchToPage(UIPanelType type)
    {
        bool canOpen = true;

        foreach (Car car in RoadManager.Instance.cars)
        {
            if (car.isPass == false)
            {
                canOpen = false;
                break;
            }
        }

        if (canOpen == true)
        {
            bool allSceneCarsPassed = true;
            foreach (Car car in LoadScene.Instance.cars)
            {
                if (car.isPass == false)
                {
                    allSceneCarsPassed = false;
                    break;
                }
            }
            if (allSceneCarsPassed)
            {
                canOpen = false;
            }
        }

        if (canOpen)
        {
            UIManager.Instance.PushPanel(type);
        }
    }

    /// <summary>
    /// 当前是否能够领取红包
    /// </summary>
    /// <returns></returns>
    public bool CanGetHB()
    {
        // The loop runs over carMoneyGet's length and uses the same index into Cars, so Cars must
        // be at least as long. True when any car that is owned has its money not yet taken.
        for (int i = 0; i < GameManager.Instance.data.carMoneyGet.Length; i++)
        {
            if (GameManager.Instance.data.Cars[i] && !GameManager.Instance.data.carMoneyGet[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 切换到Car界面
    /// </summary>
    private void SwitchToCarPage()
    {
        UIManager.Instance.PushPanel(UIPanelType.CAR_PAGE);
    }
    /// <summary>
    /// 切换到红包雨界面
    /// </summary>
    private void SwitchToHBRainPage()
    {
        Debug.Log("123");
        // Same car check as SwitchToPage, followed by two extra conditions before the page can
        // open.
        bool canOpen = true;

        foreach (Car car in RoadManager.Instance.cars)
        {
            if (car.isPass == false)
            {
                canOpen = false;
                break;
            }
        }

        if (canOpen == true)
        {
            bool allSceneCarsPassed = true;
            foreach (Car car in LoadScene.Instance.cars)
            {
                if (car.isPass == false)
                {
                    allSceneCarsPassed = false;
                    break;
                }
            }
            if (allSceneCarsPassed)
            {
                canOpen = false;
            }
        }
        if (canOpen)
        {
            // Needs rain uses left in data.hbRainNum and the countdown GameManager.HBRainNum to
            // have run out. The page is pushed only inside the ad's success callback; the other
            // two callbacks are empty, so a skipped or failed ad leaves the home page as it is.
            if (GameManager.Instance.data.hbRainNum > 0 && GameManager.Instance.HBRainNum <= 0)
            {
                ControlsBase<AdControl>.Instance.ShowRwAd("hby_video", delegate ()
                {
                    UIManager.Instance.PushPanel(UIPanelType.HBRED_PAGE);
                }, () => { }, () => { });
            }
        }
    }
    /// <summary>
    /// 切换到转盘界面
    /// </summary>
    private void SwitchToTurntablePage()
    {
        UIManager.Instance.PushPanel(UIPanelType.TURNTABLE_PAGE);
    }
    private void SwithToCashPage()
    {
        UIManager.Instance.PushPanel(UIPanelType.CASH_PAGE);
    }
    void Start()
    {
        // A HouseScene object with a SheXiangJi child must exist when Start runs, or this line
        // throws; SwitchToHousePage later switches to this camera.
        cameraAndLight = GameObject.Find("HouseScene").transform.Find("SheXiangJi").gameObject;
        CheckData();
    }
    /// <summary>
    /// 重玩当前关
    /// </summary>
    public void ReStartLevel()
    {
        // The current level is cleared before the interstitial ad is requested and the level is
        // reloaded.
        LoadScene.Instance.ClaenLevel();
        ControlsBase<AdControl>.Instance.ShowIntAd("restart_game", null, null);
        GameManager.Instance.LoadLevel();
    }

    /// <summary>
    /// 检查数据
    /// </summary>
    private void CheckData()
    {
        // The day key is "year/month/day", so the same date a year later is a new day.
        string time = DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day;
        // A new date key resets progress and claim state of the first three daily tasks, which
        // needs data.tasks to hold at least three, and records the date so the reset happens once
        // per day.
        if (!GameManager.Instance.data.DaysList.Contains(time))
        {
            for (int i = 0; i < 3; i++)
            {
                GameManager.Instance.data.tasks[i].progress = 0;
                GameManager.Instance.data.tasks[i].isGet = false;
                GameManager.Instance.SaveData();
            }
            GameManager.Instance.data.DaysList.Add(time);
            GameManager.Instance.SaveData();
        }
        // Days is indexed by DaysList's positions, so it must be at least as long. The first
        // unsigned day shows the sign-in red dot, may open the sign-in page, and returns; the dot
        // ends hidden only when each recorded day is signed.
        for (int i = 0; i < GameManager.Instance.data.DaysList.Count; i++)
        {
            if (GameManager.Instance.data.Days[i] == false)
            {
                sigBtn.transform.GetChild(0).gameObject.SetActive(true);
                //如果每日签到开启设置为false
                if (GameManager.Instance.data.IsFristJoin == false)
                {
                    UIManager.Instance.PushPanel(UIPanelType.SIGN_PAGE);
                }
                return;
            }
            else
            {
                sigBtn.transform.GetChild(0).gameObject.SetActive(false);
            }
        }

    }
    

    /// <summary>
    /// 轻点一处，抛抛抛
    /// </summary>
    public void ADTipBtn()
    {
        // The tip is enabled only from the ad's success callback; the analytics event with the
        // current level is sent right after the ad request, however the ad ends.
        ControlsBase<AdControl>.Instance.ShowRwAd("point_video", delegate ()
        {
            TipSuccess();
        }, () => { }, () => { });
        ControlsBase<AdControl>.Instance.SendUMengMsg("point", GameManager.Instance.data.Level.ToString());
    }

    public void TipSuccess()
    {
        // Shows the tip view and hands it to TipManager, then sets isTip so TipManager treats tips
        // as active.
        tip.gameObject.SetActive(true);
        TipManager.Instance.uiTip = tip;
        TipManager.Instance.isTip = true;
    }

    /// <summary>
    /// 点击跳关卡按钮
    /// </summary>
    private void ADSkipBtn()
    {
        // SkipSuccess runs only when the rewarded ad succeeds; the skip event is sent either way.
        ControlsBase<AdControl>.Instance.ShowRwAd("skip_video", SkipSuccess, () => { }, () => { });
        ControlsBase<AdControl>.Instance.SendUMengMsg("skip", GameManager.Instance.data.Level.ToString());
    }

    /// <summary>
    /// 跳关卡成功
    /// </summary>
    private void SkipSuccess()
    {
        LoadScene.Instance.ClaenLevel();
        // The level number is raised before UpdateUI so the title and "levels left" labels already
        // show the new level.
        GameManager.Instance.data.Level++;
        TipManager.Instance.isTip = false;
        UpdateUI();
        // Loading is deferred by one frame after ClaenLevel through WaitLoadLevel instead of
        // calling LoadLevel here.
        StartCoroutine(WaitLoadLevel());
    }

    public bool IsShow()
    {
        for (int i = 0; i < GameManager.hbDataManager.carDatas.Count; i++)
        {
            if (GameManager.Instance.data.Coin > GameManager.hbDataManager.carDatas[i].levelCostMoney)
            {
                return true;
            }
        }
        return true;
    }

    IEnumerator WaitLoadLevel()
    {
        // Unity treats a yielded plain value like 1 the same as null, so this waits exactly one
        // frame.
        yield return 1;

        GameManager.Instance.LoadLevel();
    }

    /// <summary>
    /// 切换到签到界面
    /// </summary>
    private void SwitchToSignPage()
    {
        // Same car check as SwitchToPage, fixed to the sign-in page.
        bool canOpen = true;

        foreach (Car car in RoadManager.Instance.cars)
        {
            if (car.isPass == false)
            {
                canOpen = false;
                break;
            }
        }

        if (canOpen == true)
        {
            bool allSceneCarsPassed = true;
            foreach (Car car in LoadScene.Instance.cars)
            {
                if (car.isPass == false)
                {
                    allSceneCarsPassed = false;
                    break;
                }
            }
            if (allSceneCarsPassed)
            {
                canOpen = false;
            }
        }

        if (canOpen)
        {
            UIManager.Instance.PushPanel(UIPanelType.SIGN_PAGE);
        }
    }
    /// <summary>
    /// 切换到商城界面
    /// </summary>
    private void SwitchToShopPage()
    {
        UIManager.Instance.PushPanel(UIPanelType.RANK_PAGE);

        bool canOpen = true;

        foreach (Car car in RoadManager.Instance.cars)
        {
            if (car.isPass == false)
            {
                canOpen = false;
                break;
            }
        }

        if (canOpen == true)
        {
            bool allSceneCarsPassed = true;
            foreach (Car car in LoadScene.Instance.cars)
            {
                if (car.isPass == false)
                {
                    allSceneCarsPassed = false;
                    break;
                }
            }
            if (allSceneCarsPassed)
            {
                canOpen = false;
            }
        }

        if (canOpen)
        {
            UIManager.Instance.PushPanel(UIPanelType.SCENE_PAGE);
        }
    }
    /// <summary>
    /// 切换到房子界面
    /// </summary>
    private void SwitchToHousePage()
    {
        // During the first three levels the house is locked: a tip slides up 200 units over half a
        // second, then is hidden, moved back to its start position, and the house button becomes
        // clickable again.
        if (GameManager.Instance.data.Level <= 3)
        {

            tipLevelOne.gameObject.SetActive(true);
            tipLevelOne.GetComponent<RectTransform>().DOAnchorPosY(200, 0.5f).OnComplete(delegate ()
            {
                tipLevelOne.gameObject.SetActive(false);
                tipLevelOne.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                houseBtn.GetComponent<Image>().raycastTarget = true;
            });
        }
        else
        {
            bool canOpen = true;

            foreach (Car car in RoadManager.Instance.cars)
            {
                if (car.isPass == false)
                {
                    canOpen = false;
                    break;
                }
            }

            if (canOpen == true)
            {
                bool allSceneCarsPassed = true;
                foreach (Car car in LoadScene.Instance.cars)
                {
                    if (car.isPass == false)
                    {
                        allSceneCarsPassed = false;
                        break;
                    }
                }
                if (allSceneCarsPassed)
                {
                    canOpen = false;
                }
            }

            if (canOpen)
            {
                UIManager.Instance.PushPanel(UIPanelType.HOUSE_PAGE, false);
                HouseScene.Instance.UpdateHouse();
                // The house camera rig is activated and the main camera deactivated, so the house
                // view renders in place of the game view; its parent is scaled back to one.
                cameraAndLight.SetActive(true);
                Camera.main.gameObject.SetActive(false);
                cameraAndLight.transform.parent.localScale = Vector3.one;
            }
        }

    }
    public override void OnEnter()
    {
        base.OnEnter();
        // Restarting the dividend timer and recording today's month/day here means
        // RefreshDividendData compares against the day the page was entered.
        times = 0;
        nowDay = DateTime.Now.Month + "/" + DateTime.Now.Day;
        hbRainBtn.transform.GetComponent<UIZoom>().Stop();
        // The house button is made clickable and active before UpdateUI, and is hidden again at
        // the end of OnEnter.
        houseBtn.transform.GetComponent<Image>().raycastTarget = true;
        Debug.Log(name + "Enter");
        houseBtn.gameObject.SetActive(true);
        UpdateUI();


        // On level 1 the panel calls its own pause handler right after entering.
        if (GameManager.Instance.data.Level == 1)
        {
            OnPause();
        }

        if (GameManager.Instance.data.Level <= 3)
        {
            Debug.Log("TipLevel:" + GameManager.Instance.data.Level);
            TipSuccess();
        }
        else
        {
            TipManager.Instance.isTip = false;
        }
        // The house button leaves OnEnter hidden, whatever UpdateUI decided for it.
        houseBtn.gameObject.SetActive(false);
    }

    IEnumerator OpneNewPeopleRed()
    {
        yield return null;
    }

    /// <summary>
    /// 手动刷新UI 
    /// </summary>
    public void UpdateUI()
    {
        UpDateFHUI();
        phoneBtn.transform.GetChild(0).gameObject.SetActive(GameManager.Instance.data.Lottery > 0); //开启

        // Shows how many levels remain until the next phone piece: with phoneNum[0] at 10 and
        // Level 7, it reads 10 - 7 + 1 = 4.
        if (GameManager.Instance.data.phoneNum.Count > 0)
            phoneText.text = "再通过<size=50><color=#F51D1D>" + (GameManager.Instance.data.phoneNum[0] - GameManager.Instance.data.Level + 1) + "</color></size>关可获取手机碎片";

        // Before the first withdrawal the threshold is level 5: at Level 3 it says 2 levels left;
        // at 5 or more it says withdrawal is available. Once isGetMoney is set, the text points to
        // tasks instead.
        cashTipText.text = GameManager.Instance.data.isGetMoney ? "完成任务可提现" :
            (GameManager.Instance.data.Level >= 5 ? "可立即提现" : "还差" + (5 - GameManager.Instance.data.Level) + "关可提现");

        // Same rule as in CheckData: the sign-in dot stays on as soon as an unsigned day is found,
        // and is off only when each day is signed.
        for (int i = 0; i < GameManager.Instance.data.DaysList.Count; i++)
        {
            if (GameManager.Instance.data.Days[i] == false)
            {

                sigBtn.transform.GetChild(0).gameObject.SetActive(true);
                break;
            }
            else
            {
                sigBtn.transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        // The withdrawal threshold is level 12 before the first withdrawal and 100 after: at Level
        // 9 with isGetMoney false the label says 12 - 9 = 3 levels left.
        cashText.text = GameManager.Instance.data.Level >= (GameManager.Instance.data.isGetMoney ? 100 : 12  ) ? "可立即提现" :
            "还差  <color=#FF0000><size=60>" + ((GameManager.Instance.data.isGetMoney ? 100 : 12) - GameManager.Instance.data.Level) + "</size></color>  关可提现";

        titleLevelNum.text = "关卡 " + GameManager.Instance.data.Level;
        hbCoinText.text = (GameManager.Instance.data.HbCoin + GameManager.Instance.data.RedTaskHB + GameManager.Instance.data.Hb).ToString("f2");
        #region 车辆升级花费
        int nowCar = GameManager.Instance.data.NowCar;
        // The upgrade cost is initCost plus levelCostMoney times the current car's level: 100 + 50
        // × 3 = 250 for a car at level 3.
        carBtn.transform.GetChild(0).GetComponent<Text>().text = "下一级             " + (GameManager.hbDataManager.carDatas[nowCar].initCost
        + GameManager.hbDataManager.carDatas[nowCar].levelCostMoney * GameManager.Instance.data.carsLevel[nowCar]);
        #endregion  
        //排行榜按钮更新
        rankBtn.interactable = GameManager.Instance.data.Level >= 4;
        if (GameManager.Instance.data.Level < 4)
        {
            rankBtn.GetComponent<Image>().enabled = true;
            rankBtn.transform.GetChild(0).gameObject.SetActive(false);
            rankBtn.transform.GetChild(1).gameObject.SetActive(false);
            rankBtn.transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            rankBtn.GetComponent<Image>().enabled = false;
            rankBtn.transform.GetChild(0).gameObject.SetActive(true);
            rankBtn.transform.GetChild(1).gameObject.SetActive(true);
            rankBtn.transform.GetChild(2).gameObject.SetActive(true);
        }

        // Only the first four houses are checked; a house counts when its red-packet count is
        // under 5 and it has packets to show.
        bool houseHasHb = false;
        for (int i = 0; i < 4; i++)
        {
            if (GameManager.Instance.data.houseHbNum[i] < 5 && GameManager.Instance.data.houseHbShowNum[i] > 0)
            {
                houseHasHb = true;
            }
        }
        houseBtn.transform.GetChild(0).gameObject.SetActive(houseHasHb);
        turntableBtn.transform.GetChild(2).gameObject.SetActive(GameManager.Instance.data.TurntableNum > 0);
        // The task button disappears once the earned task red-packet amount reaches 20, and its
        // dot shows when IsGetTask finds a task to claim.
        taskBtn.transform.gameObject.SetActive(GameManager.Instance.data.RedTaskHB < 20);
        taskBtn.transform.GetChild(0).gameObject.SetActive(IsGetTask());
        carBtn.transform.GetChild(1).gameObject.SetActive(CanGetHB());
        // The house unlocks after level 4, while the rank button above unlocks at level 4; the
        // house guide marker shows only when the house is unlocked and data.IsGuide is set.
        houseBtn.interactable = GameManager.Instance.data.Level > 4;  //=>房子
        houseBtn.transform.GetChild(1).gameObject.SetActive(GameManager.Instance.data.Level > 4 && GameManager.Instance.data.IsGuide);
    }


    /// <summary>
    /// 播放领取红包到天上
    /// </summary>
    public void ShowSkyHbAnimation()
    {
        // The end state of this method: child 3 at full scale, child 4 hidden by zero scale, child
        // 2 shown, the on sprite set, the panel interactable and the time scale back to 1.
        hbCoinTrans.GetChild(3).localScale = Vector3.one;
        hbCoinTrans.GetChild(4).localScale = Vector3.zero;


        GetComponent<CanvasGroup>().interactable = false;
        hbCoinTrans.GetComponent<Image>().sprite = hbOffSprite;

        Time.timeScale = 1f;
        hbCoinTrans.GetChild(2).gameObject.SetActive(true);
        hbCoinTrans.GetComponent<Image>().sprite = hbOnSprite;
        GetComponent<CanvasGroup>().interactable = true;
    }
    public void OnClickHbFlyBtn()
    {
        // The fly-red-packet indicator is hidden and switched to its off sprite before the ad
        // plays, so it stays off whether or not the ad succeeds.
        hbTime = 0;

        hbCoinTrans.GetChild(2).gameObject.SetActive(false);
        hbCoinTrans.GetComponent<Image>().sprite = hbOffSprite;


        // On success the red-packet panel opens with an amount from GameManager.RandomHB.
        ControlsBase<AdControl>.Instance.ShowRwAd("tjhb_video", delegate ()
        {
            HBPanel.OpenHBPanel("", "hby_double_video", GameManager.Instance.RandomHB(), 1, true, false);
        }, () => { }, () => { });
    }
    /// <summary>
    /// 用于刷新红包雨界面数值
    /// </summary>
    public void Update()
    {
        RefreshDividendData();//每秒更新分红数据

        // The rain countdown runs only while this panel is on top of UIManager's stack, so it
        // stops while another page is open over the home page.
        if (UIManager.Instance.mPanelStack.Peek() == this)
        {
            if (GameManager.Instance.data.hbRainNum <= 0)
            {
                hbRainBtn.GetComponentInChildren<Text>().text = "次日零点刷新";
            }
            else
            {
                // GameManager.HBRainNum holds the countdown in seconds and is lowered by frame
                // time.
                GameManager.Instance.HBRainNum -= UnityEngine.Time.deltaTime;

                int seconds = Mathf.CeilToInt(GameManager.Instance.HBRainNum);

                seconds = Mathf.Clamp(seconds, 0, 10000);
                // Whole seconds are rounded up and capped at 10000: 125.3 s becomes 126 and shows
                // as 00:02:06.
                TimeSpan span = new TimeSpan(0, 0, seconds);
                hbRainBtn.GetComponentInChildren<Text>().text = span.ToString();

                if (seconds <= 0)
                {
                    hbRainBtn.GetComponentInChildren<Text>().text = "可开启";

                }

                if (GameManager.Instance.HBRainNum <= 0)
                {
                    // (sin + 1) × 0.1 + 0.8 makes the scale pulse between 0.8 and 1.0, about 0.8
                    // cycles per second.
                    float scale = (Mathf.Sin(Time.time * 5) + 1) * 0.1f + 0.8f;

                    hbRainBtn.transform.localScale = new Vector3(scale, scale, 0);
                }
            }
        }
        // With fewer than 5 racing-car runs the button only pulses; from 5 on it follows the
        // carTime countdown.
        if (GameManager.Instance.data.CarTimes < 5)
        {
            #region Team界面随机刷新倒计时
            float scale = (Mathf.Sin(Time.time * 5) + 1) * 0.1f + 0.8f;
            racingCarBtn.transform.localScale = new Vector3(scale, scale, 0);
            #endregion
        }
        else
        {
            #region Team界面抽卡倒计时
            // While time remains the button is held at normal scale, shows "0:" plus the rounded
            // seconds (42.6 shows "0:43") and is disabled; when it reaches 0 it pulses and is
            // enabled.
            carTime -= Time.deltaTime;
            if (carTime <= 0)
            {
                racingCarBtn.GetComponentInChildren<Text>().text = "可开启";
                float scale = (Mathf.Sin(Time.time * 5) + 1) * 0.1f + 0.8f;
                racingCarBtn.transform.localScale = new Vector3(scale, scale, 0);
                racingCarBtn.GetComponent<Button>().enabled = true;
            }
            else
            {
                if (racingCarBtn.transform.localScale != Vector3.one)
                {
                    racingCarBtn.transform.localScale = Vector3.one;
                }
                racingCarBtn.GetComponentInChildren<Text>().text = "0:" + carTime.ToString("0");
                racingCarBtn.GetComponent<Button>().enabled = false;
            }
            #endregion
        }
    }
    public void UpDateFHUI()
    {
        // Assumes the dividend has exactly three digits before the point: 123.45 formats to
        // "123.45", removing index 3 drops the point and leaves "12345", and the five digits fill
        // FH's first five Text children.
        List<char> str = new List<char>(GameManager.Instance.data.peopleDividend.ToString("f2").ToCharArray());
        str.RemoveAt(3);  //去掉小数点
        for (int i = 0; i < 5; i++)
        {
            FH.GetChild(i).GetComponent<Text>().text = str[i].ToString();
        }
    }
    private void RefreshDividendData()
    {
        //累计时间，超过随机间隔时更新
        times += Time.deltaTime;
        // The integer Random.Range draws a new limit from 4 to 8 on each frame, so a tick lands
        // after somewhere between 4 and 9 seconds; each tick adds 0.02 to 0.06, saves and redraws
        // the digits.
        if (times > UnityEngine.Random.Range(4, 9))
        {
            times = 0;
            //更新 people资源分红
            GameManager.Instance.data.peopleDividend += UnityEngine.Random.Range(0.02f, 0.06f);
            GameManager.Instance.SaveData();
            UpDateFHUI();
        }
        //如果当前时间不等于刷新时间   刷新
        if (nowDay != GameManager.Instance.data.refreshDate)
        {
            //拟定中午十二点 刷新数据
            if (System.DateTime.Now.Hour >= 12)
            {
                // Runs at most once per recorded day, and only from noon on: yesterday's income
                // joins the history, a new one from 1500 to 1999 is drawn, output rises by 1 to 5
                // plus data.goldCar, and people by 2 to 5.
                GameManager.Instance.data.refreshDate = nowDay;
                GameManager.Instance.data.historicalIncome += GameManager.Instance.data.yesterdayIncome;
                GameManager.Instance.data.yesterdayIncome = UnityEngine.Random.Range(1500, 2000);
                GameManager.Instance.data.todayOutput += UnityEngine.Random.Range(1 + GameManager.Instance.data.goldCar, 6 + GameManager.Instance.data.goldCar);
                GameManager.Instance.data.allPeople += UnityEngine.Random.Range(2, 6);
                GameManager.Instance.SaveData();
            }
        }
    }
    /// <summary>
    /// 切换到排行榜界面
    /// </summary>
    public void SwitchToRankPage()
    {
        UIManager.Instance.PushPanel(UIPanelType.RANK_PAGE);
    }
    /// <summary>
    /// 转到任务页面
    /// </summary>
    public void SwitchToTaskPage()
    {
        UIManager.Instance.PushPanel(UIPanelType.REDTASK_PAGE);
    }

    /// <summary>
    /// 检查商城红点
    /// </summary>
    private void CheckShopBtn()
    {
        // The shop dot shows when the coins reach the amount GameManager.GetShopMoney returns.
        sceneBtn.transform.GetChild(0).gameObject.SetActive(GameManager.Instance.data.Coin >= GameManager.Instance.GetShopMoney());
    }

    /// <summary>
    /// 判断是否有可领取的任务
    /// </summary>
    /// <returns></returns>
    public bool IsGetTask()
    {
        foreach (RedTask task in GameManager.Instance.data.redTasks)
        {
            // A target of 0 means SetTarget has not filled it, so such tasks never count as
            // claimable.
            if (task.progress >= task.target && task.target != 0)
                return true;
        }
        return false;
    }

    public override void OnExit()
    {
        base.OnExit();
        Debug.Log(name + "Exit");
    }

    public override void OnPause()
    {
        base.OnPause();
        Debug.Log(name + "Pause");
    }

    public override void OnResume()
    {
        base.OnResume();
        Debug.Log(name + "OnResume");
        // Tips are cleared first, then enabled again by TipSuccess only during the first three
        // levels.
        TipManager.Instance.isTip = false;
        UpdateUI();
        if (GameManager.Instance.data.Level <= 3)
        {
            Debug.Log("TipLevel:" + GameManager.Instance.data.Level);
            TipSuccess();
        }
        else
        {
            TipManager.Instance.isTip = false;
        }

        // On level 4, while isFristJoinCar is still set, the guide overlay points at the
        // racing-car button.
        if (GameManager.Instance.data.Level == 4 && GameManager.Instance.data.isFristJoinCar == true)
        {
            UIRoot.Instance.UIGuidePanel.GetComponent<UIGuidePanel>().ShowGuideView(racingCarBtn.transform.GetComponent<RectTransform>(), "");
        }
    }

    /// <summary>
    /// 显示表情包
    /// </summary>
    public void ShowExpressionImg(bool win, Car car, Vector3 direction)
    {
        // Returns null when every pooled image under imgTrans is active; then none is shown.
        Transform tran = GetExpressionTrans();
        if (tran == null)
        {
            return;
        }
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(car.transform.position);
        Vector2 canvasSize = UIRoot.Instance.GetComponent<RectTransform>().sizeDelta;

        //使UI跟随车辆移动
        Vector2 screenPos = new Vector2();
        // Moves the origin from the screen's corner to its centre, then scales by canvas size over
        // screen size: on a 1440×2560 screen with a 1080×1920 canvas, a car at (1440, 1280) gives
        // (720, 0) and then (540, 0). This assumes the image is anchored at the canvas centre.
        screenPos.x = screenPoint.x - Screen.width / 2;
        screenPos.y = screenPoint.y - Screen.height / 2;

        //转换为UGUI坐标
        Vector2 realPos = new Vector2();
        realPos.x = screenPos.x * (canvasSize.x / Screen.width);
        realPos.y = screenPos.y * (canvasSize.y / Screen.height);

        tran.GetComponent<RectTransform>().anchoredPosition = realPos;//UI位置

        // Random.Range on ints excludes the maximum, so a win picks image 1 to 5 from Img/Good and
        // a loss picks 1 to 8 from Img/Bad, such as "Img/Bad/7".
        int randomIndex = UnityEngine.Random.Range(1, (win == true ? 5 + 1 : 8 + 1));//随机生成一张表情包图片

        string url = "Img/";//资源所在路径

        url += (win == true ? "Good/" : "Bad/") + randomIndex;

        tran.GetComponent<Image>().sprite = Resources.Load<Sprite>(url);
        tran.GetComponent<Image>().SetNativeSize();

        tran.gameObject.SetActive(true);
        // A 10 degree turn played twice as a yoyo rocks the image out and back, while the scale
        // shrinks to 0.3 over half a second; the image is then deactivated, which returns it to
        // the pool.
        tran.DOBlendableRotateBy(new Vector3(0, 0, 10), 0.2f, RotateMode.Fast).SetLoops(2, LoopType.Yoyo);
        tran.DOScale(Vector3.one * 0.3f, 0.5f).OnComplete(delegate ()
        {
            tran.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 获得表情包
    /// </summary>
    private Transform GetExpressionTrans()
    {
        // Inactive children must be included because the free pool entries are exactly the hidden
        // ones; the first inactive image is reused.
        foreach (Image item in imgTrans.GetComponentsInChildren<Image>(true))
        {
            if (item.gameObject.activeSelf == false)
            {
                return item.transform;
            }
        }
        return null;
    }
    /// <summary>
    /// 播放飞金币动画
    /// </summary>
    public void PlayCoinAnimation(Car car)
    {
    }

    public void DownHB()
    {
        // The template is copied under this panel and activated, since the template itself may be
        // inactive.
        GameObject hb = Instantiate(hbG, transform);
        hb.gameObject.SetActive(true);
        // Starts near (-39, 345) with up to 15 units of random offset, flies to the panel centre
        // in half a second, then opens the red-packet panel and destroys the copy.
        hb.GetComponent<RectTransform>().anchoredPosition = new Vector2(-39, 345) + UnityEngine.Random.insideUnitCircle * 15;
        hb.transform.GetComponent<RectTransform>().DOAnchorPos(Vector3.zero, 0.5f).OnComplete(delegate ()
        {

            HBPanel.OpenHBPanel("hb_video", "hb_double_video", GameManager.Instance.RandomHB(), 2, false, true);
            Destroy(hb);
        });
    }
}
