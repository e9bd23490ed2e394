// Stand-in for Unity's physics (the engine is not here): box colliders as world-space axis-aligned
// boxes (objects turn by multiples of 90 degrees only), rigidbodies without forces, raycasts,
// trigger Enter/Stay messages and the OnMouseDown/Drag/Up messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The nearest Rigidbody on this object or its parents.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // The world-space box; false for a shape without one.
        internal virtual bool GetWorldBox(out Vector3 min, out Vector3 max)
        {
            min = Vector3.zero;
            max = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 c = t.TransformPoint(center);
            Vector3 h = size * 0.5f;
            // Each local half-axis carried through the whole hierarchy (position, rotation, scale).
            Vector3 ax = t.TransformPoint(center + new Vector3(h.x, 0f, 0f)) - c;
            Vector3 ay = t.TransformPoint(center + new Vector3(0f, h.y, 0f)) - c;
            Vector3 az = t.TransformPoint(center + new Vector3(0f, 0f, h.z)) - c;
            Vector3 e = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            min = c - e;
            max = c + e;
            return true;
        }
    }

    // No gravity or forces here: things move by transform and tweens.
    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }

        // The Rigidbody's transform where the collider is part of one, else the collider's.
        public Transform transform
        {
            get
            {
                if (collider == null)
                {
                    return null;
                }
                Rigidbody body = collider.attachedRigidbody;
                return body != null ? body.transform : collider.transform;
            }
        }
    }

    public static class Physics
    {
        // Faces closer than this count as touching, not overlapping.
        private const float OverlapEpsilon = 1e-4f;

        private sealed class Pair
        {
            public Collider a;
            public Collider b;
        }

        private static List<Pair> lastPairs = new List<Pair>();
        private static GameObject mouseTarget;

        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            bool found = false;
            foreach (RaycastHit hit in CastAll(ray))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return CastAll(ray).ToArray();
        }

        // Triggers are hit too; disabled colliders, inactive objects and boxes that contain the
        // ray's origin are skipped.
        private static List<RaycastHit> CastAll(Ray ray)
        {
            var hits = new List<RaycastHit>();
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            foreach (Collider col in Object.FindObjectsOfType<Collider>())
            {
                if (!col.enabled || !col.GetWorldBox(out Vector3 min, out Vector3 max))
                {
                    continue;
                }
                if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y && o.z >= min.z && o.z <= max.z)
                {
                    continue;
                }
                if (IntersectSlabs(o, d, min, max, out float enter))
                {
                    hits.Add(new RaycastHit { collider = col, point = o + d * enter, distance = enter });
                }
            }
            return hits;
        }

        // Entry distance of a ray (origin outside the box) into the box.
        private static bool IntersectSlabs(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter)
        {
            double tMin = 0.0;
            double tMax = double.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                double oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                double da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                double lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                double hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(da) < 1e-12)
                {
                    if (oa < lo || oa > hi)
                    {
                        enter = 0f;
                        return false;
                    }
                    continue;
                }
                double t1 = (lo - oa) / da;
                double t2 = (hi - oa) / da;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    enter = 0f;
                    return false;
                }
            }
            enter = (float)tMin;
            return true;
        }

        private static bool Usable(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        // One physics step: OnTriggerEnter for pairs that start to overlap, OnTriggerStay for
        // pairs that still do. A pair needs a trigger and a Rigidbody between them, and the two
        // must not belong to the same Rigidbody.
        internal static void Simulate()
        {
            var colliders = new List<Collider>();
            var mins = new List<Vector3>();
            var maxs = new List<Vector3>();
            var bodies = new List<Rigidbody>();
            foreach (Collider col in Object.FindObjectsOfType<Collider>())
            {
                if (col.enabled && col.GetWorldBox(out Vector3 min, out Vector3 max))
                {
                    colliders.Add(col);
                    mins.Add(min);
                    maxs.Add(max);
                    bodies.Add(col.attachedRigidbody);
                }
            }

            var pairs = new List<Pair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (!colliders[i].isTrigger && !colliders[j].isTrigger)
                    {
                        continue;
                    }
                    if (bodies[i] == null && bodies[j] == null)
                    {
                        continue;
                    }
                    if (bodies[i] != null && bodies[i] == bodies[j])
                    {
                        continue;
                    }
                    if (Overlap(mins[i], maxs[i], mins[j], maxs[j]))
                    {
                        pairs.Add(new Pair { a = colliders[i], b = colliders[j] });
                    }
                }
            }

            var previous = lastPairs;
            lastPairs = pairs;
            foreach (Pair p in pairs)
            {
                string message = previous.Exists(q => (q.a == p.a && q.b == p.b) || (q.a == p.b && q.b == p.a))
                    ? "OnTriggerStay"
                    : "OnTriggerEnter";
                SendPair(p.a, p.b, message);
                SendPair(p.b, p.a, message);
            }
        }

        private static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
        {
            return aMin.x < bMax.x - OverlapEpsilon && bMin.x < aMax.x - OverlapEpsilon
                && aMin.y < bMax.y - OverlapEpsilon && bMin.y < aMax.y - OverlapEpsilon
                && aMin.z < bMax.z - OverlapEpsilon && bMin.z < aMax.z - OverlapEpsilon;
        }

        // To every behaviour (disabled ones too) on the collider's object and on its Rigidbody's
        // object. A handler may destroy or disable either collider, so both are checked before
        // each call.
        private static void SendPair(Collider self, Collider other, string message)
        {
            if (!Usable(self) || !Usable(other))
            {
                return;
            }
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (MonoBehaviour mb in BehavioursOn(go))
                {
                    if (!Usable(self) || !Usable(other))
                    {
                        return;
                    }
                    if (mb != null)
                    {
                        Engine.SendMessage(mb, message, other);
                    }
                }
            }
        }

        private static MonoBehaviour[] BehavioursOn(GameObject go)
        {
            return go.GetComponents<MonoBehaviour>();
        }

        // On a press the nearest collider under the pointer (seen from Camera.main) gets
        // OnMouseDown, on its Rigidbody's object if it has one; OnMouseDrag follows every frame
        // while the button is held and OnMouseUp on release, to the same object.
        internal static void SendMouseMessages()
        {
            if (Input.GetMouseButtonDown(0))
            {
                mouseTarget = null;
                // Every enabled camera casts, the main one first (with it off, the house camera).
                foreach (Camera cam in Object.FindObjectsOfType<Camera>().OrderBy(c => c == Camera.main ? 0 : 1))
                {
                    if (cam.enabled && Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
                    {
                        Rigidbody body = hit.collider.attachedRigidbody;
                        mouseTarget = body != null ? body.gameObject : hit.collider.gameObject;
                        SendMouse("OnMouseDown");
                        break;
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                SendMouse("OnMouseUp");
                mouseTarget = null;
            }
            else if (Input.GetMouseButton(0))
            {
                SendMouse("OnMouseDrag");
            }
        }

        private static void SendMouse(string message)
        {
            if (mouseTarget == null)
            {
                return;
            }
            foreach (MonoBehaviour mb in BehavioursOn(mouseTarget))
            {
                if (mb != null)
                {
                    Engine.SendMessage(mb, message);
                }
            }
        }

        internal static void Reset()
        {
            lastPairs = new List<Pair>();
            mouseTarget = null;
        }
    }
}
