/*
 * Routes ad requests through a singleton. initSdk initializes the Adm singleton and then the Fb
 * singleton. The show methods forward to Stubs.AdNetwork, and each caller callback is wrapped in a
 * lambda that checks it for null before invoking it. Both readiness checks report false.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using LS;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class AdManager : Util.Singleton<AdManager>
{
    protected override void Init()
    {
        
    }

    public void initSdk()
    {
        Util.Singleton<AdmManager>.Instance.initAdm();
        Util.Singleton<FbManager>.Instance.initFb();
    }
    
    private void addAdInfo (int val, int tp, int uiTp, string para)
    {
        
    }

    public void catchAd()
    {
        
    }
    public bool isReadyRwAd ()
    {
        return false;
    }
    public bool isReadyIntAd()
    {
        return false;
    }

    public delegate void Callback ();
    
    public void showBannerAd()
    {
        Stubs.AdNetwork.ShowBanner();
    }

    public void showIntAd(AndroidControl.Callback succ, AndroidControl.Callback fail)
    {
        // A null succ or fail is handed on as a lambda that does nothing, so the network never
        // calls a null delegate.
        Stubs.AdNetwork.ShowInterstitial(() => succ?.Invoke(), () => fail?.Invoke());
    }
    
    public void showRwAd(AndroidControl.Callback complete, AndroidControl.Callback close, AndroidControl.Callback fail)
    {
        // The same null-checked wrapping is used for all three callbacks; ShowRewarded decides
        // which one fires.
        Stubs.AdNetwork.ShowRewarded(() => complete?.Invoke(), () => close?.Invoke(), () => fail?.Invoke());
    }

    public void catchBannerAd()
    {
        
    }
    
    public void catchRwAd()
    {
        
    }
    
    public void catchIntAd()
    {
        
    }
    
    public void catchBannerError()
    {
        
    }
    
    public void catchIntError()
    {
        
    }
    
    public void catchRwError()
    {
        
    }
}
