/*
 * Shows a time-limited red-packet reward offer. OpenICE stores a win flag and an optional callback
 * in static fields, then pushes the panel. Each opening rolls the amount in UpdateUI and sends
 * analytics events keyed on the claim count HbTimes. Claiming runs a rewarded ad whose completion
 * calls GetHBFun, which credits the amount, fires one-shot events and advances HbTimes. Claiming
 * and closing both end in ExitICE, which either advances the level and picks the next page, or
 * returns home and invokes the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ICEPanel : BasePanel
{
    public Button closeBtn;
    public Text heapText;
    public Button getBtn;
    /// <summary>
    /// Static so OpenICE can set it without a panel instance; each OpenICE call replaces the
    /// previous value, and ExitICE reads whatever the latest caller passed.
    /// </summary>
    private static bool isWin = false;
    /// <summary>
    /// Invoked by ExitICE only on the non-win path, after the home page is pushed; when null,
    /// nothing runs.
    /// </summary>
    private static System.Action callBack;
    public Text getText;

    /// <summary>
    /// Rolled in UpdateUI and rounded to two decimals, then credited to HbCoin by GetHBFun; it
    /// stays fixed between opening and claiming.
    /// </summary>
    public float getHB;


    void Start()
    {
        
    }
    /// <summary>
    /// Stores both arguments before pushing the panel so they are in place when ExitICE later runs.
    /// </summary>
    public static void OpenICE(bool isWinC = false, System.Action callBackC=null) {
        isWin = isWinC;
        callBack = callBackC;
        UIManager.Instance.PushPanel(UIPanelType.ICE_PANEL);
    }
    protected override void Awake()
    {
        base.Awake();

        // The reward is credited only through the ad's completion callback; the close button skips
        // both ad and credit and goes straight to ExitICE.
        getBtn.onClick.AddListener(() => {
            ControlsBase<AdControl>.Instance.ShowRwAd("time_limited_video",GetHBFun);
        });

        closeBtn.onClick.AddListener(ExitICE);
    }

    /// <summary>
    /// ICETimes restarts at zero on a claim. The switch reads HbTimes before the increment at the
    /// end, so it sees the same value UpdateUI used on opening. For example, opened with HbTimes 3:
    /// fix3_hb was sent on entry, fix3_hb_open is sent here if its flag is still set, then HbTimes
    /// becomes 4.
    /// </summary>
    public void GetHBFun() {
        GameManager.Instance.data.ICETimes = 0;
        GameManager.Instance.data.HbCoin += getHB;

        Debug.Log("GameManager.Instance.data.HbTimes" + GameManager.Instance.data.HbTimes);

        switch (GameManager.Instance.data.HbTimes)
        {
            // Each fixN_hb_open flag is cleared and saved when its event fires, so that event goes
            // out at most once per saved data, however often the same HbTimes comes round.
            case 2:
                if (GameManager.Instance.data.fix2_hb_open) {
                    GameManager.Instance.data.fix2_hb_open = false;
                    ControlsBase<AdControl>.Instance.SendEvent("fix2_hb_open", GameManager.Instance.data.Level.ToString());
                    GameManager.Instance.SaveData();
                }
                break;
            case 3:
                if (GameManager.Instance.data.fix3_hb_open)
                {
                    GameManager.Instance.data.fix3_hb_open = false;
                    ControlsBase<AdControl>.Instance.SendEvent("fix3_hb_open", GameManager.Instance.data.Level.ToString());
                    GameManager.Instance.SaveData();
                }
                break;
            case 4:
                if (GameManager.Instance.data.fix4_hb_open) {
                    GameManager.Instance.data.fix4_hb_open = false;
                    ControlsBase<AdControl>.Instance.SendEvent("fix4_hb_open", GameManager.Instance.data.Level.ToString());
                    GameManager.Instance.SaveData();
                }
                break;
            case 5:
                if (GameManager.Instance.data.fix5_hb_open)
                {
                   Debug.Log(5555555555555555L);
                    GameManager.Instance.data.fix5_hb_open = false;
                    ControlsBase<AdControl>.Instance.SendEvent("fix5_hb_open", GameManager.Instance.data.Level.ToString());
                    GameManager.Instance.SaveData();
                }
                break;
            case 6:
                if (GameManager.Instance.data.fix6_hb_open) {
                    Debug.Log(666666666666666L);
                    GameManager.Instance.data.fix6_hb_open = false;
                    ControlsBase<AdControl>.Instance.SendEvent("fix6_hb_open", GameManager.Instance.data.Level.ToString());
                    GameManager.Instance.SaveData();
                }
                break;
        }
        // random_hb_open and break_num follow the same one-shot pattern whatever HbTimes is, while
        // break_video is sent on every claim.
        if (GameManager.Instance.data.random_hb_open)
        {
            GameManager.Instance.data.random_hb_open = false;
            GameManager.Instance.SaveData();
            ControlsBase<AdControl>.Instance.SendEvent("random_hb_open", GameManager.Instance.data.Level.ToString());
        }
        if (GameManager.Instance.data.break_num) {
            GameManager.Instance.data.break_num = false;
            ControlsBase<AdControl>.Instance.SendEvent("break_num", GameManager.Instance.data.Level.ToString());
            GameManager.Instance.SaveData();
        }
        ControlsBase<AdControl>.Instance.SendEvent("break_video", GameManager.Instance.data.Level.ToString());
        // Advances the claim count that the next opening's switch and its above-six rule read.
        GameManager.Instance.data.HbTimes++;
        ExitICE();
}
    public override void OnEnter()
    {
        base.OnEnter();
        UpdateUI();
    }
    /// <summary>
    /// Rolls the amount first and may replace it. Once HbTimes exceeds 6, the roll is redone at
    /// four times RandomHB, and ICEHB is cleared and saved. For example, a raw 0.123 gives 0.49
    /// instead of 0.12.
    /// </summary>
    void UpdateUI() {
          getHB = (float)System.Math.Round(GameManager.Instance.RandomHB(),2);
        GameManager.Instance.data.ICETimes++;
        if (GameManager.Instance.data.HbTimes > 6)
        {
            Debug.Log(77777777777777L);
            ControlsBase<AdControl>.Instance.SendEvent("random_hb",GameManager.Instance.data.Level.ToString());
            GameManager.Instance.data.ICEHB = false;
            GameManager.Instance.SaveData();
            getHB = (float)System.Math.Round(GameManager.Instance.RandomHB() * 4f, 2);
        }
        // Only HbTimes 2 to 6 send a fixN_hb event, with the offered amount and the level joined
        // by an underscore, e.g. 0.35_12. Values 0, 1 and above 6 send nothing here.
        switch (GameManager.Instance.data.HbTimes)
        {
            case 2:
                Debug.Log("fix2_hb");
                ControlsBase<AdControl>.Instance.SendEvent("fix2_hb", getHB + "_" + GameManager.Instance.data.Level);
                break;
            case 3:
                Debug.Log("fix3_hb");
                ControlsBase<AdControl>.Instance.SendEvent("fix3_hb", getHB + "_" + GameManager.Instance.data.Level);
                break;
            case 4:
                Debug.Log("fix4_hb");
                ControlsBase<AdControl>.Instance.SendEvent("fix4_hb", getHB + "_" + GameManager.Instance.data.Level);
                break;
            case 5:
                Debug.Log("fix5_hb");
                ControlsBase<AdControl>.Instance.SendEvent("fix5_hb", getHB + "_" + GameManager.Instance.data.Level);
                break;
            case 6:
                Debug.Log("fix6_hb");
                ControlsBase<AdControl>.Instance.SendEvent("fix6_hb", getHB + "_" + GameManager.Instance.data.Level);
                break;

        }
        Debug.Log("GameManager.Instance.data.HbTimes:"+ GameManager.Instance.data.HbTimes);
        // WillICE is reset on every opening, while ICETimes counts openings and is cleared only by
        // a successful claim.
        GameManager.Instance.data.WillICE = 0;
        heapText.text = "当前拥有红包余额：" + GameManager.Instance.data.Money+ "元";
       getText.text = getHB.ToString() + "元";
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Sends the one-shot fix_hbu event with the claim count. On a win the level is cleared first.
    /// A phoneNum entry whose first value equals the level, then any multiple of 3, each push a
    /// page and return without touching Level. Otherwise Level advances and reloads: level 9 opens
    /// the treasure page, while level 10 moves on to 11.
    /// </summary>
    public void ExitICE() {
        if (GameManager.Instance.data.fix_hbu)
        {
            GameManager.Instance.data.fix_hbu = false;
            ControlsBase<AdControl>.Instance.SendEvent("fix_hbu", GameManager.Instance.data.HbTimes.ToString());
            GameManager.Instance.SaveData();
        }
        if (isWin)
        {
            LoadScene.Instance.ClaenLevel();
            if (GameManager.Instance.data.phoneNum.Count > 0 && GameManager.Instance.data.phoneNum[0] == GameManager.Instance.data.Level)
            {
                UIManager.Instance.PushPanel(UIPanelType.GETPHONE_PANEL, true);
                return;
            }
            if (GameManager.Instance.data.Level % 3 == 0)
            {
                UIManager.Instance.PushPanel(UIPanelType.TREASURE_PAGE, true);
                return;
            }
            GameManager.Instance.data.Level++;
            GameManager.Instance.LoadLevel();
            UIManager.Instance.PushPanel(UIPanelType.HOME_PAGE);

        }
        else {
            // The callback runs after the home page is pushed.
            UIManager.Instance.PushPanel(UIPanelType.HOME_PAGE);
            if (callBack != null) {
                callBack();
            }
        }
}
}
