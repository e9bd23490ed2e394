/*
 * A scene-selection page in which each child of trans is one scene slot, indexed in the same way
 * as data.House, data.houseMoneyGet and hbDataManager.sceneData. Clicking an unlocked slot makes
 * it NowHouse and reloads the theme through LoadScene. A slot's reward button opens a popup whose
 * collect buttons add getHbNum, or double that after a rewarded ad, to HbCoin, mark the reward as
 * taken and animate ten coins. Slots whose locklevel is 200 are unlocked by watching a rewarded
 * ad. UpdateUI redraws each slot's lock, current-scene and reward markers from the saved data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScenePage : BasePanel
{
    public Transform trans;
    public Button backBtn;
    public Button getBtn;
    public Button adDoubleBtn;
    public GameObject popupPanle;
    /// <summary>
    /// The slot whose reward popup is open. The reward button sets it before ShowPanle, and both
    /// collect handlers read it.
    /// </summary>
    int index;
    public GameObject money;
    public GameObject target;
    public Button doubleGetBtn;
    public Button carBtn;
    protected override void Awake()
    {
        base.Awake();
        carBtn.onClick.AddListener(() =>
        {
            UIManager.Instance.PushPanel(UIPanelType.CAR_PAGE,true);
        });
    
        for (int i = 0; i < trans.childCount; i++)
        {
            // A per-iteration copy, so that each closure captures its own slot index rather than
            // the loop variable.
            int index = i;
            trans.GetChild(index).GetComponent<Button>().onClick.AddListener(() =>
            {
                // Clicks on locked slots do nothing.
                if (GameManager.Instance.data.House[index])
                {
                    GameManager.Instance.data.NowHouse = index;
                    InitUI();
                    ShowSeletTheme();
                }
            });

            trans.GetChild(index).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                Debug.Log(this.index);
                this.index = index;
                ShowPanle();
            });
            //解锁按钮
            if (GameManager.hbDataManager.sceneData[index].locklevel == 200)
            {
                trans.GetChild(index).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Only the first callback acts: it unlocks, selects and reloads the slot. The
                    // two empty callbacks ignore the ad's other outcomes.
                    ControlsBase<AdControl>.Instance.ShowRwAd("map_js_video", () =>
                    {
                        this.index = index;
                        GameManager.Instance.data.House[index] = true;
                        GameManager.Instance.data.NowHouse = index;
                        InitUI();
                        ShowSeletTheme();
                    }
                        , () => { },
                        () => { });
                });
            }
        }

        backBtn.onClick.AddListener(() =>
        {
            UIManager.Instance.BackToLastPanel();
        });

        // Normal collect: pays getHbNum once for the slot in index, hides the popup, hides that
        // slot's reward button through InitUI, and plays the coin animation.
        getBtn.onClick.AddListener(() =>
        {
            popupPanle.SetActive(false);
          GameManager.Instance.data.houseMoneyGet[index] = true;
            GameManager.Instance.data.HbCoin += GameManager.hbDataManager.sceneData[index].getHbNum;
            InitUI();
            StartCoroutine(GetHBCoinFun());
        });

        doubleGetBtn.onClick.AddListener(() =>
        {
            ControlsBase<AdControl>.Instance.ShowRwAd("map_js_double_video", () =>
            {
                popupPanle.SetActive(false);
                GameManager.Instance.data.houseMoneyGet[index] = true;
                GameManager.Instance.data.HbCoin += GameManager.hbDataManager.sceneData[index].getHbNum * 2;
                InitUI();
                StartCoroutine(GetHBCoinFun());
            },()=> { },()=> { });
        });
    }

    public override void OnEnter()
    {
        base.OnEnter();
        InitUI();
        // Resets the slot list to its starting scroll position on each entry.
        trans.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        popupPanle.SetActive(false);
        // The collect button stays hidden until ShowPanle schedules ShowBtn.
        popupPanle.transform.Find("Image/GetBtn").gameObject.SetActive(false);
    }

    public void ShowBtn()
    {
        popupPanle.transform.Find("Image/GetBtn").gameObject.SetActive(true);
    }

    public void InitUI()
    {
        for (int i = 0; i < trans.childCount; i++)
        {
            UpdateUI(i);
        }
    }

    public IEnumerator GetHBCoinFun()
    {

        // Spawns ten coins, one per frame. Each coin starts at (0, 127), passes through a random
        // point with x in -200..199 and y in 10..229, and ends at the target's local position.
        int index = 0;
        while (index < 10)
        {
            yield return null;
            GameObject coin= Instantiate(money, this.transform);
            coin.gameObject.SetActive(true);
            Vector2 moveVector2 = new Vector2(Random.Range(-200, 200), Random.Range(10, 230));
            coin.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 127);
            Vector2 toVector2 =  target.transform.localPosition;
            Vector3[] paths = new Vector3[]{ coin.GetComponent<RectTransform>().anchoredPosition,
                                                 moveVector2,   toVector2 };
            coin.GetComponent<RectTransform>().DOScale(Vector3.one * 0.8f, 0.8f );
            // The coin follows the three points linearly and shrinks to 0.8 scale over the same
            // 0.8 seconds, then destroys itself when the path completes.
            coin.GetComponent<RectTransform>().DOLocalPath(paths, 0.8f, PathType.Linear, PathMode.Full3D, 10).OnComplete(()=>
            {
                Destroy(coin.gameObject);

            });
            index++;
        }
    }

    public void UpdateUI(int index)
    {
        var sceneTrans = trans.GetChild(index);
        // Child layout of each slot: 0/0 marks the slot as unlocked, 1 marks the current scene, 2
        // is the reward button, shown only when the slot is unlocked and the reward has not been
        // collected, and 3 is the lock overlay.
        bool isNowLock = GameManager.Instance.data.House[index] == false;
        sceneTrans.GetChild(0).GetChild(0).gameObject.SetActive(!isNowLock);
        sceneTrans.GetChild(1).gameObject.SetActive(index == GameManager.Instance.data.NowHouse);
        sceneTrans.GetChild(2).gameObject.SetActive(!isNowLock && !GameManager.Instance.data.houseMoneyGet[index]);
        sceneTrans.GetChild(2).GetChild(2).GetComponent<Text>().text = GameManager.hbDataManager.sceneData[index].getHbNum.ToString() + "元";
        sceneTrans.GetChild(3).gameObject.SetActive(isNowLock);
        // Only level-locked slots get their required level written here; ad-locked slots (200)
        // keep the label text they already have.
        if(GameManager.hbDataManager.sceneData[index].locklevel != 200)
        sceneTrans.GetChild(3).GetChild(0).GetComponent<Text>().text =GameManager.hbDataManager.sceneData[index].locklevel == 200?"看广告解锁": GameManager.hbDataManager.sceneData[index].locklevel.ToString() + "关解锁";
        sceneTrans.GetChild(3).GetChild(3).GetComponent<Text>().text = "+" + GameManager.hbDataManager.sceneData[index].getHbNum + "元";

      
    }
    public void ShowSeletTheme()
    {
        // The third child of LoadScene holds the current theme's objects. They are cleared before
        // LoadTheme builds the new one.
        var keeper = LoadScene.Instance.transform.GetChild(2);
        //清除物体
        if (keeper.childCount != 0)
        {
            for (var i = 0; i < keeper.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount and the child
                // indices stay stable during this loop.
                Destroy(keeper.GetChild(i).gameObject);
            }
        }
        LoadScene.Instance.LoadTheme();
    }
    public void ShowPanle()
    {
        popupPanle.gameObject.SetActive(true);
        // The collect button appears only after 3 seconds.
        popupPanle.transform.Find("Image/GetBtn").gameObject.SetActive(false);
        Invoke("ShowBtn", 3);
        // The popup shows the reward for the selected slot.
        popupPanle.transform.GetChild(0).GetChild(1).GetComponentInChildren<Text>().text =
            GameManager.hbDataManager.sceneData[index].getHbNum.ToString() + "元";
    }
    public override void OnExit()
    {
        base.OnExit();
    }

    public void OnInitCarData()
    {
    }

    public void ChangeCarItemToNow(Transform trans)
    {


    }

    public void ChangeCarItemToUnLock(Transform trans)
    {

    }

    public void CahngeCarItemToLock(Transform trans)
    {

    }
}
