/*
 * Runs a three-card reward panel. On each entry the panel scales in, deals the reward kinds 0, 1
 * and 2 to the cards in random order, fills each card's Open face and ties each card's Close
 * button to a rewarded ad that flips that card. OpenRedFun does the flip: it credits HbCoin or
 * Coin, flies copies of a prefab from the card to a target, and marks the card -1 in allReward.
 * openBtn flips a random unopened card instead, and HasClosedCard reads allReward to decide
 * whether it stays usable. A bob animation cycles over the cards until the first flip or until the
 * panel exits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class FocaPanel : BasePanel
{
    public Button openBtn;
    /// <summary>
    /// Reward kind per card, in the same order as cards: 0, 1 or 2 while closed, and -1 once
    /// opened.
    /// </summary>
    List<int> allReward;
    public RectTransform[] cards;
    /// <summary>
    /// Pool of kinds that GetReward draws from.
    /// </summary>
    int[] moren;
    /// <summary>
    /// Amounts that SetContent picks and OpenRedFun credits. Each kind goes to exactly one card, so
    /// one field per kind is enough.
    /// </summary>
    float superMoney;
    float cijiRed;
    /// <summary>
    /// Card that bobs next. It is not reset in OnEnter, so the cycle carries over between visits.
    /// </summary>
    int animIndex;
    /// <summary>
    /// Only the latest bob tween. Killing it ends the whole chain, because each tween starts the
    /// next one from its OnComplete.
    /// </summary>
    Tween tween;
    public GameObject money;
    public GameObject target;
    public GameObject target2;
    public GameObject coin;
    public Button exitBtn;
    void Awake()
    {
        base.Awake();

        openBtn.onClick.AddListener(() =>
        {
            // OpenBtnFun runs from the first callback given to ShowRwAd. The other two callbacks
            // do nothing.
            ControlsBase<AdControl>.Instance.ShowRwAd("hb_video", delegate ()
            {
                OpenBtnFun();
            }, delegate ()
            {
            }, delegate ()
            {
            });
        });
        exitBtn.onClick.AddListener(() =>
        {
            // A Key of 3 or more leads to TREASURE_PAGE. Anything lower leads to WIN_PAGE.
            if (GameManager.Instance.data.Key >= 3)
            {
                UIManager.Instance.PushPanel(UIPanelType.TREASURE_PAGE, true);
            }
            else
            {
                UIManager.Instance.PushPanel(UIPanelType.WIN_PAGE, true);
            }

        });
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Spawns 10 copies of money, one per frame. Each copy starts on the card, follows a
    /// three-point path through a random midpoint (integer Range, so x is -200..199 and y is
    /// 18..222) to target, shrinks to 0.8 over 0.8s, and is destroyed when it arrives.
    /// </summary>
    public IEnumerator GetHBCoinFun(int index)
    {
        for (int i = 0; i < 10; i++)
        {
            yield return null;
            GameObject g = Instantiate(money, transform);
            g.gameObject.SetActive(true);
            Vector2 midPoint = new Vector2(UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(18, 223));
            g.GetComponent<RectTransform>().anchoredPosition = cards[index].GetComponent<RectTransform>().anchoredPosition;
            Vector2 targetPos = target.transform.localPosition;
            Vector3[] path = new Vector3[] { g.GetComponent<RectTransform>().anchoredPosition, midPoint, targetPos };

            g.GetComponent<RectTransform>().DOScale(Vector3.one * 0.8f, 0.8f);
            g.GetComponent<RectTransform>().DOLocalPath(path, 0.8f).OnComplete(() =>
            {
                Destroy(g.gameObject);
            });
        }
    }

    public void ShowExitBtn()
    {
        exitBtn.gameObject.SetActive(true);
    }


    /// <summary>
    /// Same flight as GetHBCoinFun, but with 20 copies of coin aimed at target2.
    /// </summary>
    public IEnumerator GetCoinFun(int index)
    {
        for (int i = 0; i < 20; i++)
        {
            yield return null;
            GameObject g = Instantiate(coin, transform);
            g.gameObject.SetActive(true);
            Vector2 midPoint = new Vector2(UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(18, 223));
            g.GetComponent<RectTransform>().anchoredPosition = cards[index].GetComponent<RectTransform>().anchoredPosition;
            Vector2 targetPos = target2.transform.localPosition;
            Vector3[] path = new Vector3[] { g.GetComponent<RectTransform>().anchoredPosition, midPoint, targetPos };

            g.GetComponent<RectTransform>().DOScale(Vector3.one * 0.8f, 0.8f);
            g.GetComponent<RectTransform>().DOLocalPath(path, 0.8f).OnComplete(() =>
            {
                Destroy(g.gameObject);
            });
        }
    }

    /// <summary>
    /// Picks uniformly among the unopened cards. With allReward {-1, 2, 0}, canOpen is {1, 2}, so
    /// Range(0, 2) chooses card 1 or card 2.
    /// </summary>
    public void OpenBtnFun()
    {
        List<int> canOpen = new List<int>();

        for (int i = 0; i < 3; i++)
        {
            if (allReward[i] != -1)
            {
                canOpen.Add(i);
            }
        }
        int id = UnityEngine.Random.Range(0, canOpen.Count);

       
        OpenRedFun(canOpen[id]);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // The panel grows from zero to full size over 0.5s, and bobbing starts only after that.
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
              {
                  //开始动画
                  ShowAnim();
              });
        exitBtn.gameObject.SetActive(false);
        // allReward is rebuilt on every entry, so each visit reshuffles which card holds which
        // reward.
        moren = new int[] { 0, 1, 2 };
        allReward = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            // Each button closure captures its own copy of the index. Capturing i would leave
            // every closure holding 3 by the time a card is clicked.
            int index = i;
            // GetReward must append before SetContent runs, because SetContent reads
            // allReward[index], the entry just added.
            GetReward();
            SetContent(index);
            // Clearing the listeners first stops handlers from piling up across repeated visits.
            cards[i].Find("Close").GetComponent<Button>().onClick.RemoveAllListeners();
            cards[i].Find("Close").GetComponent<Button>().onClick.AddListener(() =>
            {
                ControlsBase<AdControl>.Instance.ShowRwAd("hb_video", delegate ()
                {
                    OpenRedFun(index);
                }, delegate ()
                {
                }, delegate ()
                {
                });
            });
        }
        Invoke("ShowExitBtn", 3.5f);
        // Nothing is opened at entry, so this is true here.
        openBtn.interactable = HasClosedCard();
    }

    public void OpenRedFun(int index)
    {
        // The Close face turns -180 around Y over 0.3s, and only then is it swapped for the Open
        // face.
        cards[index].Find("Close").GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, -180, 0), 0.3f, RotateMode.Fast).OnComplete(() =>
           {
               // Stops all bobbing for the rest of the visit. RestoreUI then undoes any bob offset
               // and the rotation that was just applied.
               tween.Kill();
               // The 1.05 scale marks an opened card until OnExit sets it back to one.
               cards[index].localScale = new Vector3(1.05f, 1.05f, 1.05f);
               RestoreUI();
               cards[index].Find("Close").gameObject.SetActive(false);
               cards[index].Find("Open").gameObject.SetActive(true);
               // The amounts credited here are the ones SetContent stored and displayed.
               switch (allReward[index])
               {
                   case 0:
                       GameManager.Instance.data.HbCoin += superMoney;
                       StartCoroutine(GetHBCoinFun(index));
                       // Marking -1 keeps the card out of OpenBtnFun's choices and counts it as
                       // opened in HasClosedCard.
                       allReward[index] = -1;
                       break;

                   case 1:
                       GameManager.Instance.data.HbCoin += cijiRed;
                       StartCoroutine(GetHBCoinFun(index));
                       allReward[index] = -1;
                       break;

                   case 2:
                       // 150 matches the "150" that SetContent shows on the coin card.
                       GameManager.Instance.data.Coin += 150;
                       StartCoroutine(GetCoinFun(index));
                       allReward[index] = -1;
                       break;
               }

               // openBtn turns off once all three entries are -1.
               openBtn.interactable = HasClosedCard();

               
           });
    }
    //判断所有卡片是否都已经开启 如果开启去掉开红包按钮
    public bool HasClosedCard()
    {
        // Returns true while at least one card is not -1, and false once all three are opened.
        int openedCount = 0;
        for (int i = 0; i < 3; i++)
        {
            if (allReward[i] == -1)
            {
                openedCount++;
            }
        }
        if (openedCount >= 3)
        {
            return false;
        }
        return true;
    }

    public void RestoreUI()
    {
        for (int i = 0; i < 3; i++)
        {
            // Keeps each card's x and puts y back to 188, which clears any offset left by a bob
            // tween killed partway through.
            cards[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(cards[i].GetComponent<RectTransform>().anchoredPosition.x, 188);
            cards[i].Find("Close").GetComponent<RectTransform>().localRotation = Quaternion.identity;
        }
    }

    public void ShowAnim()
    {
        // Moves the current card up 20 over 0.4s and back (two Yoyo loops), then steps animIndex
        // through 0, 1, 2 and calls itself again. For example, from 2 it wraps to 0.
        tween = cards[animIndex].DOBlendableLocalMoveBy(new Vector3(0, 20, 0), 0.4f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
              {
                  animIndex++;
                  if (animIndex >= 3)
                  {
                      animIndex = 0;
                  }
                  ShowAnim();
              });
    }

    //设置内容
    public void SetContent(int index)
    {
        //0 超级红包  1  普通红包 2  金币
        switch (allReward[index])
        {
            case 0:
                //超级红包
                superMoney = GameManager.Instance.RandomHB() * 2;
                cards[index].Find("Open/Num").GetComponent<Text>().text = superMoney + "元";
                // Icon child 0 is shown for both red-packet kinds. Child 1 is shown for coins.
                cards[index].Find("Open/Icon").GetChild(0).gameObject.SetActive(true);
                cards[index].Find("Open/Icon").GetChild(1).gameObject.SetActive(false);
                cards[index].Find("Open/Text").GetComponent<Text>().text = "超级红包";
                break;

            case 1:
                //普通红包
                cijiRed = (float)Math.Round(GameManager.Instance.RandomHB() / 2, 2);
                cards[index].Find("Open/Num").GetComponent<Text>().text = cijiRed + "元";
                cards[index].Find("Open/Icon").GetChild(0).gameObject.SetActive(true);
                cards[index].Find("Open/Icon").GetChild(1).gameObject.SetActive(false);
                cards[index].Find("Open/Text").GetComponent<Text>().text = "红包";
                break;

            case 2:
                //金币
                cards[index].Find("Open/Num").GetComponent<Text>().text = "150";
                cards[index].Find("Open/Icon").GetChild(0).gameObject.SetActive(false);
                cards[index].Find("Open/Icon").GetChild(1).gameObject.SetActive(true);
                cards[index].Find("Open/Text").GetComponent<Text>().text = "金币";
                break;
        }
    }

    public void GetReward()
    {
        // Redraws recursively until it gets a kind not yet in allReward, so three calls yield a
        // permutation of 0, 1, 2. With allReward {2}, drawing 2 retries and drawing 0 appends 0.
        int randomIndex = UnityEngine.Random.Range(0, 3);
        if (!allReward.Contains(moren[randomIndex]))
        {
            allReward.Add(moren[randomIndex]);
        }
        else
        {
            GetReward();
        }
    }

    public override void OnExit()
    {
        // Puts every card back closed at normal scale. allReward itself is rebuilt on the next
        // OnEnter.
        base.OnExit();
        // Stops the bob chain; the next visit starts a new one.
        tween.Kill();
        RestoreUI();
        for (int i = 0; i < 3; i++)
        {
            cards[i].Find("Close").gameObject.SetActive(true);
            cards[i].Find("Open").gameObject.SetActive(false);
            cards[i].localScale = Vector3.one;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
