/*
 * Declares a singleton whose Init and initAdm have empty bodies, and a nested AdmAdInfo with three
 * integer fields: m_adVal, m_adTp and m_adPara.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using LS;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;

public class AdmManager : Util.Singleton<AdmManager>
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

    public void initAdm()
    {
        
    }
}
