using UnityEngine;

public class Barrier : MonoBehaviour
{
    float x=-90;
    float y = -90;
    private void Update()
    {
        // The target angle resets to -90 every frame and becomes 0 only while a road car is within
        // 10 units.
        x = -90;
        for (int i = 0; i < RoadManager.Instance.cars.Count; i++)
        {
            if (RoadManager.Instance.cars[i].isInRoad&&Vector3.Distance(RoadManager.Instance.cars[i].transform.position, transform.position)< 10)
            {
                x = 0;
            }
        }
        // Easing by deltaTime*5 lets the barrier swing gradually toward the target angle instead
        // of snapping.
        y = Mathf.Lerp(y, x, Time.deltaTime * 5);
        transform.eulerAngles = new Vector3(0, 0, y);
    }
}
