/*
 * A quit-confirmation panel: the back button returns to the previous panel through UIManager, the
 * quit button calls Application.Quit, and every entry to the panel requests an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitPage : BasePanel
{
    public Button btnBack;
    public Button btnQuit;

    protected override void Awake()
    {
        base.Awake();
        btnBack.onClick.AddListener(Back);
        btnQuit.onClick.AddListener(Quit);
    }

    private void Back()
    {
        UIManager.Instance.BackToLastPanel();
    }

    private void Quit()
    {
        Application.Quit();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        ControlsBase<AdControl>.Instance.ShowIntAd("exit_game");
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
