/*
 * Keeps a list of cars queued beside a road made of Road points and launches them along it one at
 * a time. AddCar builds each car's path, from its position onto the road and then through the
 * remaining road points, and stores the path's duration in roadProgress. Each frame, Update
 * launches at most one waiting car whose duration differs from every moving car's duration by at
 * least speed/8, and SetCar starts its DOTween path. GetLength sets the total road length and
 * speed, which AddCar's duration formula uses, so it must run before cars are added.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class RoadManager : MonoBehaviour
{
    public static RoadManager Instance;

    public Road[] roads = new Road[9];
    public List<Car> cars = new List<Car>();

    /// <summary>
    /// Fractions of the total length reached at road points 2, 4 and 6, filled in by GetLength.
    /// </summary>
    private float[] corner = new float[3];

    private float length;
    private float speed = 4.5f;
    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }

    public List<float> timeList;
    // 判断是否达到出发条件
    void Update()
    {
        // Durations of the cars already moving, rebuilt each frame.
        timeList = new List<float>();
        if (cars.Count == 0) return;
        for (int i = 0; i < cars.Count; i++)
        {
            if (cars[i].moveInRoad)
            {
                timeList.Add(cars[i].roadProgress);
            }
        }

        for (int i = 0; i < cars.Count; i++)
        {
            if (!cars[i].moveInRoad)
            {
                bool isMove = true;
                for (int j = 0; j < timeList.Count; j++)
                {
                    // Example: with speed 4.5, a car whose duration is within 0.5625 of any moving
                    // car's duration is held back.
                    if (Mathf.Abs(cars[i].roadProgress - timeList[j]) < speed / 8)
                    {
                        isMove = false;
                    }
                }
                if (isMove)
                {
                    SetCar(cars[i].roadPosList.ToArray(), cars[i].roadProgress, cars[i]);
                    // The break limits launches to one car per frame.
                    break;
                }
            }
        }
    }

    public void AddCar(Car car, int roadNum)
    {
        cars.Add(car);

        List<Vector3> poslist = new List<Vector3>();
        poslist.Add(car.transform.position);
        poslist.Add(GetRoadPos(car, roadNum));
        for (int i = roadNum + 1; i < roads.Length; i++)
        {
            Vector3 pos;
            // Even-indexed road points are scaled to 95% in x and z, toward the world origin, and
            // every path point after the entry point sits at height 0.5.
            if (i % 2 == 0)
            {
                pos = new Vector3(roads[i].transform.position.x * 0.95f, 0.5f, roads[i].transform.position.z * 0.95f);
            }
            else
            {
                pos = new Vector3(roads[i].transform.position.x * 1f, 0.5f, roads[i].transform.position.z * 1f);
            }
            poslist.Add(pos);
        }

        float length = 0;

        for (int i = 0; i < poslist.Count - 1; i++)
        {
            length = length + Vector3.Distance(poslist[i], poslist[i + 1]);
        }

        // Duration is the path's share of the total length times speed; a path half as long as
        // length takes speed/2 seconds.
        float time = length / this.length * speed;
        car.roadProgress = time;
        car.roadPosList = poslist;
    }

    public void SetCar(Vector3[] posList, float time, Car car)
    {
        AudioManager.Instance.PlaySourceEffect(SoundType.CarEnginel);
        car.moveInRoad = true;

        // The car's own collider is removed and its body made kinematic, so physics forces don't
        // move it while it follows the tween path.
        Destroy(car.GetComponent<BoxCollider>());
        car.GetComponent<Rigidbody>().isKinematic = true;
        Transform trans = car.transform;
        car.transform.DOPath(posList, time, PathType.Linear).SetEase(Ease.Linear).OnComplete(() =>
        {
            // After the path ends, the car keeps moving 30 units along z in its parent's space.
            trans.DOBlendableLocalMoveBy(new Vector3(0, 0, 30), 30 / length * speed).SetEase(Ease.Linear);
        });

        car.GetComponentInChildren<CarTrigger>().enabled = true;
        car.transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
        TipManager.Instance.isTipOver = false;
    }

    private Vector3 GetRoadPos(Car car, int roadNum)
    {
        Vector3 pos;

        // For road points 3, 7 and so on, the entry point takes the road's x and the car's z; for
        // the others it takes the car's x and the road's z, so the car drives straight onto the
        // road along one axis.
        if ((roadNum + 1) % 4 == 0 && roadNum != 0)
        {
            pos = new Vector3(roads[roadNum].transform.position.x, 0, car.transform.position.z);
        }
        else
        {
            pos = new Vector3(car.transform.position.x, 0, roads[roadNum].transform.position.z);
        }
        return pos;
    }

    public void GetLength()
    {
        length = 0;

        corner = new float[3];
        float[] temp = new float[3];
        for (int i = 0; i < roads.Length - 1; i++)
        {
            length += Vector3.Distance(roads[i].transform.position, roads[i + 1].transform.position);
            if (i == 1)
            {
                temp[0] = length;
            }
            if (i == 3)
            {
                temp[1] = length;
            }
            if (i == 5)
            {
                temp[2] = length;
            }

            if (i == roads.Length - 2)
            {
                // The last segment is added three more times, so it counts four times in the
                // total.
                length += Vector3.Distance(roads[i].transform.position, roads[i + 1].transform.position) * 3;
            }
        }

        for (int i = 0; i < 3; i++)
        {
            corner[i] = temp[i] / length;
        }

        // Example: a total length of 100 gives a speed of 4.
        speed = length / 25;
    }
}
