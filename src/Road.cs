/*
 * Registers a road segment by index with RoadManager. When a car enters its trigger, it stops the
 * car's free movement, hands the car to RoadManager and reopens the hint check.
 */
using UnityEngine;

public class Road :MonoBehaviour
{
    [HideInInspector]
    public int roadIndex;
    public Car car;
    public Vector3 eulerAngles;
    public bool isOver;
    public void Init()
    {
        RoadManager.Instance.roads[roadIndex] = this;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Car>())
        {     
            Car car = other.GetComponent<Car>();
            car.canMove = false;
            car.isInRoad = true;
            RoadManager.Instance.AddCar(other.GetComponent<Car>(), roadIndex);

            // The coroutine runs on this Road, so it stops if the Road is disabled or destroyed.
            StartCoroutine(car.CheckIfInRoad());
            // Setting this false runs HandleCarTip while a hint is active.
            TipManager.Instance.isTipOver = false;
        }
    }
}
