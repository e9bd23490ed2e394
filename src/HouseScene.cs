/*
 * Shows the state of four houses from the saved house data by toggling children of each house
 * transform. It shows a marker when the level is negative, the model for the current level, and
 * the upgrade pieces.
 */
using UnityEngine;

public class HouseScene : MonoBehaviour
{
    public Transform[] trans;
    public static HouseScene Instance;
    private void Awake()
    {
        Instance = this;
    }
    public void UpdateHouse()
    {
        for (int i = 0; i < 4; i++)
        {
            HData hData = GameManager.Instance.houseData.hDatas[i];
            Transform tran = trans[i];
            tran.GetChild(2).gameObject.SetActive(hData.houseLevelNum < 0);
            for (int j = 0; j < 5; j++)
            {
                tran.GetChild(0).GetChild(j).gameObject.SetActive(hData.houseLevelNum == j);
            }
            Transform two = tran.GetChild(1).Find("max");
            for (int j = 0; j < two.childCount; j++)
            {
                // Children up to and including index houseTwoNum stay active; a value of 1 shows
                // the first two, and a negative value shows none.
                two.GetChild(j).gameObject.SetActive(hData.houseTwoNum >= j);
            }
            for (int j = 0; j < two.GetSiblingIndex(); j++)
            {
                tran.GetChild(1).GetChild(j).gameObject.SetActive(hData.otherNum[j]);
            }
        }
    }
}
