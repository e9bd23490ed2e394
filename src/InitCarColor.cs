/*
 * On Awake, gives the first material a random colour from GameManager.carColors unless the current
 * car's entry in carSkinNum is 0.
 */
using UnityEngine;

public class InitCarColor : MonoBehaviour
{
    private MeshRenderer meshRenderer;
    private int[] carSkinNum = new int[] { 11, 0, 11, 11, 11, 11, 11, 0, 11, 0, 11, 11 };
    
    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
       
        if (carSkinNum[GameManager.Instance.data.NowCar] != 0)
            meshRenderer.materials[0].color = GameManager.Instance.carColors[Random.Range(0, GameManager.Instance.carColors.Length)];
    }
}
