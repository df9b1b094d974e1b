// Stand-in for the Unity engine's physics queries and camera rays: axis-aligned box colliders so the game's scripts run outside Unity.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collider : Component
    {
    }

    // Turned with its transform; a ray tests the axis-aligned box that holds the turned one, which
    // is the box itself for turns of 90 degrees.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask);
        }

        // The nearest box hit within maxDistance; as in Unity, a box the ray starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            bool found = false;
            // Only BoxColliders are tested here, so a ray passes through any other collider,
            // whereas Unity hits every collider type.
            foreach (Component c in Engine.components)
            {
                if (!(c is BoxCollider box) || box.destroyed) continue;
                GameObject go = box.gameObject;
                if (go.destroyed || !go.activeInHierarchy || Engine.IsPrefab(go) || ((1 << go.layer) & layerMask) == 0) continue;
                Quaternion turn = box.transform.rotation;
                Vector3 centre = box.transform.position + turn * box.center;
                Vector3 half = Vector3.zero;
                foreach (Vector3 edge in new[] { new Vector3(box.size.x, 0, 0), new Vector3(0, box.size.y, 0), new Vector3(0, 0, box.size.z) })
                {
                    Vector3 e = turn * edge * 0.5f;
                    half += new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
                }
                if (!Slab(origin, dir, centre - half, centre + half, out float t) || t > maxDistance) continue;
                if (found && t >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = box, distance = t, point = origin + dir * t };
                found = true;
            }
            return found;
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                near = Math.Max(near, t1);
                far = Math.Min(far, t2);
                if (near > far) return false;
            }
            if (near < 0) return false;
            t = near;
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The Camera on the first active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy || Engine.IsPrefab(go)) continue;
                    // Unity's Camera.main skips a disabled Camera component; this stub returns it
                    // anyway.
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null) return cam;
                }
                return null;
            }
        }

        // Orthographic projection: the screen centre maps to the camera position.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            // Every camera is treated as orthographic and the ray starts at the camera's own
            // plane, whereas Unity follows the projection setting and starts the ray on the near
            // clip plane.
            float half = Screen.height / 2f;
            Vector3 origin = transform.position
                + transform.right * ((pos.x - Screen.width / 2f) / half * orthographicSize)
                + transform.up * ((pos.y - half) / half * orthographicSize);
            return new Ray(origin, transform.forward);
        }
    }
}
