/*
 * The grounded standing state, where a player can punch, grab, kick and heavy-punch. On entry, a
 * player holding a weapon is sent straight to Equip unless it has just come from Equip. Otherwise,
 * for the role, entry hooks the button handlers that End later removes. Each landed frame it
 * recovers power, switches between ragdoll and animated drive depending on ground contact, and
 * sets the Punch and Catch animator flags: AI players pick a target and punch within range, and
 * the role reacts to whoever is near it.
 */
using UnityEngine;

public class BalanceState : LandState
{
    private RaycastHit _hit;

    public bool OnGround { get; protected set; }

    public BalanceState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override bool CanMove()
    {
        // The value comes from the ground check in Update, so it stays false until the first
        // Update that passes LandCheck.
        return OnGround;
    }

    public override void End()
    {
        // These lines undo the subscriptions made in Start, so handlers do not pile up when the
        // state is re-entered; removing a handler that was never added, as when Start redirected
        // to Equip, is a no-op for C# events.
        if (_ctrl.IsRole)
        {
            JoystickManager.Instance.FightCommonBtn.onTouchEnd -= SetToHeavyPunch;
            JoystickManager.Instance.KickBtn.onTouchEnd -= KickAtk;
            JoystickManager.Instance.KickBtn.ActiveCollider(false);
            JoystickManager.Instance.FightCommonBtn.ActiveCollider(false);
            JoystickManager.Instance.ThrowBtn.ActiveCollider(false);
            JoystickManager.Instance.MoveJoy.onTouchEnd -= SetToHeavyPunch;
            _ctrl.PointerComp.InitKickPointer(false);
        }
    }

    public override void Init(string param)
    {
    }

    protected override void OnStart()
    {
    }

    public override void Start()
    {
        base.Start();
        _ctrl.BalanceComp.ResumeTime = 0;
        // The PreState check stops entry from coming back from Equip and redirecting straight to
        // Equip again; Update can still redirect later.
        if (_ctrl.PreState != PlayerState.Equip)
        {
            if (_ctrl.CurWpon != null)
            {
                _ctrl.SetBalanceState(PlayerState.Equip);
                return;
            }
        }
        if (_ctrl.IsRole)
        {
            JoystickManager.Instance.FightCommonBtn.onTouchEnd += SetToHeavyPunch;
            // Letting go of the move joystick also triggers a heavy punch.
            JoystickManager.Instance.MoveJoy.onTouchEnd += SetToHeavyPunch;
            JoystickManager.Instance.KickBtn.onTouchEnd += KickAtk;
            _ctrl.PointerComp.InitKickPointer(true);
            JoystickManager.Instance.FightCommonBtn.ActiveCollider(true);
            JoystickManager.Instance.KickBtn.ActiveCollider(true);
            JoystickManager.Instance.ThrowBtn.ActiveCollider(false);
        }
    }

    public override void Update()
    {
        // When LandCheck fails, none of the work below runs this frame.
        if (!LandCheck())
        {
            return;
        }
        ResumePower();
        OnGround = CheckOnGround();
        // Off the ground the body goes ragdoll with the DriveOff drive; on the ground it returns
        // to animated control.
        if (!OnGround)
        {
            _ctrl.JointComp.ActivateRagdoll(_ctrl.JointComp.DriveOff);
        }
        else
        {
            _ctrl.JointComp.DeactivateRagdoll();
        }
        // In guide modes, AI players stop here, so they get no targeting and their Struggle and
        // KickAtk flags are not cleared.
        if (GameModeManager.Instance.Mode == GameModeType.Guide || GameModeManager.Instance.Mode == GameModeType.GuideWpon)
        {
            if (!_ctrl.IsRole)
            {
                return;
            }
        }
        // Targeting runs only while the mode is in its Start state or when there is no fight UI.
        // Otherwise the player either goes to Equip or has Punch and Catch cleared.
        if (GameModeManager.Instance.GameMode.ModeState1 == GameModeBase.ModeState.Start || FightUIMgr.instance == null)
        {
            if (!_ctrl.IsRole)
            {
                // There is an AILevel*2 percent chance, rolled every frame, to target the role;
                // Random.Range(1, 101) yields 1..100. With AILevel 10, rolls 1..20 pass (20%); any
                // other roll takes the nearest player within 999.
                if (_ctrl.AILevel* 2 >= Random.Range(1, 101))
                {
                    _ctrl.Target = PlayerCtrl.Role;
                }
                else
                {
                    _ctrl.Target= PlayerManager.Instance.GetNearPlayer(_ctrl.JointComp.COMP, _ctrl.JointComp.Root.trans, 999, false);
                }
                if (_ctrl.Target != null)
                {
                    _ctrl.TargetDisSqrt = (_ctrl.Target.Trans.position - _ctrl.Trans.position).sqrMagnitude;
                    // Comparing the squared distance with 9 means punching within 3 units without
                    // taking a square root.
                    if (_ctrl.TargetDisSqrt <= 9 && PlayerStateCheck.CanBePunch(_ctrl))
                    {
                        _ctrl.AnimatorComp.Punch(true);
                        _ctrl.AnimatorComp.Catch(false);
                    }
                }
            }
            else
            {
                PlayerCtrl nearPlayer = PlayerManager.Instance.GetNearPlayer(_ctrl.JointComp.COMP, _ctrl.JointComp.Root.trans, 2.5f, false);
                if(_ctrl.State == PlayerState.Balance && nearPlayer!=null)
                {
                    _ctrl.Target = nearPlayer;
                    // If the animator state is empty or HeadAtk, the flags are left as they are.
                    if (!string.IsNullOrWhiteSpace(_ctrl.AnimatorComp.CurState)&& !_ctrl.AnimatorComp.CurState.Equals("HeadAtk"))
                    {
                        // A neighbour lying down is grabbed instead of punched.
                        if(nearPlayer.State == PlayerState.LieDown)
                        {
                            _ctrl.AnimatorComp.Punch(false);
                            _ctrl.AnimatorComp.Catch(true);
                        }
                        else
                        {
                            _ctrl.AnimatorComp.Punch(false);
                            _ctrl.AnimatorComp.Catch(false);
                            if (_ctrl.CurWpon != null)
                            {
                                _ctrl.SetBalanceState(PlayerState.Equip);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    _ctrl.AnimatorComp.Punch(false);
                    _ctrl.AnimatorComp.Catch(false);
                    if (_ctrl.CurWpon != null)
                    {
                        _ctrl.SetBalanceState(PlayerState.Equip);
                        return;
                    }
                }
            }
        }
        else
        {
            if (_ctrl.CurWpon != null)
            {
                _ctrl.SetBalanceState(PlayerState.Equip);
                return;
            }
            _ctrl.AnimatorComp.Punch(false);
            _ctrl.AnimatorComp.Catch(false);
        }
        // Every path that does not return early clears Struggle and KickAtk each frame.
        _ctrl.AnimatorComp.Struggle(false);
        _ctrl.AnimatorComp.KickAtk(false);        
    }

    public void KickAtk()
    {
        if (_ctrl.UsingSkill)
        {
            return;
        }
        // The kick direction is the offset of the kick button's knob from its base, in screen x/y.
        var dir = JoystickManager.Instance.KickBtn.fgImage.transform.position - JoystickManager.Instance.KickBtn.bgImage.transform.position;
        if (OnGround && !_ctrl.AnimatorComp.Params.Catch && !_ctrl.AnimatorComp.Params.HeadAtk && !_ctrl.AnimatorComp.Params.KickAtk && !_ctrl.AnimatorComp.CurState.Equals("KickAtk"))
        {
            dir.Normalize();
            // Screen y becomes world z after normalising: a knob offset of (3,4,0) becomes
            // (0.6,0.8,0) and then (0.6,0,0.8).
            dir = new Vector3(dir.x, 0, dir.y);
            // Normalising a zero offset leaves it at zero, so a centred knob kicks along the
            // flattened facing direction instead.
            if (dir == Vector3.zero)
            {
                dir = _ctrl.Trans.forward;
                dir.y = 0;
            }
            // The direction reaches JumpKick as its string parameter.
            _ctrl.SetBalanceState(PlayerState.JumpKick,ValueParseTool.Vector3ToStr(dir));
        }
    }

    public void SetToHeavyPunch()
    {
        if (_ctrl.UsingSkill)
        {
            return;
        }
        // Nothing happens while Catch, HeadAtk or KickAtk is set; otherwise Punch is cleared
        // before the state switches.
        if(!_ctrl.AnimatorComp.Params.Catch && !_ctrl.AnimatorComp.Params.HeadAtk && !_ctrl.AnimatorComp.Params.KickAtk)
        {
            _ctrl.AnimatorComp.Punch(false);
            _ctrl.SetBalanceState(PlayerState.HeavyPunch);
        }
    }
}
