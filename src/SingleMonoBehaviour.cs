/*
 * Lazy singleton base: Instance returns the cached T, otherwise finds one in the scene, otherwise
 * adds T to a new host GameObject.
 */
using UnityEngine;

/// <summary>
/// 自己实现的单例类的 约束类型是随意类型
/// </summary>
/// <typeparam name="T">约束类型是随意类型</typeparam>
public class SingleMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{

    //游戏对象类
    static GameObject gObj = null;

    //声明私有静态实例
    static T instance = default(T);

    //选一个这个锁定在这个操作，确保使用这个属性时只有一个线程的代码
    static readonly object syslock = new object();

    //返回实例对象
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                lock (syslock)
                {

                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        // Static fields are per closed generic type, so each T keeps its own
                        // instance and host object.
                        if (gObj == null)
                            gObj = new GameObject("SingleMonBehaviour");
                        instance = gObj.AddComponent<T>();
                    }
                }
            }

            return instance;
        }
    }
}
