/*
 * Moves the object through a RoadManager's road points in order, one segment at a time, after an
 * initial delay. Init must run first: it resets the delay and step, caches the transform and snaps
 * the object to the point at index. Update then lerps from lastPos toward the next point. When the
 * object is within JudgeDistance it advances index, and once past the last point it calls
 * OnMoveEnd and stops moving.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class FollowPath : MonoBehaviour
{
    #region 变量
    [Header(" [ 角色是否自动移动 ] ")]
    public bool isMove = true;
    [Header(" [ 移动速度 ] ")]
    public float moveSpeed = 1f;
    [Header(" [ 物体到达某节点的判定距离 ] ")]
    public float JudgeDistance = 0.005f;
    [Header(" [ 起始点 ] ")]
    public int index = -1;
    [Header(" [ 移动轨迹 ] ")]
    public RoadManager path;
    [Header(" [ 线路添加步数 ] ")]
    private int addNum = 1;
    [Header(" [ 移动起始延迟 ] ")]
    public float delayTime = 0f;
    /// <summary>
    /// 移动结束方法
    /// </summary>
    public System.Action<GameObject> OnMoveEnd;

    Transform nextPoint;
    Transform m_Transform;

    [HideInInspector]
    public Vector3 lastPos;

    private float waitTime;
    private float nowDistance = 0;

    public float time = 0; // 时间步数
    #endregion
    #region 方法

    public void Init()
    {
        waitTime = delayTime;

        addNum = 1;

        m_Transform = transform;
        lastPos = transform.position;

        if (path)
        {
            // index defaults to -1, so it must be set to a valid road index before Init is called
            // with a path assigned.
            nextPoint = path.roads[index].transform;
            m_Transform.position = nextPoint.position;
        }
    }

    void Update()
    {
        // waitTime counts down before any movement; with delayTime 0 one frame is still skipped,
        // because 0 passes the >= 0 check.
        if (waitTime >= 0)
        {
            waitTime = waitTime - Time.deltaTime;
            return;
        }


        if (path && isMove && nextPoint)
        {
            // time is the lerp fraction, not seconds, so at moveSpeed 1 each segment takes about
            // one second whatever its length.
            time += Time.deltaTime * moveSpeed;
            m_Transform.position = Vector3.Lerp(lastPos, nextPoint.position, time);
            nowDistance = Vector3.Distance(m_Transform.position, nextPoint.position);
            if (nowDistance <= JudgeDistance)
            {
                //下一个点
                time = 0;
                // Starting the next segment from the current position keeps the movement
                // continuous.
                lastPos = transform.position;
                index += addNum;
                if (index >= path.roads.Length)
                {

                    Debug.Log("完了");

                    if (OnMoveEnd != null)
                    {
                        OnMoveEnd(gameObject);
                    }

                    isMove = false;
                    return;
                }
                else if (index <= 0)
                {
                    addNum = 1;
                    index = 0;
                }

                nextPoint = path.roads[index].transform;


            }
        }
    }
    #endregion
}
