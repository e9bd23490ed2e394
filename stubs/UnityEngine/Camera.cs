// Stand-in for Unity's Camera and Screen (the engine is not here): a perspective camera that
// looks along its transform's forward (+Z) with transform.up as up, on a 720 x 1280 screen.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    public class Camera : Behaviour
    {
        // Vertical field of view in degrees.
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        // The enabled camera on an active object tagged "MainCamera", or null.
        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (cam.enabled && cam.tag == "MainCamera")
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public float aspect => Screen.width / (float)Screen.height;

        private float TanHalfFov => (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        // Pixels with (0,0) at the bottom-left corner; z is the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = TanHalfFov;
            float ndcX = local.x / (local.z * tan * aspect);
            float ndcY = local.y / (local.z * tan);
            return new Vector3((ndcX + 1f) * 0.5f * Screen.width, (ndcY + 1f) * 0.5f * Screen.height, local.z);
        }

        // The ray from the near plane through a pixel (z of the argument is ignored).
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = TanHalfFov;
            float ndcX = position.x / Screen.width * 2f - 1f;
            float ndcY = position.y / Screen.height * 2f - 1f;
            Vector3 local = new Vector3(ndcX * tan * aspect, ndcY * tan, 1f);
            Vector3 dir = transform.rotation * local;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }
}
