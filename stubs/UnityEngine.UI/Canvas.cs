// Stand-in for Unity's canvas helpers (the engine is not here): CanvasGroup (input and fading of
// a UI branch), ICanvasRaycastFilter and RectTransformUtility's hit test on a rect.
using System;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        public bool interactable = true;

        public bool blocksRaycasts = true;

        /// <summary>
        /// Opacity of the branch, kept between 0 and 1.
        /// </summary>
        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value < 0f ? 0f : value > 1f ? 1f : value; }
        }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Whether a screen point falls inside the rect (centred on its transform, sizeDelta in
        /// size). With a camera the point is cast as a ray from it onto the rect's plane; without
        /// one the canvas is an overlay whose world units are screen pixels.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 origin;
            Vector3 direction;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
                direction = new Vector3(0f, 0f, 1f);
            }
            else
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                origin = ray.origin;
                direction = ray.direction;
            }

            Vector3 planePoint = rect.position;
            Vector3 normal = rect.forward;
            float facing = Dot(direction, normal);
            if (Math.Abs(facing) < 1e-6f)
            {
                return false;
            }
            float distance = Dot(new Vector3(planePoint.x - origin.x, planePoint.y - origin.y, planePoint.z - origin.z), normal) / facing;
            if (cam != null && distance < 0f)
            {
                return false;
            }

            Vector3 hit = new Vector3(origin.x + direction.x * distance, origin.y + direction.y * distance, origin.z + direction.z * distance);
            Vector3 local = rect.InverseTransformPoint(hit);
            Vector2 size = rect.sizeDelta;
            return Math.Abs(local.x) <= size.x / 2f && Math.Abs(local.y) <= size.y / 2f;
        }

        private static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }
    }
}
