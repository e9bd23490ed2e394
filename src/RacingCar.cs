/*
 * Drives a car along a script of "x,seconds" entries in info. Run(i) handles entry i: a zero x is
 * a timed wait, and any other x is a linear tween of anchored x. When an entry finishes, step
 * advances and the next entry runs. Reaching x 120 ends the race for every car in carManager.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;
using UnityEngine;

public class RacingCar : MonoBehaviour
{
    // Start is called before the first frame update

    //移动点的信息 X  时间
    public List<string> info;

    public Tween tween;
    int step = 0;
    public RacingCarPage carManager;

    void Start()
    {
        // Default script, which InitCar clears. info has to be refilled after InitCar and before
        // Run.
        info = new List<string>() { "0,2", "100,2", "56,3", "120,4" };
    }

    public void InitCar()
    {
       
        step = 0;
        info = new List<string>();
        // Puts the car back at the start line, x -201, keeping y.
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-201, transform.GetComponent<RectTransform>().anchoredPosition.y);
    }

    public float GetX(int i)
    {
        //给X做随机处理
        string[] str = info[i].Split(',');
        // Only entries before the last two that have a nonzero x are randomised. In the default
        // script that is only entry 1, while 56 and 120 are kept.
        if (i < info.Count - 2 && float.Parse(str[0]) != 0)
        {
            // The integer Range gives -210..79, so a randomised x can never be 120.
            return UnityEngine.Random.Range(-210, 80);
        }
        return float.Parse(str[0]);
    }

    public float GetTime(int i)
    {
        return float.Parse(info[i].Split(',')[1]);
    }

    public void Run(int i)
    {
        // A zero x in the entry waits GetTime seconds by timer, then runs the next step.
        if (float.Parse(info[i].Split(',')[0]) == 0)
        {
            //第一次暂停
            step++;
            // The timer key includes the car's name, so each car gets its own timer.
            SingleMonoBehaviour<TimerManager>.Instance.AddTimer("开始" + name, new Timer("开始" + name, GetTime(i), () =>
            {
            }, () =>
            {
                Run(step);
            }, () =>
            {
            }), false);
            return;
        }
        tween = transform.GetComponent<RectTransform>().DOAnchorPosX(GetX(i), GetTime(i)).SetEase(Ease.Linear).OnComplete(() =>
        {
            // GetX is called again here, and only a fixed 120 from the last two entries can match.
            // When it does, looping audio stops after 0.5s, cars short of 110 slide to 110 and are
            // disabled, and StopRacing runs after 1s.
            if (GetX(i) == 120)
            {
                Invoke("StopM", 0.5f);
                for (int m = 0; m < carManager.allCar.Length; m++)
                {
                    int j = m;
                    if (carManager.allCar[j].transform.GetComponent<RectTransform>().anchoredPosition.x < 110)
                    {
                        carManager.allCar[j].transform.GetComponent<RectTransform>().DOAnchorPosX(110, 1.5f).OnComplete(() =>
                        {
                            carManager.allCar[j].enabled = false;
                        });
                    }
                }
                Invoke("Stop", 1f);
            }
            step++;
            // With four entries, step reaches 2 after entry 1, and child 2 is shown then.
            if (step == info.Count - 2)
            {
                transform.GetChild(2).gameObject.SetActive(true);
            }
            // The chain stops after the last entry.
            if (step < info.Count)
            {
                Run(step);
            }
           
        });
    }

    void Stop()
    {
        carManager.StopRacing();
    }

    void StopM()
    {
        AudioManager.Instance.StopSourceLoop();
    }

   

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Kill()
    {
        // Pauses the current tween rather than killing it. Timers already queued by Run keep
        // going.
        tween.Pause();
    }
}
