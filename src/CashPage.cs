/*
 * Runs the withdrawal page: five amount boxes under boxPanent, progress readouts and a withdraw
 * button whose can and cant children swap with eligibility. OnEnter redraws texts and bars from
 * saved data and selects box 3 by default. chooseOne marks a box and SetButton decides
 * eligibility. Withdrawing goes through WeChat login, pushes the level, requests the withdrawal,
 * then records it and reruns OnEnter. Before the first withdrawal the targets are level based;
 * afterwards they switch to daily and seven-day streak progress.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  提现页面
/// </summary>
public class CashPage : BasePanel
{
    public Transform taskTip;
    public Transform boxPanent;
    public float[] allNum;
    private float chooseNum;
    public Button backBtn;
    public Sprite[] sprite;
    public Button cashRecord;
    public Transform cashBtnParent;
    public Button TXBtn;
    public Text balanceText;
    public Text hbCoinText;
    public Text otherCash;
    public Text MoneyText;
    public Image tip;
    public Text nowlevelText;
    public Image levelImage;
    public GameObject tipObj;
    /// <summary>
    /// Optional back handler: when set, backBtn runs it instead of opening the home page; OnExit
    /// clears it so it lasts one visit.
    /// </summary>
    public Action acton;

    protected override void Awake()
    {
        base.Awake();
        // The amounts are set here, replacing any assigned in the Inspector.
        allNum = new[] { 100f, 150f, 200f, 250f, 300f };
        for (var c = 0; c < boxPanent.childCount; c++)
        {
            // Copy of the counter so each box's listener keeps its own index.
            var t = c;
            boxPanent.GetChild(t).GetComponent<Button>().onClick
                .AddListener(() => { chooseOne(t); });
        }

        backBtn.onClick.AddListener(() =>
        {
            if (acton!=null)
            {
                acton();
                return;
            }
            UIManager.Instance.PushPanel(UIPanelType.HOME_PAGE, true);
            
        });
        cashRecord.onClick.AddListener(TipFun);
        TXBtn.onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        
        // Nothing happens if login reports failure.
        WeChatContral.Instance.Login((success) =>
        {
            if (success)
            {
                WeChatContral.Instance.PushCoins(GameManager.Instance.data.Level,"HB1");
                WeChatContral.Instance.Withdraw("HB1", value =>
                {
                    // txGet gates a one-time 03_get event sent with the level.
                    if (GameManager.Instance.data.txGet)
                    {
                        ControlsBase<AdControl>.Instance.SendEvent("03_get",GameManager.Instance.data.Level.ToString());
                        GameManager.Instance.data.txGet = false;
                        GameManager.Instance.SaveData();
                    }
                    GameManager.Instance.data.isGetMoney = true;
                    GameManager.Instance.SaveData();
                    // Rerunning OnEnter switches the page to the post-withdrawal targets now that
                    // isGetMoney is set.
                    this.OnEnter();
                });
            }
        });
        
        
    }
    public override void OnEnter()
    {
        base.OnEnter();
        nowlevelText.text = GameManager.Instance.data.isGetMoney == true
            ? $"完成次数{GameManager.Instance.data.tenLevelNum}" + " / 10"
            : GameManager.Instance.data.Level >= 5 ?"当前" : $"当前关卡{GameManager.Instance.data.Level}/5" ;
        Debug.Log( GameManager.Instance.data.tenLevelNum + "???"+ ( GameManager.Instance.data.tenLevelNum/10f));
        // Bar width is the clamped ratio times 135: before the first withdrawal Level / 5, so
        // Level 3 gives 81 and Level 7 is capped at 135; afterwards tenLevelNum / 10.
        levelImage.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Clamp01(GameManager.Instance.data.isGetMoney == true ? GameManager.Instance.data.tenLevelNum/10f: GameManager.Instance.data.Level / 5f) * 135, 18);
        chooseNum = 0;
        for (int i = 0; i < boxPanent.childCount; i++)
        {
            SetNoChoose(boxPanent.GetChild(i));
        }
        // Box 3 is the default; chooseOne at the end marks it and settles the button state.
        chooseNum = 3;
        SetButton();
        cashBtnParent.transform.Find("can").gameObject.SetActive(false);
        cashBtnParent.transform.Find("cant").gameObject.SetActive(true);
        MoneyText.text = (GameManager.Instance.data.RedTaskHB + GameManager.Instance.data.Hb +
                          GameManager.Instance.data.HbCoin).ToString("f2") + "元";
        // Box 3 shows 0.3 before the first withdrawal and 20 afterwards.
        boxPanent.GetChild(3).GetChild(0).GetComponentInChildren<Text>().text =
            GameManager.Instance.data.isGetMoney ? "20 元" : "0.3 元";
        boxPanent.GetChild(3).GetChild(1).GetComponentInChildren<Text>().text =
            GameManager.Instance.data.isGetMoney ? "20 元" : "0.3 元";
        taskTip.Find("Task1").gameObject.GetComponent<Text>().text =
            GameManager.Instance.data.isGetMoney ? "每天通过10关!" : "通关5关!";
        taskTip.Find("Task2").gameObject.SetActive(GameManager.Instance.data.isGetMoney);
        taskTip.Find("Task2").gameObject.GetComponent<Text>().text =
            GameManager.Instance.data.isGetMoney ? "连续完成7天!" : "通关15关!";
        taskTip.Find("Task2/Text").gameObject.GetComponent<Text>().text =
            "当前完成天数" + GameManager.Instance.data.consecutiveDays.Count + "/7";
        // The second task bar uses the streak count over 7 after the first withdrawal, else Level
        // / 15, clamped and scaled to 135.
        taskTip.Find("Task2/Image/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(
            Mathf.Clamp01(GameManager.Instance.data.isGetMoney ? GameManager.Instance.data.consecutiveDays.Count/ 7f : GameManager.Instance.data.Level / 15f) *
            135, 18);
        chooseOne(3);
    }

    public void chooseOne(int index)
    {
        for (int i = 0; i < boxPanent.childCount; i++)
        {
            if (i == index)
            {
                Setchoose(boxPanent.GetChild(i));
                chooseNum = i;
                SetButton();
            }
            else
            {
                SetNoChoose(boxPanent.GetChild(i));
            }
        }
    }

    public void SetNoChoose(Transform t)
    {
        t.Find("noChoose").gameObject.SetActive(true);
        t.Find("isChoose").gameObject.SetActive(false);
    }

    public void Setchoose(Transform t)
    {
        t.Find("noChoose").gameObject.SetActive(false);
        t.Find("isChoose").gameObject.SetActive(true);
    }

    public void SetButton()
    {
        // Withdrawal is offered only for box 3, at Level 5 or above, and only before the first
        // withdrawal.
        if (chooseNum == 3f && GameManager.Instance.data.Level >= 5 && GameManager.Instance.data.isGetMoney==false)
        {
            // achieve_03 makes the event fire once; the flag is cleared and saved.
            if (GameManager.Instance.data.achieve_03)
            {
                ControlsBase<AdControl>.Instance.SendEvent("achieve_03");
                GameManager.Instance.data.achieve_03 = false;
                GameManager.Instance.SaveData();
            }
            Debug.Log($"pppppp{GameManager.Instance.data.RedTaskHB + GameManager.Instance.data.Hb + GameManager.Instance.data.HbCoin / 20000f}");
            cashBtnParent.transform.Find("can").gameObject.SetActive(true);
            cashBtnParent.transform.Find("cant").gameObject.SetActive(false);
        }
        else
        {
            cashBtnParent.transform.Find("can").gameObject.SetActive(false);
            cashBtnParent.transform.Find("cant").gameObject.SetActive(true);
        }
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public override void OnExit()
    {
        base.OnExit();
        // Resets the tip in case leaving the page cut its animation short.
        tip.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        tip.gameObject.SetActive(false);
        acton = null;
    }


    /// <summary>
    /// The tip rises 200 units over one second, then hides and returns to zero.
    /// </summary>
    public void TipFun()
    {
        tip.gameObject.SetActive(true);
        tip.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 200), 1f)
        .OnComplete(() =>
        {
            tip.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            tip.gameObject.SetActive(false);
        });
    }
    
}
