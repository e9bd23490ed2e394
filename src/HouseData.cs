/*
 * Plain serializable records for saved game data: per-car prices and gains, house levels, coin and
 * red-bar tasks, and rank entries. Constructors and Init only copy their arguments into fields,
 * and HouseData builds four default HData entries.
 */
using System;

[Serializable]
public class CarData
{
    public int onceMoney;   //每局能赚钱多少
    public float lockHbNum;   //红包解锁进度
    public int lockMoney; //金币解锁所需数量
    public int maxLevel;    //可以使用这辆车最高的情况
    public string name; //名字
    public int initCost;    //初始金币消耗
    public int levelCostMoney; //升级的话，提升的金币消耗

    public float levelGetMoney; //升级时，提升的分红
    public int levelGain;   //每多一级多的分红
}

//红包
[Serializable]
public class HouseData
{
    public HData[] hDatas = new HData[4];

    public HouseData()
    {
        // House 0 starts at level 0 and the rest at -1, the value that ShowWinPage treats as not
        // yet available; otherNum gets 5, 4, 4 and 5 slots.
        hDatas[0] = new HData(0, -1, 5);
        hDatas[1] = new HData(-1, -1, 4);
        hDatas[2] = new HData(-1, -1, 4);
        hDatas[3] = new HData(-1, -1, 5);
    }
}

[Serializable]
public class HData
{
    public int houseLevelNum;   //红包一的级别
    public int houseTwoNum;   //红包二的级别
    public bool[] otherNum;       //红包其他个数的级别

    public string lastTime;

    public HData(int h, int t, int o)
    {
        houseLevelNum = h;
        houseTwoNum = t;
        otherNum = new bool[o];
        for (int i = 0; i < o; i++)
        {
            otherNum[i] = false;
        }
    }
}

//金币红包数据
[Serializable]
public class Tasks
{
    public string name;
    public int progress;
    public int target;
    public int coin;
    public bool isGet;

    public Tasks(string n, int p, int t, int c, bool f)
    {
        name = n;
        progress = p;
        target = t;
        coin = c;
        isGet = f;
    }
}

//红色条红包数据
[Serializable]
public class RedTask
{
    public string content;
    public int progress;
    public int target;
    public int randomMin;
    public int randomMax;
    public bool isComplete;

    /// <summary>
    /// The parameters take the maximum before the minimum, so arguments map as (…, max, min, …).
    /// </summary>
    public RedTask(string n, int p, int t, int max, int min, float r, bool f)
    {
        content = n;
        progress = p;
        target = t;
        randomMin = min;
        randomMax = max;
        isComplete = f;
    }
}

[Serializable]
public class RankPeople
{
    public int ID;
    public int avatar;
    public int carNum;

    public void Init(int iD, int AV, int CO)
    {
        ID = iD;
        avatar = AV;
        carNum = CO;
    }
}
