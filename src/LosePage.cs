/*
 * Shows the fail screen after a lost level. Entering fades it in after a delay, shows an
 * interstitial ad at most once per level, and reveals the retry button after five seconds. Retry
 * reloads the level and fades the panel out before returning to the previous panel. Revive plays a
 * rewarded ad and, when it completes, resets every car and returns without reloading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class LosePage : BasePanel
{
    public Button againBtn;
    public Button resurrectionBtn;
    /// <summary>
    /// Level for which the interstitial was last shown; starts at 0 in Start, so repeated failures
    /// on one level show the ad once.
    /// </summary>
    int ADlevel;
    protected override void Awake()
    {
        base.Awake();

    }
    void Start()
    {
        ADlevel = 0;
        againBtn.onClick.AddListener(Again);
        resurrectionBtn.onClick.AddListener(ReSurrection);    
    }
    IEnumerator ShowResurrct() {
        yield return new WaitForSeconds(5f);
        againBtn.gameObject.SetActive(true);
    }
    public void Again()
    {
        LoadScene.Instance.ClaenLevel();
        GameManager.Instance.LoadLevel();

        // Raycasts stay blocked through the half-second fade so the buttons can't be pressed
        // twice; they are restored only after BackToLastPanel.
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 1f;
        canvasGroup.DOFade(0f, 0.5f).OnComplete(() =>
        {
            UIManager.Instance.BackToLastPanel();
            canvasGroup.blocksRaycasts = true;

        });
    }
    public void ReSurrection() {

        ControlsBase<AdControl>.Instance.ShowRwAd("fh_video", () =>
        {
            LoadScene.Instance.cars.ForEach((car) =>
            {
                car.ReSetCar();
            });
            UIManager.Instance.BackToLastPanel();
        }, () => { }, () => { });
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    public override void OnEnter()
    {
        base.OnEnter();
        StartCoroutine(ShowResurrct());
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        // The panel stays non-interactable through the 2-second delay and 1-second fade, so
        // buttons respond after about 3 seconds; the ad check runs when the fade starts.
        canvasGroup.DOFade(1f, 1f).SetDelay(2f).OnStart(() =>
        {
            if (ADlevel != GameManager.Instance.data.Level)
            {
                ADlevel = GameManager.Instance.data.Level;
                ControlsBase<AdControl>.Instance.ShowIntAd("level_fail");
            }
        }).OnComplete(() =>
        {
            canvasGroup.interactable = true;
        });
    }
    public override void OnExit()
    {
        base.OnExit();
    }
}
