using DG.Tweening;
using UnityEngine;

/// <summary>
/// 赛车轮胎：比赛中一直旋转。StartT starts the endless turn, Stop ends it where it is.
/// </summary>
public class Tires : MonoBehaviour
{
    /// <summary>
    /// Seconds for one full turn.
    /// </summary>
    public float time = 0.5f;
    private Tween tween;

    public void StartT()
    {
        tween.Kill();
        tween = transform.DOLocalRotate(new Vector3(0, 0, -360), time, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
    }

    public void Stop()
    {
        tween.Kill();
        tween = null;
    }
}
