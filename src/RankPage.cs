/*
 * Builds a daily leaderboard from saved data. When no ranked players are saved, GetPeoplenUM
 * splits the day total, minus the player's own count, into random shares, and SetPeople turns each
 * share into a generated RankPeople, sorts the list and saves it. Each OnEnter copies that saved
 * list into temp, adds the player's own row when sportCar is positive, sorts by carNum and fills
 * the rows under rankParent, while TextSet shows the earnings counters. SetPlayerInfo and
 * ShowPlayerList form a separate path that builds dividendlist and fills playerObj items one at a
 * time. A side panel slides in and out along X.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using DG.Tweening;

public class RankPage : BasePanel
{
    public bool isSave = true;
    public Button closeRaidersBtn;
    public Transform raiders;
    public Transform rankParent;
    public Transform playerInfo;
    public Button exitBtn;
    public Button redpoint1;
    public Button redpoint2;
    public Text userID;
    public Text yestadayMoney;
    public Text historyMoney;
    public Text todayMoney;
    public Text AllcaiShenNum;
    public Text todayCaishenNum;
    public Text ownCaishenNum;
    /// <summary>
    /// Shares produced by GetPeoplenUM and consumed by SetPeople; it is null until GetPeoplenUM
    /// runs.
    /// </summary>
    private List<int> people;
    public List<Sprite> playerIcon;
    public List<GameObject> playerObj;
    public List<RankPeople> temp;
    public RankPeople myself;
    /// <summary>
    /// Filled and sorted by SetPlayerInfo; ShowPlayerList reads it by index.
    /// </summary>
    private List<int> dividendlist;
    System.Random random = new System.Random();
    /// <summary>
    /// Set by SetPlayerInfo when the player owns a share, so that ShowPlayerList can tell which
    /// entry belongs to the player.
    /// </summary>
    private bool haveP;
    private int playerNum;
    protected override void Awake()
    {
        base.Awake();
        // Players are generated only when none are saved, so the same ranking is shown on every
        // entry until rankP is cleared.
        if (GameManager.Instance.data.rankP.Count == 0)
            RefershInfo();
    }


    public void Start()
    {
        // One RankPeople instance, reused as the player's row on each entry.
        myself = new RankPeople();
        exitBtn.onClick.AddListener(() => {
            UIManager.Instance.BackToLastPanel();
        });
        redpoint1.onClick.AddListener(OpenStragyPanel);
        redpoint2.onClick.AddListener(OpenStragyPanel);
        closeRaidersBtn.onClick.AddListener(() =>
        {
            // Slides the side panel to local X 720, the reverse of OpenStragyPanel, which moves it
            // to 0.
            raiders.transform.DOLocalMoveX(720, 0.5f);
        });
        
    }
    void Back()
    {
        OnExit();
    }
    public override void OnEnter()
    {
        base.OnEnter();
        // temp is rebuilt on each entry, so the player's row added below goes only into temp and
        // never into the saved rankP.
        temp = new List<RankPeople>();
        foreach (var item in GameManager.Instance.data.rankP)
        {
            temp.Add(item);
        }
        if (GameManager.Instance.data.sportCar > 0)
        {
            // listSportCar holds the count seen on the previous entry. Here it briefly becomes the
            // increase since then, which is added to DayCaishen, and is then reset to the current
            // count. For example, previous 3 and now 5 gives listSportCar 2 and DayCaishen +2, and
            // then listSportCar becomes 5.
            GameManager.Instance.data.listSportCar = GameManager.Instance.data.sportCar - GameManager.Instance.data.listSportCar;
            GameManager.Instance.data.DayCaishen += GameManager.Instance.data.listSportCar;
            myself.Init(GameManager.Instance.data.playerID, 20, GameManager.Instance.data.sportCar);
            temp.Add(myself);
            Debug.Log("TEMP:" + temp.Count);
            myself.carNum = GameManager.Instance.data.sportCar;
            GameManager.Instance.data.listSportCar = GameManager.Instance.data.sportCar;
            // The negated comparison sorts by carNum in descending order, so row 0 has the highest
            // count.
            temp.Sort((x, y) => -x.carNum.CompareTo(y.carNum));
            GameManager.Instance.SaveData();
        }
        TextSet();
        SetPlayerText();
    }

    public void SetPlayerText() {
        // Row i under rankParent shows temp[i]. rankParent needs at least temp.Count children, and
        // rows beyond that keep whatever active state they already had.
        for (int i = 0; i < temp.Count; i++)
        {
            Debug.Log(i);
            rankParent.GetChild(i).gameObject.SetActive(true);
            rankParent.GetChild(i).GetChild(0).GetComponent<Image>().sprite = playerIcon[temp[i].avatar];
            rankParent.GetChild(i).GetChild(1).GetComponent<Text>().text = temp[i].ID.ToString();
            rankParent.GetChild(i).GetChild(2).GetComponent<Text>().text = temp[i].carNum.ToString();
        }
    }
    public void SetPeople() {
        for (int i = 0; i < people.Count; i++)
        {
            RankPeople p = new RankPeople();
            // A generated player gets an ID from 1000000 to 8999999 and an avatar index from 0 to
            // 19, because the int overload of Random.Range excludes its maximum.
            p.Init(UnityEngine.Random.Range(1000000, 9000000), UnityEngine.Random.Range(0, 20), people[i]);
            GameManager.Instance.data.rankP.Add(p);
        }
        GameManager.Instance.data.rankP.Sort((x, y) =>
           -x.carNum.CompareTo(y.carNum)
        );
        GameManager.Instance.SaveData();
    }
    /// <summary>
    /// Splits the other players' total (DayCaishen minus sportCar) into random shares, one per
    /// generated player; none when nothing is left to split.
    /// </summary>
    public void GetPeoplenUM() {
        people = new List<int>();
        int caishen = GameManager.Instance.data.DayCaishen -GameManager.Instance.data.sportCar;
        for (int i = 1; i <= GameManager.Instance.data.DayCaishen && caishen > 0; i++)
        {
            int num = UnityEngine.Random.Range(1, caishen + 1);
            // Integer halving. With a remainder of 3, half is 1, so every draw counts as too large
            // and is redrawn from 1..1, which means small remainders are split into shares of 1.
            // With a remainder of 10, a draw of 7 is redrawn from 1..5.
            if (num >= caishen / 2) {
                num = UnityEngine.Random.Range(1, caishen / 2 + 1);
            }
            // The 20th share takes the whole remainder, which caps the list at 20 entries.
            if (i >= 20)
            {
                num = caishen;
                people.Add(num);
                break;
            }
            // num never exceeds the remainder, so the remainder ends at exactly zero rather than
            // below it.
            caishen -= num;
            if (caishen > 0)
            {
                people.Add(num);
            }
            else if (caishen == 0)
            {
                people.Add(num);
                break;
            }
        }
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public void OpenStragyPanel() {
        this.raiders.GetComponent<RectTransform>().DOLocalMoveX(0, 0.5f);
    }

    public void TextSet() {
        yestadayMoney.text = GameManager.Instance.data.lastEarnings.ToString();
        historyMoney.text = GameManager.Instance.data.HistoryEarnings.ToString();
        todayMoney.text = GameManager.Instance.data.dayEarnings.ToString();
        AllcaiShenNum.text = GameManager.Instance.data.AllCaiShenNum.ToString();
        todayCaishenNum.text = GameManager.Instance.data.DayCaishen.ToString();
        ownCaishenNum.text = GameManager.Instance.data.sportCar.ToString();

    }
    public void SetPlayerInfo()
    {
        dividendlist = new List<int>();
        // Worked example: a total of 100 with an own count of 5 adds 5 first and leaves 95, which
        // is then split into draws that are each capped at 10.
        int caishen = GameManager.Instance.data.DayCaishen;
        int allcaishen = caishen;
        int ownCaishen = GameManager.Instance.data.sportCar;
        if (ownCaishen > 0)
        {
            caishen -= ownCaishen;
            dividendlist.Add(ownCaishen);
            haveP = true;
        }
        while (caishen > 0)
        {
            int rnd = random.Next(1, caishen + 1);
            //最大玩家百分之十
            if (allcaishen > 20 && rnd > (allcaishen / 10))
            {
                rnd = allcaishen / 10;
            }
            dividendlist.Add(rnd);
            caishen = caishen - rnd;
            if (dividendlist.Count > 20)
            {
                // Ends the loop once the list holds 21 entries; any remainder is not assigned.
                caishen = -1;
            }
        }
        // Sort方法传⼊⽐较⽅法
        dividendlist.Sort((x, y) => -x.CompareTo(y));
        // When there are more than 20 entries, playerNum keeps its previous value.
        if (dividendlist.Count <= 20)
        {
            playerNum = dividendlist.Count;
        }
    }
    public void RefershInfo()
    {
        GetPeoplenUM();
        SetPeople();
        Debug.Log("刷新数据");
    }

    public void ShowPlayerList(int index,int itemnum) {
        // index selects a share from dividendlist, and itemnum selects the UI item that displays
        // it.
        int member = dividendlist[index];
        //判断字符
        // The player's share is the first entry of its size; an equal generated share is not.
        if (haveP && member == GameManager.Instance.data.sportCar && dividendlist.IndexOf(member) == index)
        {
            // Next(0, 21) can return 20, so playerIcon needs at least 21 sprites.
            playerObj[itemnum].transform.GetChild(0).GetComponent<Image>().sprite = playerIcon[random.Next(0, 21)];
            playerObj[itemnum].transform.GetChild(1).GetComponent<Text>().text = GameManager.Instance.data.playerID.ToString();
            playerObj[itemnum].transform.GetChild(2).GetComponent<Text>().text = member.ToString();
            Debug.Log("我有财神");
        }
        else
        {
            playerObj[itemnum].transform.GetChild(0).GetComponent<Image>().sprite = playerIcon[random.Next(0, 21)];
            // A new random ID is drawn on every call, so redrawing the same item shows a different
            // ID.
            playerObj[itemnum].transform.GetChild(1).GetComponent<Text>().text = random.Next(1000000, 9000000).ToString();
            playerObj[itemnum].transform.GetChild(2).GetComponent<Text>().text = member.ToString();
            Debug.Log("我没财神");
        }

    }
}
