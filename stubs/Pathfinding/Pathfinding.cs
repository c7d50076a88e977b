// Stand-in for the A* Pathfinding Project (not available here). No graphs exist: after SearchPath an agent
// heads for its destination in a straight line at maxSpeed in game time, handing each step to
// FinalizeMovement, and calls OnTargetReached once within endReachedDistance; while isStopped it stays.
// Graph updates and scans change nothing, and the nearest walkable point to a position is the position.
using Pathfinding;
using UnityEngine;

namespace Pathfinding
{
    public class AIBase : MonoBehaviour
    {
        public float maxSpeed = 1f;
        public float endReachedDistance = 0.2f;
        /// <summary>Kept only: no body falls here.</summary>
        public Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public bool isStopped;
        Vector3 target = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        bool searching, reached;

        public Vector3 destination { get => target; set => target = value; }
        public bool reachedEndOfPath => reached;

        public virtual void SearchPath()
        {
            searching = true;
            reached = false;
        }

        protected virtual void Update()
        {
            if (!searching || isStopped) return;
            Vector3 pos = transform.position, to = target - pos;
            if (to.magnitude <= endReachedDistance)
            {
                if (!reached) { reached = true; OnTargetReached(); }
                return;
            }
            float step = maxSpeed * Time.deltaTime;
            Vector3 next = to.magnitude <= step ? target : pos + to.normalized * step;
            Vector3 flat = new Vector3(to.x, 0f, to.z);
            FinalizeMovement(next, flat == Vector3.zero ? transform.rotation : Quaternion.LookRotation(flat));
        }

        protected virtual void FixedUpdate() { }

        public virtual void FinalizeMovement(Vector3 nextPosition, Quaternion nextRotation)
        {
            transform.position = nextPosition;
            transform.rotation = nextRotation;
        }

        public virtual void OnTargetReached() { }
    }

    public class AIPath : AIBase { }

    public class GraphUpdateObject
    {
        public Bounds bounds;
        public bool modifyTag;
        public bool modifyWalkability;
        public bool setWalkability;
        public bool updateErosion = true;
        public bool updatePhysics = true;
        public GraphUpdateObject(Bounds b) { bounds = b; }
    }

    public struct NNInfo
    {
        public readonly Vector3 position;
        internal NNInfo(Vector3 position) { this.position = position; }
    }
}

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    void Awake() { active = this; }
    void OnDestroy() { if (active == this) active = null; }

    public void Scan() { }
    public void UpdateGraphs(GraphUpdateObject ob) { }
    public NNInfo GetNearest(Vector3 position) => new NNInfo(position);
}
