/*
 * Makes the object pop in. Awake and OnDisable set its scale to zero. OnEnable tweens the scale to
 * one over half a second, then plays any attached Animation, which it stops first so it does not
 * run during the grow.
 */
using DG.Tweening;
using UnityEngine;
using Spine.Unity;

public class HouseShow : MonoBehaviour
{
    void Awake()
    {
        transform.localScale = Vector3.zero;
    }

    void OnEnable()
    {
        if (GetComponent<Animation>())
        {
            GetComponent<Animation>().Stop();
            transform.localScale = Vector3.zero;
        }

        transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
        {
            if (GetComponent<Animation>())
            {
                GetComponent<Animation>().Play();
            }
        });;
    }

    void OnDisable()
    {
        // Killing the grow tween and resetting here makes re-enabling pop in again.
        transform.DOKill();
        transform.localScale = Vector3.zero;
        if (GetComponent<Animation>())
        {
            GetComponent<Animation>().Stop();
        }
    }
}
