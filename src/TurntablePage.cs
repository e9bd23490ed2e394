/*
 * Runs a prize-wheel panel. Each spin spends one stored spin; with none left, a press first plays
 * a rewarded ad that adds one. The spin then picks a prize slot with a weighted random roll and
 * credits the prize to GameManager data before the wheel animates, and the result panel appears
 * from the spin callback. A three-spin mode spends three stored spins up front, rolls its results,
 * adds a separate large hbCoin bonus and plays the spins one after another. The fields hbCoin,
 * hbNum, bigHbNum and getPhoneCardsNum carry the latest winnings to the result panel and to
 * OnDoubleClick, which credits them a second time after a rewarded ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TurntablePage : BasePanel
{

    public Button adGetBtn;
    public Button threeTime;
    public GameObject overImg;
    public RectTransform turntable;
    public Button turntableBtn;
    public Button backBtn;
    public GameObject getPanle;
    public Button begainBtn;
    /// <summary>
    /// Slot index chosen by the latest roll. Slot 3 awards phone cards, slot 5 hbCoin, and slot 0 a
    /// larger hbCoin amount; slot 4, forced by first-spin guidance in three-spin mode, credits
    /// nothing. OnTOver reads it after the spin ends.
    /// </summary>
    public int selectNum;

    public float hbCoin;
    public GameObject money;
    public GameObject target;
    public GameObject target2;

    public Button toTurntablePanleBtn;
    public Text lastTurntableText;
    public GameObject getTurntablePanle;
    public Button doubleGet;
    public Sprite OnSprite;

    public float bigHbNum, hbNum;
    /// <summary>
    /// Phone cards won by the current spin or batch; OnDoubleClick adds them again and then resets
    /// this to zero.
    /// </summary>
    private int getPhoneCardsNum;
    /// <summary>
    /// Button listeners are added once here, so they are not duplicated when the panel is entered
    /// again.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        backBtn.onClick.AddListener(() =>
        {
            UIManager.Instance.BackToLastPanel();
        });
        begainBtn.onClick.AddListener(StartBtnOnClick);
        adGetBtn.onClick.AddListener(GetTurntable);
        doubleGet.onClick.AddListener(OnDoubleClick);
        this.toTurntablePanleBtn.onClick.AddListener(ShowTipPanle);
        this.threeTime.onClick.AddListener(StartThreeTime);
    }


    public override void OnEnter()
    {
        base.OnEnter();
        begainBtn.gameObject.SetActive(true);
        // OnSprite replaces the button image while no spins remain, when a press leads to an ad
        // first; null restores the Image's own sprite.
        begainBtn.GetComponent<Image>().overrideSprite = GameManager.Instance.data.TurntableNum <= 0 ? OnSprite : null;
        hbCoin = 0;
        InitPage();
    }


    public void InitPage()
    {
        getPanle.transform.Find("GetBtn").gameObject.SetActive(false);
        getPanle.gameObject.SetActive(false);
        // Rotation is reset so every visit starts the wheel from zero degrees.
        turntable.eulerAngles = Vector3.zero;
        overImg.SetActive(false);
        lastTurntableText.text = GameManager.Instance.data.TurntableNum.ToString();
    }

    /// <summary>
    /// Spawns ten copies of money, one per frame. Each flies from (0,128) through a random midpoint
    /// to target's local position while scaling to 0.8, and is destroyed on arrival. It only
    /// animates; callers do the crediting.
    /// </summary>
    public IEnumerator GetHBCoinFun()
    {
        Debug.Log("GetHBCoinFun");
        for (int i = 0; i < 10; i++)
        {
            yield return null;
            GameObject temp = Instantiate(money, transform);
            temp.gameObject.SetActive(true);
            // Integer Random.Range excludes its maximum, so x falls in -200..199 and y in 18..222.
            Vector2 midPoint = new Vector2(Random.Range(-200, 200), Random.Range(18, 223));
            temp.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 128);
            Vector2 targetPos = target.transform.localPosition;
            Vector3[] path = { temp.GetComponent<RectTransform>().anchoredPosition, midPoint, targetPos };
            temp.GetComponent<RectTransform>().DOScale(Vector3.one * 0.8f, 0.8f);
            temp.GetComponent<RectTransform>().DOLocalPath(path, 0.8f,PathType.CatmullRom,PathMode.Sidescroller2D,10).OnComplete(()=>{
                Destroy(temp.gameObject);
            });
        }

    }

    public IEnumerator GetCoinFun()
    {
        yield return null;
    }

    public void ShowTipPanle()
    {
        this.getTurntablePanle.gameObject.SetActive(true);
    }

    public void StartBtnOnClick()
    {
        // Counted before the spin-count check, so it increases on every press, including presses
        // that lead to an ad.
        GameManager.Instance.data.redTasks[2].progress++;
        GameManager.Instance.SaveData();
        if (GameManager.Instance.data.TurntableNum <= 0)
        {
            // Only the success callback changes data: it adds one spin and calls StartTurntable,
            // which spends it immediately. The other two callbacks are empty, so a skipped or
            // failed ad leaves the count as it was.
            ControlsBase<AdControl>.Instance.ShowRwAd("zp_cj_video", () =>
           {
               GameManager.Instance.data.turntableTime--;
               GameManager.Instance.data.TurntableNum += 1;
               begainBtn.GetComponent<Image>().overrideSprite = GameManager.Instance.data.TurntableNum <= 0 ? OnSprite : null;
               lastTurntableText.text = GameManager.Instance.data.TurntableNum.ToString();
               this.getTurntablePanle.SetActive(false);
               StartTurntable();
           }, () =>
           {
           }, () => {});
            // Returning here keeps StartTurntable from running before the ad has granted a spin.
            return;
        }
        StartTurntable();
    }

    public void StartThreeTime()
    {
        // Batch totals are cleared first, so the result rows never show leftovers from an earlier
        // spin.
        hbNum = 0;
        bigHbNum =0;
        getPhoneCardsNum = 0;
        // Three-spin mode needs at least three stored spins and offers no ad path; it only opens
        // the tip panel.
        if (GameManager.Instance.data.TurntableNum < 3)
        {
            this.ShowTipPanle();
            return;

        }
        GameManager.Instance.data.redTasks[2].progress += 3;
        GameManager.Instance.SaveData();
        hbCoin = 0;
        // All three spins are deducted at once, before any wheel animation plays.
        GameManager.Instance.data.TurntableNum -= 3;
        begainBtn.GetComponent<Image>().overrideSprite = GameManager.Instance.data.TurntableNum <= 0 ? OnSprite : null;
        int[] nums = new int[3];
        for (var i = 0; i < 2; i++)
        {

            overImg.SetActive(false);
            lastTurntableText.text = GameManager.Instance.data.TurntableNum.ToString();
            // Input stays disabled until ThreeTimesAnimation finishes and re-enables it.
            this.GetComponent<CanvasGroup>().interactable = false;
            // num is 0..98. For example, with trunPhoneTimes 2 the threshold is 40, so 40 of 99
            // values give slot 3. With 4 it is 10. From 6 on it stays 0 and slot 5 is always
            // chosen.
            int num = Random.Range(0, 99);
            int temPercent = 0;
            if (GameManager.Instance.data.trunPhoneTimes < 3)
            {
                temPercent = 40;
            }
            else if (GameManager.Instance.data.trunPhoneTimes >= 3 && GameManager.Instance.data.trunPhoneTimes < 6)
            {
                temPercent = 10;
            }
            // The threshold -1 is below every roll, so from 90 phone cards on, slot 5 is forced.
            if (GameManager.Instance.data.phoneCards >= 90)
            {
                temPercent = -1;
            }
            if (num < temPercent)
            {
                selectNum = 3;
            }
            else
            {
                selectNum = 5;
            }
            //新手引导
            if (GameManager.Instance.data.firstTurntable == 2)
            {
                // firstTurntable counts down 2 to 1 to 0: the first guided roll lands on slot 4,
                // the next on slot 5.
                selectNum = 4;
                GameManager.Instance.data.firstTurntable -= 1;
            }
            else if (GameManager.Instance.data.firstTurntable == 1)
            {
                selectNum = 5;
                GameManager.Instance.data.firstTurntable -= 1;
            }


            // Half of RandomHBNum is rolled on every pass but credited only when the slot is 5.
            hbCoin = GameManager.Instance.RandomHBNum() / 2;
            nums[i] = selectNum;
            switch (selectNum)
            {
                case 3:
                    getPhoneCardsNum += 3;
                    GameManager.Instance.data.phoneCards += 3;
                    GameManager.Instance.data.trunPhoneTimes++;
                    GameManager.Instance.SaveData();
                    break;
                case 5:
                    GameManager.Instance.data.HbCoin += hbCoin;
                    hbNum += hbCoin;
                    break;
            }
        }

        // The bonus is always added, whatever the rolls were. hbCoin then holds the whole batch
        // total for doubling; for example, hbNum 0.30 plus bigHbNum 1.20 gives 1.50.
        bigHbNum = GameManager.Instance.RandomHBNum() * 2;
        GameManager.Instance.data.HbCoin += bigHbNum;
        hbCoin = hbNum + bigHbNum;
        StartCoroutine(ThreeTimesAnimation(nums));
    }


    /// <summary>
    /// Starts one wheel spin per entry of nums, 1.5 seconds apart, then fills and shows the batch
    /// view (child 1) of getPanle.
    /// </summary>
    IEnumerator ThreeTimesAnimation(int[] nums)
    {
        for (int i = 0; i < 3; i++)
        {
            turntable.StartTurn(0, 1, true, nums[i], () =>
            {
                overImg.SetActive(true);
            });
            yield return new WaitForSeconds(1.5f);
        }
        Transform getTra = getPanle.transform.GetChild(1);
        getPanle.transform.Find("GetBtn").gameObject.SetActive(false);
        getPanle.gameObject.SetActive(true);
        getPanle.transform.GetChild(0).gameObject.SetActive(false);
        getPanle.transform.GetChild(1).gameObject.SetActive(true);
        // Invoke looks the method up by name, so this string must match showBtn exactly; GetBtn
        // appears three seconds later.
        Invoke("showBtn", 3);
        

       this.GetComponent<CanvasGroup>().interactable = true;
        // Children 0, 1 and 2 of "p" are the bonus, hbCoin and phone-card rows, each hidden when
        // its total is zero. F2 formats 1.5 as "1.50".
        getTra.Find("p").GetChild(0).gameObject.SetActive(bigHbNum == 0 ? false : true);
        getTra.Find("p").GetChild(1).gameObject.SetActive(hbNum == 0 ? false : true);
        getTra.Find("p").GetChild(2).gameObject.SetActive(getPhoneCardsNum == 0 ? false : true);
        getTra.Find("p").GetChild(0).GetChild(1).GetComponent<Text>().text = bigHbNum.ToString("F2") + "元";
        getTra.Find("p").GetChild(1).GetChild(1).GetComponent<Text>().text = hbNum.ToString("F2") + "元";
        getTra.Find("p").GetChild(2).GetChild(1).GetComponent<Text>().text = "x" + getPhoneCardsNum;
    }

    /// <summary>
    /// After a rewarded ad, credits the held hbCoin and phone cards once more and plays the coin
    /// animation. Both fields are then zeroed, so a repeated success adds nothing further for the
    /// same result.
    /// </summary>
    public void OnDoubleClick()
    {
        ControlsBase<AdControl>.Instance.ShowRwAd("zp_double_video", () =>
        {
            // hbCoin holds either a single spin's prize or the three-spin total set in
            // StartThreeTime.
            if (hbCoin != 0)
            {
                Debug.Log("hbCoin != 0    "+hbCoin);
                GameManager.Instance.data.HbCoin += hbCoin;
                StartCoroutine(GetHBCoinFun());
            }
            if (getPhoneCardsNum != 0)
            {
                GameManager.Instance.data.phoneCards += getPhoneCardsNum;
                GameManager.Instance.SaveData();
            }

            getPhoneCardsNum = 0;
            getPanle.gameObject.SetActive(false);
            hbCoin = 0;
            getPanle.gameObject.SetActive(false);
        }, () =>
        {
        }, () => {});
    }

    /// <summary>
    /// The ad success callback grants one spin and refreshes the counter, but unlike
    /// StartBtnOnClick it does not start a spin.
    /// </summary>
    public void GetTurntable()
    {

        ControlsBase<AdControl>.Instance.ShowRwAd("zp_cj_video", () =>
        {
            GameManager.Instance.data.turntableTime--;
            GameManager.Instance.data.TurntableNum += 1;
            begainBtn.GetComponent<Image>().overrideSprite = GameManager.Instance.data.TurntableNum <= 0 ? OnSprite : null;
            lastTurntableText.text = GameManager.Instance.data.TurntableNum.ToString();
            this.getTurntablePanle.SetActive(false);

        }, () =>
        {
        }, () => {});
    }

    /// <summary>
    /// Spends one spin, rolls the slot with the same weighting as StartThreeTime, credits the prize
    /// at once and then turns the wheel. The completion callback chosen depends on whether slot 0
    /// was picked.
    /// </summary>
    public void StartTurntable()
    {
        hbCoin = 0;
        getPhoneCardsNum = 0;
        overImg.SetActive(false);
        GameManager.Instance.data.TurntableNum -= 1;
        begainBtn.GetComponent<Image>().overrideSprite = GameManager.Instance.data.TurntableNum <= 0 ? OnSprite : null;
        lastTurntableText.text = GameManager.Instance.data.TurntableNum.ToString();
        this.GetComponent<CanvasGroup>().interactable = false;
        int num = Random.Range(0, 99);
        int temPercent = 0;
        if (GameManager.Instance.data.trunPhoneTimes < 3)
        {
            temPercent = 40;
        }
        else if (GameManager.Instance.data.trunPhoneTimes >= 3 && GameManager.Instance.data.trunPhoneTimes < 6)
        {
            temPercent = 10;
        }
        if (GameManager.Instance.data.phoneCards >= 90)
        {
            temPercent = -1;
        }
        if (num < temPercent)
        {
            selectNum = 3;
        }
        else
        {
            selectNum = 5;
        }
        //新手引导
        if (GameManager.Instance.data.firstTurntable == 2)
        {
            selectNum = 0;
            GameManager.Instance.data.firstTurntable--;
        }
        switch (selectNum)
        {
            case 0:
                hbCoin = GameManager.Instance.RandomHBNum() / 2;
                // Halved and then multiplied by four, so slot 0 pays twice RandomHBNum.
                hbCoin *= 4;
                GameManager.Instance.data.HbCoin += hbCoin;
                break;
            case 3:
                getPhoneCardsNum += 3;
                GameManager.Instance.data.phoneCards += 3;
                GameManager.Instance.data.trunPhoneTimes++;
                GameManager.Instance.SaveData();
                break;
            case 5:
                hbCoin = GameManager.Instance.RandomHBNum() / 2;
                GameManager.Instance.data.HbCoin += hbCoin;
                break;
        }
        // Slot 0 skips OnTOver and hands hbCoin to HBPanel when the wheel stops.
        if (selectNum != 0)
        {
            turntable.StartTurn(0, 2, true, selectNum, () =>
            {
                OnTOver();
            });
        }
        else
        {
           turntable.StartTurn(0, 2, true, selectNum, () =>
            {
                HBPanel.OpenHBPanel("zp_hb_video", "", hbCoin, 1);
            });
        }


    }


    /// <summary>
    /// Re-enables input and shows the single-result view (child 0) of getPanle, using the wheel
    /// child at selectNum for the icon. For slot 4 only the overlay is shown.
    /// </summary>
    public void OnTOver()
    {
        this.GetComponent<CanvasGroup>().interactable = true;
        overImg.SetActive(true);
        if (selectNum != 4)
        {
            getPanle.transform.Find("GetBtn").gameObject.SetActive(false);
            getPanle.gameObject.SetActive(true);
            getPanle.transform.GetChild(0).gameObject.SetActive(true);
            getPanle.transform.GetChild(1).gameObject.SetActive(false);
            Invoke("showBtn", 3);

            getPanle.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = turntable.GetChild(selectNum).GetComponent<Image>().sprite;
            // hbCoin is shown for slot 0 and slots above 3; slot 3 gets its fixed phone-card label
            // instead.
            if (selectNum == 0 || selectNum > 3)
                getPanle.transform.GetChild(0).GetComponentInChildren<Text>().text = hbCoin.ToString("F2") + "元";
            if (selectNum == 3)
            {
                getPanle.transform.GetChild(0).GetComponentInChildren<Text>().text = "手机碎片 x3";
            }

        }

    }
    /// <summary>
    /// Reached through Invoke by name three seconds after a result panel opens.
    /// </summary>
    public void showBtn()
    {
        getPanle.transform.Find("GetBtn").gameObject.SetActive(true);
    }

    public void DoubleButtonClick()
    {

    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public override void OnExit()
    {
        base.OnExit();
        // Leaving the panel also hides the message ad.
        ControlsBase<AdControl>.Instance.HideMessageAd();
    }
}
