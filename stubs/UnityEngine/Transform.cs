// Stand-in for Unity's Transform and RectTransform (the engine is not here): the hierarchy with sibling
// order and path lookup, and local position/rotation/scale that compose through the parents into world
// values. A RectTransform's anchoredPosition is its local x,y; sizeDelta is its own value.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set
            {
                float n = Mathf.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
                localRot = n < 1e-6f ? Quaternion.identity : new Quaternion(value.x / n, value.y / n, value.z / n, value.w / n);
            }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPos + localRot * Mul(localScl, p);
            return parentT == null ? q : parentT.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentT == null ? p : parentT.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRot) * (q - localPos), localScl);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }

        // Moves along the object's own axes (Unity's default Space.Self).
        public void Translate(Vector3 translation)
        {
            position = position + TransformDirection(translation);
        }

        public Transform parent
        {
            get { return parentT; }
        }

        // Every caller passes worldPositionStays = false: the local values are kept.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            // worldPositionStays is ignored: passing true still keeps the local values, unlike
            // Unity, which then changes them so that the world position, rotation and scale stay
            // the same.
            if (ReferenceEquals(p, parentT))
            {
                return;
            }
            for (Transform t = p; t != null; t = t.parentT)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make " + name + " a child of itself or of its own child");
                    return;
                }
            }
            bool wasActive = go.activeInHierarchy;
            Link(p);
            Engine.ActiveChanged(go, wasActive);
        }

        // Moves this transform under p (or to the scene roots) at the end of the sibling list, local values kept.
        internal void Link(Transform p)
        {
            Siblings()?.Remove(this);
            parentT = p;
            Siblings()?.Add(this);
        }

        List<Transform> Siblings()
        {
            if (parentT != null)
            {
                return parentT.children;
            }
            return go.isAsset ? null : Engine.roots;
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Follows a path of child names ("a/b"); inactive children are found too; a trailing '/' is ignored.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.go.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        // True for the transform itself and for anything below it.
        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentT)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        public int GetSiblingIndex()
        {
            List<Transform> list = Siblings();
            return list == null ? 0 : list.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = Siblings();
            if (list == null)
            {
                return;
            }
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// A plain field here, so setting it changes nothing else, whereas in Unity setting
        /// sizeDelta resizes the rect.
        /// </summary>
        public Vector2 sizeDelta;

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            // Unity measures anchoredPosition from the anchor reference point rather than the
            // parent's pivot, so it differs from the local x,y unless the anchors sit at that
            // pivot; here the two are always equal.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
