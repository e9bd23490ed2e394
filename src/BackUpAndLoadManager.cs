/*
 * Holds the player's whole saved state as one serializable object that GameManager writes to and
 * reads from disk. Most properties store their field and then call GameManager.Instance.SaveData,
 * so a single assignment rewrites the save files; a few also refresh the home page panel. Money is
 * never stored on its own: it is recomputed from the three balances redTaskHb, hb and hbCoin.
 * Calendar stamps are kept as unpadded "month/day" strings or as month*100+day integers with no
 * year, and CheckNewDayUpdateData compares them with today to run the daily reset.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Util;

[Serializable]
public class PlayData
{
   public int vedioTimes;//视频播放次数

    public bool txGet;
    public bool achieve_03;


   public bool exchange_phone_sesp;//今天是否是第一次手机兑换代金券
   public bool exchange_phonep;//今天是否是第一次手机兑换道具券
   public bool phone_videop;//今天是否是第一次手机视频奖励

   public bool lottery_iconp;//今天是否是第一次使用抽奖券进行抽奖
   /// <summary>
   /// Starts at 3 and is set back to 3 by each daily reset.
   /// </summary>
   int lottery;//抽奖券数量
   public bool isFristL;//是不是第一次
   int hbyTimes;
   int carWinTimes;
    public bool level60;
    public bool level40;
    public bool level20;
    public bool level10;
    int willIce;
    bool iceHB;
    public int firstTurntable = 2;

    public bool random_hb_open ;
    public bool fix2_hb_open ;
    public bool fix3_hb_open ;
    public bool fix4_hb_open  ;
    public bool fix5_hb_open  ;
    public bool fix6_hb_open;
    public bool break_num  ;
    public bool fix_hbu ;


    public int phoneCards;
    public int trunPhoneTimes;
    int hbTimes;
    public  int[] components;
   public int sportCar;
   public  List<RankPeople> rankP;
   public int listSportCar;
   public int DayCaishen;
   public  int playerID;
   /// <summary>
   /// lastEarnings, HistoryEarnings and dayEarnings roll forward once per day in
   /// CheckNewDayUpdateData.
   /// </summary>
   public float lastEarnings;
   public float HistoryEarnings;
   public float dayEarnings;
public int AllCaiShenNum;
   /// <summary>
   /// Month*100+day stamps of the current run of days on which the Level setter reached ten
   /// assignments. A skipped day makes the setter start the list over.
   /// </summary>
   public List<int> consecutiveDays;
   public int tenLevelNum;
   /// <summary>
   /// Counts Level assignments made since the last daily reset.
   /// </summary>
   int yesterDayLevel;
   public bool isFourHB;
   public bool isGuide;
   /// <summary>
   /// Only a cache: the Money getter overwrites it on every read.
   /// </summary>
   float money;
   public RedTask[] redTasks;
   float redTaskHb;

   int level;
   int coin;
   float hbCoin;
   float hb;

   int nowCar;
   int nowTheme;
 
   /// <summary>
   /// cars, carsLevel and carMoneyGet get 12 slots, and house and houseMoneyGet get 9. Slot 0 of
   /// each flag array starts true.
   /// </summary>
   bool[] cars;
   public int[] carsLevel;
   bool[] house;
   public bool[] houseMoneyGet;
   bool[] days;

   float hbProgress;
   public int[] houseHbNum;
   public int [] houseHbShowNum;
    public bool[] carMoneyGet;

   /// <summary>
   /// Once this reaches seven entries, the next daily reset clears it along with days.
   /// </summary>
   List<string> daysList;
   public Tasks[] tasks;
    public bool isFrisrCar;
    int carTimes;
   int houseExperience;
   /// <summary>
   /// moveCar, playerName and iconNmae are each built with ten entries in the constructor.
   /// </summary>
   public int[] moveCar;
   public string[] playerName;
    public int[] iconNmae;
    string fristTime;
    /// <summary>
    /// Stored as month/day/hour/minute. ShowOffLinePanle reads it but does not update it.
    /// </summary>
    public string offLineTime;
   int rankTime;
   /// <summary>
   /// The "month/day" of the last daily reset. CheckNewDayUpdateData resets whenever this differs
   /// from today.
   /// </summary>
   string dayTime;
   public int turntableTime;
    public int hbRainNum;
   int lastMove;
    float zRFengHong;
    float nowFengHong;
    bool isFristJoin;
    public bool isGetMoney;
  
    bool canSign;
    public int yesterdayIncome;
    public int historicalIncome;

    public string refreshDate;

    public int allPeople;
    public bool phone_video;
    public bool phone_iconu;
    public bool level_phone_double;
    public int todayOutput;
    public int goldCar;
    public float peopleDividend;

    public bool isFristJoinCar;
    bool isSound;
    bool isShock;
    int key;
    bool ifCodeCar;
    bool ifCodeHouse;
   int turntableNum;
    int turntableOne;
    int turntableTwo;
    int turntableThree;
    int timeNow;
    int treasureOne;
    int treasureTwo;
    int treasureThree;
    int signNum;
    public List<int> phoneNum;
    public int ICETimes;
    public bool fix_hb_show;
    public bool fix_hb_get;

    /// <summary>
    /// Fills fields directly rather than through properties, so building a fresh PlayData triggers
    /// no SaveData call or UI refresh. The date stamps come from the current clock, so a new object
    /// counts as already reset for today.
    /// </summary>
    public PlayData()
   {
        achieve_03 = true;
        this.txGet = true;
        vedioTimes = 0;

        this.exchange_phone_sesp = true;
        this.exchange_phonep = true;
        this.phone_videop = true;
        this.lottery_iconp = true;
        this.isFristL = true;
        this.lottery = 3;
        hbyTimes = 0;
        carWinTimes = 0;
        level60 = false;
        level40 = false;
        level20 = false;
        level10 = false;

        random_hb_open = true;
        fix_hbu = true;
        break_num = true;
        fix2_hb_open = true;
        fix3_hb_open = true;
        fix4_hb_open = true;
        fix5_hb_open = true;
        fix6_hb_open = true;

        willIce = 0;
        iceHB = true;
        this.level_phone_double = true;
        phone_iconu = true;
        phone_video = true;
        canSign = true;
        signNum = 0;
        phoneNum = new List<int> { 5, 15, 31, 51, 76, 106 };
        this.phoneCards = 0; this.trunPhoneTimes = 0;
        hbTimes = 1;
        components = new int[4];
        sportCar = 1; 
        rankP = new List<RankPeople>();
       carTimes = 0;
        isFristJoinCar = true;
        consecutiveDays = new List<int>();
        tenLevelNum = 0;
        yesterDayLevel = 0;
        isFourHB = true;
        isFrisrCar = true;
        money = 0f;
        redTaskHb = 0;
        level = 1;
        coin = 0;
        hbCoin = 0;
       hb = 0;
       nowCar = 0;
       nowTheme = 0;
       hbProgress = 0; 
        houseHbNum = new int[4];
       houseHbShowNum = new int[4];
       cars = new bool[12];
        carsLevel = new int[12];
        house = new bool[9];
        houseMoneyGet = new bool[9];
        carMoneyGet = new bool[12];
        days = new bool[7];
       daysList = new List<string>();
        // Only the first car and the first house start owned, with their money flags set.
        cars[0] = true;
        house[0] = true;
        carMoneyGet[0] = true;
      houseMoneyGet[0] = true;
        isFristJoin = true;
        tasks = new Tasks[]
        {
            new Tasks("完成关卡数量",0,5,150
            ,false),
            new Tasks("开出汽车数量",0,50,50
            ,false),
             new Tasks("平稳通过关卡数",0,10,250
            ,false)
        };
        redTasks = new RedTask[]
        {
            new RedTask("通关{0}次",0,0,5, 2,0.2f,false),
            new RedTask("开启红包雨{0}次",0,0,5, 1,0.3f,false),
            new RedTask("完成{0}次转盘抽奖",0,0,4, 1,0.2f,false),
            new RedTask("提升{0}次汽车等级",0,0,5, 1,0.5f,false),
            new RedTask("打开{0}次红包",0,0,5, 3,0.3f,false),


        };
        isGuide = true;

       moveCar = new int[] {0,48, 38, 28, 27, 26, 24, 23, 18, 16};
        playerName = new string[] { "94681",
            "exali",
            "1237",
            "9697",
            "cash",
            "rabbit",
            "plkj",
            "4327",
            "ytty",
            "joop" };
        iconNmae = new int[] {20, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
       lastMove = 0;
        zRFengHong = 0;
        nowFengHong = 0;



        turntableTime = 3;
        fristTime = DateTime.Now.Month + "/" + DateTime.Now.Day;


        isSound = true;
        isShock = false;
       key = 0;
        hbRainNum = 5;

        turntableNum = 2;
        // Hour and minute are not padded; for example, 9:05 on March 7 becomes "3/7/9/5".
        offLineTime= 
            DateTime.Now.Month+ "/" + DateTime.Now.Day + "/" + DateTime.Now.Hour + "/"
            + DateTime.Now.Minute;
        rankTime = DateTime.Now.Hour;
        this.dayTime = DateTime.Now.Month + "/" + DateTime.Now.Day;//每日刷新时间
   }

    /// <summary>
    /// Like most setters here, this stores the value and then saves both files through GameManager,
    /// so GameManager.Instance must exist before any assignment.
    /// </summary>
    public int Lottery
    {
        set
        {
            this.lottery = value;
            GameManager.Instance.SaveData();
        }

        get
        {
            return this.lottery;
        }
    }

    public int HbyTimes
    {
        get { return hbyTimes; }
        set { hbyTimes = value;
            GameManager.Instance.SaveData();
        }
    }

    public int CarWinTimes
    {
        get { return carWinTimes; }
        set
        {
            carWinTimes = value;
            GameManager.Instance.SaveData();
        }
    }

    public bool IsFristJoin
    {
        get { return isFristJoin; }
        set { isFristJoin = value;
            GameManager.Instance.SaveData();
        }
    }
   

    public float RedTaskHB
    {
        get
        {
            return redTaskHb;
        }

        set
        {
            // The cap test reads Money before the new value is applied, so an assignment is
            // dropped only once the total already exceeds 98. For example, with Money at 97.5,
            // raising a balance by 2 is accepted and lifts Money to 99.5. After that, every change
            // to redTaskHb, hb or hbCoin is ignored, decreases included. The refresh and save
            // below run whether or not the value was taken.
            if (Money <= 98f)
            {
                redTaskHb = value;
            }

            GameManager.Instance.SaveData();
            UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().UpdateUI();
            GameManager.Instance.SaveData();

        }
    }

    /// <summary>
    /// Recomputed on every read from the three balances. It has no setter, so it changes only
    /// through RedTaskHB, HbCoin and Hb.
    /// </summary>
    public float Money
    {
        get
        {
             money= redTaskHb + hb + hbCoin;
             return money;
        }

    }

    public bool ICEHB
    {
        get
        {
            return iceHB;
        }

        set
        {
            iceHB = value;
            GameManager.Instance.SaveData();
        }
    }

    public int WillICE
    {
        get
        {
            return willIce;
        }

        set
        {
            willIce = value;
            GameManager.Instance.SaveData();
        }
    }

   public int CarTimes
    {
        get
        {
            return carTimes;
        }

        set
        {
            carTimes = value;
            GameManager.Instance.SaveData();
        }
    }

    public int HbTimes
    {
        get
        {
            return hbTimes;
        }

        set
        {
            hbTimes = value; GameManager.Instance.SaveData();

        }
    }

    public int TenLevelNum
    {
        get
        {
            return tenLevelNum;
        }

        set { tenLevelNum = value; GameManager.Instance.SaveData(); }
    }

    public int YesterDayLevel
    {
        get
        {
            return yesterDayLevel;
        }

        set {
            yesterDayLevel = value;
            GameManager.Instance.SaveData();
        }
    }
    public bool IsGuide
    {
        get
        {
            return this.isGuide;
        }

        set
        {
            this.isGuide = value;
            GameManager.Instance.SaveData();
        }
    }

    public int Key
    {
        get
        {
            return this.key;
        }

        set
        {
            this.key = value;
            GameManager.Instance.SaveData();
        }
    }

    public bool IsSound
    {
        get
        {
            return isSound;
        }

        set
        {
            isSound = value;
            GameManager.Instance.SaveData();
        }
    }

    public bool IsShock
    {
        get
        {
            return isShock;
        }

        set
        {
            isShock = value;
            GameManager.Instance.SaveData();
        }
    }

    public int Level
    {
        get
        {
            return this.level;
        }

        set
        {
            this.level = value;
            // Every assignment counts toward today's total, whatever the new level value is.
            this.yesterDayLevel++;
            // The Contains test lets only the first day on which the count reaches 10 append a
            // stamp and raise tenLevelNum. Later assignments that day add nothing. The stamp is
            // month*100+day, so March 8 gives 308.
            if (yesterDayLevel >= 10)
            {
                if (!consecutiveDays.Contains(DateTime.Now.Month * 100 + DateTime.Now.Day))
                {
                    if (consecutiveDays.Count > 0)
                    {
                        // If the last stamp is more than one day before today, the list starts
                        // over. With a last stamp of 306 and today 308, the gap is 2 days and the
                        // list becomes just [308]; with 307 it becomes [307, 308].
                        int date = consecutiveDays[consecutiveDays.Count - 1];

                        // The stamp has no year: a month and day after today's fall in last year.
                        DateTime lastDate = new DateTime(DateTime.Now.Year - (date > DateTime.Now.Month * 100 + DateTime.Now.Day ? 1 : 0), date / 100, date % 100);
                        DateTime today = DateTime.Now.Date;
                    TimeSpan  dValue = today.Subtract(lastDate);
                        if (dValue.Days > 1)
                        {
                            consecutiveDays = new List<int>();
                        }
                    }
                    consecutiveDays.Add(DateTime.Now.Month * 100 + DateTime.Now.Day);
                    tenLevelNum++;
                }
                
            }
            Debug.Log("...." + GameManager.Instance.data.YesterDayLevel+" "+ GameManager.Instance.data.tenLevelNum+"  "+ GameManager.Instance.data.consecutiveDays.Count);
            GameManager.Instance.SaveData();
        }
    }
    public int Coin
    {
        get
        {
            return this.coin;
        }
        set
        {
            this.coin = value;
            // The home page refresh is skipped when UIManager.Instance is missing or destroyed,
            // but the value is still saved.
            if (UIManager.Instance)
            {
                UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().UpdateUI();
            }
            
            GameManager.Instance.SaveData();
        }
    }

    /// <summary>
    /// The getter returns the live array, so changing an element through it alters the data without
    /// saving. Only assigning a whole array saves. House, Days and RedTasks behave the same way.
    /// </summary>
    public bool[] Cars
    {
        get
        {
           
            return cars;
        }
        set
        {
            cars = value;
            GameManager.Instance.SaveData();
        }
    }

    public bool[] House
    {
        get
        {

            return house;
        }
        set
        {
            house = value;
            GameManager.Instance.SaveData();
        }
    }
    public bool[] Days
    {
        get
        {

            return days;
        }
        set
        {
            days = value;
            GameManager.Instance.SaveData();
        }
    }

    public RedTask[] RedTasks
    {
        get
        {

            return redTasks;
        }
        set
        {
            redTasks = value;
            GameManager.Instance.SaveData();
        }
    }

    public string FristTime
    {
        get
        {
            return fristTime;
        }

        set
        {
            fristTime = value;
            GameManager.Instance.SaveData();

        }
    }

    public List<string> DaysList
    {
        get
        {
            return daysList;
        }

        set
        {
            daysList = value;
            GameManager.Instance.SaveData();
        }
    }

    /// <summary>
    /// Backed by nowTheme.
    /// </summary>
    public int NowHouse
    {
        get
        {
            return nowTheme;
        }

        set { nowTheme = value; GameManager.Instance.SaveData(); }
    }
    public int NowCar
    {
        get
        {
            return nowCar;
        }
        set { nowCar = value; GameManager.Instance.SaveData(); }
    }

    public float HBProgress
    {
        get
        {
            return hbProgress;
        }

        set { hbProgress = value; GameManager.Instance.SaveData(); }
    }

    public int HouseExperience
    {
        get
        {
            return houseExperience;
        }

        set
        {
            houseExperience = value;
            GameManager.Instance.SaveData();
        }
    }

    public bool IfCodeCar
    {
        get
        {
            return ifCodeCar;
        }

        set
        {
            ifCodeCar = value;
            GameManager.Instance.SaveData();
        }
    }

    public bool IfCodeHouse
    {
        get
        {
            return ifCodeHouse;
        }

        set
        {
            ifCodeHouse = value;
            GameManager.Instance.SaveData();
        }
    }

    public float HbCoin
    {
        get
        {
            return hbCoin;
        }

        set
        {
            // Same cap as RedTaskHB: the test uses Money from before the change, and the refresh
            // and save run either way.
            if (Money <= 98f)
            {
                hbCoin = value;
              
            }
            UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().UpdateUI();
            GameManager.Instance.SaveData();
        }
    }

    public float Hb
    {
        get
        {
            return hb;
        }

        set
        {
            if (Money <= 98f)
            {
                hb = value;

            }
            UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().UpdateUI();
            GameManager.Instance.SaveData();


        }
    }

	public int TurntableNum {
		get {
			return this.turntableNum;
		}
		set {
			this.turntableNum = value;
			GameManager.Instance.SaveData ();
		}
	}

    public int TurntableOne
    {
        set
        {
            this.turntableOne = value;
            GameManager.Instance.SaveData();
        }
        get
        {
            return this.turntableOne;
        }
    }
    public int TurntableTwo
    {
        set
        {
            this.turntableTwo = value;
            GameManager.Instance.SaveData();
        }
        get
        {
            return this.turntableTwo;
        }
    }
    public int TurntableThree
    {
        set
        {
            this.turntableThree = value;
            GameManager.Instance.SaveData();
        }
        get
        {
            return this.turntableThree;
        }
    }
    public int TimeNow
    {
        set
        {
            this.timeNow = value;
            GameManager.Instance.SaveData();
        }
        get
        {
            return this.timeNow;
        }
    }
    public int TreasureOne
    {
        set
        {
            this.treasureOne = value;
            GameManager.Instance.SaveData();
        }
        get
        {
            return this.treasureOne;
        }
    }
    public int TreasureTwo
    {
        set
        {
            this.treasureTwo = value;
            GameManager.Instance.SaveData();
        }
        get
        {
            return this.treasureTwo;
        }
    }
    public int TreasureThree
    {
        set
        {
            this.treasureThree = value;
            GameManager.Instance.SaveData();
        }
        get
        {
            return this.treasureThree;
        }
    }


    public string DayTime
    {
        get
        {
            return dayTime;
        }

        set
        {
            dayTime = value;
            GameManager.Instance.SaveData();
        }
    }
    public int LastMove {
        get
        {
            return lastMove;
        }

        set
        {
            lastMove = value;
            GameManager.Instance.SaveData();
        }
    }

    public float ZRFengHong
    {
        get
        {
            return zRFengHong;
        }

        set { zRFengHong = value; GameManager.Instance.SaveData(); }
    }

    public float NowFengHong
    {
        get
        {
            return nowFengHong;
        }

        set { nowFengHong = value;GameManager.Instance.SaveData(); }
    }
    
    public int RankTime
    {
        get
        {
            return rankTime;
        }

        set { rankTime = value; GameManager.Instance.SaveData(); }
    }

    public int SignNum
    {
        get
        {
            return signNum;
        }

        set
        {
            signNum = value;
            GameManager.Instance.SaveData();
        }
    }

    public bool CanSign
    {
        get
        {
            return canSign;
        }

        set
        {
            canSign = value;
            GameManager.Instance.SaveData();
        }
    }

    /// <summary>
    /// Does nothing while dayTime matches today's unpadded month/day. Lottery and CanSign are reset
    /// through their setters, which save on their own. The turntable, rain and level counters are
    /// reset through fields and rely on the final SaveData call.
    /// </summary>
    public void CheckNewDayUpdateData()
    {
        string[] dateFrist= this.dayTime.Split(new char[]{'/'});
        if (this.dayTime != DateTime.Now.Month + "/" + DateTime.Now.Day)
        {
            Debug.Log(dateFrist);
            Lottery = 3;
            // A sign-in week is complete once DaysList holds seven entries, so every day flag is
            // cleared and a new week starts.
            if (DaysList.Count==7)
            {
                for (int i = 0; i < GameManager.Instance.data.Days.Length; i++)
                {
                    GameManager.Instance.data.Days[i] = false;
                }
                DaysList.Clear();
            }
            this.turntableNum = 0; hbRainNum = 5;
             this.dayTime = DateTime.Now.Month + "/" + DateTime.Now.Day;
            turntableTime = 3;
            this.yesterDayLevel = 0;
            this.dayTime = DateTime.Now.Month + "/" + DateTime.Now.Day;
             Debug.Log(dayTime);

            // Earnings shift by one day. Yesterday's value joins the history, today's becomes
            // yesterday's, and a new day value is drawn between 200.00 and 499.99, because the
            // integer Range excludes 50000.
            this.HistoryEarnings += lastEarnings;
            this.lastEarnings = dayEarnings;
            this.dayEarnings = UnityEngine.Random.Range(20000,50000)/100f;
            if (sportCar==0)
            {
                this.AllCaiShenNum +=DayCaishen;
                this.DayCaishen =UnityEngine.Random.Range( this.sportCar+2+DayCaishen,this.sportCar*2+DayCaishen);
            }
            else
            {
                // AllCaiShenNum is recomputed from today's earnings, and DayCaishen becomes its
                // change from the previous total. For example, dayEarnings 300, sportCar 1 and
                // HbTimes 2 (where RandomHB returns 18.88) give 300 / 18.88 ≈ 15.89, truncated to
                // 15.
                int oldAllCaiShenNum = (this.AllCaiShenNum);
                this.AllCaiShenNum = (int)(this.dayEarnings*this.sportCar/GameManager.Instance.RandomHB());
                this.DayCaishen = AllCaiShenNum - oldAllCaiShenNum;
            }
            GameManager.Instance.data.CanSign = true;
            // A fresh rankP list is started each day.
            this.rankP =new List<RankPeople>();
           

            GameManager.Instance.SaveData();
        }
    }

    /// <summary>
    /// Pays 50 for each full ten minutes since offLineTime, capped at 18 steps, so 900 at most. For
    /// example, a stored 9:05 read at 10:47 gives 102 minutes, 10 steps and 500. Only the day field
    /// is compared, and minutes are measured within a single day, so a stored 23:50 read at 00:20
    /// the next day gives -1410 minutes, which clamps to 0.
    /// </summary>
    public int ShowOffLinePanle()
    {
        string[] dateFrist = this.offLineTime.Split(new char[] { '/' });
        int time = DateTime.Now.Hour * 60 + DateTime.Now.Minute - int.Parse(dateFrist[2]) * 60 - int.Parse(dateFrist[3]);
        if (int.Parse(dateFrist[1]) == DateTime.Now.Day&&time < 10)
        {
            return 0;
        }
        else
        {
            return Mathf.Clamp(time / 10, 0, 18) * 50;
        }

    }

}

/// <summary>
/// Plain serializable record, listed in HBDataManager.sceneData.
/// </summary>
[Serializable]
public class SceneData
{
    public string name;
    public int locklevel;
    public float getHbNum;
}
