/*
 * Configuration asset of level payouts, cars and scenes. isMaxLevel is true once a car's level
 * plus one reaches its maxLevel.
 */
using System.Collections.Generic;
using UnityEngine;

public class HBDataManager: ScriptableObject
{

    public List<float> levelGetHbNum;
    public List<CarData> carDatas;
    public List<SceneData> sceneData;



    public bool isMaxLevel(int index)
    {
        return GameManager.Instance.data.carsLevel[index] + 1 >= carDatas[index].maxLevel;
    }
}
