/*
 * Start runs an endless yoyo tween that grows the scale by value over time; Stop pauses it and
 * resets the scale to one, and StartT restarts it.
 */
using DG.Tweening;
using UnityEngine;

public class UIZoom : MonoBehaviour
{
    private Tween tween;

    public float value = 0.1f;
    public float time = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        tween = transform
          .DOBlendableScaleBy(Vector3.one * value, time)
         .SetLoops(-1, LoopType.Yoyo);
    }

    public void Stop()
    {
        tween.Pause();
        transform.localScale = Vector3.one;
    }

    public void StartT()
    {
        tween.Restart();
    }
}
