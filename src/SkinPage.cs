/*
 * Offers a random locked vehicle in exchange for a rewarded ad. OnEnter shows the box and calls
 * RandomSkin, which picks `now` and loads its sprite from Resources/CarImage. When there is
 * nothing left to offer, it awards 150 coins instead. The exit button appears after 1.5 seconds.
 * When the ad callback runs, ADSuccess unlocks `now`, makes it the current car, shows the unlock
 * badge and returns to the win page after another 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinPage : BasePanel
{
    public Button adBtn;
    public Image skin;
    public Button exitBtn;
    public GameObject isUnlock;
    /// <summary>
    /// Vehicle index picked by RandomSkin and later unlocked and selected by ADSuccess.
    /// </summary>
    int now;
    void Start()
    {
        adBtn.onClick.AddListener(ADBtn);
        exitBtn.onClick.AddListener(BackToWin);
    }
    public void ADBtn()
    {
        ControlsBase<AdControl>.Instance.ShowRwAd("new_car_video", ADSuccess, () => { }, () => { });
    }

    public void BackToWin()
    {
        UIManager.Instance.PushPanel(UIPanelType.WIN_PAGE, true);
    }

    void ADSuccess()
    {
        // Both buttons are hidden so that neither can be pressed again before the delayed return.
        adBtn.gameObject.SetActive(false);
        exitBtn.gameObject.SetActive(false);

        GameManager.Instance.data.Cars[now] = true;
        GameManager.Instance.data.NowCar = now;
        isUnlock.gameObject.SetActive(true);
        // Invoke finds the method by its name string, so renaming BackToWin breaks this call.
        Invoke("BackToWin", 1.5f);
    }
    protected override void Awake()
    {
        base.Awake();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        transform.Find("Box").gameObject.SetActive(true);
        RandomSkin();
        adBtn.gameObject.SetActive(true);
        exitBtn.gameObject.SetActive(false);
    }

    public void RandomSkin()
    {
        List<int> candidates = new List<int>();
        // Starts at 1, so vehicle 0 is never offered here, nor are vehicles 9 and 11.
        for (int i = 1; i < GameManager.Instance.data.Cars.Length; i++)
        {
            if (!GameManager.Instance.data.Cars[i] && i != 9 && i != 11)
            {
                candidates.Add(i);
            }
        }
        if (candidates.Count == 0)
        {
            transform.Find("Box").gameObject.SetActive(false);
            transform.Find("CoinBox").gameObject.SetActive(true);
            transform.Find("LogoCoin").gameObject.SetActive(true);
            GameManager.Instance.data.Coin += 150;
        }
        else
        {
            // The recursive overload picks a position in candidates, which holds at most nine
            // vehicles, so it never rerolls.
            now = candidates[RandomSkin(candidates.Count)];

            Debug.Log(now);
            skin.sprite = Resources.Load<Sprite>("CarImage/" + now);
        }

        StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        yield return new WaitForSeconds(1.5f);
        exitBtn.gameObject.SetActive(true);
    }

    public int RandomSkin(int max)
    {
        // Random.Range with int arguments excludes max, so temp lies between 0 and max - 1.
        int temp = Random.Range(0, max);
        if (temp == 9 || temp == 11)
        {
            return RandomSkin(max);
        }
        return temp;
    }
    public override void OnExit()
    {
        base.OnExit();
        isUnlock.gameObject.SetActive(false);
    }
}
