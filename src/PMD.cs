/*
 * Scrolls a text line across the screen from right to left in an endless loop. Each pass refreshes
 * the message with a random player number from 100 to 199. Enabling starts the loop after `wait`
 * seconds, disabling kills the tween, and StartT restarts it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PMD : MonoBehaviour
{
    public float wait;
    private float value = 1;
    int[] NUM;
    public float time = 0.5f;
    Tween tween;

    public void Awake()
    {
        NUM = new int[] { 100, 200, 150 };
    }
    void Start()
    {
        
    }
    private void OnEnable()
    {
        StartCoroutine(Begain());
    }
    IEnumerator Begain() {
        // Places the text just past the right edge, half the screen width plus half its own width
        // right of centre: a 1080-wide screen and 400-wide text give x = 740.
        transform.localPosition = new Vector2((Screen.width + transform.GetComponent<RectTransform>().sizeDelta.x) / 2, transform.localPosition.y);
        transform.GetComponent<Text>().text = "恭喜玩家" + Random.Range(100,200) + "******** 成功兑换 华为Mate40 Pro";
        yield return new WaitForSeconds(wait);
        // Moves left by screen width plus text width, ending just past the left edge. At each loop
        // end ChangText snaps it back to the start and changes the text.
        tween = transform.DOBlendableLocalMoveBy(new Vector3(-(Screen.width + transform.GetComponent<RectTransform>().sizeDelta.x), 0, 0), time).OnStepComplete(() =>
         {
             ChangText();
         }).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }
    public void Stop() {
        tween.Kill();
    }

    private void OnDisable()
    {
        Stop();
    }
    public void StartT() {
        tween.Restart();
        transform.localScale = Vector3.one;
    }
    public void ChangText() {
        transform.localPosition = new Vector2((Screen.width + transform.GetComponent<RectTransform>().sizeDelta.x) / 2, transform.localPosition.y);
        transform.GetComponent<Text>().text = "恭喜玩家" + Random.Range(100, 200) +  "********成功兑换 华为Mate40 Pro";
    }

}
