/*
 * Runs a timed red-packet rain. After a 2-second intro, fifty packets fall over 10 seconds while a
 * countdown and a catch counter update each frame, and then the rain hands off to HBPanel with a
 * packet that is already opened. OnEnter uses up one rain charge, counts toward redTasks[1] and
 * saves before anything starts. A separate packet page, opened through a rewarded ad, credits a
 * random amount that a second ad can credit again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HBRedPage : BasePanel
{

    public GameObject gamePage;
    public float      gameTime;
    public Transform  hbs;
    public GameObject hbPage;
    public GameObject openHbPage;
    public Button     openHBBtn;
    public Button     doubleBtn;
    public Button     backBtn;
    /// <summary>
    /// Amount drawn in OnHBOpenClick; getBtn credits it a second time.
    /// </summary>
    public float      hbCoinnum;
    public int        getHbNum;
    public Transform  begain;
    public Button     getBtn;

    protected override void Awake()
    {
        base.Awake();
        hbPage.transform.Find("close").GetComponent<Button>().onClick.AddListener(() => { UIManager.Instance.BackToLastPanel(); });
        openHBBtn.onClick.AddListener(() => { AdControl.Instance.ShowRwAd("hby_video", OnHBOpenClick, () => { }, () => { }); });
        backBtn.onClick.AddListener(() => { UIManager.Instance.BackToLastPanel(); });
        getBtn.onClick.AddListener(() =>
        {
            AdControl.Instance.ShowRwAd("hby_double_video", () =>
            {
                UIManager.Instance.BackToLastPanel();
                // Adds hbCoinnum again on top of the amount credited on opening, which doubles the
                // total.
                GameManager.Instance.data.HbCoin += hbCoinnum;
            }, () => { }, () => { });
        });
    }

    public void OnHBOpenClick()
    {
        // Draws the amount, then credits it, so the value shown is the one credited.
        hbCoinnum     = GameManager.Instance.RandomHBNum();
        GameManager.Instance.data.HbCoin += hbCoinnum;

        hbPage.SetActive(false);
        openHbPage.SetActive(true);
        //hbCoinnum->余额能否提现
        openHbPage.transform.Find("coin").GetComponent<Text>().text = "还差" + (100f - (GameManager.Instance.data.HbCoin + GameManager.Instance.data.RedTaskHB + GameManager.Instance.data.Hb)> 0? 100f - (GameManager.Instance.data.HbCoin + GameManager.Instance.data.RedTaskHB + GameManager.Instance.data.Hb): 0f).ToString("f2") + "元可提现";
        openHbPage.GetComponentInChildren<Text>().text = hbCoinnum.ToString()+"元";
        StartCoroutine(showBtn());

    }

    public IEnumerator showBtn()
    {

        yield return new WaitForSeconds(4f);
        backBtn.gameObject.SetActive(true);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        hbPage.transform.Find("close").gameObject.SetActive(false);
        // Matches the length of the rain: 50 spawns 0.2 seconds apart take 10 seconds.
        gameTime = 10;
        getHbNum = 0;
        gamePage.SetActive(false);
        GameManager.Instance.data.redTasks[1].progress++;
        Debug.Log(GameManager.Instance.data.redTasks[1].progress);
        hbPage.SetActive(false);
        openHbPage.SetActive(false);
        GameManager.Instance.data.hbRainNum--;
        GameManager.Instance.HBRainNum = 300;
        GameManager.Instance.SaveData();
        begain.gameObject.SetActive(true);
        // StartHB is called by name once the intro has shown for 2 seconds.
        Invoke("StartHB", 2f);
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public void Update()
    {
        if (gamePage.activeSelf)
        {
            gameTime -= Time.deltaTime;
            gamePage.transform.GetChild(2).GetComponent<Text>().text = "倒计时" + Mathf.CeilToInt(gameTime).ToString() + "秒";
            // Pins the label at 0 once the timer passes zero, since gameTime keeps falling while
            // gamePage stays active.
            if (Mathf.CeilToInt(gameTime) <= 0)
            {
                gamePage.transform.GetChild(2).GetComponent<Text>().text = "倒计时" + 0 + "秒";
            }
            gamePage.transform.GetChild(3).GetComponent<Text>().text = "已经接到" + getHbNum + "个红包";
        }
    }

    public void StartHB()
    {
        begain.transform.gameObject.SetActive(false);
        gamePage.SetActive(true);
        StartCoroutine(StartHBRain());
    }

    public IEnumerator StartHBRain()
    {
        GameManager.Instance.data.HbyTimes++;
        // The first child of hbs is the inactive template, and clones are added after it.
        GameObject template = hbs.GetChild(0).gameObject;
        int        RangeNum = (50);
        for (int i = 0; i < RangeNum; i++)
        {
            yield return new WaitForSeconds(0.2f);
            GameObject hb = Instantiate(template, hbs);
            hb.SetActive(true);
            // Spawns 200 pixels above the top edge at a random x kept 200 from each side. On a
            // 1080-wide screen, x falls in -340..339.
            hb.GetComponent<RectTransform>().anchoredPosition = new Vector2(Random.Range(-Screen.width/2+200, Screen.width/2-200), Screen.height/2 + 200);
            
        }
        // Starts at 1 so the template survives for the next rain.
        for (int i = 1; i < hbs.childCount; i++)
        {
            Destroy(hbs.GetChild(i).gameObject);
        }
        gamePage.SetActive(false);
        UIManager.Instance.BackToLastPanel();
        // Opens the reward already opened at multiplier 1, so HBPanel's OnEnter credits it at once
        // and no open ad is needed. The callback returns to the home page.
        HBPanel.OpenHBPanel("","hby_double_video", GameManager.Instance.RandomHBNum(), 1, true, false, () =>
        {
            UIManager.Instance.PushPanel(UIPanelType.HOME_PAGE);
        });
    }

    public void ShowClose()
    {
        hbPage.transform.Find("close").gameObject.SetActive(true);
    }

    /// <summary>
    /// Raises the catch count that Update displays.
    /// </summary>
    public void AddHbNum()
    {
        getHbNum++;
    }
}
