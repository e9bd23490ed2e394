/*
 * Shows the offline earnings; the collect button adds them to HbCoin, stamps the current local
 * time, saves and goes to the home page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
//离线收益界面
public class OfflinePage : BasePanel
{

    public Button btnGet;
    public Button doubleBtn;
    public Text text;
    protected override void Awake()
    {
        base.Awake();
        btnGet.onClick.AddListener(OnBtnClick);
    }

    private void OnBtnClick()
    {
        GameManager.Instance.data.HbCoin+=GameManager.Instance.data.ShowOffLinePanle();
        // The stamp holds month, day, hour and minute only, e.g. 3/7/14/5, with no year and no
        // zero padding.
        GameManager.Instance.data.offLineTime = DateTime.Now.Month + "/" + DateTime.Now.Day + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute;
        GameManager.Instance.SaveData();
        UIManager.Instance.PushPanel(UIPanelType.HOME_PAGE);
    }
    public override void OnEnter()
    {
        base.OnEnter();
        text.text = GameManager.Instance.data.ShowOffLinePanle().ToString();
    }
    public override void OnExit()
    {
        base.OnExit();
    }
}
