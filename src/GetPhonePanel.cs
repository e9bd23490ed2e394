using UnityEngine;
using UnityEngine.UI;

public class GetPhonePanel : BasePanel
{
    public Button getBtn;
    public Button doubleBtn;
    private int   cardNum;
    public Text   ms;

    protected override void Awake()
    {
        base.Awake();
        getBtn.onClick.AddListener(BackToWin);//返回按钮
        doubleBtn.onClick.AddListener(() =>
        {
            // The event fires only the first time the flag is set; the flag is cleared and saved
            // before the ad plays.
            if (GameManager.Instance.data.level_phone_double)
            {
                GameManager.Instance.data.level_phone_double = false;
                GameManager.Instance.SaveData();
                AdControl.Instance.SendEvent("level_phone_double",GameManager.Instance.data.Level.ToString());
            }
            AdControl.Instance.ShowRwAd("level_phone_double", () =>
            {
                GameManager.Instance.data.phoneCards +=cardNum;
                GameManager.Instance.SaveData();
                BackToWin();
            });
        });
    }

    public override void OnEnter()
    {
        base.OnEnter();
        AdControl.Instance.SendEvent("level_phone_show",GameManager.Instance.data.Level.ToString());
        // Unity's integer Random.Range excludes the upper bound, so cardNum is 2 or 3 fragments.
        cardNum = Random.Range(2,4);
        ms.text= "华为mate40 Pro 碎片 x" + cardNum;
        // The fragments are granted here on entry; the double button later adds the same cardNum
        // again, so doubling gives twice cardNum in total.
        GameManager.Instance.data.phoneCards += cardNum;
        // This consumes the head of phoneNum, the level that ExitHB compares against to route
        // here; entering this panel twice would drop a second scheduled level.
        GameManager.Instance.data.phoneNum.RemoveAt(0);
        GameManager.Instance.SaveData();
    }

    void Start()
    {

    }
    /// <summary>
    /// This mirrors the win branch of HBPanel.ExitHB: clear the level, run the interstitial check,
    /// advance Level, then return home.
    /// </summary>
    public void BackToWin()
    {
        LoadScene.Instance.ClaenLevel();
        HBPanel.Parameter();
        GameManager.Instance.data.Level++;
        GameManager.Instance.LoadLevel();
        UIManager.Instance.PushPanel(UIPanelType.HOME_PAGE);
    }


    public override void OnExit()
    {
        base.OnExit();
    }


    void Update()
    {

    }


}
