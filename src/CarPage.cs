/*
 * Drives the car unlock and upgrade list: each child of panleTrans is one car card, wired in Awake
 * to handlers for selecting, unlocking, coin upgrades, free ad upgrades and a per-car red packet.
 * Every handler changes GameManager.Instance.data and then calls InitUI, which runs UpdateUI over
 * all cards to redraw sprites, labels and buttons from that data. A separate red packet flow goes
 * from the closeHBPage ad button to OpenHBCallBack, which fills panle. getBtn or the ad-backed
 * doubleGetBtn then closes it and marks the car's reward as taken. The index field links these
 * steps by naming the car whose reward is being collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 车辆解锁页
/// </summary>
public class CarPage : BasePanel
{
    public Transform panleTrans;
    public Sprite selectSprite;
    public Sprite lockSprite;
    public Sprite unLockSprite;
    public Button backBtn;
    /// <summary>
    /// Car whose red packet reward is in progress; set by a card's Hb button and read by getBtn,
    /// doubleGetBtn and the Hb panel callback to mark carMoneyGet.
    /// </summary>
    public int index;
    public GameObject panle;
    public Button getBtn;
    public Image Tip;
    public GameObject money;
    public GameObject target;
    public Button doubleGetBtn;

    /// <summary>
    /// Red packet amount rolled in OpenHBCallBack, shown in panle and multiplied by four by
    /// doubleGetBtn.
    /// </summary>
    private float hbNum;
    /// <summary>
    /// Red packet prompt whose hb button starts a rewarded ad and whose close button, hidden in
    /// OnEnter and revealed by ShowClose, dismisses it.
    /// </summary>
    public GameObject closeHBPage;
    public Button scencBtn;

    protected override void Awake()
    {
        base.Awake();
        scencBtn.onClick.AddListener(() => { UIManager.Instance.PushPanel(UIPanelType.SCENE_PAGE, true); });
        closeHBPage.transform.Find("hb/Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Only the ad's success callback opens the reward; the other two callbacks do nothing.
            ControlsBase<AdControl>.Instance.ShowRwAd("car_level_up_hb_video", OpenHBCallBack, () => { }, () => { });
        });
        closeHBPage.transform.Find("close").GetComponent<Button>().onClick.AddListener(() =>
        {
            closeHBPage.gameObject.SetActive(false);
        });
        backBtn.onClick.AddListener(() => { UIManager.Instance.BackToLastPanel(); });
        // One card per child of panleTrans, so child order must match the order of Cars,
        // carsLevel, carMoneyGet and carDatas.
        for (var t = 0; t < panleTrans.childCount; t++)
        {
            // Per-iteration copy of the loop counter: lambdas capturing t directly would all see
            // its final value, childCount.
            var i = t;
            var trans = panleTrans.GetChild(i);
            trans.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Tapping a locked card does nothing; an owned card becomes NowCar and
                // ShowSeletCar refreshes the scene cars.
                if (!GameManager.Instance.data.Cars[i]) return;
                GameManager.Instance.data.NowCar = i;
                InitUI();
                ShowSeletCar();
            });
            trans.Find("LockBtn").GetComponent<Button>().onClick
                .AddListener(() =>
                {
                    // Unlocking through LockBtn needs a rewarded ad; on success the car is owned
                    // and selected at once.
                    ControlsBase<AdControl>.Instance.ShowRwAd("car_level_up_video",
                        () =>
                        {
                            GameManager.Instance.data.Cars[i] = true;
                            GameManager.Instance.data.NowCar = i;
                            InitUI();
                            ShowSeletCar();
                        }, null, null);
                });
            trans.Find("UpButton").GetComponent<Button>().onClick
                .AddListener(() =>
                {
                    var data = GameManager.hbDataManager.carDatas[i];
                    var nLevel = GameManager.Instance.data.carsLevel[i] + 1;
                    // Cost grows linearly with level: nLevel - 1 equals the current level, so with
                    // initCost 100, levelCostMoney 50 and carsLevel 2 the next upgrade costs 100 +
                    // 50 * 2 = 200. UpdateUI shows the same formula on the button.
                    var cost = data.initCost + data.levelCostMoney * (nLevel - 1);
                    var isMax = GameManager.hbDataManager.isMaxLevel(index);
                    // A car not yet owned is bought at cost and marked owned; an owned car is
                    // upgraded only if Coin covers the cost.
                    if (!GameManager.Instance.data.Cars[i])
                    {
                        GameManager.Instance.data.Coin -= cost;
                        GameManager.Instance.data.Cars[i] = true;
                    }
                    else if (GameManager.Instance.data.Coin < cost)
                    {
                        Tip.gameObject.SetActive(true);
                        // On a shortfall the tip floats up 200 units in half a second, then hides
                        // and returns to zero so the next shortfall replays the same motion.
                        Tip.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 200), 0.5f)
                            .OnComplete(() =>
                            {
                                Tip.gameObject.gameObject.SetActive(false);
                                Tip.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                            });
                    }
                    else
                    {
                        if (i + 1 < panleTrans.childCount) UpdateUI(i + 1);
                        GameManager.Instance.data.Coin -= cost;
                        // Each paid upgrade raises the level, advances red task 3 and adds
                        // levelGain to the car's onceMoney.
                        GameManager.Instance.data.carsLevel[i]++;
                        GameManager.Instance.data.redTasks[3].progress++;
                        data.onceMoney += data.levelGain;
                        // A copy of the card's coin icon rises 40 units over 0.5 s and is
                        // destroyed when the tween completes.
                        var moneyGameObject = Instantiate(panleTrans.GetChild(i).Find("CoinText/Image").gameObject,
                            panleTrans.GetChild(i).Find("CoinText"));
                        moneyGameObject.transform.GetComponent<RectTransform>()
                            .DOAnchorPosY(40,0.5f).OnComplete(() =>
                            {
                                Destroy(moneyGameObject);
                            });
                        // The level-up effect prefab is loaded from Resources on each upgrade and
                        // its instance removed after 0.6 s.
                        var effectShengji = Resources.Load<GameObject>("effect/prefabs/effect_shengji");
                        var effect = Instantiate(effectShengji, panleTrans.GetChild(i).Find("CarImg"));
                        Destroy(effect, 0.6f);
                        GameManager.Instance.SaveData();
                    }

                    // Runs on every branch, including the shortfall one, so all cards reflect the
                    // current coin balance.
                    InitUI();
                });
            trans.Find("Hb").GetComponent<Button>().onClick
                .AddListener(() =>
                {
                    // The reward is marked taken and its button hidden before the panel opens, so
                    // a second tap cannot reopen it.
                    GameManager.Instance.data.carMoneyGet[i] = true;
                    trans.Find("Hb").GetComponent<Button>().gameObject.SetActive(false);
                    // The amount passed is RandomHB divided by four.
                    HBPanel.OpenHBPanel("", "car_level_up_double_video"
                        , GameManager.Instance.RandomHB() / 4f,
                        4,
                        true, false, () =>
                        {
                            GameManager.Instance.data.carMoneyGet[index] = true;
                            InitUI();
                        });
                    index = i;
                });
            trans.Find("ADButton").GetComponent<Button>().onClick
                .AddListener(() =>
                {
                    ControlsBase<AdControl>.Instance.ShowRwAd("car_level_up_video",
                        () =>
                        {
                            // Three cases after the ad: an owned car below max level gets a free
                            // upgrade; a locked car is unlocked only when the previous car is at
                            // max level; an owned car at max level gets nothing.
                            if (GameManager.Instance.data.Cars[i] && !GameManager.hbDataManager.isMaxLevel(i)) //解锁升级
                            {
                                Debug.Log("免费升级");
                                var data = GameManager.hbDataManager.carDatas[i];
                                GameManager.Instance.data.carsLevel[i]++;
                                GameManager.Instance.data.redTasks[3].progress++;
                                data.onceMoney += data.levelGain;
                                var moneyGameObject = Instantiate(panleTrans.GetChild(i).Find("CoinText/Image").gameObject,
                                    panleTrans.GetChild(i).Find("CoinText"));
                                moneyGameObject.transform.GetComponent<RectTransform>()
                                    .DOAnchorPosY(40,0.5f).OnComplete(() =>
                                    {
                                        Destroy(moneyGameObject);
                                    });
                                var effectShengji = Resources.Load<GameObject>("effect/prefabs/effect_shengji");
                                var effect = Instantiate(effectShengji, panleTrans.GetChild(i).Find("CarImg"));
                                Destroy(effect, 0.6f);
                                
                                InitUI();
                                GameManager.Instance.SaveData();
                                // When this free upgrade reaches max level, the next card is
                                // redrawn so its unlock button becomes interactable.
                                if (GameManager.hbDataManager.isMaxLevel(i))
                                {
                                    if (i + 1 < panleTrans.childCount) UpdateUI(i + 1);
                                }
                            }
                            else if (!GameManager.Instance.data.Cars[i]) //解锁
                            {
                                Debug.Log("免费解锁");
                                // Same gate UpdateUI applies when it disables the unlock button.
                                if (!GameManager.hbDataManager.isMaxLevel(i - 1)) return;

                                GameManager.Instance.data.Cars[i] = true;
                                UpdateUI(i);
                            }
                        }, () => { }, () => { });
                });
        }

        getBtn.onClick.AddListener(() =>
        {
            panle.SetActive(false);
            // Closing with getBtn keeps only the hbNum already credited in OpenHBCallBack.
            GameManager.Instance.data.carMoneyGet[index] = true;
            InitUI();
        });
        doubleGetBtn.onClick.AddListener(() =>
        {
            ControlsBase<AdControl>.Instance.ShowRwAd("car_level_up_double_video",
                () =>
                {
                    panle.SetActive(false);
                    GameManager.Instance.data.carMoneyGet[index] = true;
                    // Adds four times hbNum on top of the hbNum credited in OpenHBCallBack, so a
                    // roll of 0.25 adds 1.00 here and 1.25 in all.
                    GameManager.Instance.data.HbCoin += hbNum * 4;

                    // Plays the coin-fly animation while InitUI redraws the cards.
                    StartCoroutine(GetHBCoinFun());
                    InitUI();
                }, () => { }, () => { });
        });
    }

    /// <summary>
    /// Rolls hbNum and credits it, then shows the panel with that amount. The Get button appears
    /// after 3 seconds.
    /// </summary>
    public void OpenHBCallBack()
    {
        // The roll is RandomHBNum divided by four and is credited at once, before the player
        // chooses get or double.
        hbNum = GameManager.Instance.RandomHBNum() / 4f;
        GameManager.Instance.data.HbCoin += hbNum;
        closeHBPage.SetActive(false);
        panle.SetActive(true);
        // Unity calls ShowGetBtn by name after three seconds; UpdateUI hides GetBtn again on each
        // redraw.
        Invoke("ShowGetBtn", 3f);
        // Shows how far the combined balance HbCoin + RedTaskHB + Hb is from 100, clamped at zero
        // and given to two decimals: a total of 97.5 reads 2.50.
        panle.transform.Find("Coin").GetComponent<Text>().text =
            "还差" + (100 -
                      (GameManager.Instance.data.HbCoin + GameManager.Instance.data.RedTaskHB +
                       GameManager.Instance.data.Hb) >
                      0
                ? (100 - (GameManager.Instance.data.HbCoin + GameManager.Instance.data.RedTaskHB +
                          GameManager.Instance.data.Hb))
                : 0).ToString("f2") + "元可提现" ;
        // The second child of the panel's first child shows the rolled amount, unformatted.
        panle.transform.GetChild(0).GetChild(1).GetComponentInChildren<Text>().text = hbNum + "元";
    }

    /// <summary>
    /// Reveals the prompt's close button, which OnEnter hides each time the page opens.
    /// </summary>
    public void ShowClose()
    {
        closeHBPage.transform.Find("close").gameObject.SetActive(true);
    }

    public void ShowGet()
    {
    }

    /// <summary>
    /// Spawns ten copies of money, one per frame, each flying from (0, 140) through a random
    /// midpoint within x -200..200 and y 0..230 to target's local position on a Catmull-Rom curve
    /// while shrinking to 0.8 over 0.8 s, then destroyed.
    /// </summary>
    public IEnumerator GetHBCoinFun()
    {
        for (var t = 0; t < 10; t++)
        {
            yield return null;
            var coin = Instantiate(money, transform);
            coin.gameObject.SetActive(true);
            var midPoint = new Vector2(UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(0, 230));
            coin.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 140);
            var targetPos = (Vector2)target.transform.localPosition;
            var path = new Vector3[]
            {
                coin.GetComponent<RectTransform>().anchoredPosition,
                midPoint,
                targetPos
            };
            coin.GetComponent<RectTransform>().DOScale(Vector3.one * 0.8f, 0.8f);
            coin.GetComponent<RectTransform>().DOLocalPath(path, 0.8f, PathType.CatmullRom, PathMode.Full3D, 10)
                .OnComplete(() => Destroy(coin.gameObject));
        }
    }

    public void ShowGetBtn()
    {
        panle.transform.Find("Image/GetBtn").gameObject.SetActive(true);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // The prompt's close button starts hidden on each entry until ShowClose is called.
        closeHBPage.transform.Find("close").gameObject.SetActive(false);
        InitUI();
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public void InitUI()
    {
        for (var t = 0; t < panleTrans.childCount; t++) UpdateUI(t);
    }

    /// <summary>
    /// Asks each car held by LoadScene to refresh itself, so a NowCar change shows outside this
    /// page.
    /// </summary>
    public void ShowSeletCar()
    {
        var cars = LoadScene.Instance.cars;
        foreach (var car in cars)
        {
            car.UpdateCar();
        }
    }

    /// <summary>
    /// Rebuilds one card from saved data; the parameter index shadows the field of the same name.
    /// </summary>
    public void UpdateUI(int index)
    {
        //带车从nowLevel大于index就解锁
        if (GameManager.Instance.data.Level> index* 10)
        {
            GameManager.Instance.data.Cars[index] = true;
        }
        // GetBtn on the reward panel is hidden on every redraw, so it reappears only through
        // ShowGetBtn.
        panle.transform.Find("Image/GetBtn").gameObject.SetActive(false);
        var t = panleTrans.GetChild(index);
        var isNowCar = GameManager.Instance.data.NowCar == index;
        var isLock = !GameManager.Instance.data.Cars[index];
        var isMax = GameManager.hbDataManager.isMaxLevel(index);
        var nLevel = GameManager.Instance.data.carsLevel[index] + 1;
        t.Find("Use").gameObject.SetActive(isNowCar);
        t.Find("Use").gameObject.SetActive(isNowCar);
        if (isLock)
            t.GetComponent<Image>().sprite = lockSprite;
        else
            t.GetComponent<Image>().sprite = unLockSprite;
        // The selected sprite overrides the lock state sprite for the current car.
        if (isNowCar)
            t.GetComponent<Image>().sprite = selectSprite;
        var data = GameManager.hbDataManager.carDatas[index];
        t.Find("LevelAndNameText").GetComponent<Text>().text = isLock ? data.name : "Lv" + (nLevel);
        t.Find("NameText").GetComponent<Text>().text = data.name;
        // CarImg children: 0 is shown for owned cars, 1 and 2 for locked ones.
        t.Find("CarImg").GetChild(2).gameObject.SetActive(isLock);
        if (!isLock)
        {
            t.Find("CarImg").GetChild(0).gameObject.SetActive(true);
            t.Find("CarImg").GetChild(1).gameObject.SetActive(false);
            t.Find("LockBtn").gameObject.SetActive(false);
        }
        else
        {
            t.Find("CarImg").GetChild(0).gameObject.SetActive(false);
            t.Find("CarImg").GetChild(1).gameObject.SetActive(true);
        }

        if (!isLock)
        {
            t.Find("TipLockText").gameObject.SetActive(isLock);
        }
        t.Find("TipLockText").GetComponent<Text>().text = "解锁奖励           ??? 元";
        t.Find("TipText").gameObject.SetActive(isLock);
        t.Find("TipText").GetChild(0).gameObject.SetActive(false);
        t.Find("TipText").GetChild(1).gameObject.SetActive(false);
        t.Find("TipText").GetComponent<Text>().text = isLock ? "未解锁" : "已解锁";
        var upBtn = t.Find("UpButton").GetComponent<Button>();
        var adBtn = t.Find("ADButton").GetComponent<Button>();
        // The red packet button appears only on owned cars whose reward is not yet collected.
        t.Find("Hb").gameObject.SetActive(!isLock && !GameManager.Instance.data.carMoneyGet[index]);
        if (isLock)
        {
            upBtn.gameObject.SetActive(false);
            adBtn.interactable = true;
            upBtn.gameObject.SetActive(false);
            adBtn.GetComponentInChildren<Text>().text = "解锁新车";
            adBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(100, -73.7f);
            // The first card's unlock button stays interactable; later cards need the previous car
            // at max level, else the button is disabled and the tip shows the level index * 10.
            if (index >0)
            {
                if (!GameManager.hbDataManager.isMaxLevel(index-1))
                {
                    adBtn.interactable = false;
                    t.Find("TipText").gameObject.SetActive(true);
                    t.Find("TipText").GetChild(0).gameObject.SetActive(false);
                    t.Find("TipText").GetChild(1).gameObject.SetActive(false);
                    t.Find("TipText").gameObject.GetComponent<Text>().text = "通关"+(index*10)+"解锁";
                }
                else
                {
                    adBtn.interactable = true;
                }
            }
        }
        else
        {
            if (!isMax)
            {
                upBtn.transform.Find("Image").gameObject.SetActive(true);
                upBtn.transform.Find("CoinText").gameObject.SetActive(true);
                upBtn.transform.Find("Text").GetComponent<Text>().text = "升级";
                upBtn.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition =
                    new Vector2(upBtn.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition.x, 18);
                // Same cost formula as the UpButton handler; the button is interactable only when
                // Coin reaches the cost.
                var cost = data.initCost + data.levelCostMoney * (nLevel - 1);
                upBtn.transform.Find("CoinText").GetComponent<Text>().text = cost.ToString();
                upBtn.interactable = GameManager.Instance.data.Coin >= cost;
                adBtn.interactable = true;
                adBtn.GetComponentInChildren<Text>().text = "免费升级";
                adBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(198.9f, -73.7f);
                upBtn.gameObject.SetActive(true);
                // Returns early so the max-level branch below is skipped for upgradable cars.
                return;
            }

            if (isMax)
            {
                // At max level both the coin and ad buttons are disabled and the coin button shows
                // FullLevel.
                SetFull(upBtn);
                adBtn.interactable = false;
            }
        }
    }

    /// <summary>
    /// Switches a button's children to the full-level look: only FullLevel stays visible and the
    /// button stops responding.
    /// </summary>
    public void SetFull(Button t)
    {
        t.transform.Find("Text").gameObject.SetActive(false);
        t.transform.Find("Image").gameObject.SetActive(false);
        t.transform.Find("CoinText").gameObject.SetActive(false);
        t.transform.Find("ad").gameObject.SetActive(false);
        t.transform.Find("IsChoose").gameObject.SetActive(false);
        t.transform.Find("FullLevel").gameObject.SetActive(true);
        t.interactable = false;
    }

    /// <summary>
    /// Switches a button's children to the ad look: only the ad icon stays visible; interactable is
    /// left unchanged.
    /// </summary>
    public void SetAd(Button t)
    {
        t.transform.Find("Text").gameObject.SetActive(false);
        t.transform.Find("Image").gameObject.SetActive(false);
        t.transform.Find("CoinText").gameObject.SetActive(false);
        t.transform.Find("ad").gameObject.SetActive(true);
        t.transform.Find("IsChoose").gameObject.SetActive(false);
        t.transform.Find("FullLevel").gameObject.SetActive(false);
    }
}
