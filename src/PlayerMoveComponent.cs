/*
 * Turns joystick input into movement for the role. Init subscribes to the move joystick, and each
 * move sets the root rigidbody's velocity and facing relative to the camera's yaw. Releasing the
 * stick stops the move animation and, depending on the state, speeds up recovery or adds struggle
 * force. MoveToTarget and StopAutoMove hand movement over to AIPath and take it back.
 */
using UnityEngine;
using MovementEffects;
using DG.Tweening;
using GameScript;

public class PlayerMoveComponent
{
    Vector3 Direction;
    PlayerCtrl _ctrl;

    public void Init(PlayerCtrl ctrl)
    {
        _ctrl = ctrl;
        JoystickManager.Instance.MoveJoy.onMove += OnJoystickMove;
        JoystickManager.Instance.MoveJoy.onTouchEnd += OnTouchEnd;
        JoystickManager.Instance.MoveJoy.onDragEnd += OnDragEnd;
    }

    /// <summary>
    /// Ignored when the state forbids moving or a skill is active. The stick direction is
    /// normalised and rotated by the camera's yaw, so yaw 90 with stick (0, 1) moves along world
    /// +X. Velocity is WindVel plus that direction times CurSpeed*(1+AddSpeedPercent), with the
    /// rigidbody's own vertical velocity added on top.
    /// </summary>
    private void OnJoystickMove(Vector2 dir)
    {
        if (!_ctrl.CanMove || _ctrl.UsingSkill)
        {
            return;
        }
        _ctrl.AnimatorComp.Move(true);
        dir = dir.normalized;
        Direction = Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0) * new Vector3(dir.x, 1 - _ctrl.SlopeDir.y, dir.y);

        _ctrl.JointComp.Root.Rigid.velocity = _ctrl.WindVel + Direction * _ctrl.CurSpeed*(1+_ctrl.AddSpeedPercent) + new Vector3(0, _ctrl.JointComp.Root.Rigid.velocity.y, 0);
        if (_ctrl.CanRotate)
        {
            Quaternion playerRot = Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0) * Quaternion.LookRotation(new Vector3(dir.x, 0, dir.y));
            playerRot.x = _ctrl.JointComp.Root.Joint.targetRotation.x;//无法通过刚体来改变X轴的旋转
            _ctrl.JointComp.Root.Joint.targetRotation = Quaternion.Inverse(playerRot);
        }

    }

    /// <summary>
    /// Needs AIPath on the root; it asks AIPath to stop 0.5 short of the target's body and passes
    /// callBack along to it.
    /// </summary>
    public void MoveToTarget(PlayerCtrl target, Callback callBack)
    {
        _ctrl.AnimatorComp.Catch(true);
        _ctrl.AIPath.enabled = true;
        _ctrl.AIPath.SetDestination(false, target.JointComp.COMP.position, StopingDistance, callBack);
    }

    public void StopAutoMove()
    {
        _ctrl.UsingSkill = false;
        _ctrl.AIPath.Stop();
        _ctrl.AIPath.enabled = false;
    }

    const float StopingDistance = 0.5f;
    private void OnDragEnd()
    {
        _ctrl.AnimatorComp.Move(false);
    }

    /// <summary>
    /// Releasing the stick in LieDown calls FastResume with 0.3, and in BalanceButBeCatching each
    /// release adds struggle force; in Catching the release only stops the move animation.
    /// </summary>
    private void OnTouchEnd()
    {
        _ctrl.AnimatorComp.Move(false);
        if (_ctrl.State == PlayerState.Catching)
        {
            return;
        }
        if (_ctrl.State == PlayerState.LieDown)
        {
            _ctrl.BalanceComp.FastResume(ResumeTime);
        }
        else
        if (_ctrl.State == PlayerState.BalanceButBeCatching)
        {
            _ctrl.BalanceComp.AddStruggleForce();
        }
    }

    const float ResumeTime = 0.3f;

}
