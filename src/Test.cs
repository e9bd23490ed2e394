/*
 * Moves the object toward a point 10 units along x at one unit per second, and after one second
 * sets the global time scale to zero.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    Vector3 target;
    float time;
    void Start()
    {
        target = transform.position + new Vector3(10, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        if (time >= 1)
        {
            Time.timeScale = 0;
        }
        transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime);
    }
}
