/*
 * Panel that runs each BasePanel lifecycle step (enter, exit, pause and resume) and then logs the
 * object's name followed by the step's name.
 */
using UnityEngine;

public class WelcomePanel : BasePanel
{
    protected override void Awake()
    { 
        base.Awake();
    }

    public void ConnectButonOnClick()
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();
        Debug.Log(name + "Enter");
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
}
