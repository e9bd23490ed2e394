/*
 * Scrolls its anchored x linearly to -770 over time seconds and restarts from the starting
 * position forever. ChangText jumps x to the x of the parent's child at index i, keeping y, and
 * logs t[i]'s x.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class LoadMove : MonoBehaviour
{
    public int i;
    Tween tween;
    public Transform[] t;
    // Start is called before the first frame update

    public float time;

    void Start()
    {
        tween = transform.GetComponent<RectTransform>().DOAnchorPosX(-770, time).SetEase(Ease.Linear).OnStepComplete(() =>
         {
         }).SetLoops(-1, LoopType.Restart);
    }


    // Update is called once per frame
    void Update()
    {
    }
    //切换文本
    public void ChangText()
    {
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.parent.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x, transform.GetComponent<RectTransform>().anchoredPosition.y);
        Debug.Log(t[i].GetComponent<RectTransform>().anchoredPosition.x);
    }
}
