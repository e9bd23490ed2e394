// Stand-in for Unity's UnityEngine.Events (the engine is not here): the delegates and the
// listener lists that buttons, toggles and scroll views raise. Calls set up in a prefab (Unity's
// inspector) are kept as persistent calls: GameObject.SetActive, or a method by name on the target
// object's behaviours.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string method;
        public bool boolArgument;
    }

    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                // A GameObject method taking a bool (SetActive), else a method of the object's behaviours.
                MethodInfo onObject = typeof(GameObject).GetMethod(call.method, new[] { typeof(bool) });
                if (call.target != null && onObject != null)
                {
                    onObject.Invoke(call.target, new object[] { call.boolArgument });
                    continue;
                }
                foreach (MonoBehaviour mb in call.target != null ? call.target.GetComponents<MonoBehaviour>() : new MonoBehaviour[0])
                {
                    if (Engine.SendMessage(mb, call.method))
                    {
                        break;
                    }
                }
            }
            // A listener added or removed while the event runs takes effect on the next Invoke.
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
