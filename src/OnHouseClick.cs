/*
 * Opens the house panel for houseNum when this collider is clicked, unless the pointer is over UI.
 */
using UnityEngine;
using UI;
using UnityEngine.EventSystems;

public class OnHouseClick : MonoBehaviour
{
    public int houseNum;
    private void OnMouseDown()
    {
        if (!EventSystem.current.IsPointerOverGameObject()){
            UIManager.Instance.ShowDown(houseNum);

        }
    }
}
