/*
 * Extension method that lays out six child images around a turntable, spins the turntable with a
 * DOTween rotation and returns the index of the 60-degree sector it ends on. Children 0 to 5 get
 * the given sprites, or their override is cleared. When distance is nonzero, they are placed on a
 * hexagon clockwise from the top, at distance times the turntable's width from its center. The
 * spin is five full turns plus either a chosen sector or a random angle, and the callback runs
 * when the tween completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
    /// <summary>
    /// 开始转
    /// </summary>
    /// <param name="sprites">装饰物</param>
    /// <param name="distance">物体远近</param>
    /// <param name="time">时间</param>
    public static int StartTurn(this RectTransform transTurntableTrans, float distance, float time, bool isRange, int rangeNum, TweenCallback callback = null, params Sprite[] sprites)
    {
        float radius = transTurntableTrans.sizeDelta.x;
        for (var i = 0; i < 6; i++)
        {
            var img = transTurntableTrans.GetChild(i).GetComponent<Image>();
            // When sprites are passed there must be at least six of them; an empty array clears
            // the override, so each image shows its own sprite.
            if (sprites.Length != 0)
            {
                img.overrideSprite = sprites[i];
            }
            else
            {
                img.overrideSprite = null;
            }
            if (distance != 0)
            {
                // Example: a width of 200 and a distance of 0.4 give dis 80, so child 1 sits at
                // about (69.3, 40), which is 80 units from the center.
                float dis = distance * radius;
                switch (i)
                {
                    case 0:
                        img.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, dis, 0);
                        break;
                    case 1:
                        img.GetComponent<RectTransform>().anchoredPosition = new Vector3(dis * Mathf.Sqrt(3) / 2, dis / 2, 0);
                        break;
                    case 2:
                        img.GetComponent<RectTransform>().anchoredPosition = new Vector3(dis * Mathf.Sqrt(3) / 2, -dis / 2, 0);
                        break;
                    case 3:
                        img.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -dis, 0);
                        break;
                    case 4:
                        img.GetComponent<RectTransform>().anchoredPosition = new Vector3(-dis / 2 * Mathf.Sqrt(3), -dis / 2, 0);
                        break;
                    case 5:
                        img.GetComponent<RectTransform>().anchoredPosition = new Vector3(-dis / 2 * Mathf.Sqrt(3), dis / 2, 0);
                        break;
                }
                Debug.Log(img.GetComponent<RectTransform>().anchoredPosition.magnitude);
            }
        }

        float endRota;
        int randomAngle = 0;
        if (isRange)
        {
            // Example: rangeNum 2 gives 1800 + 120 = 1920 degrees.
            endRota = (360 * 5 + rangeNum * 60);

        }
        else
        {
            randomAngle = Random.Range(0, 360);
            endRota = 1800 + randomAngle;
        }

        // Subtracting the current z angle makes the added rotation stop the turntable at endRota
        // modulo 360, whatever angle it started from.
        transTurntableTrans.DOLocalRotate(new Vector3(0, 0, endRota - transTurntableTrans.localEulerAngles.z), time, RotateMode.LocalAxisAdd).OnComplete(callback);
        if (isRange)
        {
            return rangeNum;
        }
        else
        {
            // Integer division maps the random angle to a sector from 0 to 5; for example, 250 /
            // 60 = 4.
            return randomAngle / 60;
        }
    }
}
