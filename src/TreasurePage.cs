/*
 * Runs one round of a nine-chest opening game. Init previews every chest's contents, animates the
 * chests out and back to close them, and sets one key. Each BoxOnClick spends a key and draws a
 * prize value from coinNum. It pays out a turntable ticket, the first locked car, the first locked
 * house or a red-envelope amount. With no key left, a click plays a rewarded ad whose callback
 * grants a key and repeats the click. After three opens the double button appears, and
 * BackToWinPage ends the round by loading the next level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class TreasurePage : BasePanel
{
    public Text tipText;
    public Sprite hb;
    public Sprite noad;
    public Sprite ad;
    public Sprite turnTableImg;
    public GameObject getKeyButton;
    public Button doubleBtn;
    int getCoin;
    float getHBCoin;
    float getHB;
    /// <summary>
    /// Prize values still to be drawn this round. Each open removes one matching value, so the
    /// count shows how many opens remain.
    /// </summary>
    List<int> coinNum;
    public GameObject open;
    public Transform chests;
    public Button exitBtn;
    public int chooseNum;
    float hbNumOne;
    float hbNumTwo;
    public Button adB;
    bool ifAD;
    /// <summary>
    /// Chests 3, 4 and 5 not yet opened; adB always opens the first one still listed.
    /// </summary>
    public List<int> num;
    public int turnTableNum;
    public GameObject mask;
    Tween tween;
    protected override void Awake()
    {
        base.Awake();
        coinNum = new List<int>() { 50, 50, 50, 100, 100, 50, 200, 50, 500 };
        for (int i = 0; i < chests.childCount; i++)
        {
            int index = i;
            // Copying i into index gives each listener its own value. Capturing the loop variable
            // directly would pass every button the final count.
            chests.GetChild(index).GetComponent<Button>().onClick.AddListener(() => BoxOnClick(index));
        }
        getKeyButton.GetComponent<Button>().onClick.AddListener(ADaddKey);
        doubleBtn.onClick.AddListener(ADDouble);
        exitBtn.onClick.AddListener(BackToWinPage);
        adB.onClick.AddListener(() => BoxOnClick(num[0]));
    }

    public void BoxOnClick(int id)
    {
        adB.GetComponent<Image>().sprite = ad;

        Debug.Log(chooseNum);
        if (GameManager.Instance.data.Key > 0 && chooseNum < 9)
        {
            num.Remove(id);
            Transform current = chests.GetChild(id);
            Transform BoxImg = chests.GetChild(id).GetChild(0);
            BoxImg.gameObject.SetActive(true);
            current.GetComponent<Button>().interactable = false;
            GameManager.Instance.data.Key--;
            if (GameManager.Instance.data.Key == 0)
            {
                if (tween != null) tween.Kill();
                // Once no key is left, the exit button appears only when the three-second fade of
                // the CanvasGroup alpha to 1 completes.
                tween = GetComponent<CanvasGroup>().DOFade(1, 3).OnComplete(() => exitBtn.gameObject.SetActive(true));
            }
            else
            {
                if (tween != null) tween.Kill();
                Debug.Log(GameManager.Instance.data.Key);
                // Turns off the toggle at index Key, so the toggles still on match the keys left;
                // with Key now 1, toggle 1 goes off and toggle 0 stays on.
                open.transform.GetChild(GameManager.Instance.data.Key).GetComponent<Toggle>().isOn = false;
                getKeyButton.SetActive(false);
            }
            // The prize is drawn here, independently of what Init previewed in this chest.
            int prize = coinNum[UnityEngine.Random.Range(0, coinNum.Count)];
            Debug.Log("奖品index:" + prize);

            // Remove drops only the first entry equal to the value, so drawing a 50 leaves the
            // other 50s in play.
            coinNum.Remove(prize);

            // coinNum starts with nine entries, so this becomes true on the third open, when six
            // remain, and hides the key controls from then on.
            if (coinNum.Count <= 6)
            {
                tipText.text = "红包，转盘券可获取双倍奖励";
                doubleBtn.gameObject.SetActive(true);
                getKeyButton.gameObject.SetActive(false);
                open.gameObject.SetActive(false);
            }


            // A value of 100 gives a turntable ticket; turnTableNum counts these tickets for the
            // double reward.
            if (prize == 100)
            {
                BoxImg.GetChild(0).gameObject.SetActive(false);
                BoxImg.GetChild(1).gameObject.SetActive(false);
                BoxImg.GetChild(2).gameObject.SetActive(true);
                BoxImg.GetChild(2).GetComponent<Image>().sprite = turnTableImg;
                GameManager.Instance.data.TurntableNum += 1;
                BoxImg.GetChild(3).gameObject.SetActive(true);
                BoxImg.GetChild(3).GetComponent<Text>().text = "转盘劵";
                turnTableNum++;
            }
            else if (prize == 200 && UnLockFristCar() != -1)
            {
                BoxImg.GetChild(0).gameObject.SetActive(false);
                BoxImg.GetChild(1).gameObject.SetActive(false);
                BoxImg.GetChild(2).gameObject.SetActive(true);
                BoxImg.GetChild(3).gameObject.SetActive(false);
                BoxImg.GetChild(2).GetComponent<Image>().sprite = Resources.Load<Sprite>("CarImage/" + UnLockFristCar());
                GameManager.Instance.data.NowCar = UnLockFristCar();
                GameManager.Instance.data.Cars[GameManager.Instance.data.NowCar] = true;
                GameManager.Instance.SaveData();
            }
            else if (prize == 500 && UnLockFirstHouse() != -1)
            {
                BoxImg.GetChild(0).gameObject.SetActive(false);
                BoxImg.GetChild(1).gameObject.SetActive(false);
                BoxImg.GetChild(2).gameObject.SetActive(true);
                BoxImg.GetChild(3).gameObject.SetActive(false);
                BoxImg.GetChild(2).GetComponent<Image>().sprite = Resources.Load<Sprite>("Theme/" + (UnLockFirstHouse() + 1) + "/1");
                GameManager.Instance.data.NowHouse = UnLockFirstHouse();
                GameManager.Instance.data.House[GameManager.Instance.data.NowHouse] = true;
                Transform background = LoadScene.Instance.transform.GetChild(2);
                if (background.childCount != 0)
                {
                    for (int i = 0; i < background.childCount; i++)
                    {
                        // Destroy takes effect only at the end of the frame, so childCount stays
                        // fixed during the loop and every child is reached.
                        Destroy(background.GetChild(i).gameObject);
                    }
                }
                GameManager.Instance.SaveData();
            }
            else
            {
                BoxImg.GetChild(0).gameObject.SetActive(false);
                BoxImg.GetChild(1).gameObject.SetActive(false);
                BoxImg.GetChild(2).gameObject.SetActive(true);
                BoxImg.GetChild(3).gameObject.SetActive(true);
                // Pays half of RandomHBNum, rounded to two decimals; a draw of 0.5 pays 0.25. The
                // amount goes into HbCoin now and into getHB for the double reward.
                float hbnum = Convert.ToSingle(Math.Round(GameManager.Instance.RandomHBNum() / 2, 2));
                BoxImg.GetChild(3).GetComponent<Text>().text = hbnum + "元";
                GameManager.Instance.data.HbCoin += hbnum;
                getHB += hbnum;
            }
        }
        else
        {
            Debug.Log("eqwe");
            // Reached when no key is left or chooseNum is 9 or more. The first callback grants one
            // key, turns all the toggles back on and calls BoxOnClick again with the same id,
            // which then takes the key branch.
            ControlsBase<AdControl>.Instance.ShowRwAd("key_video", () =>
            {
                num.Remove(id);
                GameManager.Instance.data.Key = 1;
                ifAD = true;
                for (int i = 0; i < 3; i++)
                    open.transform.GetChild(i).GetComponent<Toggle>().isOn = true;
                // adB is hidden once chests 3 to 5 have all been removed from num.
                if (num.Count == 0) adB.gameObject.SetActive(false);
                BoxOnClick(id);
            }, () => { }, () => { });
        }
    }

    void Start()
    {

    }

    public void ADDouble()
    {
        ControlsBase<AdControl>.Instance.ShowRwAd("key_double_video", AdDoubleCoinSuccess, () => { }, () => { });
    }

    public void AdDoubleCoinSuccess()
    {
        // Adds this round's turntable tickets a second time, and adds the red-envelope total,
        // already paid into HbCoin, to Hb as well.
        GameManager.Instance.data.TurntableNum += turnTableNum;
        GameManager.Instance.data.Hb += getHB;
        BackToWinPage();
    }

    public void ADaddKey()
    {
        ControlsBase<AdControl>.Instance.ShowRwAd("key_video", AddKeySuccess, () => { }, () => { });
    }

    public void AddKeySuccess()
    {
        // Key is set to 1, not increased, so the ad never gives more than one key.
        GameManager.Instance.data.Key = 1;
        ifAD = true;
        for (int i = 0; i < 3; i++)
            open.transform.GetChild(i).GetComponent<Toggle>().isOn = true;
        if (tween != null) tween.Kill();
        getKeyButton.SetActive(false);
    }
    public override void OnEnter()
    {
        base.OnEnter();
        getKeyButton.gameObject.SetActive(false);
        chooseNum = 0;
        ifAD = false;
        Init();
    }
    public override void OnExit()
    {
        base.OnExit();
    }
    public void Init()
    {
        // Resets all round state; OnEnter calls this after zeroing chooseNum and ifAD.
        tipText.text = "首个宝箱免费";
        turnTableNum = 0;
        for (int i = 3; i < 6; i++)
        {
            chests.GetChild(i).GetChild(0).Find("hb").GetComponent<Image>().sprite = hb;
        }
        adB.interactable = false;
        adB.gameObject.SetActive(true);
        this.num = new List<int>() { 3, 4, 5 };
        adB.GetComponent<Image>().sprite = noad;
        mask.SetActive(true);
        getCoin = 0;
        getHB = 0;
        hbNumOne = 0;
        hbNumTwo = 0;
        getHBCoin = 0;
        coinNum = new List<int>() { 50, 50, 50, 100, 100, 50, 200, 50, 500 };
        // Used only for display. Each chest takes one value without repeats, and the two 500s fill
        // in hbNumOne and hbNumTwo. What the player actually gets is drawn later from coinNum.
        List<int> nums = new List<int>() { 50, 50, 50, 50, 100, 100, 250, 500, 500 };
        GameManager.Instance.data.Key = 1;
        open.gameObject.SetActive(true);
        exitBtn.gameObject.SetActive(false);
        doubleBtn.gameObject.SetActive(false);
        for (int i = 0; i < 3; i++)
            open.transform.GetChild(i).GetComponent<Toggle>().isOn = true;
        for (int i = 0; i < chests.transform.childCount; i++)
        {
            chests.GetChild(i).GetComponent<Button>().interactable = false;
            chests.GetChild(i).GetChild(0).gameObject.SetActive(true);
            int prize = nums[UnityEngine.Random.Range(0, nums.Count)];
            nums.Remove(prize);
            Transform BoxImg = chests.GetChild(i).GetChild(0);
            if (prize < 500)
            {
                BoxImg.GetChild(0).gameObject.SetActive(false);
                BoxImg.GetChild(1).gameObject.SetActive(false);
                BoxImg.GetChild(2).gameObject.SetActive(true);
                BoxImg.GetChild(3).gameObject.SetActive(true);
                BoxImg.GetChild(3).GetComponent<Text>().text = "";
            }
            else if (prize == 500 && hbNumOne == 0)
            {
                hbNumOne = GameManager.Instance.RandomHBNum();
                BoxImg.GetChild(0).gameObject.SetActive(false);
                BoxImg.GetChild(1).gameObject.SetActive(false);
                BoxImg.GetChild(2).gameObject.SetActive(true);
                BoxImg.GetChild(3).gameObject.SetActive(true);
                BoxImg.GetChild(3).GetComponent<Text>().text = "";
            }
            else if (prize == 500 && hbNumTwo == 0)
            {
                hbNumTwo = GameManager.Instance.RandomHBNum();
                BoxImg.GetChild(0).gameObject.SetActive(false);
                BoxImg.GetChild(1).gameObject.SetActive(false);
                BoxImg.GetChild(2).gameObject.SetActive(true);
                BoxImg.GetChild(3).gameObject.SetActive(true);
                BoxImg.GetChild(3).GetComponent<Text>().text = "";
            }
            // Each chest shows its contents for one second, then moves to (0, 175) over 0.5
            // seconds and comes back through the yoyo loop. When the move starts, the contents are
            // hidden, clicks are enabled and the mask is removed. adB becomes clickable once the
            // return finishes.
            chests.GetChild(i).GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 175), 0.5f).SetDelay(1).OnStart(
            () =>
            {
                BoxImg.parent.GetComponent<Button>().interactable = true;
                BoxImg.gameObject.SetActive(false);
                mask.gameObject.SetActive(false);
            }).SetLoops(2, LoopType.Yoyo).OnComplete(() => adB.interactable = true);
        }
    }

    public void BackToWinPage()
    {
        // The current level is cleaned before Level is raised and the next level is loaded; the
        // home page is pushed last.
        LoadScene.Instance.ClaenLevel();
        HBPanel.Parameter();
        GameManager.Instance.data.Level++;
        GameManager.Instance.LoadLevel();
        UIManager.Instance.PushPanel(UIPanelType.HOME_PAGE, false);
    }

    public int UnLockFristCar()
    {
        // Returns the lowest-index locked car, or -1 when every car is unlocked. BoxOnClick calls
        // this three times and gets the same index each time, because Cars changes only after the
        // last call.
        for (int i = 0; i < GameManager.Instance.data.Cars.Length; i++)
        {
            if (!GameManager.Instance.data.Cars[i])
            {
                return i;
            }
        }
        return -1;
    }

    public int UnLockFirstHouse()
    {
        // Same rule for houses; the sprite path adds 1 to the index, so house 0 loads Theme/1/1.
        for (int i = 0; i < GameManager.Instance.data.House.Length; i++)
        {
            if (!GameManager.Instance.data.House[i])
            {
                return i;
            }
        }
        return -1;
    }
}
