/*
 * Shows a red-packet reward panel in a closed or an opened state, credits the packet amount to the
 * player's HbCoin, and then returns to the level flow or to a caller's callback. Callers go
 * through the static OpenHBPanel. It stores the amount, multiplier, ad points and callback in
 * static fields before the panel is pushed, so OnEnter and the button handlers read the values
 * from the latest call. Opening a packet credits the base amount once, and the doubling ad adds
 * the rest, up to amount times multiplier. ExitHB decides what comes next: after a win it advances
 * the level or diverts to the phone or treasure panel; otherwise it goes back and runs the
 * callback.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class HBPanel : BasePanel
{

    public Button       cashBtn;
    public Button       openBtn;
    public Transform    closePanel;
    public Transform    openPanel;
    public Button       exitBtn;
    public Text         moenyText;
    /// <summary>
    /// Amount of the current packet, set by OpenHBPanel and reset to 0 in OnExit. It is static so
    /// it can be set before the panel instance enters.
    /// </summary>
    public static float moeny;
    public static float hbDoublingNum;
    public static bool  isOpen;
    public static float multipleN;
    /// <summary>
    /// True when the packet follows a won level. ExitHB then advances the level flow instead of
    /// invoking callback.
    /// </summary>
    public static bool isWin;
    /// <summary>
    /// Runs when a non-win packet closes, or once right after a successful doubling ad, which then
    /// clears it.
    /// </summary>
    public static Action callback;

    // 是开启钱包页面
    public static bool isOpenHB;
    /// <summary>
    /// Ad placement names passed to ShowRwAd for the open ad and the doubling ad.
    /// </summary>
    public static string openPoint;
    public static string doublePoint;
    private Button           ExitBtn;
    private Text             openCashTip;
    private Text             closeCashTip;
    public  Sprite[]         btnSprite;
    public  Button           adBtn;
    public  Button           freeBtn;
    public  GameObject       hbIcon;
    public  GameObject       money;
    public  GameObject       target;
    /// <summary>
    /// Seconds left on the closed panel before its close button appears. OnEnter resets it to 4 and
    /// ShowExit steps it down.
    /// </summary>
    private int              countdown =  4;

    #region 开启红包金额动画
    /// <summary>
    /// Spawns ten coin clones, one per frame. Each flies from (0,128) through a random point (x in
    /// -200..199, y in 18..222, since integer Random.Range excludes the upper bound) to the target,
    /// shrinking to 0.8 scale over 0.8 seconds, and is then destroyed.
    /// </summary>
    public IEnumerator GetHBCoinFun()
    {
        for (int i = 0; i < 10; i++)
        {
            yield return null;
            GameObject coin = Instantiate(money,transform);
            coin.gameObject.SetActive(true);
            Vector2 center = new Vector2(Random.Range(-200, 200), Random.Range(18, 223));
            coin.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,128);
            Vector2 targetPos = target.transform.localPosition;
            Vector3 [] path = new Vector3[]{
                coin.GetComponent<RectTransform>().anchoredPosition,
                center,
                targetPos
            };

            coin.GetComponent<RectTransform>().DOScale(Vector3.one * 0.8f, 0.8f);
            coin.GetComponent<RectTransform>().DOLocalPath(path, 0.8f).OnComplete(()=> {
                Destroy(coin.gameObject);
            });
        }
    }
    #endregion
    
    #region 退出红包金额界面并且奖励
    /// <summary>
    /// 退出红包界面
    /// </summary>
    public void ExitHB()
    {
        if (isWin)
        {
            LoadScene.Instance.ClaenLevel();
            // phoneNum holds the levels that award phone fragments, in order. If its first entry
            // equals the current level, the phone panel takes over and advances the level in its
            // own BackToWin, so this path returns before the increment below.
            if (GameManager.Instance.data.phoneNum.Count > 0 && GameManager.Instance.data.phoneNum[0] == GameManager.Instance.data.Level)
            {
                UIManager.Instance.PushPanel(UIPanelType.GETPHONE_PANEL,true);
                return;
            }
            // Every third level, for example Level 9, opens the treasure page instead, and this
            // path also returns without advancing the level here.
            if (GameManager.Instance.data.Level %3 == 0)
            {
                UIManager.Instance.PushPanel(UIPanelType.TREASURE_PAGE,true);
                return;
            }
            Parameter();//参数控制
            GameManager.Instance.data.Level++;
            GameManager.Instance.LoadLevel();
            UIManager.Instance.BackToLastPanel();
        }
        else
        {
            // Non-win path. The callback is already null here if the doubling ad ran it.
            UIManager.Instance.BackToLastPanel();
            callback?.Invoke();
        }

    }
    #endregion

    #region 初始化按钮事件
    protected override void Awake()
    {
        base.Awake();

        closeCashTip = closePanel.Find("Coin").GetComponent<Text>();//关闭界面 东升后能提现的文本
        openCashTip = openPanel.Find("Coin").GetComponent<Text>();//开启红包界面 还剩多少可提现
        ExitBtn = openPanel.Find("Exit2").GetComponent<Button>();

        cashBtn.onClick.AddListener(() =>
        {
            UIManager.Instance.PushPanel(UIPanelType.CASH_PAGE,true);
            // Leaving the cash page continues with ExitHB, so the level flow or the callback still
            // runs.
            UIManager.Instance.GetPanel(UIPanelType.CASH_PAGE).GetComponent<CashPage>().acton = ()  =>
            {
                ExitHB();
            };
        });
        ExitBtn.onClick.AddListener(() =>
        {
            
            ExitHB();
        });


        closePanel.Find("close").GetComponent<Button>().onClick.AddListener(() =>
        {
            // With ICEHB set, each close without opening raises WillICE. OpenHBPanel compares
            // WillICE against a threshold and shows the ICE panel instead once it is exceeded.
            if (GameManager.Instance.data.ICEHB)
            {
                GameManager.Instance.data.WillICE++;
            }
            ExitHB();
            isOpenHB = false;
        });

        exitBtn.onClick.AddListener(() =>
        {
            if (GameManager.Instance.data.ICEHB)
            {
                GameManager.Instance.data.WillICE++;
            }
            ExitHB();
        });


        openBtn.onClick.AddListener(() =>
        {
            // First-time players open without an ad. Everyone else must finish the rewarded ad at
            // openPoint, whose success callback is OpenFun.
            if (GameManager.Instance.data.IsFristJoin)
            {
                OpenFun();
                return;
            }

            AdControl.Instance.ShowRwAd(openPoint, OpenFun, () => { }, () => { });
        });

        adBtn.onClick.AddListener(() =>
        {
            AdControl.Instance.ShowRwAd(doublePoint, () =>  //播放开启红包界面点击一次红包后的广告
            {
                // The base amount was already credited on opening, so only the missing part is
                // added. Amount 0.50 with multiplier 3 adds 1.00, and the label then shows 1.50.
                GameManager.Instance.data.HbCoin += moeny * (multipleN - 1);
                callback?.Invoke();
                // Run once: ExitHB would run it again.
                callback = null;
                adBtn.gameObject.SetActive(false);

                // Moves the exit button up to where the hidden ad button was; OnEnter puts it back
                // at -360.
                ExitBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -306);

                openPanel.Find("GoldenFinger").gameObject.SetActive(false);

                moenyText.text = (moeny * multipleN).ToString("f2") + " 元已存入";
                openPanel.Find("nowMoney").GetComponent<Text>().text = GameManager.Instance.data.Money.ToString("f2") +" 元";
                StartCoroutine(GetHBCoinFun());
            }, () => { }, () => { });


        });

    }
    #endregion

    /// <summary>
    /// Opens a closed packet. StopAllCoroutines ends the ShowExit countdown, so the close button is
    /// not revealed on the hidden closed panel. The regular block and the first-join block exclude
    /// each other, because IsFristJoin is checked before the first-join block clears it.
    /// </summary>
    public void OpenFun()
    {
        GameManager.Instance.data.HbTimes++;
        GameManager.Instance.data.WillICE = 0;
        StopAllCoroutines();
        isOpenHB = true;
        closePanel.gameObject.SetActive(false);
        openPanel.gameObject.SetActive(true);
        if (!GameManager.Instance.data.IsFristJoin)
        {
            GameManager.Instance.data.redTasks[4].progress++;
            GameManager.Instance.SaveData();
            // Multiplier 1 has nothing to double, so the ad button is hidden and the cash button
            // shown. Values 2 to 4 pick the ad button sprite for that multiplier, and any other
            // value leaves the button unchanged.
            switch (multipleN)
            {
                case 1:
                {
                    adBtn.gameObject.SetActive(false);
                    cashBtn.gameObject.SetActive(true);
                    Invoke("ShowClose", 1.5f);
                }
                    break;
                case 2:
                    adBtn.GetComponent<Image>().sprite = btnSprite[0];
                    break;
                case 3:
                    adBtn.GetComponent<Image>().sprite = btnSprite[1];
                    break;
                case 4:
                    adBtn.GetComponent<Image>().sprite = btnSprite[2];
                    break;
            }

            GameManager.Instance.data.HbCoin += moeny;
        }

        if (GameManager.Instance.data.IsFristJoin)
        {
            AdControl.Instance.SendEvent("fix_hb_show",GameManager.Instance.data.HbTimes.ToString());
            AdControl.Instance.SendEvent("fix_hb_get",GameManager.Instance.data.HbTimes.ToString());
            openPanel.Find("GoldenFinger").gameObject.SetActive(true);
            cashBtn.gameObject.SetActive(true);
            moenyText.text = "8.88 元";
            // A first join always grants a fixed 8.88, whatever moeny holds.
            GameManager.Instance.data.HbCoin += 8.88f;
            GameManager.Instance.data.IsFristJoin = false;
            adBtn.gameObject.SetActive(false);
            UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().UpdateUI();
            Invoke("ShowClose", 1.5f);
        }
        else
        {
            Invoke("ShowClose",3f);
        }
        openPanel.Find("nowMoney").GetComponent<Text>().text = GameManager.Instance.data.Money.ToString("f2")+" 元";
    }

    public void ClosePanel()
    {
        StartCoroutine(GetHBCoinFun());
    }

    /// <summary>
    /// Invoked by name after a delay, so the exit button shows only after the opened packet has
    /// been on screen for a while.
    /// </summary>
    public void ShowClose()
    {
        exitBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Counts down by restarting itself each second instead of looping. From 4 it shows 3, 2, 1, 0;
    /// on reaching 0 it hides the counter and, for returning players, shows the close button about
    /// four seconds after starting.
    /// </summary>
    IEnumerator ShowExit()
    {
        yield return new WaitForSeconds(1f);
        countdown--;
        closePanel.Find("Countdown").GetComponentInChildren<Text>().text = countdown.ToString();
        if (countdown >=1)
        StartCoroutine(ShowExit());
        if (countdown == 0)
        {
            closePanel.Find("Countdown").gameObject.SetActive(false);
            if (!GameManager.Instance.data.IsFristJoin)
                closePanel.Find("close").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 打开红包界面
    /// </summary>
    /// <param name="openPoint">打开界面的点位</param>
    /// <param name="doublePoint">再点击红包界面的点位</param>
    /// <param name="moneyN">红包金额</param>
    /// <param name="multiple">双倍系数</param>
    /// <param name="isOpenN">false 关闭红包界面  true 打开红包界面</param>
    /// <param name="action">关闭红包界面回调函数</param>
    public static void OpenHBPanel(string openPoint,string doublePoint,  float moneyN, float multiple, bool isOpenN = false,
        bool isWinB = false, Action action = null)
    {
        HBPanel.openPoint = openPoint;
        HBPanel.doublePoint = doublePoint;
        callback = action;
        isWin = isWinB;
        multipleN = multiple;
        moeny = moneyN;
        isOpen = isOpenN;

        // The threshold is 0 for the first six packets and 1 after that. With HbTimes 3, a WillICE
        // of 1 diverts to the ICE panel; with HbTimes 7 it takes 2. The ICE panel receives the
        // same win flag and callback.
        if (GameManager.Instance.data.WillICE > (GameManager.Instance.data.HbTimes > 6?1:0))
        {
            ICEPanel.OpenICE(isWinB,callback);
        }
        else
        {
            UIManager.Instance.PushPanel(UIPanelType.HB_PAENL);
        }
    }

    #region 显示界面动画
    public override void OnEnter()
    {
        base.OnEnter();
        // The first five packets are never doubled, whatever multiplier the caller passed.
        if (GameManager.Instance.data.HbTimes <=5)
        {
            multipleN = 1;
        }

        adBtn.interactable = true;
        ExitBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -360);
        closePanel.Find("Countdown").gameObject.SetActive(false);
        countdown = 4;
        cashBtn.gameObject.SetActive(false);
        isOpenHB = false;
        openPanel.Find("GoldenFinger").gameObject.SetActive(true);
        exitBtn.gameObject.SetActive(false);
        closePanel.Find("close").gameObject.SetActive(false);
        // Starts the content at zero scale for the grow-in tween at the end of this method.
        transform.GetChild(0).localScale = Vector3.zero;

        Debug.Log("红包金额：" + moeny);
        moenyText.text = moeny.ToString("f2") + " 元已存入";
        openPanel.Find("nowMoney").GetComponent<Text>().text  = GameManager.Instance.data.Money.ToString("f2") + " 元";
        adBtn.gameObject.SetActive(true);
        // With isOpen set, the packet is shown already opened and credited right away. This
        // repeats the bookkeeping of OpenFun without any open ad.
        if (isOpen)
        {
            GameManager.Instance.data.HbTimes++;
            GameManager.Instance.data.WillICE = 0;
            GameManager.Instance.data.HbCoin += moeny;
            if (GameManager.Instance.data.IsFristJoin)
            {
                adBtn.gameObject.SetActive(false);
            }

            closePanel.gameObject.SetActive(false);
            openPanel.gameObject.SetActive(true);

            switch (multipleN)
            {
                case 1:
                {
                    adBtn.gameObject.SetActive(false);
                    cashBtn.gameObject.SetActive(true);
                    Invoke("ShowClose", 1.5f);
                }
                    break;
                case 2:
                    adBtn.GetComponent<Image>().sprite = btnSprite[0];
                    Invoke("ShowClose", 4f);
                break;
                case 3:
                    adBtn.GetComponent<Image>().sprite = btnSprite[1];
                    Invoke("ShowClose", 4f);
                break;
                case 4:
                    adBtn.GetComponent<Image>().sprite = btnSprite[2];
                    Invoke("ShowClose", 4f);
                break;
            }

            openPanel.Find("nowMoney").GetComponent<Text>().text = GameManager.Instance.data.Money.ToString("f2") + " 元";

            // Remaining amount to the 100 withdrawal threshold over HbCoin, RedTaskHB and Hb,
            // floored at 0. A total of 92.5 reads 7.50.
            openCashTip.text = "再赚取" + (100f - (GameManager.Instance.data.HbCoin + GameManager.Instance.data.RedTaskHB + GameManager.Instance.data.Hb) > 0 ? 100f - (GameManager.Instance.data.HbCoin + GameManager.Instance.data.RedTaskHB + GameManager.Instance.data.Hb) : 0f).ToString("f2") + "元可提现";
        }
        else
        {
            // Tip for the closed state. isGetMoney takes priority; otherwise level 15 or more
            // allows withdrawal, and level 12 reads as 3 levels short.
            closeCashTip.text = GameManager.Instance.data.isGetMoney?"完成任务可提现":(GameManager.Instance.data.Level >=15 ? "可立即提现":"还差"+(15 - GameManager.Instance.data.Level)+ "关可提现");
            
            closePanel.gameObject.SetActive(true);
            openPanel.gameObject.SetActive(false);
            if (GameManager.Instance.data.IsFristJoin)
            {
                // For new players this overwrites the tip set above, since it targets the same
                // Coin text.
                closePanel.Find("Coin").GetComponent<Text>().text = "最大可获得100元红包";
                closePanel.Find("HBName").GetComponent<Text>().text = "新人专属红包";
            }
            else
            {
                closePanel.Find("HBName").GetComponent<Text>().text = "现金红包";
                // Only returning players get the countdown that reveals the close button.
                StartCoroutine(ShowExit());
            }
        }
        transform.GetChild(0).DOScale(Vector3.one,1).OnComplete(() =>
        {
            closePanel.Find("Countdown").gameObject.SetActive(!GameManager.Instance.data.IsFristJoin);
        });


    }
    #endregion

    #region 退出关闭红包界面变回初始状态
    /// <summary>
    /// Returns the panel to its closed, zero-scale state so the next OnEnter starts from scratch.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        moeny = 0;
        hbDoublingNum = 0;

        closePanel.gameObject.SetActive(true);
        openPanel.gameObject.SetActive(false);

        exitBtn.gameObject.SetActive(false);

        transform.GetChild(0).localScale = Vector3.zero;
    }
    #endregion

    #region 参数控制
    /// <summary>
    /// Fetches the level_win server setting and decides whether to show an interstitial after a won
    /// level. The message is expected as start#interval: with 5#3, Levels 5, 8 and 11 show the ad
    /// and Level 12 does not. A parse failure or an interval of 0, which throws on the modulo,
    /// falls into the catch and skips the ad. An empty message also skips it, while a failed
    /// request shows the ad anyway.
    /// </summary>
    public static void Parameter()
    {
        Debug.Log("后台参数控制");

        AndroidControl.Callback showResultCallBack = () =>
        {
        };
        AndroidControl.Callback closeCallBack = () =>
        {
            if (AndroidControl.Instance.serverMessage != "")
            {
                try
                {
                    
                    print("胜利插屏回调");
                    string[] showIntAd = AndroidControl.Instance.serverMessage.Split('#');
                    int level = int.Parse(showIntAd[0]);
                    int number = int.Parse(showIntAd[1]);
                    int result = GameManager.Instance.data.Level - level;
                    if (result >= 0 && result % number == 0)
                    {
                        AdControl.Instance.ShowIntAd("level_win",showResultCallBack);
                    }
                    else
                    {
                        showResultCallBack?.Invoke();
                    }
                }
                catch (Exception)
                {
                    Debug.LogError("胜利插屏异常");
                    showResultCallBack?.Invoke();
                }
            }
            else
            {
                showResultCallBack?.Invoke();
            }
        };
        AndroidControl.Callback errCallBack = () =>
        {
            AdControl.Instance.ShowIntAd("level_win",showResultCallBack);
        };
        AdControl.Instance.GetServerMessage("level_win",closeCallBack,errCallBack);
    }
    #endregion

    void Start()
    {

    }

    void Update()
    {

    }
}
