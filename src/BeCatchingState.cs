/*
 * The state of a player being held by another: it can never move, the role stays animated while
 * others go ragdoll, and the role hears a grab sound on entry. Each landed frame the balance
 * component recovers quickly. The role plays struggle and move animations, while other players
 * play no action.
 */
using UnityEngine;

public class BeCatchingState : LandState
{
    public BeCatchingState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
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
        if (_ctrl.IsRole)
        {
            _ctrl.JointComp.DeactivateRagdoll();
        }
        else
        {
            _ctrl.JointComp.ActivateRagdoll(_ctrl.JointComp.DriveOff);
        }
        if (_ctrl.IsRole)
        {
            MgrMusic.Instance?.SoundPlayShot("Clip_BeCatch", MgrMusic.PlayType.Normal);
        }
    }


    public override void Update()
    {
        if (!LandCheck())
        {
            return;
        }
        // Fast recovery is paced by frame time and runs only after LandCheck passes.
        _ctrl.BalanceComp.FastResume(Time.deltaTime);
        if (_ctrl.IsRole)
        {
            _ctrl.AnimatorComp.Struggle(true);
            _ctrl.AnimatorComp.Move(true);
            return;
        }
        _ctrl.AnimatorComp.NoAction();
    }
}
