/*
 * Configuration asset holding House entries, each with a flat bulidsList that the ints list splits
 * into sections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HouseManager:ScriptableObject
{
    public int[] levelNum;
    public House[] dataArray = new House[4];

}
[Serializable]
public class House
{

    public List<Bulid> bulidsList = new List<Bulid>();
    public List<int> ints = new List<int>();

    public Bulid[] GetHouse()
    {
        Bulid[] bulids = new Bulid[5];
        for (int i = 0; i < 5; i++)
        {
            bulids[i]= bulidsList[i];
        }
        return bulids;
           
    }
    /// <summary>
    /// bulidsList holds five entries for GetHouse, then ints[2] - ints[1] - 2 entries for GetTwo,
    /// then the ones GetOther indexes. With ints[1] = 3 and ints[2] = 8, GetTwo returns entries 5
    /// to 7 and GetOther(2) returns entry 8.
    /// </summary>
    public Bulid[] GetTwo()
    {
        int res =ints[2] - ints[1]-2;
        Bulid[] bulids = new Bulid[res];
        for (int i = 0; i < res; i++)
        {
            bulids[i] = bulidsList[i+5];
        }
        Debug.Log(res);
        return bulids;
    }

    public Bulid GetOther(int num)
    {
        int res = ints[2] - ints[1] - 2;
        return bulidsList[5+res+(num-2)];
    }

    public int GetNum()
    {
        return ints.Count;
    }
}
[Serializable]
public class Bulid
{
    public int buildLevelNum;
    public int condition;//条件  关卡数 

    public int level;
    public int coin;
    public int experience;
    public int profit;
    public float cooling;

    public  Sprite sprite;

}
