/*
 * Walks a character back and forth along posList, one point per call to Move, and ends the level
 * when a car hits it. Update calls Move about once a second while canMove is set, and it raycasts
 * down at the current target point; a car there cancels the step and restores the previous index.
 * When a car enters the trigger, all tweens stop, the car's first child is flung up with a spin
 * and the lose panel opens.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Woman : MonoBehaviour
{
    public List<Vector3> posList = new List<Vector3>();
    public int nowIndex;
    bool isAddIndex = true;
    Tween tweenOne;
    Tween tweenTwo;
    Tween tweenThree;
    private bool canMove;
    private int lastIndex;
    private Ray ray;
    void Start()
    {

    }

    /// <summary>
    /// OnInit starts the first step; later steps come from Update.
    /// </summary>
    public void OnInit()
    {
        Move();
    }
    private float moveTime;
    void Update()
    {
        if (canMove)
        {
            moveTime += Time.deltaTime;
        }
        if (moveTime > 1)
        {
            moveTime = 0;
            Move();
        }

        // The ray starts 3 units above the target point; the length of its direction vector
        // doesn't limit Physics.Raycast, which is called here without a distance and so has no
        // limit.
        this.ray = new Ray(posList[nowIndex] + new Vector3(0, 3, 0), Vector3.down * 5);
        if (Physics.Raycast(this.ray, out RaycastHit hit))
        {
            if (hit.transform.tag == "Car")
            {
                this.canMove = false;
                this.tweenTwo.Kill();
                nowIndex = lastIndex;
                return;
            }
            this.canMove = true;

        }
        else
        {
            this.canMove = true;
        }
    }

    public void Move()
    {
        this.lastIndex = nowIndex;
        // The direction flips at either end, so with four points the index runs 0, 1, 2, 3, 2, 1,
        // 0.
        if (nowIndex == posList.Count - 1)
        {
            this.isAddIndex = false;
        }
        else if (nowIndex == 0)
        {
            this.isAddIndex = true;
        }

        if (isAddIndex)
        {
            nowIndex++;
        }
        else
        {
            nowIndex--;
        }


        // Facing follows the step direction about y: 0 degrees toward +z, 180 toward -z, 90 toward
        // +x and -90 toward -x.
        Vector3 dis = posList[lastIndex] - posList[nowIndex];

        if (dis.z > 0)
        {
            tweenThree = transform.DORotate(new Vector3(0, 180, 0), 0.3f);
        }

        if (dis.z < 0)
        {
            tweenThree = transform.DORotate(new Vector3(0, 0, 0), 0.3f);
        }

        if (dis.x < 0)
        {
            tweenThree = transform.DORotate(new Vector3(0, 90, 0), 0.3f);
        }

        if (dis.x > 0)
        {
            tweenThree = transform.DORotate(new Vector3(0, -90, 0), 0.3f);
        }

        // The child steps forward first; after 0.5 s the body moves to the point while the child
        // returns, so each step takes one second.
        tweenOne = transform.GetChild(0).DOLocalMove(new Vector3(0, 0, 1), 0.5f);

        tweenTwo = transform.DOMove(posList[nowIndex], 0.5f).SetDelay(0.5f).OnStart(() =>
        {
            transform.GetChild(0).DOLocalMove(Vector3.zero, 0.5f);
        });

    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawRay(ray);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Car")
        {
            tweenOne.Kill();
            tweenTwo.Kill();
            tweenThree.Kill();
            moveTime = 0;
            AudioManager.Instance.PlaySourceEffect(SoundType.Fail);
            Car car = other.GetComponent<Car>();
            car.ifPlayAnimation = false;
            transform.LookAt(car.transform);
            transform.GetComponent<Animation>().Play();
            Vector3 dis = transform.position - car.transform.position;

            // The knock-back direction, in the child's local x, comes from the x offset for cars
            // in state X and from the z offset otherwise.
            if (car.carState == CarState.X)
            {
                dis = new Vector3(-dis.x, 0, 0);
            }
            else
            {
                dis = new Vector3(dis.z, 0, 0);
            }


            car.canMove = false;

            Transform trans = car.transform.GetChild(0);
            // Over three seconds the child rises 25 units, moves 30 along that direction and spins
            // 900 degrees, which is two and a half turns.
            trans.DOLocalMove(dis.normalized * 10 * 3 + new Vector3(0, 25, 0), 3);
            trans.DOLocalRotate(new Vector3(0, 0, 900), 3, RotateMode.LocalAxisAdd);
            AdControl.Instance.SendUMengMsg("level_fail", GameManager.Instance.data.Level.ToString());
            AudioManager.Instance.PlaySourceEffect(SoundType.UIFlyWoman);
            UIManager.Instance.PushPanel(UIPanelType.LOSE_PAGE);
        }
    }
}
