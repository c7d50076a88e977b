// Stand-in for Unity's physics API (engine not available here): bodies, colliders and joints keep their
// values; nothing is simulated, so queries hit nothing. AddForce/AddTorque change the velocity as the
// ForceMode says. A joint whose breakForce is set to 0 or less breaks (is destroyed) at the end of the frame.
using System;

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
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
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

    /// <summary>Queries hit nothing: no collider shapes are simulated.</summary>
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => false;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            return false;
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => new RaycastHit[0];
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            return false;
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) => new Collider[0];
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

    public enum ConfigurableJointMotion { Locked, Limited, Free }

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
