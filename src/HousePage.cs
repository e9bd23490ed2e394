/*
 * Runs the house screen: coin and envelope balances, a level bar summed from the built parts of
 * four houses, a collect tip per house that refills over 300 seconds, and envelope icons that
 * follow each house on screen. Start wires the buttons once. OnEnter refreshes through UpdateUI
 * and InitTip and may pop a pending envelope. LateUpdate places tips and icons every frame from
 * the house camera. UpdateDown fills the bottom slots for the selected house, and each purchase
 * changes GameManager data, then redraws through OnBuyBtnClik and UpdateDown. The fields house,
 * hData, nowHouse and hbHouseIndex carry the current selection between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class HousePage : BasePanel
{
    /// <summary>
    /// Templates cloned twenty at a time by the fly effects. Each clone is set active after
    /// Instantiate, so a template can stay inactive, and each clone destroys itself when its tween
    /// completes.
    /// </summary>
    public GameObject star;
    public GameObject coin;
    public GameObject hbcoin;
    public Button backBtn;
    /// <summary>
    /// The parents of coinText and hbCoinText also serve as the end points of the coin and envelope
    /// fly animations.
    /// </summary>
    public Text coinText;
    public Text hbCoinText;
    public Text levelText;
    public Text experienceText;
    /// <summary>
    /// Its fillAmount is experience divided by the current level threshold, and StarFlyEffects
    /// reads it to spread the stars' landing points.
    /// </summary>
    public Image experienceImg;
    /// <summary>
    /// ChangeHouseDown slides this panel to y 350 when shown and to y -200 when hidden.
    /// </summary>
    public Transform downTrans;
    /// <summary>
    /// Holds seven slot children. Child 0 is the house stage, child 1 the walls read through
    /// GetTwo, and children from 2 up the other parts.
    /// </summary>
    public Transform prefabsTrans;
    public Color color;
    /// <summary>
    /// Holds one child per house. Its child 0 is the Image whose fill shows collection progress,
    /// and its child 3 is a CanvasGroup popup with the countdown text.
    /// </summary>
    public Transform tipTrans;
    /// <summary>
    /// Holds one child per house, each with five envelope icons that UpdateHb positions and shows.
    /// </summary>
    public Transform hbTrans;

    /// <summary>
    /// UpdateDown sets house and hData. UpdateHouse, UpdateTwo, UpdateOther and the Buy methods
    /// read them, so they must not run before a house has been selected.
    /// </summary>
    private House house;

    private HData hData;

    /// <summary>
    /// Hidden two seconds after entering, on the visit that clears the IsGuide flag.
    /// </summary>
    public Transform groud;

    public GameObject hbPage;
    public GameObject openHbPage;
    public Button openHbBtn;
    public Button CloseBtn;
    /// <summary>
    /// The tip and envelope loops copy i into n. Without the copy, every lambda would capture the
    /// single loop variable and read its final value, 4.
    /// </summary>
    private void Start()
    {
        // For example, with Screen.width 1080 and integer division truncating toward zero, the
        // offsets are (-216,0), (-154,-108), (-120,-216), (0,-154) and (120,-120).
        hbTipPos = new UnityEngine.Vector2[]
        {
            new(-Screen.width / 5, 0),
            new(-Screen.width / 7, -Screen.width / 10),
            new(-Screen.width / 9, -Screen.width / 5),
            new(0, -Screen.width / 7),
            new(Screen.width / 9, -Screen.width / 9),
        };
        hbPage.transform.Find("close").GetComponent<Button>()
            .onClick.AddListener(() => { hbPage.gameObject.SetActive(false); });
        // OnHbBtnClick has already added getNum once. This rewarded-ad path adds the same amount a
        // second time, closes the result page and plays the envelope fly animation. The other two
        // ad callbacks do nothing.
        getHBCoinBtn.onClick.AddListener(() =>
        {
            ControlsBase<AdControl>.Instance.ShowRwAd("invest_hb_double_video", () =>
            {
                openHbPage.gameObject.SetActive(false);
                GameManager.Instance.data.HbCoin += getNum;
                StartCoroutine(GetHBCoinFun());
            }, () => { }, () => { });
        });
        backBtn.onClick.AddListener(BackToHomePage);
        // OnHbBtnClick runs only from the ad's first callback. The other two callbacks leave the
        // page as it is.
        openHbBtn.onClick.AddListener(() =>
        {
            ControlsBase<AdControl>.Instance.ShowRwAd("invest_hb_video", () => { OnHbBtnClick(); }, () => { },
                () => { });
        });
        for (var i = 0; i < 4; i++)
        {
            var n = i;
            tipTrans.GetChild(i).GetComponent<Button>().onClick.AddListener(() => { OnCoinBtnClick(n); });
        }

        // Every Button under a house's envelope group, including all five icons, routes to
        // OnHbButtonClick with that house's index.
        for (var i = 0; i < 4; i++)
        {
            var n = i;
            {
                hbTrans.GetChild(i).GetComponentsInChildren<Button>().ToList().ForEach(btn =>
                {
                    btn.onClick.AddListener(() =>
                    {
                        OnHbButtonClick(n);
                    });
                });
            }
        }

        GameManager.Instance.ButtonAddSound(transform);
    }
    
    /// <summary>
    /// Spawns ten money clones, one per frame because the yield comes first. Each clone flies a
    /// three-point path over 0.8 seconds, from (0,180) through a random waypoint to the envelope
    /// balance's parent position, shrinking to 0.8 scale, and is destroyed when the path ends.
    /// </summary>
    public IEnumerator GetHBCoinFun()
    {
        for (var i = 0; i < 10; i++)
        {
            yield return null;
            var moneyTemp = Instantiate(money, transform);
            moneyTemp.gameObject.SetActive(true);
            // The integer overload of Random.Range excludes its maximum, so the waypoint falls in
            // x -200..199 and y 0..349.
            var anchoredPosition = new Vector2(Random.Range(-200, 200), Random.Range(0, 350));
            moneyTemp.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 180);
            Vector2 localPosition1 = hbCoinText.transform.parent.localPosition;
            Vector3[] path = {
                moneyTemp.GetComponent<RectTransform>().anchoredPosition,
                anchoredPosition,
                localPosition1
            };
            moneyTemp.GetComponent<RectTransform>().DOScale(Vector3.one*0.8f, 0.8f);
            moneyTemp.GetComponent<RectTransform>().DOLocalPath(path, 0.8f).OnComplete(() =>
            {
                Destroy(moneyTemp.gameObject);
            });
                
            
            // Runs once per spawned clone, so the balances refresh on each of the ten frames.
            UpdateUI();
        }
    }

    /// <summary>
    /// A house with houseLevelNum below 0 has no tip to collect and ignores the tap. A full tip
    /// collects the profit of the current stage. Otherwise a popup counts down the rest of the
    /// 300-second cycle.
    /// </summary>
    private void OnCoinBtnClick(int n)
    {
        var hData = GameManager.Instance.houseData.hDatas[n];
        if (hData.houseLevelNum < 0)
        {
            return;
        }

        // A full tip means 300 seconds have passed. Collecting stamps a new lastTime, so InitTip
        // below resets the fill to near 0 and restarts the 300-second tween.
        if (tipTrans.GetChild(n).GetChild(0).GetComponent<Image>().fillAmount >= 1)
        {
            CoinFlyEffects(n);
            // houseLevelNum is at least 0 here, so it indexes the current stage's entry and its
            // profit.
            var houseTemp = GameManager.HouseManager.dataArray[n].GetHouse()[hData.houseLevelNum];
            // The "day/hour/minute/second" format must match what GetPassSecond splits and parses.
            hData.lastTime = DateTime.Now.Day + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" +
                             DateTime.Now.Second;
            Debug.Log(hData.lastTime);
            GameManager.Instance.data.Coin += houseTemp.profit;
            UpdateUI();
            GameManager.Instance.SaveData();
            InitTip();
            return;
        }

        Debug.Log(int.Parse(hData.lastTime.Split('/')[2]));
        // Elapsed time counts from the stamp's day, hour, minute and second.
        var timeSubSecond = GetPassSecond(hData.lastTime);
        var timeSubMinute = timeSubSecond / 60;
        var timeSubRestSecond = timeSubSecond % 60;
        Debug.Log(timeSubMinute + "mmss" + timeSubRestSecond);
        // Example: 130 seconds passed leaves 170, so m is 2 and mm is 50, and the popup reads
        // "02:50".
        var m = (300 - timeSubSecond) / 60;
        var mm = (300 - timeSubSecond) % 60;
        tipTrans.GetChild(n).GetChild(3).GetComponentInChildren<Text>().text = "0" + m + ":" + mm;
        tipTrans.GetChild(n).GetChild(3).gameObject.SetActive(true);
        // The earlier fade is killed and the alpha set to 1 at once, so that a repeated tap
        // restarts the 3-second fade from fully visible.
        tipTrans.GetChild(n).GetChild(3).GetComponent<CanvasGroup>().DOKill();
        tipTrans.GetChild(n).GetChild(3).GetComponent<CanvasGroup>().DOFade(1, 0f);
        tipTrans.GetChild(n).GetChild(3).GetComponent<CanvasGroup>().DOFade(0, 3f).OnComplete(() =>
        {
            tipTrans.GetChild(n).GetChild(3).gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Starts at 0 and keeps the last house tapped, also across panel visits, for OpenShowHB.
    /// </summary>
    private int hbHouseIndex;
    /// <summary>
    /// Counts progress on redTasks[2] and saves before the envelope panel opens. The house's
    /// pending count houseHbShowNum drops by one only in the callback passed to HBPanel.
    /// </summary>
    private void OnHbButtonClick(int houseIndex)
    {
        // The house index is stored in the field hbHouseIndex, because OnHbBtnClick and OpenShowHB
        // read it later to pick which house's envelope counts to change.
        hbHouseIndex = houseIndex;
        
        GameManager.Instance.data.redTasks[2].progress++;
        GameManager.Instance.SaveData();
        HBPanel.OpenHBPanel("invest_hb_video", "invest_hb_double_video", GameManager.Instance.RandomHB(), 1, 
            false,false, () =>
        {
            if(GameManager.Instance.data.IsGuide)
                GameManager.Instance.data.IsGuide = false;
            // UpdateHb shows icon j only while this count exceeds j, so one fewer icon appears
            // from the next LateUpdate.
            GameManager.Instance.data.houseHbShowNum[hbHouseIndex]--;
            UpdateUI();
        });
    }
    /// <summary>
    /// OnEnter hides this close button, and this method is the only one here that makes it visible
    /// again.
    /// </summary>
    public void ShowClose(){
        hbPage.transform.Find("close").gameObject.SetActive(true);
    }
    /// <summary>
    /// Grants a random envelope amount to HbCoin and swaps hbPage for the result page. For a built
    /// house it also moves one envelope from pending (houseHbShowNum) to collected (houseHbNum) and
    /// clears houseShowHb. NoThank is hidden and then reappears after three seconds.
    /// </summary>
    public void OnHbBtnClick()
    {
        
        // Kept in the field getNum so that getHBCoinBtn's listener can grant the same amount
        // again.
        getNum = GameManager.Instance.RandomHB();
        GameManager.Instance.data.HbCoin += getNum;
        hbPage.gameObject.SetActive(false);
        openHbPage.gameObject.SetActive(true);
        openHbPage.GetComponentInChildren<Text>().text = getNum.ToString();
        GameManager.Instance.data.redTasks[2].progress++;
        
        var hData = GameManager.Instance.houseData.hDatas[hbHouseIndex];
        // For an unbuilt house, the money and task progress are already granted, but the per-house
        // counts and the remaining text are left unchanged.
        if (hData.houseLevelNum < 0)
        {
            return;
        }
        GameManager.Instance.houseShowHb = false;
        GameManager.Instance.data.houseHbNum[hbHouseIndex]++;
        GameManager.Instance.data.houseHbShowNum[hbHouseIndex]--;
        UpdateUI();
        openHbPage.gameObject.SetActive(true);
        openHbPage.GetComponentInChildren<Text>().text = getNum.ToString();
        // Shows 100 minus the sum of HbCoin, RedTaskHB and Hb, floored at 0, with two decimals.
        // For example, a sum of 92.5 shows 7.50, and a sum of 104 shows 0.00.
        openHbPage.transform.Find("Coin").GetComponent<Text>().text = "还差"+((100f-(GameManager.Instance.data.HbCoin + GameManager.Instance.data.RedTaskHB +
            GameManager.Instance.data.Hb)>0) ? (100f-(GameManager.Instance.data.HbCoin + GameManager.Instance.data.RedTaskHB +
                                                       GameManager.Instance.data.Hb)) : 0).ToString("f2") + "元可提现";
        NoThank.gameObject.SetActive(false);
        // nameof ties the Invoke string to the method name, so renaming NoThankFUN keeps the
        // three-second call working.
        Invoke(nameof(NoThankFUN), 3);
    }
    public float getNum;
    public GameObject NoThank;
    public Button getHBCoinBtn;
    public GameObject money;
    
    public void NoThankFUN()
    {
        NoThank.gameObject.SetActive(true);
    }
    /// <summary>
    /// These five offsets are computed once, in Start, from the screen size at that moment (the
    /// screen cannot be read while the component is constructed). Each one places one of a
    /// house's envelope icons relative to the house anchor.
    /// </summary>
    private UnityEngine.Vector2[] hbTipPos;

    #region 等级进度条

    /// <summary>
    /// UpdatExperienceImg computes this level and UpdateOther reads it to lock slots. It stays 0
    /// until UpdateUI has run once.
    /// </summary>
    private int level;

    // 等级进度条
    private void UpdatExperienceImg()
    {
        var levelNum = GameManager.HouseManager.levelNum;
        var experienceTemp = 0;
        for (var i = 0; i < 4; i++)
        {
            var tempHData = GameManager.Instance.houseData.hDatas[i];
            var temp = GameManager.HouseManager.dataArray[i];
            var houseTemp = temp.GetHouse();
            var twoTemp = temp.GetTwo();

            // 获取楼层经验
            for (var j = 0; j < temp.GetNum() - 2; j++)
            {
                var bulid = temp.GetOther(j + 2);
                if (tempHData.otherNum[j])
                {
                    experienceTemp += bulid.experience;
                }
            }

            for (var j = 0; j < houseTemp.Length; j++)
            {
                var bulid = houseTemp[j];
                if (tempHData.houseLevelNum >= j)
                {
                    experienceTemp += bulid.experience;
                }
            }

            for (var j = 0; j < twoTemp.Length; j++)
            {
                var bulid = twoTemp[j];
                if (tempHData.houseTwoNum >= j)
                {
                    experienceTemp += bulid.experience;
                }
            }
        }

        // The level is the index of the first threshold the experience is still below. For
        // example, with thresholds {10, 30, 60} and 25 experience, the level is 1 and the bar
        // shows "25/30". At or above the last threshold, the level sticks at the final index.
        for (var i = 0; i < levelNum.Length; i++)
        {
            if (experienceTemp < levelNum[i])
            {
                level = i;
                break;
            }

            if (experienceTemp >= levelNum[^1])
            {
                level = levelNum.Length - 1;
                break;
            }
        }

        levelText.text = level.ToString();
        experienceText.text = experienceTemp + "/" + levelNum[level];
        // Continuing the example above, 25 of 30 gives a fill of about 0.83.
        experienceImg.fillAmount = experienceTemp * 1f / levelNum[level];
        // HouseExperience ends equal to this recomputed sum, whatever amounts were added to it
        // before.
        GameManager.Instance.data.HouseExperience = experienceTemp;
    }

    #endregion


    private void UpdateCoinText()
    {
        coinText.text = GameManager.Instance.data.Coin.ToString();
    }

    private void UpdateHbCoinText()
    {
        // Shows data.Money with two decimals, not HbCoin.
        hbCoinText.text = GameManager.Instance.data.Money.ToString("f2");
    }

    /// <summary>
    /// Each built house's tip fills over the 300 seconds after its last collection.
    /// </summary>
    private void InitTip()
    {
        for (var i = 0; i < 4; i++)
        {
            var hData = GameManager.Instance.houseData.hDatas[i];
            // Tips of unbuilt houses get no fill and no tween.
            if (hData.houseLevelNum < 0)
            {
                continue;
            }

            // An empty stamp counts as full. Otherwise, for example, 120 seconds passed gives a
            // fill of 0.4, and the linear tween reaches 1 over the remaining 180 seconds. Clamp01
            // turns negative or over-300 results into 0 or 1.
            var fill = string.IsNullOrEmpty(hData.lastTime) ? 1 : Mathf.Clamp01(GetPassSecond(hData.lastTime) / 300f);
            var img = tipTrans.GetChild(i).GetChild(0).GetComponent<Image>();
            img.fillAmount = fill;
            img.DOFillAmount(1, 300 * (1 - fill)).SetEase(Ease.Linear);
        }
    }

    /// <summary>
    /// Seconds since a "day/hour/minute/second" stamp.
    /// </summary>
    private int GetPassSecond(string lastTime)
    {
        var t = lastTime.Split('/');
        var now = DateTime.Now;
        return (((now.Day - int.Parse(t[0])) * 24 + now.Hour - int.Parse(t[1])) * 60 + now.Minute - int.Parse(t[2])) * 60 +
               now.Second - int.Parse(t[3]);
    }

    /// <summary>
    /// Projects each house's anchor, the first grandchild of HouseScene.trans[i], to screen space
    /// and takes it relative to the screen center. It then scales it by UI root size over screen
    /// size and raises it by Screen.height / 25 for each stage. Example: a 1080x1920 screen and
    /// root, an anchor at (740,1160) and houseLevelNum 1 give (200, 200 + 76 × 2) = (200, 352).
    /// </summary>
    private void UpdateTip()
    {
        for (var i = 0; i < 4; i++)
        {
            var hData = GameManager.Instance.houseData.hDatas[i];

            var groupPos = HouseScene.Instance.trans[i].GetChild(0).GetChild(0);
            var localPos = HouseCamra.houseCamera.WorldToScreenPoint(groupPos.position);

            var tipSize = UIRoot.Instance.GetComponent<RectTransform>().sizeDelta;

            var groupDistance = new Vector2
            {
                x = localPos.x - Screen.width / 2,
                y = localPos.y - Screen.height / 2,
            };

            var groupSize = new Vector2
            {
                x = groupDistance.x * (tipSize.x / Screen.width),
                y = groupDistance.y * (tipSize.y / Screen.height) + Screen.height / 25 * (hData.houseLevelNum + 1)
            };

            tipTrans.GetChild(i).GetComponent<RectTransform>().anchoredPosition = groupSize;
        }
    }

    /// <summary>
    /// Uses the same projection as UpdateTip but with a single fixed step of Screen.height / 25. It
    /// then places the five icons at that point plus hbTipPos[j]. A count of 5 or more shows all
    /// five.
    /// </summary>
    private void UpdateHb()
    {
        for (var i = 0; i < 4; i++)
        {
            var groupPos = HouseScene.Instance.trans[i].GetChild(0).GetChild(0);
            var localPos = HouseCamra.houseCamera.WorldToScreenPoint(groupPos.position);

            var tipSize = UIRoot.Instance.GetComponent<RectTransform>().sizeDelta;

            var groupDistance = new Vector2
            {
                x = localPos.x - Screen.width / 2,
                y = localPos.y - Screen.height / 2,
            };

            var groupSize = new Vector2
            {
                x = groupDistance.x * (tipSize.x / Screen.width),
                y = groupDistance.y * (tipSize.y / Screen.height) + Screen.height / 25
            };

            var temp = GameManager.Instance.data.houseHbShowNum[i];
            var tempTrans = hbTrans.GetChild(i).GetComponent<RectTransform>();
            for (var j = 0; j < 5; j++)
            {
                var child = tempTrans.GetChild(j).GetComponent<RectTransform>();
                if (temp > j)
                {
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }

                child.anchoredPosition = groupSize + hbTipPos[j];
            }
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame, so tips and icons follow where the houses
    /// project once that frame's movement is done.
    /// </summary>
    private void LateUpdate()
    {
        UpdateTip();
        UpdateHb();
    }

    private void Update()
    {
    }

    #region 领地下方显示

    // 切换下方项目
    public void ChangeHouseDown(bool isOn)
    {
        if (isOn)
        {
            HouseCamra.isOn = true;
            downTrans.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 350, 0), 1);
        }
        else
        {
            HouseCamra.isOn = false;
            downTrans.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, -200, 0), 1);
        }
    }

    // 返回首页
    private void BackToHomePage()
    {
        HouseScene.Instance.transform.localScale = Vector3.zero;
        HouseCamra.houseCamera.transform.parent.gameObject.SetActive(false);
        GameManager.Instance.mainCamera.gameObject.SetActive(true);
        UIManager.Instance.PushPanel(UIPanelType.HOME_PAGE, false);
    }

    /// <summary>
    /// Index of the selected house. UpdateHouse uses nowHouse + 5 as its level divisor, and
    /// OnBuyBtnClik starts the envelope fly from this house's group.
    /// </summary>
    public int nowHouse;

    // 更新UI
    public void UpdateDown(int num)
    {
        ChangeHouseDown(true);
        nowHouse = num;
        house = GameManager.HouseManager.dataArray[num];
        hData = GameManager.Instance.houseData.hDatas[num];
        var slotCount = house.GetNum();
        for (var j = 0; j < 7; j++)
        {
            var child = prefabsTrans.GetChild(j);
            if (j < slotCount)
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        UpdateHouse();
        UpdateTwo();
        for (var j = 0; j < house.GetNum() - 2; j++)
        {
            UpdateOther(j + 2);
        }
    }

// 更新
    private void UpdateOther(int n)
    {
        var bulid = house.GetOther(n);
        var child = prefabsTrans.GetChild(n);
        var image = child.GetChild(1);
        var touch = child.GetChild(0);
        var lock_ = child.GetChild(2);
        var buyDown = child.GetChild(3);
        var cov = child.GetChild(4);
        var lv = child.GetChild(5);
        image.GetComponent<Image>().sprite = bulid.sprite;
        if (level < bulid.level)
        {
            touch.gameObject.SetActive(false);
            lock_.gameObject.SetActive(false);
            buyDown.gameObject.SetActive(false);
            image.gameObject.SetActive(false);
            cov.gameObject.SetActive(false);
            lv.gameObject.SetActive(true);
            lv.GetComponentInChildren<Text>().text = "Lv " + bulid.level;
            return;
        }

        touch.gameObject.SetActive(false);
        lock_.gameObject.SetActive(true);
        buyDown.gameObject.SetActive(true);
        image.gameObject.SetActive(true);
        cov.gameObject.SetActive(true);
        lv.gameObject.SetActive(false);
        if (hData.otherNum[n - 2])
        {
            touch.gameObject.SetActive(true);
            lock_.gameObject.SetActive(false);
            buyDown.gameObject.SetActive(false);
            cov.gameObject.SetActive(false);
        }
        else
        {
            buyDown.GetChild(0).GetComponent<Image>().fillAmount = 0;
            buyDown.GetComponentInChildren<Text>().text = 0 + "/" + 1;
            // Clearing first keeps repeated UpdateDown calls from stacking one more BuyADOther
            // handler on the same button each time.
            cov.GetComponent<Button>().onClick.RemoveAllListeners();
            cov.GetComponent<Button>().onClick.AddListener(() => { BuyADOther(n); });
        }
    }

    /// <summary>
    /// After the rewarded ad's first callback, marks the part as owned, adds its experience and
    /// opens an envelope panel. It then redraws through UpdateUI and OnBuyBtnClik, and through
    /// UpdateDown with the index found by looking house up in dataArray.
    /// </summary>
    private void BuyADOther(int n)
    {
        ControlsBase<AdControl>.Instance.ShowRwAd("invest_fz_video", () =>
        {
            hData.otherNum[n - 2] = true;
            var bulid = house.GetOther(n);
            AudioManager.Instance.PlaySourceEffect(SoundType.CarBuild);
            GameManager.Instance.data.HouseExperience += bulid.experience;
            HBPanel.OpenHBPanel("", "", GameManager.Instance.RandomHB(), 1f, true, false, null);
            UpdateUI();
            OnBuyBtnClik();
            UpdateDown(GameManager.HouseManager.dataArray.ToList().IndexOf(house));
        }, () => { }, () => { });
    }

    /// <summary>
    /// Derives the house stage from the player's Level: Level / (nowHouse + 5), clamped to 0..5,
    /// minus 1. Example: house 1 with Level 20 gives 3, so houseLevelNum is 2, the next target is 4
    /// × 6 = 24 and the bar shows 20/24. Level 40 clamps to 5 and reaches the final stage 4.
    /// </summary>
    private void UpdateHouse()
    {
        var child = prefabsTrans.GetChild(0);
        var done = child.GetChild(0);
        var image = child.GetChild(1);
        var text = child.GetChild(2);
        var buyDown = child.GetChild(3);
        var slider = child.GetChild(4);
        var buyADBtn = child.GetChild(5);
        var temp = nowHouse + 5;

        var level1 = GameManager.Instance.data.Level / temp;
        level1 = Mathf.Clamp(level1, 0, 5);
        var sumLevel = (level1 + 1) * temp;
        hData.houseLevelNum = level1 - 1;
        HouseScene.Instance.UpdateHouse();
        // Stage 4 is the last entry the clamp allows, so the slot shows its finished state.
        if (hData.houseLevelNum >= 4)
        {
            var houseTemp = house.GetHouse()[hData.houseLevelNum];
            image.GetComponent<Image>().sprite = houseTemp.sprite;
            done.gameObject.SetActive(true);
            text.gameObject.SetActive(false);
            buyDown.gameObject.SetActive(false);
            slider.gameObject.SetActive(false);
            buyADBtn.gameObject.SetActive(false);
            return;
        }

        // houseLevelNum + 1 lies between 0 and 4 here, so an unbuilt house (-1) shows entry 0 as
        // its next stage.
        var houseTemp1 = house.GetHouse()[hData.houseLevelNum + 1];
        image.GetComponent<Image>().sprite = houseTemp1.sprite;
        text.gameObject.SetActive(true);
        buyDown.gameObject.SetActive(true);
        slider.gameObject.SetActive(true);
        done.gameObject.SetActive(false);
        var levelBar = slider.GetChild(2);
        levelBar.GetChild(0).GetComponent<Image>().fillAmount = GameManager.Instance.data.Level * 1f / sumLevel;
        levelBar.GetChild(1).GetComponent<Text>().text = GameManager.Instance.data.Level + "/" + sumLevel;
        text.GetComponentInChildren<Text>().text = houseTemp1.experience.ToString();
        buyDown.GetComponentInChildren<Text>().text = houseTemp1.profit.ToString();

        // Example: houseLevelNum 2 gives 3/5 and a fill of 0.6.
        slider.GetChild(0).GetComponent<Image>().fillAmount = (hData.houseLevelNum + 1) / 5f;
        slider.GetChild(1).GetComponent<Text>().text = (hData.houseLevelNum + 1) + "/" + 5;
        buyADBtn.gameObject.SetActive(false);

        if (buyADBtn.gameObject.activeSelf)
        {
            var buyADBtnTemp = buyADBtn.GetComponent<Button>();
            buyADBtnTemp.GetComponentInChildren<Text>().text = houseTemp1.coin.ToString();
            buyADBtnTemp.onClick.RemoveAllListeners();
            buyADBtnTemp.interactable = GameManager.Instance.data.Coin >= houseTemp1.coin;
            buyADBtnTemp.onClick.AddListener(BuyHouse);
        }
    }


  

    /// <summary>
    /// Reads the next stage entry before incrementing, so its price and experience apply. Deducts
    /// its coin, adds its experience, resets this house's collected envelope count and saves, then
    /// redraws and restarts the tips.
    /// </summary>
    private void BuyHouse()
    {
        var temp = house.GetHouse()[hData.houseLevelNum + 1];
        AudioManager.Instance.PlaySourceEffect(SoundType.CarBuild);
        hData.houseLevelNum++;
        // Reaching stage 0 means the house has just been built, so its collection timer starts
        // from now.
        if (hData.houseLevelNum == 0)
        {
            hData.lastTime = DateTime.Now.Day + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" +
                             DateTime.Now.Second;
        }

        GameManager.Instance.data.Coin -= temp.coin;

        GameManager.Instance.data.HouseExperience += temp.experience;
        GameManager.Instance.data.houseHbNum[nowHouse] = 0;
        GameManager.Instance.SaveData();
        OnBuyBtnClik();
        UpdateDown(GameManager.HouseManager.dataArray.ToList().IndexOf(house));
        InitTip();
    }

    // 承重墙 AD建筑
    private void UpdateTwo()
    {
        var child = prefabsTrans.GetChild(1);
        var done = child.GetChild(0);
        var text = child.GetChild(2);
        var slider = child.GetChild(4);
        var buyADBtn = child.GetChild(5);
        var image = child.GetChild(1);

        if (hData.houseTwoNum + 1 >= house.GetTwo().Length)
        {
            done.gameObject.SetActive(true);
            text.gameObject.SetActive(false);
            slider.gameObject.SetActive(false);
            buyADBtn.gameObject.SetActive(false);
            return;
        }

        var temp = house.GetTwo()[hData.houseTwoNum + 1];
        image.GetComponent<Image>().sprite = temp.sprite;
        text.gameObject.SetActive(true);
        slider.gameObject.SetActive(true);
        done.gameObject.SetActive(false);
        text.GetComponentInChildren<Text>().text = temp.experience.ToString();

        slider.GetChild(0).GetComponent<Image>().fillAmount = (hData.houseTwoNum + 1) * 1f / house.GetTwo().Length;
        slider.GetChild(1).GetComponent<Text>().text = (hData.houseTwoNum + 1) + "/" + house.GetTwo().Length;
        var levelBar = slider.GetChild(2);
        levelBar.GetChild(0).GetComponent<Image>().fillAmount = GameManager.Instance.data.Level * 1f / temp.condition;
        levelBar.GetChild(1).GetComponent<Text>().text = GameManager.Instance.data.Level + "/" + temp.condition;
        buyADBtn.gameObject.SetActive(GameManager.Instance.data.Level >= temp.condition);
        if (buyADBtn.gameObject.activeSelf)
        {
            var buyADBtnTemp = buyADBtn.GetComponent<Button>();
            buyADBtnTemp.GetComponentInChildren<Text>().text = "" + temp.coin;
            // Cleared before adding, so one BuyTwo handler stays bound however often the slot is
            // redrawn.
            buyADBtnTemp.onClick.RemoveAllListeners();
            buyADBtnTemp.interactable = GameManager.Instance.data.Coin >= temp.coin;
            buyADBtnTemp.onClick.AddListener(BuyTwo);
        }
    }

    private void BuyTwo()
    {
        // Read before the increment, so the price and experience are those of the entry being
        // bought.
        var temp = house.GetTwo()[hData.houseTwoNum + 1];
        hData.houseTwoNum++;
        AudioManager.Instance.PlaySourceEffect(SoundType.CarBuild);
        GameManager.Instance.data.Coin -= temp.coin;
        GameManager.Instance.data.HouseExperience += temp.experience;
        OnBuyBtnClik();
        UpdateUI();
        UpdateDown(GameManager.HouseManager.dataArray.ToList().IndexOf(house));
    }

    // 下方更新UI
    private void OnBuyBtnClik()
    {
        HBCoinFlyEffects(nowHouse);
        UpdateUI();
        HouseScene.Instance.UpdateHouse();
    }

    /// <summary>
    /// Spawns twenty stars in a 100×100 box centered 250 units below tip n. They fly for one second
    /// to the experience bar's parent, shifted by a random x. Example: a fill of 0.8 lands them
    /// between -150 and 120, and a fill of 0.3 between -150 and -45.
    /// </summary>
    public void StarFlyEffects(int n)
    {
        for (var i = 0; i < 20; i++)
        {
            var tempStar = Instantiate(star, transform);


            tempStar.SetActive(true);

            var temp = tipTrans.GetChild(n);

            var right = temp.GetComponent<RectTransform>().anchoredPosition.x + 50;
            var left = temp.GetComponent<RectTransform>().anchoredPosition.x - 50;
            var x = Random.Range(right, left);

            var top = temp.GetComponent<RectTransform>().anchoredPosition.y - 250 + 50;
            var bottom = temp.GetComponent<RectTransform>().anchoredPosition.y - 250 - 50;
            var y = Random.Range(top, bottom);
            tempStar.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
            tempStar.GetComponent<RectTransform>().DOAnchorPos(
                experienceImg.transform.parent.localPosition +
                (experienceImg.fillAmount >= .5f
                    ? new Vector3(Random.Range(-150f,
                        experienceImg.fillAmount * 150), 0, 0)
                    : new Vector3(Random.Range(-150f,
                        -experienceImg.fillAmount * 150), 0, 0)), 1f).OnComplete(() => { Destroy(tempStar); });
            Debug.Log(experienceImg.transform.GetComponent<RectTransform>().anchoredPosition);
        }
    }


    /// <summary>
    /// Plays the collect sound and spawns twenty coins at random points inside tip n's rectangle,
    /// taken from its anchoredPosition and sizeDelta. They fly for one second to 30 units left of
    /// the coin balance's parent.
    /// </summary>
    public void CoinFlyEffects(int n)
    {
        AudioManager.Instance.PlaySourceEffect(SoundType.CollectCoin);
        for (var i = 0; i < 20; i++)
        {
            var tempCoin = Instantiate(coin, transform);


            tempCoin.SetActive(true);

            var temp = tipTrans.GetChild(n);


            var right = temp.GetComponent<RectTransform>().anchoredPosition.x +
                    temp.GetComponent<RectTransform>().sizeDelta.x / 2;
            var left = temp.GetComponent<RectTransform>().anchoredPosition.x -
                    temp.GetComponent<RectTransform>().sizeDelta.x / 2;
            var x = Random.Range(right, left);

            var top = temp.GetComponent<RectTransform>().anchoredPosition.y +
                    temp.GetComponent<RectTransform>().sizeDelta.y / 2;
            var bottom = temp.GetComponent<RectTransform>().anchoredPosition.y -
                    temp.GetComponent<RectTransform>().sizeDelta.y / 2;
            var y = Random.Range(top, bottom);

            tempCoin.GetComponent<RectTransform>().anchoredPosition = new Vector2(x,y);
            tempCoin.GetComponent<RectTransform>().DOAnchorPos(
                coinText.transform.parent.localPosition + new Vector3(-30, 0,0), 1f,false).OnComplete(
                () =>
                {
                    Destroy(tempCoin);
                });
        }
    }

    /// <summary>
    /// Works like CoinFlyEffects, but starts inside envelope group n and ends 30 units left of the
    /// envelope balance's parent.
    /// </summary>
    public void HBCoinFlyEffects(int n)
    {
        AudioManager.Instance.PlaySourceEffect(SoundType.CollectCoin);
        for (var i = 0; i < 20; i++)
        {
            var tempCoin = Instantiate(hbcoin, transform);

            tempCoin.SetActive(true);

            var temp = hbTrans.GetChild(n);

            var right = temp.GetComponent<RectTransform>().anchoredPosition.x +
                    temp.GetComponent<RectTransform>().sizeDelta.x / 2;
            var left = temp.GetComponent<RectTransform>().anchoredPosition.x -
                    temp.GetComponent<RectTransform>().sizeDelta.x / 2;
            var x = Random.Range(right, left);

            var top = temp.GetComponent<RectTransform>().anchoredPosition.y +
                    temp.GetComponent<RectTransform>().sizeDelta.y / 2;
            var bottom = temp.GetComponent<RectTransform>().anchoredPosition.y -
                    temp.GetComponent<RectTransform>().sizeDelta.y / 2;
            var y = Random.Range(top, bottom);

            tempCoin.GetComponent<RectTransform>().anchoredPosition = new Vector2(x,y);
            tempCoin.GetComponent<RectTransform>().DOAnchorPos(
                hbCoinText.transform.parent.localPosition + new Vector3(-30, 0,0), 1f,false).OnComplete(
                () =>
                {
                    Destroy(tempCoin);
                });
        }
    }

    #endregion

    #region 生命周期

    /// <summary>
    /// Hides the close button and both envelope pages, starts the looping sound and sends the
    /// "house" message. It then refreshes, checks for a pending envelope a frame later, and on the
    /// guide visit clears the flag and hides groud.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        hbPage.transform.Find("close").gameObject.SetActive(false);

        AudioManager.Instance.PlaySourceLoop(SoundType.UIFlyHb);
        ControlsBase<AdControl>.Instance.SendUMengMsg("house");

        hbPage.gameObject.SetActive(false);
        openHbPage.gameObject.SetActive(false);
        // UpdateUI must come before InitTip, because UpdateData inside it sets houseLevelNum for
        // every house and InitTip uses that value to skip unbuilt houses.
        UpdateUI();
        InitTip();
        StartCoroutine(OpenShowHB());
        if (GameManager.Instance.data.IsGuide)
        {
            GameManager.Instance.data.IsGuide = false;
            StartCoroutine(CloseGroud());
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a paused timescale delays the hiding.
    /// </summary>
    IEnumerator CloseGroud()
    {
        yield return new WaitForSeconds(2f);
        groud.gameObject.SetActive(false);
    }

    /// <summary>
    /// This waits one frame so the panel finishes entering before an envelope pops. It uses the
    /// last stored house index hbHouseIndex.
    /// </summary>
    IEnumerator OpenShowHB()
    {
        yield return null;
        // The panel opens only when the last stored house still has a pending envelope.
        if (GameManager.Instance.data.houseHbShowNum[hbHouseIndex] > 0)
            HBPanel.OpenHBPanel("invest_hb_video", "invest_hb_double_video", GameManager.Instance.RandomHB(), 1,
                false, false, () =>
                {
                    Debug.Log("  GameManager.Instance.data.redTasks[2].progress++;");
                    GameManager.Instance.data.houseHbShowNum[hbHouseIndex]--;
                    GameManager.Instance.data.redTasks[2].progress++;
                    GameManager.Instance.SaveData();
                    UpdateUI();
                });
    }


    /// <summary>
    /// UpdateData runs first so that houseLevelNum is current before UpdatExperienceImg adds up
    /// house-stage experience.
    /// </summary>
    public void UpdateUI()
    {
        UpdateData();
        UpdateCoinText();
        UpdatExperienceImg();
        UpdateHbCoinText();
    }

    /// <summary>
    /// Applies the same formula as UpdateHouse to all four houses, with divisors 5 to 8. Example:
    /// Level 12 gives stages 1, 1, 0 and 0, and Level 4 leaves all four at -1.
    /// </summary>
    public void UpdateData()
    {
        for (var i = 0; i < 4; i++)
        {
            var hData = GameManager.Instance.houseData.hDatas[i];
            var tempNum = i + 5;
            var level1 = GameManager.Instance.data.Level / tempNum;
            level1 = Mathf.Clamp(level1, 0, 5);

            hData.houseLevelNum = level1 - 1;
        }
    }

    /// <summary>
    /// Stops the looping sound started in OnEnter, slides the bottom panel down and clears
    /// HouseCamra.isOn.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        AudioManager.Instance.StopSourceLoop();
        ChangeHouseDown(false);
    }

    public override void OnPause()
    {
        base.OnPause();
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    #endregion
}
