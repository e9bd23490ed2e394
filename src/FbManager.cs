/*
 * Declares a singleton whose Init and initFb have empty bodies; AdManager.initSdk calls initFb. It
 * also has its own nested AdmAdInfo with the same three integer fields as AdmManager's.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using LS;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

public class FbManager : Util.Singleton<FbManager>
{
    public class AdmAdInfo
    {
        public int m_adVal;
        public int m_adTp;
        public int m_adPara;
    }
    
    protected override void Init()
    {
        
    }

    public void initFb()
    {
        
    }
}
