/*
 * Owns the running game's saved state and its start-up order. Awake registers the singleton, loads
 * two configuration assets from Resources, reads the binary save files or creates them, and runs
 * the daily reset only when an older save was found. Start waits a frame before loading the level
 * and initialising the UI. SaveData serializes PlayData and HouseData to Car.bin and House.bin and
 * is called by most PlayData setters. RandomHB and RandomHBNum turn the player's current Money
 * into payout amounts that shrink as the total nears the 98 cap kept by PlayData.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class GameManager : MonoBehaviour
{
    [HideInInspector]
    public PlayData data;


    [HideInInspector]
    public HouseData houseData;
    public static HBDataManager hbDataManager;

    public static HouseManager HouseManager;
    public static GameManager Instance;
    public int randRomDownHB;
    [HideInInspector]
    public Camera mainCamera;
    public Color[] carColors;
    public bool houseShowHb;
    public bool isShowOffLine;
    public float HBRainNum;

    void Awake()
    {
        Instance = this;
        hbDataManager = Resources.Load<HBDataManager>("Config/HB");
        HouseManager = Resources.Load<HouseManager>("Config/House");

       // LoadData returns false for a brand-new save, whose dayTime is already today, so only
       // existing saves need the daily reset.
       if( LoadData())
        {

            Debug.Log("CheckNewDayUpdateData");
            data.CheckNewDayUpdateData();
        }

        mainCamera = Camera.main;

        Input.multiTouchEnabled = false;


        // A first run calls MoNiChap instead of the splash and banner calls.
        if (!Instance.data.IsFristJoin)
        {

            ControlsBase<AdControl>.Instance.ShowSplash();
            ControlsBase<AdControl>.Instance.ShowBanner();
        }
        else
        {
            ControlsBase<AdControl>.Instance.MoNiChap();
        }

    }

    IEnumerator Start()
    {
        // Resumes on the next frame, after the other objects' Awake and Start calls of the first
        // frame have run.
        yield return 0;
        LoadLevel();

        WeChatContral.Instance.PushCoins(0, "HB1");

        UIRoot.Instance.OnInit();



        Singleton<UmengUtill>.Instance.ForChu();
    }

    /// <summary>
    /// Adds a click sound to every active Button under the transform. Calling it twice on the same
    /// hierarchy adds a second listener, so each click then plays two sounds.
    /// </summary>
    public void ButtonAddSound(Transform thisT)
    {
        Button[] buttons = thisT.GetComponentsInChildren<Button>();
        foreach (var item in buttons)
        {
            item.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlaySourceEffect(SoundType.OnButtonClick);
            });
        }
    }

    void Update()
    {

    }

    public void LoadLevel()
    {
        // Level textures cycle through 105 slots. Levels 1 to 104 use their own number; from 105
        // on, the remainder is shifted up by one, so 105 loads 1, 209 loads 105 and 210 loads 1
        // again.
        int level = data.Level % 105;
        if (data.Level >= 105)
        {
            level++;
        }
        Texture2D texture2D = Resources.Load<Texture2D>("Level/"+level);

        LoadScene.Instance.LoadLevel(texture2D);
        // Drawn after LoadLevel so the index falls within the cars just loaded. With no cars,
        // Range(0, 0) gives 0.
        randRomDownHB = UnityEngine.Random.Range(0, LoadScene.Instance.cars.Count);
     




    }

    /// <summary>
    /// Rewrites both files on every call, so each PlayData setter serializes the full state of both
    /// objects.
    /// </summary>
    public void SaveData()
    {

        FileStream file = File.Open(Application.persistentDataPath + "/Car.bin", FileMode.OpenOrCreate);
        BinaryFormatter bf = new BinaryFormatter();
        bf.Serialize(file, data);
        file.Close();
        FileStream houseFile = File.Open(Application.persistentDataPath + "/House.bin", FileMode.OpenOrCreate);
        bf.Serialize(houseFile, houseData);
        houseFile.Close();
    }

    public bool LoadData()
    {

        // Only Car.bin's presence is tested. House.bin is created alongside it.
        if (!File.Exists(Application.persistentDataPath + "/Car.bin"))
        {
            FileStream newCarFile = File.Create(Application.persistentDataPath + "/Car.bin");
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            data = new PlayData();
            // A new save gets randomized display statistics. Each integer Range excludes its upper
            // bound, so for example playerID falls between 1000000 and 8999999.
            data.peopleDividend = UnityEngine.Random.Range(120,150);
            data.yesterdayIncome = UnityEngine.Random.Range(1500, 2000);
            data.historicalIncome =UnityEngine.Random.Range(30000, 40000);
            data.refreshDate = DateTime.Now.Month + "/" + DateTime.Now.Day;
              data.allPeople = 50;
            data.goldCar = 0;
            data.todayOutput = UnityEngine.Random.Range(2, 6);
            data.lastEarnings =  UnityEngine.Random.Range(20000, 50000)/100f;
            data.dayEarnings = UnityEngine.Random.Range(20000, 50000) / 100f;
            data. HistoryEarnings = UnityEngine.Random.Range(3000000, 4000000) / 100f;
            data. AllCaiShenNum = UnityEngine.Random.Range(30, 35);
            data.DayCaishen = UnityEngine.Random.Range(8, 16);
            data.playerID= UnityEngine.Random.Range(1000000, 9000000);
            binaryFormatter.Serialize(newCarFile, data);
            newCarFile.Close();
          
                FileStream newHouseFile = File.Create(Application.persistentDataPath + "/House.bin");
                BinaryFormatter binaryFormatter2 = new BinaryFormatter();
                houseData = new HouseData();
                binaryFormatter2.Serialize(newHouseFile, houseData);
                newHouseFile.Close();
            
            return false;
        }

        BinaryFormatter bf = new BinaryFormatter();
        using FileStream file = File.Open(Application.persistentDataPath + "/Car.bin", FileMode.OpenOrCreate);
       data = ( PlayData)bf.Deserialize(file);
        file.Close();

       
                BinaryFormatter bf2 = new BinaryFormatter();
                using FileStream houseFile = File.Open(Application.persistentDataPath + "/House.bin", FileMode.OpenOrCreate);
             houseData = (HouseData)bf2.Deserialize(houseFile);
                houseFile.Close();
          
       
        return true;
    }

    /// <summary>
    /// Starts at 500 and adds 50 for each owned car, skipping slot 0. Owning slots 0, 3 and 5 gives
    /// 600.
    /// </summary>
    public int GetShopMoney()
    {
        int num = 500;
        for (int i = 1; i < data.Cars.Length; i++)
        {
            if (data.Cars[i])
                num += 50;
        }
        return num;
    }

    public void InitTaskOneDay()
    {

    }
    /// <summary>
    /// Picks a random amount from a band chosen by Money, rounded to two decimals. Bands are tested
    /// in order, so Money of exactly 85 falls in the 0.5 to 1 band. From 90 up, only 0.001 is paid.
    /// </summary>
    public float RandomHBNum()
    {
        if (data.Money < 66)
        {
            return (float)Math.Round(UnityEngine.Random.Range(1.8f, 2.88f),2);
        }
        else if (data.Money >= 66 && data.Money < 75)
        {
            return (float)Math.Round(UnityEngine.Random.Range(1f, 2.5f), 2);
        }
        else if (data.Money >= 75 && data.Money <= 85)
        {
            return (float)Math.Round(UnityEngine.Random.Range(0.5f, 1f), 2);
        }
        else if (data.Money >= 85 && data.Money < 90)
        {
            return (float)Math.Round(UnityEngine.Random.Range(0.1f, 0.3f),2);
        }
        else if (data.Money >= 90)
        {
            return 0.001f;
        }
        return 0;
    }

   

    /// <summary>
    /// HbTimes values 2 to 6 return fixed amounts. Any other count picks from Money bands tested in
    /// order, so exactly 77 lands in the 0.58 to 0.97 band. Money of 0 or less matches no band and,
    /// like Money of 99 or more, yields 0.
    /// </summary>
    public float RandomHB()
    {
        Debug.Log("RandomHB:"+data.HbTimes);
        switch (data.HbTimes)
        {
            case 2:

                return 18.88f;
            case 3:
                return 10.88f;
            case 4:
                return 6.66f;
            case 5:
                return 3.88f;
            case 6:

                return 2.88f;
            default:
                if (data.Money > 0 && data.Money < 40)
                {
                    return (float)Math.Round (UnityEngine.Random.Range(3.8f, 4.68f),2);
                }
                else if (data.Money >= 40 && data.Money < 66)
                {
                    return (float)Math.Round(UnityEngine.Random.Range(1.7f, 2.3f),2);
                }
                else if (data.Money >= 66 && data.Money < 70)
                {
                    return (float)Math.Round(UnityEngine.Random.Range(1f, 1.5f),2);
                }
                else if (data.Money >= 70 && data.Money <= 77)
                {
                    return (float)Math.Round(UnityEngine.Random.Range(0.58f, 0.97f),2);
                }
                else if (data.Money >= 77 && data.Money < 83)
                {
                    return (float)Math.Round(UnityEngine.Random.Range(0.28f, 0.52f),2);
                }
                else if (data.Money >= 83 && data.Money < 88)
                {
                    return (float)Math.Round(UnityEngine.Random.Range(0.11f, 0.23f),2);
                }
                else if (data.Money >= 88 && data.Money < 92)
                {
                    return (float)Math.Round(UnityEngine.Random.Range(0f, 0.12f),2);
                }
                else if (data.Money >= 92 && data.Money < 95)
                {
                    return (float)Math.Round(UnityEngine.Random.Range(0.03f, 0.07f),2);
                }
                else if (data.Money >= 95 && data.Money < 99)
                {
                    return 0.01f;
                }
                else if (data.Money >= 99)
                {
                    return 0;
                }
              
                
                break;

        }
        return 0;
    }
}
