using DG.Tweening;
using UnityEngine;

public class UIRotate : MonoBehaviour
{
    void Start()
    {
        // Swings 180° on Z over 1 s and back, forever, at a constant speed.
        transform.DOBlendableRotateBy(new Vector3(0,0,180),1).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.Linear);
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
