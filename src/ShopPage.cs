/*
 * Runs the shop panel: it shows which cars and themes in GameManager.Instance.data are owned or
 * selected by switching child objects on each slot. It sells a random unowned car for coins with a
 * flashing draw animation, unlocks two ad-only cars (slots 9 and 11) and two ad-only themes (slots
 * 6 and 8) through rewarded ads, and redeems one-time text codes. UpdateCars and UpdateTheme
 * rebuild the pools that Buy, RandomCarSkin and the code page draw from, so they must run before
 * any draw. Each change to data is followed by a scene refresh through LoadScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ShopPage : BasePanel
{
    /// <summary>
    /// Pool of unowned car slots that can be drawn, rebuilt by UpdateCars; ad-only cars are never
    /// in it.
    /// </summary>
    public List<Transform> carsList = new List<Transform>();
    /// <summary>
    /// Unowned theme slots, rebuilt by UpdateTheme, excluding the ad-only themes.
    /// </summary>
    public List<Transform> themeList = new List<Transform>();

    public Button homeBtn;
    public Button buyBtn;
    public Button ADBtn;
    public Text coinText;
    public Transform carsParent;
    public Transform themeParent;
    /// <summary>
    /// Shown for the whole draw animation and hidden at its end in LastAnimation.
    /// </summary>
    public GameObject mask;
    public ScrollViewTool scrollViewTool;

    /// <summary>
    /// Last pool position shown by ConutionRandom, so two flashes in a row never land on the same
    /// slot.
    /// </summary>
    public int previousNum;
    public int nowNum;

    public Button codeBtn;
    public Transform codePage;
    /// <summary>
    /// Current fade tween of the code page's error text, killed before a new one starts.
    /// </summary>
    private Tween tween;

    public Text inputFieldText;
    public Image skinImg;
    public Button backBtn;

    protected override void Awake()
    {
        base.Awake();
        buyBtn.onClick.AddListener(Buy);
        OnInitCodePage();
        homeBtn.onClick.AddListener(SwitchToHomePanel);
        ADBtn.onClick.AddListener(ADGetMoeny);
        // Each child of carsParent is one car slot, and its sibling index is its index into
        // data.Cars.
        for (int i = 0; i < carsParent.childCount; i++)
        {
            // A per-iteration copy, so each listener keeps its own slot number instead of the
            // loop's final value.
            int index = i;
            Button btn = carsParent.GetChild(i).GetComponentInChildren<Button>();
            // On ad-only cars, child 3 is a button that starts a rewarded ad and does not select
            // the car.
            if (i == 9 || i == 11)
            {
                carsParent.GetChild(index).GetChild(3).GetComponent<Button>().onClick.AddListener(() => { AdCar(index); }); 
            }
            // GetComponentInChildren returns the first Button found, which may be on the slot
            // itself; clicking it makes this car current and refreshes the panel and scene.
            btn.onClick.AddListener(() =>
            {
                GameManager.Instance.data.NowCar = index;
                UpdateCars();
                ShowSeletCar();
            });
        }

        for (int i = 0; i < themeParent.childCount; i++)
        {
            int index = i;
            Button btn = themeParent.GetChild(i).GetComponentInChildren<Button>();
            // Themes 6 and 8 are the ad-only slots, mirroring cars 9 and 11.
            if (i == 6 || i == 8)
            {
                themeParent.GetChild(index).GetChild(3).GetComponent<Button>().onClick.AddListener(() => { AdTheme(index); }); 
            }
            btn.onClick.AddListener(() =>
            {
                GameManager.Instance.data.NowHouse = index;
                UpdateTheme();
                ShowSeletTheme();
            });
        }
        GameManager.Instance.ButtonAddSound(transform);
    }

    public void AdCar(int index)
    {
        // Only the first callback, the success one, grants the car; the other two callbacks are
        // empty.
        ControlsBase<AdControl>.Instance.ShowRwAd("shop_skin_video",()=>{AdCarSuccess(index);},()=>{},()=>{});
    }
    
    public void AdCarSuccess(int index)
    {
        // Marks the car as owned and current, then refreshes the slot states and the cars in the
        // scene.
        GameManager.Instance.data.Cars[index] = true;
        GameManager.Instance.data.NowCar = index;
        UpdateCars();
        ShowSeletCar();
    }

    private void ADGetMoeny()
    {
        ControlsBase<AdControl>.Instance.ShowRwAd("shop_gold_video",()=>
        {
            // A successful ad adds 250 coins, and the buy button is re-checked against the new
            // balance.
            GameManager.Instance.data.Coin += 250;
            UpdateCoinText();
            UpdateBuyBtn();
        },()=>{},()=>{});
    }
    
    public void AdTheme(int index)
    {
        ControlsBase<AdControl>.Instance.ShowRwAd("shop_skin_video",()=>{AdThemeSuccess(index);},()=>{},()=>{});
    }
    
    public void AdThemeSuccess(int index)
    {
        GameManager.Instance.data.House[index] = true;
        GameManager.Instance.data.NowHouse = index;
        UpdateTheme();
        ShowSeletTheme();
    }

    private void UpdateBuyBtn()
    {
        // The price comes from GameManager; with a price of 300 and 250 coins, the button is
        // disabled.
        int money = GameManager.Instance.GetShopMoney();
        buyBtn.GetComponentInChildren<Text>().text = money.ToString();
        buyBtn.interactable = (GameManager.Instance.data.Coin>=money);
        // An empty draw pool disables buying whatever the balance, so Buy can rely on carsList
        // having at least one entry.
        if (carsList.Count==0)
        {
            buyBtn.interactable = false;
        }
    }

    private void UpdateCoinText()
    {
        coinText.text = GameManager.Instance.data.Coin.ToString();
    }

    private void SwitchToHomePanel()
    {
        
        // Shrinks the panel over 0.5 s, then resets its scale to one before pushing the home
        // panel.
        transform.DOScale(0, 0.5f).OnComplete(()=>
        {
            transform.localScale = Vector3.one;
            UIManager.Instance.PushPanel(UIPanelType.HOME_PAGE, false);
        });
    }

    private void UpdateCars()
    {
        carsList = new List<Transform>();
        // Walks the 12 car slots: the current car gets the selected look and an owned car the
        // owned look. An unowned ad-only car shows its locked look and stays out of the pool. Any
        // other unowned car is added to carsList without being restyled.
        for (int i = 0; i < 12; i++)
        {
            if (i == GameManager.Instance.data.NowCar)
            {
                SetCarSelect(carsParent.GetChild(i));
            }else if (GameManager.Instance.data.Cars[i])
            {
                SetCarOn(carsParent.GetChild(i));
            }
            else
            {
                if (i==9||i==11)
                {
                    SetCarNot(carsParent.GetChild(i));
                    continue;
                }
                carsList.Add(carsParent.GetChild(i));
                continue;
            }
        }
    }

    public void UpdateTheme()
    {
        themeList = new List<Transform>();
        // Walks the 9 theme slots; unowned themes 6 and 8 are skipped entirely, and other unowned
        // themes join themeList and get the locked look.
        for (int i = 0; i < 9; i++)
        {
            if (i == GameManager.Instance.data.NowHouse)
            {
                SetThemeSelect(themeParent.GetChild(i));
            }else if (GameManager.Instance.data.House[i])
            {
                SetThemeOn(themeParent.GetChild(i));
            }
            else
            {
                if (i==6||i==8) continue;
                themeList.Add(themeParent.GetChild(i));
                SetThemeNot(themeParent.GetChild(i));
            }
        }
    }

    private void OnAnimationPlay(int num)
    {
        mask.SetActive(true);
        // The tween runs the local index from 5 to 10 in 0.2 s and loops 15 times, so
        // OnStepComplet flashes a random slot 15 times over about 3 s before LastAnimation shows
        // the real result.
        int index=5;
        DOTween.To(()=>index,x=>index=x,10,0.2f).OnStepComplete(OnStepComplet).SetLoops(15)
            .OnComplete(()=>{StartCoroutine(LastAnimation(num));});
    }

    public void ShowSeletTheme()
    {
        // The third child of LoadScene holds the theme objects in the scene; they are cleared
        // before LoadTheme rebuilds them.
        Transform father = LoadScene.Instance.transform.GetChild(2);
        if (father.childCount!=0)
        {
            for (int i = 0; i < father.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so childCount and the indices stay
                // valid while this loop runs.
                Destroy(father.GetChild(i).gameObject);   
            }
        }
        LoadScene.Instance.LoadTheme();
    }

    public void ShowSeletCar()
    {
        foreach (Car car in LoadScene.Instance.cars)
        {
            car.UpdateCar();
        }
    }

    /// <summary>
    /// num is a position in carsList, which must not be rebuilt before this runs, because Buy
    /// changed data without calling UpdateCars.
    /// </summary>
    IEnumerator LastAnimation(int num)
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < carsList.Count; i++)
        {
            SetCarNot(carsList[i]);
        }
        Debug.Log(num);
        // After clearing every highlight, child 4 of the drawn slot is lit. UpdateCars then
        // rebuilds the pool without the new car, and the mask is released.
        carsList[num].GetChild(4).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        UpdateCars();
        ShowSeletCar();
        mask.SetActive(false);
    }

    private void OnStepComplet()
    {
        for (int i = 0; i < carsList.Count; i++)
        {
            SetCarNot(carsList[i]);
        }
        // Each animation step clears all highlights and lights child 4 on a random slot in the
        // pool.
        carsList[ConutionRandom()].GetChild(4).gameObject.SetActive(true);
    }

    int ConutionRandom()
    {
        // With one slot there is nothing else to pick, and the redraw below would never finish.
        if (carsList.Count==1)
        {
            return 0;
        }
        nowNum = Random.Range(0, carsList.Count);
        if (nowNum==previousNum)
        {
            // Redraws while the pick equals the previous one; for example, with 3 slots and
            // previousNum 1, a roll of 1 redraws and a roll of 2 returns 2 and stores it.
            return ConutionRandom();
        }
        previousNum = nowNum;
        return nowNum;
    }

    private void Buy()
    {
        // The price is deducted before drawing; buyBtn is disabled when coins are short or the
        // pool is empty.
        GameManager.Instance.data.Coin -= GameManager.Instance.GetShopMoney();
        Debug.Log(GameManager.Instance.data.Coin);
        int num = Random.Range(0, carsList.Count);
        // Slots in carsList are children of carsParent, so the sibling index is the index into
        // data.Cars.
        int index = carsList[num].GetSiblingIndex();
        GameManager.Instance.data.Cars[index] = true;
        GameManager.Instance.data.NowCar = index;
        UpdateBuyBtn();
        UpdateCoinText();
        OnAnimationPlay(num);
    }

    private void RandomCarSkin()
    {
        // Same draw as Buy but with no coin deduction; it needs a non-empty carsList, which
        // OnEnter checks.
        int num = Random.Range(0, carsList.Count);
        int index = carsList[num].GetSiblingIndex();
        GameManager.Instance.data.Cars[index] = true;
        GameManager.Instance.data.NowCar = index;
        UpdateBuyBtn();
        UpdateCoinText();
        OnAnimationPlay(num);
    }

    /// <summary>
    /// Child 3 is the locked look and child 4 the draw highlight; the SetCar methods never touch
    /// child 2.
    /// </summary>
    void SetCarNot(Transform trans)
    {
        trans.GetChild(3).gameObject.SetActive(true);
        trans.GetChild(4).gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Child 1 is shown for an owned car that is not current, and child 0 for the current car.
    /// </summary>
    void SetCarOn(Transform trans)
    {
        trans.GetChild(0).gameObject.SetActive(false);
        trans.GetChild(1).gameObject.SetActive(true);
        trans.GetChild(3).gameObject.SetActive(false);
        trans.GetChild(4).gameObject.SetActive(false);
    }
    void SetCarSelect(Transform trans)
    {
        trans.GetChild(0).gameObject.SetActive(true);
        trans.GetChild(1).gameObject.SetActive(false);
        trans.GetChild(3).gameObject.SetActive(false);
        trans.GetChild(4).gameObject.SetActive(false);
    }
    void SetThemeNot(Transform trans)
    {
        trans.GetChild(3).gameObject.SetActive(true);
    }
    
    void SetThemeOn(Transform trans)
    {
        trans.GetChild(0).gameObject.SetActive(false);
        trans.GetChild(1).gameObject.SetActive(true);
        trans.GetChild(3).gameObject.SetActive(false);
    }
    
    void SetThemeSelect(Transform trans)
    {
        trans.GetChild(0).gameObject.SetActive(true);
        trans.GetChild(1).gameObject.SetActive(false);
        trans.GetChild(3).gameObject.SetActive(false);
    }
    
    /// <summary>
    /// OnGetBtnClick reads buyBtn's visibility set here to decide whether a code redeems a car or a
    /// theme.
    /// </summary>
    public void ShowOrHideBtn(bool value)
    {
        ADBtn.gameObject.SetActive(value);
        buyBtn.gameObject.SetActive(value);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        ControlsBase<AdControl>.Instance.SendUMengMsg("new_car");
        // Refresh order matters: UpdateCars must fill carsList before UpdateBuyBtn checks it and
        // before the free-draw check below.
        scrollViewTool.ReSetScroll();
        UpdateTheme();
        UpdateCars();
        UpdateBuyBtn();
        UpdateCoinText();
        // When signNum is 6, entering grants a free draw with no coin deduction while a car is left
        // to draw.
        if (SignPage.signNum==6 && carsList.Count > 0)
        {
            RandomCarSkin();
        }
        EnterAnimation();
        
        Debug.Log(name + "Enter");
    }

    private void EnterAnimation()
    {
        var canvasGroup = GetComponent<CanvasGroup>();
        // Clicks are blocked while the panel scales in from zero over 0.5 s and allowed again when
        // it completes.
        canvasGroup.blocksRaycasts = false;
        transform.localScale = Vector3.zero;
        transform.DOScale(1, 0.5f).OnComplete(()=>{canvasGroup.blocksRaycasts = true;});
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

    private void OnCodeBtnClick()
    {
        // Both the shown text and the InputField are cleared, and the error text is faded to zero
        // instantly so the entry view opens clean.
        inputFieldText.text = "";
        inputFieldText.transform.parent.GetComponent<InputField>().text = "";
        codePage.GetChild(0).GetChild(2).GetComponent<Text>().DOFade(0, 0);
        // Child 0 of the code page is the entry view and child 1 the result view.
        codePage.GetChild(0).gameObject.SetActive(true);
        codePage.GetChild(1).gameObject.SetActive(false);
        codePage.gameObject.SetActive(true);
    }

    private void OnInitCodePage()
    {
        codeBtn.onClick.AddListener(OnCodeBtnClick);
        codePage.gameObject.SetActive(false);
        // Both the entry view's close button and backBtn only hide the code page.
        codePage.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(()=>{codePage.gameObject.SetActive(false);});
        codePage.GetChild(0).GetChild(3).GetComponent<Button>().onClick.AddListener(OnGetBtnClick);
        backBtn.onClick.AddListener(()=>{codePage.gameObject.SetActive(false);});
    }

    private void OnGetBtnClick()
    {
        if (buyBtn.gameObject.activeSelf)//此时显示换车
        {
            // The car code is compared ignoring case and is accepted once, guarded by
            // data.IfCodeCar.
            if (GameManager.Instance.data.IfCodeCar ==false && string.Compare(inputFieldText.text, "NC666", true)==0)
            {
                // The flag is set before checking the pool, so a correct code with no car left
                // still uses up the code and just closes the page.
                GameManager.Instance.data.IfCodeCar =true;
                if (carsList.Count>0)
                {
                    int num = Random.Range(0, carsList.Count);
                    int index = carsList[num].GetSiblingIndex();
                    GameManager.Instance.data.Cars[index] = true;
                    GameManager.Instance.data.NowCar = index;
                    codePage.GetChild(0).gameObject.SetActive(false);
                    // The result view shows the sprite loaded from CarImage by car index; for
                    // example, car 4 loads "CarImage/4".
                    skinImg.sprite = Resources.Load<Sprite>("CarImage/"+index);
                    codePage.GetChild(1).gameObject.SetActive(true);
                    UpdateBuyBtn();
                    UpdateCoinText();
                    UpdateCars();
                    ShowSeletCar();
                }
                else
                {
                    codePage.gameObject.SetActive(false);
                }
            }
            else
            {
                if (tween!=null)
                {
                    // A wrong or reused code shows the error text at once, and after a 1 s delay
                    // it fades out over 1 s; a repeated failure kills the earlier tween first.
                    tween.Kill();
                }
                tween = codePage.GetChild(0).GetChild(2).GetComponent<Text>().DOFade(1, 0).OnComplete(()=>{codePage.GetChild(0).GetChild(2).GetComponent<Text>().DOFade(0,1).SetDelay(1);});
            }
        }
        else//此时显示换皮肤
        {
            if (GameManager.Instance.data.IfCodeHouse == false && string.Compare(inputFieldText.text, "NC777", true)==0)
            {
                GameManager.Instance.data.IfCodeHouse =true;
                // 100 is past every theme index and marks that no unowned, non-ad theme was found.
                int nextIndex = 100;
                // Takes the lowest unowned theme, skipping the ad-only slots 6 and 8, instead of a
                // random one.
                for (int i = 0; i < 9; i++)
                {
                    if (i==6||i==8) continue;
                    if (GameManager.Instance.data.House[i]==false)
                    {
                        nextIndex = i;
                        break;
                    }
                }
                if (nextIndex==100)
                {
                    codePage.gameObject.SetActive(false);
                    return;
                }
                GameManager.Instance.data.House[nextIndex] = true;
                GameManager.Instance.data.NowHouse = nextIndex;
                UpdateTheme();
                ShowSeletTheme();
                codePage.GetChild(0).gameObject.SetActive(false);
                // Theme folders are numbered from one; for example, theme index 2 loads
                // "Theme/3/1".
                skinImg.sprite = Resources.Load<Sprite>("Theme/"+(nextIndex+1)+"/"+1);
                codePage.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                if (tween!=null)
                {
                    tween.Kill();
                }
                tween = codePage.GetChild(0).GetChild(2).GetComponent<Text>().DOFade(1, 0).OnComplete(()=>{codePage.GetChild(0).GetChild(2).GetComponent<Text>().DOFade(0,1).SetDelay(1);});
            }
        }
    }
}
