/*
 * Wraps the pathfinding AIPath agent for a FitnessPlayer. Init sets a max speed of 5, zero gravity
 * and a stopped state. SetDestination stores the stop distance, a one-shot callback and the
 * target, then unpauses the agent and requests a path. While the agent is stopped or has no
 * controller, Update and FinalizeMovement skip the base movement.
 */
using Pathfinding;
using UnityEngine;

public class AINodePath : AIPath
{
    Callback _reachEvent;
    FitnessPlayer _ctrl;
    
    public void Init(FitnessPlayer ctrl)
    {
        _ctrl = ctrl;
        maxSpeed = 5f;
        isStopped = true;
        gravity = Vector3.zero;
    }

    public void Stop()
    {
        isStopped = true;
    }

    public void SetDestination(Vector3 pos, float stopDis, Callback callBack)
    {
        endReachedDistance = stopDis; 
        _reachEvent = callBack;
        destination = pos;
        isStopped = false;
        SearchPath();
    }

    protected override void Update()
    {
        if (_ctrl == null || isStopped)
        {
            return;
        }
        base.Update();
    }

    public override void OnTargetReached()
    {
        base.OnTargetReached();

        if (_reachEvent != null)
        {
            _reachEvent();
            // The callback is cleared after firing, so a later arrival event cannot repeat it
            // until SetDestination stores a new one.
            _reachEvent = null;
        }
    }

    Vector3 Direction;
    void GoToNextPoint(Vector3 nextPosition)
    {
        Debug.Log(nextPosition + " ,, " + _ctrl.Trans.position);
        Direction = (nextPosition - _ctrl.Trans.position).normalized;
        _ctrl.Trans.position +=  maxSpeed * Time.deltaTime * Direction;
    }

    public override void FinalizeMovement(Vector3 nextPosition, Quaternion nextRotation)
    {
        if (isStopped)
        {
           return; 
        }
        base.FinalizeMovement(nextPosition, nextRotation);
    }
}
