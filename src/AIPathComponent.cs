/*
 * Moves a PlayerCtrl's physics body toward a destination in one of two modes. With A*, the base
 * AIPath plans and steps the path, but FinalizeMovement hands each step to GoToNextPoint, which
 * turns the root joint and sets the root Rigidbody velocity. Without A*, SimpleMove makes Update
 * steer straight at destination every frame and skips the base FixedUpdate. In both modes the
 * stored callback runs once on arrival and is then cleared, and while CanMove is false the move
 * animation is turned off instead.
 */
using Pathfinding;
using UnityEngine;

public class AIPathComponent : AIPath
{
    Callback _reachEvent;
    PlayerCtrl _ctrl;
    Vector3 Direction; 
    public bool SimpleMove;

    public void Init(PlayerCtrl ctrl)
    {
        _ctrl = ctrl;
        // Effective speed is base speed scaled by the bonus; e.g. CurSpeed 4 with AddSpeedPercent
        // 0.25 gives 4 × 1.25 = 5.
        maxSpeed = _ctrl.CurSpeed* (1 + _ctrl.AddSpeedPercent);
        isStopped = true;
    }
    
    public void Stop()
    {
        SimpleMove = false;
    }

    public void SetDesination_UnSearch(Vector3 nextPosition)
    {
        if (!_ctrl.CanMove)
        {
            _ctrl.AnimatorComp.Move(false);
            return;
        }
        // isStopped is set so FinalizeMovement returns early while the straight-line mode drives
        // the body from Update.
        isStopped = true;
        SimpleMove = true;
    }

    public void SetDestination(bool needAstar,Vector3 pos, float stopDis, Callback callBack)
    {
        endReachedDistance = stopDis;
        _reachEvent = callBack;
        destination = pos;

        if (needAstar)
        {
            SimpleMove = false;
            isStopped = false;
            SearchPath();
        }
        else
        {
            SetDesination_UnSearch(pos);
        }
    }

    protected override void Update()
    {
        if (_ctrl == null)
        {
            return;
        }
        base.Update();
        
        // Recomputed every frame so speed bonuses that change after Init take effect.
        maxSpeed = _ctrl.CurSpeed * (1 + _ctrl.AddSpeedPercent);
        if (!_ctrl.CanMove)
        {
            _ctrl.AnimatorComp.Move(false);
            return;
        }

        if (SimpleMove)
        {
            GoToNextPoint(destination);
            // Compares squared XZ distance with the squared stop distance, so no square root is
            // taken; e.g. stopDis 2 fires once the squared flat distance is 4 or less.
            if (_reachEvent!=null&& FightTool.GetDisSqrXZ(_ctrl.Trans.position, destination) <= Mathf.Pow(endReachedDistance,2) )
            {
                _reachEvent();
                _reachEvent = null;
            }
        }
    }

    public override void OnTargetReached()
    {
        base.OnTargetReached();

        if (_reachEvent!=null)
        {
            _reachEvent();
            _reachEvent = null;
        }
    }

    void GoToNextPoint(Vector3 nextPosition)
    {
        _ctrl.AnimatorComp.Move(true);

        Direction = (nextPosition - _ctrl.Trans.position).normalized;
        // The vertical part is replaced by 1 − SlopeDir.y, so after this line Direction is
        // generally not unit length.
        Direction.y = 1 - _ctrl.SlopeDir.y;
        if (Direction != Vector3.zero)
        {
            // The joint's target rotation is set toward the inverse of the look rotation, eased by
            // 20 × deltaTime each call.
            Quaternion nextQuaternion = Quaternion.Inverse(Quaternion.LookRotation(Direction));
            _ctrl.JointComp.Root.Joint.targetRotation = Quaternion.Lerp(_ctrl.JointComp.Root.Joint.targetRotation,nextQuaternion, 20* Time.deltaTime);
        }
        // The current vertical velocity is kept in the target, and the lerp factor 0.8 moves 80%
        // of the way to it on each call.
        _ctrl.JointComp.Root.Rigid.velocity = Vector3.Lerp(_ctrl.JointComp.Root.Rigid.velocity, Direction * _ctrl.CurSpeed * (1 + _ctrl.AddSpeedPercent) + new Vector3(0, _ctrl.JointComp.Root.Rigid.velocity.y, 0), 0.8f);
    }

    protected override void FixedUpdate()
    {
        if (_ctrl == null)
        {
            return;
        }
        if (!SimpleMove)
        {
            base.FixedUpdate();
        }
    }

    public override void FinalizeMovement(Vector3 nextPosition,Quaternion nextRotation)
    {
        if (!_ctrl.CanMove || isStopped || reachedEndOfPath)
        {
            _ctrl.AnimatorComp.Move(false);
            return;
        }
        GoToNextPoint(nextPosition);
    }
}
