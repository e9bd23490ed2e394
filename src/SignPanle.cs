/*
 * Runs the daily sign-in reward panel. OnEnter draws a random amount into hbNum, fixed at 1 on the
 * first join, marks the day at SignPage.signNum in data.Days and adds the amount to data.Hb
 * straight away. The get button, or the ad button's callback, then adds the same hbNum to
 * data.HbCoin and returns to the previous panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignPanle : BasePanel
{
    public Button signPageBtn;
    public Image coinImg;
    public Text coinNum;
    public Text dayText;
    public Button adGetBtn;
    public Button getBtn;
    /// <summary>
    /// Set in OnEnter and read later by the get button and GetBtnSuccess, so it must be drawn
    /// before either of them runs.
    /// </summary>
    public float hbNum;
    public Text nowMoneyText;
    public Text willGetText;

    protected override void Awake()
    {
        base.Awake();
        signPageBtn.onClick.AddListener(SwitchToSignPage);
        adGetBtn.onClick.AddListener(ADBtn);
        getBtn.onClick.AddListener(() =>
        {
            GameManager.Instance.data.Days[SignPage.signNum] = true;
            GameManager.Instance.data.HbCoin += hbNum;
            SwitchToSignPage();
        });
        GameManager.Instance.ButtonAddSound(transform);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // signNum is zero-based, so index 0 is shown as day 1.
        dayText.text = "第" + (SignPage.signNum + 1) + "天";
        Debug.Log(UIManager.Instance.signCoin[0]);
        hbNum = GameManager.Instance.RandomHB();
        if (GameManager.Instance.data.IsFristJoin)
        {
            hbNum = 1;
        }
        GameManager.Instance.data.Days[SignPage.signNum] = true;
        GameManager.Instance.data.Hb += hbNum;
        coinNum.text = hbNum.ToString() + " 元已存入";

        nowMoneyText.text = GameManager.Instance.data.Money.ToString("f2") + " 元";
        // Shows how far Money is from 100, with two decimals; with Money at 37.5 it reads 62.50.
        willGetText.text = "再赚取" + (100 - GameManager.Instance.data.Money).ToString("f2") + "元可提现";
    }

    public void ADBtn()
    {
        // GetBtnSuccess is passed as the first of three callbacks; the other two do nothing.
        ControlsBase<AdControl>.Instance.ShowRwAd("home_video", () =>
        {
            GetBtnSuccess();
        }, () => { }, () => { });
    }

    public void GetBtnSuccess()
    {
        GameManager.Instance.data.Days[SignPage.signNum] = true;
        GameManager.Instance.data.HbCoin += hbNum;
        SwitchToSignPage();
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
        Debug.Log(name + "Resume");
    }

    void SwitchToSignPage()
    {
        UIManager.Instance.BackToLastPanel();
    }
}
