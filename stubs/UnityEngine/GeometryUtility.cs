// Stand-in for the Unity engine's GeometryUtility: a camera's frustum planes, computed plainly from
// its transform, field of view (or orthographic size), aspect and clip planes.
namespace UnityEngine
{
    public static class GeometryUtility
    {
        /// <summary>
        /// Unity's order: left, right, bottom, top, near, far. Each normal points into the frustum.
        /// </summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 pos = t.position, fwd = t.forward, right = t.right, up = t.up;
            Plane[] planes = new Plane[6];
            if (camera.orthographic)
            {
                float h = camera.orthographicSize, w = h * camera.aspect;
                planes[0] = new Plane(right, pos - w * right);
                planes[1] = new Plane(-right, pos + w * right);
                planes[2] = new Plane(up, pos - h * up);
                planes[3] = new Plane(-up, pos + h * up);
            }
            else
            {
                float h = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), w = h * camera.aspect;
                // The side planes pass through the camera; each holds one edge direction of the view.
                planes[0] = SidePlane(pos, fwd - w * right, up, fwd);
                planes[1] = SidePlane(pos, fwd + w * right, up, fwd);
                planes[2] = SidePlane(pos, fwd - h * up, right, fwd);
                planes[3] = SidePlane(pos, fwd + h * up, right, fwd);
            }
            planes[4] = new Plane(fwd, pos + camera.nearClipPlane * fwd);
            planes[5] = new Plane(-fwd, pos + camera.farClipPlane * fwd);
            return planes;
        }

        static Plane SidePlane(Vector3 pos, Vector3 edge, Vector3 axis, Vector3 fwd)
        {
            Vector3 normal = Vector3.Cross(edge, axis);
            // The view direction lies inside the frustum, so the inward normal points along it.
            if (Vector3.Dot(normal, fwd) < 0f)
            {
                normal = -normal;
            }
            return new Plane(normal, pos);
        }
    }
}
