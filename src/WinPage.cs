/*
 * Drives the level win screen through GameManager.Instance.data. OnEnter credits level coins and
 * task progress, refreshes the task rows, may show an interstitial based on a rule from the
 * server, and then animates the red-packet progress bar. When the bar fills, isFull switches the
 * page into the reward flow with the HB panel and a delayed give-up button. PageAnimation reveals
 * the closing controls at the end of either path, and SwitchToHomePanel advances the level and
 * returns to the home page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WinPage : BasePanel
{
    public Button closeBtn;
    public GameObject skin;
    public GameObject Task;
    /// <summary>
    /// Set when the bar fills; it decides whether PageAnimation shows the skin view and whether
    /// OnEnter replays the bar animation. Only the not-full branch and SwitchToHomePanel clear it.
    /// </summary>
    bool isFull = false;
    public Image skinProgress;
    public Text skinProgressText;
    public Text hbLastMoney;
    public Button adButton;
    public GameObject mask;
    public Button getSkinBtn;//解锁皮肤按钮
    public Button giveUpBtn;//放弃领取按钮
    public int levelCoin;//关卡金币
    public GameObject coinBox;//金币动画
    public Text coinText;
    public Transform redPanel;
    int skinIndex;
    /// <summary>
    /// Chosen in InitRed and added to HbCoin only when the four_hb_video ad succeeds.
    /// </summary>
    float winHbNum;//胜利获得的红包金额
    public bool back;//已经点击收金币后退出

    protected override void Awake()
    {
        base.Awake();

    }

    // Start is called before the first frame update
    public void Start()//Btn的监听事件写在这里
    {
        //监听广告三倍领取按钮
        adButton.onClick.AddListener(AdBtn);

        //放弃领取皮肤
        giveUpBtn.onClick.AddListener(PageAnimation);
        //监听关闭页面
        closeBtn.onClick.AddListener(SwitchToHomePanel);
        getSkinBtn.onClick.AddListener(GetSkinADBtn);
        GameManager.Instance.ButtonAddSound(transform);
    }

    /// <summary>
    /// 领取红包进度条
    /// </summary>
    public void GetSkinADBtn()
    {
        //播放广告，领取红包
        ControlsBase<AdControl>.Instance.ShowRwAd("four_hb_video", GetSkinSuccess, () => { }, () => { });
    }

    public void GetSkinSuccess()
    {
        GameManager.Instance.data.HbCoin += winHbNum;
        redPanel.gameObject.SetActive(false);
        GameManager.Instance.data.redTasks[4].progress++;
        giveUpBtn.gameObject.SetActive(false);
        // The coroutine was started by name, and Unity stops a string-started coroutine only by
        // that name, so this keeps the give-up button from appearing after the reward.
        StopCoroutine("ShowGiveUpBtn");
        PageAnimation();
    }

    /// <summary>
    /// 广告按钮监听
    /// </summary>
    public void AdBtn()
    {
        ControlsBase<AdControl>.Instance.ShowRwAd("gold_video", AdBtnSuccess, () => { }, () => { });
    }

    /// <summary>
    /// 广告按钮获取金币成功
    /// </summary>
    public void AdBtnSuccess()
    {
        // UnpdateTask has already credited levelCoin, so adding nine times more gives ten times in
        // total: with levelCoin 20 this adds 180, for 200, the figure shown on the ad button.
        GameManager.Instance.data.Coin += levelCoin * 10 - levelCoin;
        SwitchToHomePanel();
    }

    /// <summary>
    /// True when every House entry is true, and also when the array is empty.
    /// </summary>
    public bool IsHaveAllTheme()
    {
        for (int i = 0; i < GameManager.Instance.data.House.Length; i++)
        {
            if (GameManager.Instance.data.House[i] == false) return false;
        }

        return true;
    }

    //进入界面动画
    void EnterAnimation()
    {
        // The fill shows the remaining part, 1 minus HBProgress, so the bar shrinks as progress
        // grows.
        skinProgress.fillAmount = 1 - GameManager.Instance.data.HBProgress;
        skinProgressText.text = Mathf.Floor(GameManager.Instance.data.HBProgress * 100) + "%";
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;

        cg.DOFade(1, 1f).OnComplete(() =>
        {

            //金币进度条加一
            float oldProgress = 1 - GameManager.Instance.data.HBProgress;
            // Example: HBProgress 0.8 plus 0.25 clamps to 1, so the fill tweens from 0.2 to 0 and
            // SkinProgessIsFull takes the full branch; with the 0.1 step it ends at 0.1 and does
            // not.
            float progressNum = GameManager.Instance.data.isFourHB ? 0.25f : 0.1f;
            GameManager.Instance.data.HBProgress = Mathf.Clamp01(GameManager.Instance.data.HBProgress + progressNum);
            // The tween finishes on its target value, which lets the exact zero test in
            // SkinProgessIsFull match.
            DOTween.To(() => oldProgress, x => oldProgress = x, 1 - GameManager.Instance.data.HBProgress, 1.5f).OnUpdate(() =>
            {
                skinProgress.fillAmount = oldProgress;
                skinProgressText.text = Mathf.Floor((1 - skinProgress.fillAmount) * 100) + "%";
            }).SetEase(Ease.Linear).OnComplete(() =>
            {
                skinProgressText.text = (GameManager.Instance.data.HBProgress * 100).ToString("f0")+"%";
               SkinProgessIsFull();
                GameManager.Instance.ButtonAddSound(transform);
                closeBtn.gameObject.SetActive(true);
            });
        });
    }


    //切换到主页面
    void SwitchToHomePanel()
    {
        isFull = false;
        // The finished level is cleared before Level is incremented, so LoadLevel runs with the
        // next level number.
        LoadScene.Instance.ClaenLevel();
        GameManager.Instance.data.Level += 1;
        GameManager.Instance.LoadLevel();
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        // Raycasts stay blocked during the half-second fade, so the page's buttons do not respond;
        // they are restored after the home page is pushed.
        cg.blocksRaycasts = false;
        cg.alpha = 1;
        cg.DOFade(0, 0.5f).OnComplete(() =>
        {
            UIManager.Instance.PushPanel(UIPanelType.HOME_PAGE, true);
            cg.blocksRaycasts = true;
        });
    }
    //更新今日任务
    public void UnpdateTask()
    {
        // Task slots are positional: index 0 gains one per call, index 1 adds the level's car
        // count, and index 2 gains one when isSteady is set.
        GameManager.Instance.data.tasks[0].progress++;
        GameManager.Instance.data.tasks[1].progress += LoadScene.Instance.cars.Count;
        if (LoadScene.Instance.isSteady)
        {
            GameManager.Instance.data.tasks[2].progress++;
        }
        // The integer Range excludes its maximum, so levelCoin is 14 to 25, and it is credited
        // right away; the ad reward builds on this.
        levelCoin = UnityEngine.Random.Range(14,26);
        coinText.text = levelCoin.ToString();
        GameManager.Instance.data.Coin += levelCoin;
    }
    //显示任务数据
    public void ShowTask()
    {
        for (int i = 0; i < GameManager.Instance.data.tasks.Length; i++)
        {
            // A completed task pays its coin once, guarded by isGet, and its progress is capped at
            // target so the label and bar stop at full.
            if (GameManager.Instance.data.tasks[i].progress >= GameManager.Instance.data.tasks[i].target)
            {
                if (GameManager.Instance.data.tasks[i].isGet == false)
                {
                    //给予任务奖励
                    AddCoin(GameManager.Instance.data.tasks[i].coin);
                    GameManager.Instance.data.tasks[i].isGet = true;
                }
                // Child i of Task is the row for tasks[i], so the row order must match the tasks
                // array.
                Task.transform.GetChild(i).transform.Find("Coin").gameObject.SetActive(false);
                Task.transform.GetChild(i).transform.Find("Gou").gameObject.SetActive(true);
                //奖励固定插入
                GameManager.Instance.data.tasks[i].progress = GameManager.Instance.data.tasks[i].target;
            }
            else
            {
                //显示奖励
                Task.transform.GetChild(i).transform.Find("Coin/Text").GetComponent<Text>().text = "+" + GameManager.Instance.data.tasks[i].coin.ToString();
            }
            Task.transform.GetChild(i).transform.Find("TaskText").GetComponent<Text>().text = GameManager.Instance.data.tasks[i].name + string.Format("（{0}/{1}）", GameManager.Instance.data.tasks[i].progress, GameManager.Instance.data.tasks[i].target);
            //固定插入任务进度
            Task.transform.GetChild(i).transform.Find("Pogress").GetComponent<Image>().fillAmount = (float)GameManager.Instance.data.tasks[i].progress / GameManager.Instance.data.tasks[i].target;
        }
        Task.transform.Find("Coin/Text").GetComponent<Text>().text = "+" + levelCoin;
        //设置广告显示数量
        adButton.transform.GetChild(0).GetComponent<Text>().text = (levelCoin * 10).ToString();
    }
    public void AddCoin(int num)
    {
        GameManager.Instance.data.Coin += num;
    }
    //判断是否皮肤进度条是否满了
    public void SkinProgessIsFull()
    {
        if (skinProgress.fillAmount == 0)
        {
            isFull = true;
            // Started by name so that GetSkinSuccess can stop it; otherwise the give-up button
            // appears after 3 seconds.
            StartCoroutine("ShowGiveUpBtn");
            getSkinBtn.gameObject.SetActive(true);
            if (GameManager.Instance.data.isFourHB)
            {
                GameManager.Instance.data.isFourHB = false;
                GameManager.Instance.SaveData();
            }
            // Closing the HB panel calls PageAnimation, which with isFull set shows the skin view
            // and saves the reset progress.
            HBPanel.OpenHBPanel("", "four_hy_double_video", GameManager.Instance.RandomHB(), 2f, true, false, () =>
            {
                PageAnimation();
            });
            // Fill 1 with HBProgress 0 means the next win starts from 0%.
            skinProgress.fillAmount = 1;
            GameManager.Instance.data.HBProgress = 0;
            
        }
        else
        {
            isFull = false;
            mask.SetActive(true);
            PageAnimation();
        }
    }

    IEnumerator ShowGiveUpBtn()
    {
        yield return new WaitForSeconds(3);
        giveUpBtn.gameObject.SetActive(true);
    }

    public void InitRed()
    {
        redPanel.Find("nowMoney").GetComponent<Text>().text = $"{GameManager.Instance.data.Money.ToString("f2")}元";
        redPanel.Find("Balance").GetComponent<Text>().text = $"红包币: {GameManager.Instance.data.HbCoin}";
        // The remaining amount is 100 minus HbCoin, RedTaskHB and Hb, floored at 0: a sum of 37.5
        // shows 62.50, and a sum over 100 shows 0.00.
        hbLastMoney.text = "再赚取" + (Mathf.Clamp(100f - (GameManager.Instance.data.HbCoin + GameManager.Instance.data.RedTaskHB + GameManager.Instance.data.Hb), 0, Mathf.Infinity)).ToString("f2") + "元可提现";
        winHbNum = GameManager.Instance.RandomHB();
        redPanel.Find("Money").GetComponent<Text>().text = $"{winHbNum} 元";

        GameManager.Instance.data.HBProgress = 0;
    }

    //界面动画
    public void PageAnimation()
    {
        // Only the full path swaps in the skin view, hides the red-packet controls and saves the
        // reset progress.
        if (isFull)
        {
            skin.gameObject.SetActive(true);
            redPanel.gameObject.SetActive(false);
            giveUpBtn.gameObject.SetActive(false);
            getSkinBtn.gameObject.SetActive(false);
            GameManager.Instance.data.HBProgress = 0;
            GameManager.Instance.SaveData();
        }
        closeBtn.gameObject.SetActive(true);
        adButton.gameObject.SetActive(true);
        Task.SetActive(true);
        mask.SetActive(false);
    }

    /// <summary>
    /// 领取完皮肤获取任务参数
    /// </summary>
    public void Parameter()
    {
        Debug.Log("后台参数控制");
        AndroidControl.Callback showResultCallBack = () =>
        {
        };
        AndroidControl.Callback hasResultCallback = () =>
        {
            if (ControlsBase<AndroidControl>.Instance.serverMessage != "")
            {
                try
                {
                    print("胜利插屏回调");
                    // The message has the form start#interval. An interstitial shows when Level
                    // minus start is non-negative and a multiple of interval; for example, 3#2
                    // shows one at levels 3, 5 and 7.
                    string[] serverMessage = ControlsBase<AndroidControl>.Instance.serverMessage.Split('#');
                    int startLevel = int.Parse(serverMessage[0]);
                    int intervalNumber = int.Parse(serverMessage[1]);
                    int levels = GameManager.Instance.data.Level - startLevel;
                    if (levels >= 0 && levels % intervalNumber == 0)
                    {
                        ControlsBase<AdControl>.Instance.ShowIntAd("level_win", showResultCallBack, null);
                    }
                    else
                    {
                        showResultCallBack();
                    }
                }
                catch (Exception)
                {
                    // A parse error or a missing second part lands here, and the page continues
                    // without an ad.
                    Debug.LogError("胜利插屏异常");
                    showResultCallBack();
                }
            }
            else
            {
                showResultCallBack();
            }
        };
        AndroidControl.Callback errorCallBack = () =>
        {
            // If the rule cannot be fetched, the interstitial is shown anyway.
            ControlsBase<AdControl>.Instance.ShowIntAd("level_win", showResultCallBack, null);
        };
        ControlsBase<AdControl>.Instance.GetServerMessage("level_win", hasResultCallback, errorCallBack);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        closeBtn.gameObject.SetActive(false);
        giveUpBtn.gameObject.SetActive(false);
        // When HBPanel has set isOpenHB, the interstitial check is skipped for this entry and the
        // flag is cleared.
        if (!HBPanel.isOpenHB)
        {
            Parameter();
        }
        HBPanel.isOpenHB = false;
        transform.GetComponent<CanvasGroup>().alpha = 1;
        // UnpdateTask must run before ShowTask, because ShowTask reads the levelCoin it sets.
        UnpdateTask();
        ShowTask();
        // With isFull still set, the bar animation is skipped and only the close button is
        // revealed.
        if (!isFull)
        {
            EnterAnimation();
        }
        else
        {
            closeBtn.gameObject.SetActive(true);
        }
    }

    public override void OnResume() { base.OnResume(); }

    public void AddKeySucess()
    {

    }
    public override void OnExit()
    {
        base.OnExit();
        ReductionUI();
        Debug.Log("exittttt");
    }

    /// <summary>
    /// 恢复ui
    /// </summary>
    public void ReductionUI()
    {
        // Find returns null when the path is missing, so the lock is hidden only if it exists.
        if (skin.transform.Find("BlackMask/IsLock"))
        {
            skin.transform.Find("BlackMask/IsLock").gameObject.SetActive(false);
        }
        // Resets the close button's scale and the skin view's position; together with the hides
        // below, the next OnEnter starts with these controls hidden.
        closeBtn.transform.GetComponent<RectTransform>().localScale = Vector3.one;
        skin.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 227f);
        closeBtn.gameObject.SetActive(false);
        adButton.gameObject.SetActive(false);
        Task.SetActive(false);
    }
    private void Update()
    {

    }
}
