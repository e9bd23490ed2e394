/*
 * Raises the barrier while any car already on the road is within 10 units of it, and lowers it
 * otherwise. Each frame its z rotation eases toward the chosen angle.
 */
using UnityEngine;

public class Barrier : MonoBehaviour
{
    float targetAngle=-90;
    float angle = -90;
    private void Update()
    {
        targetAngle = -90;
        for (int i = 0; i < RoadManager.Instance.cars.Count; i++)
        {
            if (RoadManager.Instance.cars[i].isInRoad&&Vector3.Distance(RoadManager.Instance.cars[i].transform.position, transform.position)< 10)
            {
                targetAngle = 0;
            }
        }
        angle = Mathf.Lerp(angle, targetAngle, Time.deltaTime * 5);
        transform.eulerAngles = new Vector3(0, 0, angle);
    }
}
