// Stand-in for Unity's physics API (engine not available here): bodies, colliders and joints keep their
// values; nothing is simulated (bodies don't move, no contacts are raised). Queries test the enabled colliders
// of active scene objects by their world boxes (a MeshCollider's mesh bounds, boxed along the world axes; other
// colliders are points). AddForce/AddTorque change the velocity as the ForceMode says. A joint whose breakForce is set to 0 or less breaks (is destroyed) at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public float maxDepenetrationVelocity = 10f;
        public float maxAngularVelocity = 7f;
        Vector3 linear, angular;

        public Vector3 velocity { get => linear; set => linear = value; }
        public Vector3 angularVelocity { get => angular; set => angular = value.magnitude > maxAngularVelocity ? value.normalized * maxAngularVelocity : value; }

        static Vector3 Change(Vector3 f, ForceMode mode, float m)
        {
            switch (mode)
            {
                case ForceMode.Force: return f / m * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / m;
                default: return f;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => linear += Change(force, mode, mass);
        /// <summary>The inertia is taken as the mass (no shapes exist to give a tensor).</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity = angular + Change(torque, mode, mass);
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Collider() { Physics.Add(this); }
        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override Bounds WorldBounds()
        {
            if (sharedMesh == null) return base.WorldBounds();
            Bounds b = sharedMesh.bounds;
            Vector3 lo = Vector3.one * float.MaxValue, hi = -lo;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(b.center + Vector3.Scale(b.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
                lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
                hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    /// <summary>Made by the host or a test when it raises OnCollision* messages.</summary>
    public class Collision
    {
        public Collider collider { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
    }

    /// <summary>
    /// Queries as Unity answers them, against the colliders' world boxes: a cast doesn't report a collider that holds
    /// its start (or overlaps its sphere there); the nearest hit comes first.
    /// </summary>
    public static class Physics
    {
        static readonly List<Collider> colliders = new List<Collider>();
        static Physics() { Engine.Resetting += colliders.Clear; }
        internal static void Add(Collider c) => colliders.Add(c);

        static IEnumerable<Collider> Live(int mask)
        {
            colliders.RemoveAll(c => c.destroyed);
            return colliders.Where(c => c.gameObject != null && !c.gameObject.isAsset && c.enabled && c.gameObject.activeInHierarchy && (mask & (1 << c.gameObject.layer)) != 0).ToList();
        }

        static float[] A(Vector3 v) => new[] { v.x, v.y, v.z };

        /// <summary>The swept sphere (radius r, 0 for a ray) against a box: the box grown by r, met by the ray.</summary>
        static bool Cast(Collider c, Vector3 origin, float r, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Bounds b = c.WorldBounds();
            float[] o = A(origin), d = A(dir.normalized), lo = A(b.min - Vector3.one * r), hi = A(b.max + Vector3.one * r);
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-6f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter) { enter = t1; axis = i; }
                exit = Mathf.Min(exit, t2);
            }
            if (axis < 0 || enter < 0 || enter > exit || enter > maxDistance) return false;
            float[] n = new float[3];
            n[axis] = d[axis] > 0 ? -1 : 1;
            Vector3 normal = new Vector3(n[0], n[1], n[2]);
            hit = new RaycastHit { distance = enter, normal = normal, point = origin + dir.normalized * enter - normal * r, collider = c };
            return true;
        }

        static RaycastHit[] CastAll(Vector3 origin, float r, Vector3 dir, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live(layerMask))
                if (Cast(c, origin, r, dir, maxDistance, out var h)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool First(RaycastHit[] hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => CastAll(origin, 0, direction, maxDistance, layerMask).Length > 0;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => First(CastAll(origin, 0, direction, maxDistance, layerMask), out hitInfo);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => CastAll(origin, 0, direction, maxDistance, layerMask);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => First(CastAll(origin, radius, direction, maxDistance, layerMask), out hitInfo);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
            => Live(layerMask).Where(c =>
            {
                Bounds b = c.WorldBounds();
                Vector3 lo = b.min, hi = b.max;
                var near = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
                return (near - position).magnitude <= radius;
            }).ToArray();
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }
    }

    public class Joint : Component
    {
        [SerializeField] float m_BreakForce = Mathf.Infinity;
        Rigidbody body;
        public Rigidbody connectedBody { get => body; set => body = value; }
        public float massScale = 1f;
        public float connectedMassScale = 1f;
        /// <summary>0 or less breaks the joint at the end of the frame (Unity breaks it on the next physics step).</summary>
        public float breakForce
        {
            get => m_BreakForce;
            set { m_BreakForce = value; if (value <= 0) Object.Destroy(this); }
        }
    }
    public class FixedJoint : Joint { }

    public enum ConfigurableJointMotion { Locked, Free }

    [Serializable]
    public struct JointDrive
    {
        public float positionSpring;
        public float positionDamper;
        public float maximumForce;
    }

    public class ConfigurableJoint : Joint
    {
        public Quaternion targetRotation = Quaternion.identity;
        public Vector3 targetPosition;
        public JointDrive angularXDrive, angularYZDrive;
        public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free, yMotion = ConfigurableJointMotion.Free, zMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion = ConfigurableJointMotion.Free, angularYMotion = ConfigurableJointMotion.Free, angularZMotion = ConfigurableJointMotion.Free;
    }
}
