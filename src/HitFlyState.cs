/*
 * Knocked-airborne state. Start stops AI pathing, sets the ragdoll to DriveOff, empties the hands
 * and clears animator actions. Each frame it probes for ground under COMP. On the first hit it
 * waits 0.5 s, then stands up if still in HitFly.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

/// <summary>
/// 僵直(击飞)
/// </summary>
public class HitFlyState : LandState
{
    /// <summary>
    /// Set once ground is found, so only one DelayLieDown coroutine is started per knock.
    /// </summary>
    private bool _delayChange;

    public HitFlyState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override bool CanMove()
    {
        return false;
    }

    public override void End()
    {
    }

    public override void Init(string param)
    {
    }

    public override void Start()
    {
        base.Start();
        _delayChange = false;
        _ctrl.AIPath?.Stop();
        _ctrl.JointComp.ActivateRagdoll(_ctrl.JointComp.DriveOff);
        _ctrl.JointComp.ClearHand();

        _ctrl.AnimatorComp.NoAction();
    }

    public override void Update()
    {
        if (!LandCheck())
        {
            return;
        }
        _ctrl.AnimatorComp.NoAction();
        if (!_delayChange)
        {
            // The ray starts 0.5 units above COMP and reaches 1.7 down, detecting Ground layer up
            // to 1.2 units below COMP.
            if (Physics.Raycast(_ctrl.JointComp.COMP.position + Vector3.up * 0.5f, Vector3.down, 1.7f, 1 << LayerManager.Ground))
            {
                _ctrl.StartCoroutine(DelayLieDown());
            }
        }
    }

    private IEnumerator DelayLieDown()
    {
        _delayChange = true;
        yield return new WaitForSeconds(0.5f);
        // Another state may have taken over during the wait; only a fighter still in HitFly is
        // sent to StandUp.
        if (_ctrl.State == PlayerState.HitFly)
        {
            _ctrl.SetBalanceState(PlayerState.StandUp);
        }
    }
}
