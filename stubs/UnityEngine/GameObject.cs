// Stand-in for Unity's GameObject (the engine is not here): a named, tagged object in the hierarchy that
// holds components; its transform is always a RectTransform. Activation runs the life-cycle messages
// through Engine. Objects made with CreateAsset are assets: outside the scene and never sent messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAsset;

        public string tag = "Untagged";

        public GameObject(string name) : this(name, false)
        {
            Engine.AddRoot(transform);
        }

        GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            RectTransform rt = new RectTransform();
            rt.go = this;
            components.Add(rt);
        }

        // An object outside the scene (a prefab or a clone being built): no messages, not found by searches.
        internal static GameObject CreateAsset(string name)
        {
            return new GameObject(name, true);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT)
                {
                    if (!t.go.activeSelfField)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            Engine.ActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Adds the component; on an active scene object its Awake then OnEnable run before this returns.
        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentRaw(componentType);
            Engine.ComponentAdded(c);
            return c;
        }

        // Adds the component without any message.
        internal Component AddComponentRaw(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    list.Add(found);
                }
            }
            return list.ToArray();
        }

        // Depth first, this object first; without includeInactive only active objects are searched.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            // The object itself is always searched, active or not.
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            List<T> list = new List<T>();
            Collect(this, activeInHierarchy, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, activeInHierarchy, includeInactive, list, false);
            return list.ToArray();
        }

        static bool Collect<T>(GameObject go, bool active, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (!active && !includeInactive)
            {
                return false;
            }
            foreach (Component c in go.components)
            {
                if (c is T found)
                {
                    list.Add(found);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (Collect(child.go, active && child.go.activeSelfField, includeInactive, list, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        // Finds an active scene object by its name (a bare name, not a path).
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
