// Stand-in for the Unity engine's physics, minimal: rigidbodies move by their velocity, colliders
// whose bounds overlap raise the trigger and collision messages, and raycasts test the bounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each Physics step first moves every body that is not destroyed by gravity, drag and
    /// velocity. It then pairs enabled colliders whose world-aligned bounds overlap, skipping pairs
    /// with no body or a shared body. Each pair is named Enter, Stay or Exit by comparing it with
    /// the last step's set.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MoveRotation(Quaternion r) { transform.rotation = r; }
        public void AddForce(Vector3 force, ForceMode mode) { velocity += VelocityChange(force, mode); }
        public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += VelocityChange(torque, mode); }
        public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque), ForceMode.Force); }
        /// <summary>
        /// The position is ignored, so no torque arises, unlike Unity, which also turns the body
        /// when the force acts off its center of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }

        Vector3 VelocityChange(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * Time.fixedDeltaTime / Mathf.Max(mass, 1e-5f);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / Mathf.Max(mass, 1e-5f);
                default: return v;
            }
        }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            Vector3 v = velocity;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            transform.position += v * dt;
            // In this stub, any rotation-freeze bit stops all rotation, whereas Unity freezes only
            // the axes named.
            if (!freezeRotation && (constraints & RigidbodyConstraints.FreezeRotation) == 0 && angularVelocity.sqrMagnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * dt, angularVelocity) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }
        /// <summary>
        /// Every collider is tested by this world-aligned box, so a sphere or a rotated box covers
        /// more space than its shape would in Unity, where the real shape decides overlaps and
        /// hits.
        /// </summary>
        public Bounds bounds { get { return WorldBounds(LocalCenter(), LocalSize()); } }
        internal virtual Vector3 LocalCenter() { return Vector3.zero; }
        internal virtual Vector3 LocalSize() { return Vector3.one; }

        Bounds WorldBounds(Vector3 center, Vector3 size)
        {
            Vector3 e = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Quaternion r = transform.rotation;
            Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
            Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(transform.TransformPoint(center), ext * 2f);
        }

    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter() { return center; }
        internal override Vector3 LocalSize() { return size; }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalCenter() { return center; }
        internal override Vector3 LocalSize() { return Vector3.one * radius * 2f; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        // As in Unity, the object hit is the rigidbody's when the collider has one.
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
        public Vector3 impactForceSum { get { return relativeVelocity; } }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        static readonly HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Live(int layerMask)
        {
            return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
        }

        internal static RaycastHit MakeHit(Collider c, Ray ray, float d)
        {
            Vector3 p = ray.GetPoint(d);
            // The normal points from the bounds center to the hit point, not along the surface
            // normal that Unity gives.
            return new RaycastHit { collider = c, distance = d, point = p, normal = (p - c.bounds.center).normalized };
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Ray ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live(layerMask))
                if (c.bounds.IntersectRay(ray, out float d) && d <= distance) hits.Add(MakeHit(c, ray, d));
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] all = RaycastAll(origin, direction, distance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
            return all.Length > 0;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>().ToList())
                if (!rb._destroyed) rb.Step(dt);
            List<Collider> all = Live(AllLayers);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    // Overlapping bodies are only reported, never pushed apart or given new
                    // velocities, unlike Unity, which resolves the contact.
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                }
            foreach (var pair in now) Raise(pair, _contacts.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in _contacts.Where(p => !now.Contains(p)).ToList()) Raise(pair, "Exit");
            _contacts.Clear();
            _contacts.UnionWith(now);
        }

        static void Raise((Collider a, Collider b) pair, string phase)
        {
            Collider a = pair.a, b = pair.b;
            bool trigger = a.isTrigger || b.isTrigger;
            if (trigger)
            {
                Deliver(a, "OnTrigger" + phase, b);
                Deliver(b, "OnTrigger" + phase, a);
                return;
            }
            Deliver(a, "OnCollision" + phase, MakeCollision(a, b));
            Deliver(b, "OnCollision" + phase, MakeCollision(b, a));
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            Vector3 v1 = self.attachedRigidbody != null ? self.attachedRigidbody.velocity : Vector3.zero;
            Vector3 v2 = other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero;
            Vector3 p = other.bounds.ClosestPoint(self.bounds.center);
            return new Collision
            {
                collider = other,
                relativeVelocity = v2 - v1,
                contacts = new[] { new ContactPoint { point = p, normal = (self.bounds.center - p).normalized, thisCollider = self, otherCollider = other } }
            };
        }

        static void Deliver(Collider target, string message, object arg)
        {
            if (target._destroyed || target.gameObject == null || !target.gameObject.activeInHierarchy) return;
            Engine.Send(target.gameObject, message, arg);
            Rigidbody rb = target.attachedRigidbody;
            if (rb != null && rb.gameObject != target.gameObject) Engine.Send(rb.gameObject, message, arg);
        }
    }
}
