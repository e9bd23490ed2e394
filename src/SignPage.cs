/*
 * Shows a seven-day sign-in row, lets the player claim a day, toggles sound and vibration
 * settings, and slides away to the house or home page. Awake wires every button once, while
 * OnEnter and OnResume rebuild each day's look and the get button from GameManager.Instance.data,
 * using its Days flags and the DaysList count. The static signNum is shared state: InitSignBtn
 * sets it to the last claimable day, OnSignBtnClik overwrites it with the clicked day, and OnEnter
 * and OnResume read it. Day index 6 is claimed directly with a reward panel, while other days push
 * SIGN_PANEL.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;
public class SignPage : BasePanel
{
    public Button homePageBtn;
    //签到按钮
    public Transform signBtns;
    /// <summary>
    /// Static, so the value outlives this panel and carries across reopenings; it starts at 0.
    /// </summary>
    public static int signNum;
    public Button settingBtn;
    public Button soundBtn;
    public Button shockBtn;

    //相机和灯光
    public GameObject cameraAndLight;
    public Button houseBtn;
    public Button getBtn;

    /// <summary>
    /// Returns the first unclaimed index among the first DaysList.Count days. For example, with a
    /// count of 3 and Days starting true,false, it returns 1. If all of those days are claimed, it
    /// falls back to signNum.
    /// </summary>
    public int NowSingNum()
    {
         for (int i = 0; i < GameManager.Instance.data.DaysList.Count; i++)
        {
            if (!GameManager.Instance.data.Days[i])
            {
                return i;
            }
        }
        return signNum;

    }

    protected override void Awake()
    {
        base.Awake();
        getBtn.onClick.AddListener(() => {
            Debug.Log(signNum+"qweqweqweq;;;");
            // The get button claims the earliest unclaimed day, not the day last stored in
            // signNum.
            OnSignBtnClik(NowSingNum());
        });
        //房屋按钮初始化
        cameraAndLight = GameObject.Find("HouseScene").transform.Find("SheXiangJi").gameObject;
        houseBtn.onClick.AddListener(SwitchToHousePage);

        settingBtn.onClick.AddListener(ShowSetting);
        soundBtn.onClick.AddListener(SoundBtn);
        shockBtn.onClick.AddListener(ShockBtn);
        homePageBtn.onClick.AddListener(SwitchToHomePage);

        // Copying i into day gives each listener its own index. Otherwise every closure would share
        // the loop variable and end up at 7. Child 1 of each day is its claimable state.
        for (int i = 0; i < 7; i++)
        {
            int day = i;
            signBtns.GetChild(i).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                OnSignBtnClik(day);
            });
        }
        GameManager.Instance.ButtonAddSound(this.transform);


    }
    /// <summary>
    /// 显示设置
    /// </summary>
    public void ShowSetting()
    {
        // Both buttons start sliding to their open positions, then the check below reads the
        // current y. When the menu is already open at 586, the second pair of tweens sends both
        // buttons back to 698, so each click toggles the menu.
        soundBtn.GetComponent<RectTransform>().DOAnchorPosY(586, 0.5f);
        shockBtn.GetComponent<RectTransform>().DOAnchorPosY(486, 0.5f);
        if (soundBtn.GetComponent<RectTransform>().anchoredPosition.y <= 600)
        {
            soundBtn.GetComponent<RectTransform>().DOAnchorPosY(698, 0.5f);
            shockBtn.GetComponent<RectTransform>().DOAnchorPosY(698, 0.5f);
        }
        // Child 0 is the on mark and mirrors the saved flag.
        soundBtn.transform.GetChild(0).gameObject.SetActive(GameManager.Instance.data.IsSound);
        shockBtn.transform.GetChild(0).gameObject.SetActive(GameManager.Instance.data.IsShock);


    }
    /// <summary>
    /// 音乐按钮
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
        soundBtn.transform.GetChild(0).gameObject.SetActive(GameManager.Instance.data.IsSound);
    }
    /// <summary>
    /// 跳转到房屋界面
    /// </summary>
    private void SwitchToHousePage()
    {

        UIManager.Instance.PushPanel(UIPanelType.HOUSE_PAGE, false);
        HouseScene.Instance.UpdateHouse();

        // The house camera is turned on and the main camera turned off, so the house view replaces
        // the main one.
        cameraAndLight.SetActive(true);
        Camera.main.gameObject.SetActive(false);
        cameraAndLight.transform.parent.localScale = Vector3.one;

    }
    /// <summary>
    /// 震动按钮
    /// </summary>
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
        shockBtn.transform.GetChild(0).gameObject.SetActive(GameManager.Instance.data.IsShock);

    }
    public override void OnEnter()
    {
        base.OnEnter();
        // The button starts disabled when signNum's day is claimed; InitSignBtn may enable it
        // again.
        if (GameManager.Instance.data.Days[signNum])
        {
            getBtn.GetComponent<Button>().interactable = false;
        }
        else
        {
            getBtn.GetComponent<Button>().interactable = true;
        }
        //根据签到初始化按钮
        InitSignBtn();


        EnterAnimation();


    }
    private void EnterAnimation()
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        RectTransform rect = GetComponent<RectTransform>();
        group.alpha = 0;
        group.blocksRaycasts = false;

        // The panel starts one screen width to the right and slides in over 0.5s. Raycasts stay
        // blocked until the slide finishes, so taps during it are ignored.
        rect.anchoredPosition = new Vector2(Screen.width, 0);

        group.alpha = 1;

        rect.DOAnchorPos(Vector2.zero, 0.5f).OnComplete(() =>
        {
            group.blocksRaycasts = true;

        });
    }

    public void InitSignBtn()
    {

        // Example: with loginDays 3 and Days starting true,false,false, day 0 is shown claimed
        // (state 0) and days 1 and 2 claimable (state 1), leaving signNum at 2. Days 3 to 6 are
        // shown locked (state 2).
        int loginDays = GameManager.Instance.data.DaysList.Count;

        for (int i = 0; i < 7; i++)
        {
            if (GameManager.Instance.data.Days[i])
            {
                ChangeSign(signBtns.GetChild(i), 0);
            }
            else if (i < loginDays)
            {
                ChangeSign(signBtns.GetChild(i), 1);
                signNum = i;
                getBtn.GetComponent<Button>().interactable = true;
            }
            else
            {
                ChangeSign(signBtns.GetChild(i), 2);
            }
        }
        // At level 1 the house button is hidden.
        if (GameManager.Instance.data.Level == 1)
        {
            houseBtn.gameObject.SetActive(false);
        }



    }
    /// <summary>
    /// Shows exactly one of the first three children, chosen by state. Any other state hides all
    /// three.
    /// </summary>
    private void ChangeSign(Transform trans, int state)
    {
        trans.GetChild(0).gameObject.SetActive(state == 0);
        trans.GetChild(1).gameObject.SetActive(state == 1);
        trans.GetChild(2).gameObject.SetActive(state == 2);
    }
    /// <summary>
    /// 是否拥有所有汽车
    /// </summary>
    /// <returns></returns>
    public bool IsHaveAllCar()
    {
        // Returns true for an empty Cars collection.
        foreach (bool owned in GameManager.Instance.data.Cars)
        {
            if (!owned)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 签到按钮的操作
    /// </summary>
    /// <param name="num"></param>
    private void OnSignBtnClik(int num)
    {
        signNum = num;
        Debug.Log("signNum"+signNum);

        // Only the seventh day marks Days itself here and opens the reward panel with half of
        // RandomHBNum. Other days hand off to SIGN_PANEL, and this method does not set Days for
        // them.
        if (signNum == 6)
        {
            GameManager.Instance.data.Days[signNum] = true;
            HBPanel.OpenHBPanel("hb_video", "home_video", GameManager.Instance.RandomHBNum()/2f, 2, false, false, () => { });
        }
        else
        {
            UIManager.Instance.PushPanel(UIPanelType.SIGN_PANEL);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        Debug.Log(name + "Exit");
        // On a first join, exiting opens a reward panel with 8.88 instead of going back.
        if (GameManager.Instance.data.IsFristJoin)
        {
            HBPanel.OpenHBPanel("", "", 8.88f, 1);
        }
        else
        {
            UIManager.Instance.BackToLastPanel();
        }

    }
    public override void OnPause()
    {
        base.OnPause();
        Debug.Log(name + "Pause");
    }
    public override void OnResume()
    {
        base.OnResume();
        // This refresh repeats OnEnter's so the view updates after SIGN_PANEL closes.
        if (GameManager.Instance.data.Days[signNum])
        {
            getBtn.GetComponent<Button>().interactable = false;
        }
        else
        {
            getBtn.GetComponent<Button>().interactable = true;
        }
        InitSignBtn();


        Debug.Log(name + "Resume");
    }
    private void SwitchToHomePage()
    {
        Debug.Log("SwitchToHomePage");
        CanvasGroup group = GetComponent<CanvasGroup>();
        RectTransform rect = GetComponent<RectTransform>();
        group.alpha = 0;
        group.blocksRaycasts = false;

        group.alpha = 1;

        // The panel slides off to the right before HOME_PAGE is pushed. On a first join the
        // callback also opens a 66 reward panel, then raycasts are restored.
        rect.DOAnchorPos(new Vector2(Screen.width, 0), 0.5f).OnComplete(() =>
        {
            UIManager.Instance.PushPanel(UIPanelType.HOME_PAGE, false);
            if (GameManager.Instance.data.IsFristJoin)
            {
                HBPanel.OpenHBPanel("", "", 66, 1);
            }
            group.blocksRaycasts = true;

        });



    }
  


}
