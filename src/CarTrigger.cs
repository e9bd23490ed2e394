/*
 * Sits on a child of a Car and reacts to "Road" triggers. While the parent car is driving on the
 * road, it turns the parent to the Road's eulerAngles over 0.3 s, and a Road marked isOver starts
 * CarWin. CarWin marks the car as passed and, once every car in LoadScene.cars has passed, grants
 * the level rewards. After 2 s it runs ShowWinPage to update house badges and scene unlocks.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static HomePage;

public class CarTrigger : MonoBehaviour
{
    private void Start()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Road")
        {
            // transform.parent must carry a Car, and the Road-tagged collider must carry a Road
            // component.
            if (transform.parent.GetComponent<Car>().moveInRoad)
            {
                if (other.GetComponent<Road>().isOver)
                {
                    StartCoroutine(CarWin(other));
                }

                transform.parent.DORotate(other.GetComponent<Road>().eulerAngles, 0.3f);
            }
        }
    }

    //判断此赛道是否过期
    public bool timeOver()
    {
        // Dates are compared as month/day with every month counted as 30 days, and FristTime must
        // parse as "M/D". E.g. 3/20 to 4/25 gives 30 - 20 + 0 + 25 = 35, which is over 30, so
        // true; 5/1 to 5/31 gives 30, so false.
        string nowTime = DateTime.Now.Month + "/" + DateTime.Now.Day;
        int first = int.Parse(GameManager.Instance.data.FristTime.Split('/')[0]);
        int firstDay = int.Parse(GameManager.Instance.data.FristTime.Split('/')[1]);

        int now = int.Parse(nowTime.Split('/')[0]);
        int nowDay = int.Parse(nowTime.Split('/')[1]);

        if (first == now)
        {
            if (nowDay - firstDay > 30)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            int num = 30 - firstDay + (now - first - 1) * 30 + nowDay;
            if (num > 30)
                return true;
            else
                return false;
        }
    }

    private IEnumerator CarWin(Collider other)
    {
        TipManager.Instance.isTipOver = false;
        AudioManager.Instance.PlaySourceEffect(SoundType.CarOver);
        UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().PlayCoinAnimation(transform.parent.GetComponent<Car>());

        yield return new WaitForSeconds(0.5f);
        other.GetComponentInChildren<ParticleSystem>().Play();
        UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().ShowExpressionImg(true, transform.parent.GetComponent<Car>(), Vector3.zero);

        transform.parent.GetComponent<Car>().isPass = true;

        // The check sits inside the loop, so it fires when the count of passed cars reaches the
        // list size, which first happens in the CarWin that sets the last car's isPass.
        int trueNum = 0;
        foreach (Car item in LoadScene.Instance.cars)
        {
            if (item.isPass)
            {
                trueNum++;

                if (trueNum >= LoadScene.Instance.cars.Count)
                {
                    ControlsBase<AdControl>.Instance.SendUMengMsg("Level_out", GameManager.Instance.data.Level + "");
                    UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().DownHB();
                    GameManager.Instance.data.RedTasks[0].progress++;

                    AudioManager.Instance.PlaySourceEffect(SoundType.Confetti);
                    Camera.main.transform.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p => p.Play());

                    if (GameManager.Instance.data.Money <= 98)
                        GameManager.Instance.data.Key++;

                    StartCoroutine(ShowWinPage());
                }
            }
        }
    }

    //游戏胜利展示界面
    private IEnumerator ShowWinPage()
    {
        yield return new WaitForSeconds(2);
        AudioManager.Instance.PlaySourceEffect(SoundType.Win);
        GameManager.Instance.houseShowHb = true;

        bool showH = false;
        // Badges apply past level 3 outside the guide. Each of the four houses with houseLevelNum
        // above -1 and houseHbNum under 5 shows the badge and raises houseHbShowNum, capped at 5.
        if (GameManager.Instance.data.Level > 3 && !GameManager.Instance.data.IsGuide)
        {
            for (int i = 0; i < 4; i++)
            {
                if (GameManager.Instance.houseData.hDatas[i].houseLevelNum > -1 && GameManager.Instance.data.houseHbNum[i] < 5)
                {
                    showH = true;

                    if (GameManager.Instance.data.houseHbShowNum[i] < 5)
                        GameManager.Instance.data.houseHbShowNum[i]++;
                }
            }
        }

        if (showH)
        {
            UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().houseBtn.transform.GetChild(0).gameObject.SetActive(true);
        }

        //判断是否可以解锁场景
        for (int i = 0; i < 9; i++)
        {
            if (GameManager.hbDataManager.sceneData[i].locklevel <= GameManager.Instance.data.Level)
                GameManager.Instance.data.House[i] = true;
        }
    }
}
