// Stand-in for Unity's UnityEngine.Object (the engine is not here): a named object that can be destroyed
// (a destroyed object compares equal to null and is false as a bool), Destroy deferred to the end of the
// frame, Instantiate (handed to Cloner), and the scene-wide FindObjectOfType searches.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";

        // Set once the object is really gone (after the deferred Destroy ran).
        internal bool destroyed;

        // Set while its OnDisable/OnDestroy messages run, so a second destroy does nothing.
        internal bool destroying;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                // Two destroyed objects are still two objects; only a comparison with null is special.
                return (a is null || b is null) ? aNull && bNull : ReferenceEquals(a, b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other is null && destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (Destroyable(obj))
            {
                Engine.QueueDestroy(obj, t);
            }
        }

        // Live, and not a prefab (destroying assets is refused, as in Unity).
        static bool Destroyable(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if ((obj as GameObject ?? (obj as Component)?.gameObject)?.isAsset == true)
            {
                Debug.LogError("Destroying assets is not permitted: " + obj);
                return false;
            }
            return true;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent);
        }

        // Components (of type T) on active scene objects; behaviours need not be enabled.
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in Engine.FindInScene<T>())
            {
                return found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(Engine.FindInScene<T>()).ToArray();
        }
    }
}
