/*
 * Gives a prop a short wobble when an object tagged Car enters its trigger, tilting its first
 * child away from the car and back.
 */
using UnityEngine;
using DG.Tweening;

public class Prop : MonoBehaviour
{
    public bool canAnimation;
    public void BeHit(Vector3 direction)
    {
        if (canAnimation)
        {
            // The push direction becomes a rotation axis. Mostly front-to-back hits put z on the x
            // axis, and side hits use x, moved onto the z axis and negated when the prop is turned
            // about y.
            if (Mathf.Abs(direction.z) > Mathf.Abs(direction.x))
            {
                if (transform.eulerAngles.y == 0)
                {
                    direction = new Vector3(direction.z, 0, 0);
                }
                else
                {
                    direction = new Vector3(direction.z, 0, 0);
                }
            }
            else
            {
                if (transform.eulerAngles.y != 0)
                {
                    direction = new Vector3(0, 0, -direction.x);
                }
                else
                {
                    direction = new Vector3(direction.x, 0, 0);
                }
            }
            // Rotates 5 degrees about that axis over 0.2 s, then yoyos back, so the prop ends
            // where it started.
            transform.GetChild(0).DOBlendableRotateBy(direction.normalized*5, 0.2f).SetLoops(2, LoopType.Yoyo);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Car")
        {
            Vector3 direction = transform.position - other.transform.position;
            BeHit(direction);
        }
    }
}
