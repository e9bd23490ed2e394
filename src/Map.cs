/*
 * Runs an endless strip of two pieces scrolling left while begin is true, and moves the zPoint
 * marker on a timed schedule. InItUI places piece 0 with its left edge at minus half the screen
 * width and piece 1 directly after it. Update moves both pieces left at speed, and moves a piece
 * that has gone past the left side to just after the other piece.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class Map : MonoBehaviour
{
    public float speed;
    public GameObject[] allLoad;
    public float length;
    float offset;
    public bool begin;
    float time;
    public Transform zPoint;
    void Start()
    {
        InItUI();
        // Scrolling stays off until begin is set from elsewhere.
        begin = false;
    }

    /// <summary>
    /// 初始化UI界面
    /// </summary>
   public void InItUI()
    {
        speed = 8;
        time = 0;
        zPoint.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-39, 91.59997f);
        // Example: with a screen width of 1080 and both widths at 2000, piece 0 sits at x 460 and
        // piece 1 at 2000 - 540 + 1000 = 2460, so they touch.
        allLoad[0].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(allLoad[0].transform.GetComponent<RectTransform>().sizeDelta.x / 2 - Screen.width / 2, 117);
        allLoad[1].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(allLoad[0].transform.GetComponent<RectTransform>().sizeDelta.x - Screen.width / 2 + allLoad[1].transform.GetComponent<RectTransform>().sizeDelta.x / 2, 117);
    
    }

    // Update is called once per frame
    void Update()
    {
        if (begin)
        {
            time += Time.deltaTime;
            // Between 2 and 15 seconds zPoint is held at x 355. Before that it moves left at speed
            // 8, and from 15.05s on the speed is 2.5 for the marker and both pieces.
            if (time > 2 && time < 15)
            {
                zPoint.GetComponent<RectTransform>().anchoredPosition = new Vector2(355, 91.59997f);
            }
            else
            {
                if (time >= 15.05f)
                {
                    speed = 2.5f;
                }
                zPoint.GetComponent<RectTransform>().Translate(new Vector3(-1, 0, 0) * speed * Time.deltaTime);
            }
            allLoad[0].transform.GetComponent<RectTransform>().Translate(new Vector3(-1, 0, 0) * speed * Time.deltaTime);
            allLoad[1].transform.Translate(new Vector3(-1, 0, 0) * speed * Time.deltaTime);

            // True once the piece's right edge reaches minus half the screen width. The piece is
            // then placed so its left edge meets the other piece's right edge.
            if (allLoad[0].transform.localPosition.x <= -allLoad[0].transform.GetComponent<RectTransform>().sizeDelta.x / 2 - Screen.width / 2)
            {
                allLoad[0].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(allLoad[1].transform.GetComponent<RectTransform>().anchoredPosition.x + allLoad[1].transform.GetComponent<RectTransform>().sizeDelta.x / 2 + allLoad[0].transform.GetComponent<RectTransform>().sizeDelta.x / 2, 117);
            }
            if (allLoad[1].transform.localPosition.x <= -allLoad[1].transform.GetComponent<RectTransform>().sizeDelta.x / 2 - Screen.width / 2)
            {
                allLoad[1].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(allLoad[0].transform.GetComponent<RectTransform>().anchoredPosition.x + allLoad[0].transform.GetComponent<RectTransform>().sizeDelta.x / 2 + allLoad[1].transform.GetComponent<RectTransform>().sizeDelta.x / 2, 117);
            }
        }
    }
}
