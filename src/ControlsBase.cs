/*
 * Gives a type T with a parameterless constructor one lazily created shared instance. Instance
 * builds it on first read under a lock, and Depose clears it so the next read builds a new one.
 */
using MoreMountains.Tools;
using UnityEngine;

public class ControlsBase<T> where T : new()
{
    // 继承基类的子类的构造函数一律设置成 protected ， 保证一个进程在其一个por只有一个实例
    protected ControlsBase() { }
    
    protected static T _instance = default(T);

    private static UnityEngine.Object _objLock = new UnityEngine.Object();

    /// <summary>
    /// 静态只读属性 以供外部调用 返回单例对象
    /// </summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                // 针对线程并发 加锁 防止重复加载
                lock (_objLock)
                {
                    // This second check inside the lock stops two threads that both saw null from
                    // each creating an instance.
                    if (_instance == null)
                    {
                        _instance = new T();
                    }
                }
            }
            return _instance;
        }
    }
    
    public static void Depose()
    {
        _instance = default(T);
    }
}
