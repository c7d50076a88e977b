/*
 * Runs a ragdoll fighter's armed stance. Start clears animator actions and launches DelayStart,
 * which waits briefly, raises the idle pose that matches the weapon's EquipAnimType, activates the
 * weapon and wires up attacks. The local player (IsRole) attacks through joystick touch-end
 * events. Other fighters attack when their Notify channel raises EquipCheck or EquipCheck2. Both
 * routes reach PlayAnim or PlayAtk2, which share the _nextUseTime cooldown. Update keeps balance,
 * stiffens joints for the weapon pose while grounded and picks targets; End reverses the setup and
 * drops the weapon when the last end parameter was "Drop".
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;


public class EquipState : BalanceState
{
    /// <summary>
    /// Earliest Time.time at which either attack may fire again. DelayStart resets it to 0, so the
    /// first attack after equipping is never held back.
    /// </summary>
    private float _nextUseTime;
    /// <summary>
    /// End parameter saved by OnEnd and read later by End. The only value End acts on is "Drop".
    /// </summary>
    private string _endParam;
    /// <summary>
    /// Handle to the running DelayStart coroutine, kept so End can stop it. Without this, a state
    /// that ends inside the 0.2–0.4 s delay would still raise the idle pose and subscribe input
    /// handlers after leaving.
    /// </summary>
    private IEnumerator _curYield;
    private WaitForEndOfFrame _waitFor;

    public EquipState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
    {
        _waitFor = new WaitForEndOfFrame();
    }

    /// <summary>
    /// Stores the parameter on top of the base handling. End then acts on whatever value was stored
    /// last.
    /// </summary>
    public override void OnEnd(string param)
    {
        base.OnEnd(param);
        _endParam = param;
    }

    public override void End()
    {
        // Stops a pending DelayStart. Removing a handler that was never added is a no-op for C#
        // events, so the unsubscriptions below are harmless even if DelayStart never reached its
        // subscriptions.
        if (_curYield != null)
        {
            _ctrl.StopCoroutine(_curYield);
        }

        // Clears every animator flag DelayStart, PlayAnim or PlayAtk2 may have set for this weapon
        // type, so no weapon pose or attack carries into the next state.
        switch (_ctrl.CurWpon.EquipAnimType)
        {
            case EquipAnim.SingleHand_Pan:
                _ctrl.AnimatorComp.SingleHandWponIdle(false);
                _ctrl.AnimatorComp.SingleHandWponAtk(false);
                _ctrl.AnimatorComp.SingleHandWponAtk2(false);
                break;
            case EquipAnim.TwoHands:
                _ctrl.AnimatorComp.TwoHandWponIdle(false);
                _ctrl.AnimatorComp.TwoHandWponAtk(false);
                _ctrl.AnimatorComp.TwoHandWponAtk2(false);
                break;
            case EquipAnim.SingleHand_Finger:
                _ctrl.AnimatorComp.SingleHandWponIdle_Finger(false);
                _ctrl.AnimatorComp.SingleHandWponAtk_Finger(false);
                _ctrl.AnimatorComp.SingleHandWponAtk_Finger2(false);
                break;
            case EquipAnim.Ranged:
                _ctrl.AnimatorComp.RangedWponIdle(false);
                _ctrl.AnimatorComp.RangedWponAtk(false);
                _ctrl.AnimatorComp.RangedWponAtk2(false);
                break;
        }
        _ctrl.AnimatorComp.WponCheckingDmg(false);

        if (_ctrl.IsRole)
        {
            JoystickManager.Instance.ThrowBtn.ActiveCollider(false, false);
        }

        // A blank or null parameter skips the block entirely.
        if (!string.IsNullOrWhiteSpace(_endParam))
        {
            if (_endParam.Equals("Drop"))
            {
                _ctrl.CurWpon.Drop();
            }

            // Cleared so that a later End with no new OnEnd does not drop the weapon a second
            // time.
            _endParam = "";
        }

        _ctrl.CanRotate = true;
        // Restores the head mass that DelayStart raised to 3 while armed.
        _ctrl.JointComp.Head.Rigid.mass = 1;
        if (!_ctrl.IsRole)
        {
            // Unregisters the same two handlers DelayStart registered for non-player fighters.
            _ctrl.Notify.release((ushort)NotifyType.EquipCheck, PlayAnim);
            _ctrl.Notify.release((ushort)NotifyType.EquipCheck2, PlayAtk2);
        }

        if (_ctrl.IsRole)
        {
            // Each -= here matches a += in DelayStart, so handlers do not pile up across repeated
            // equips.
            JoystickManager.Instance.KickBtn.onTouchEnd -= KickAtk_Equip;
            JoystickManager.Instance.KickBtn.ActiveCollider(false, false);
            JoystickManager.Instance.MoveJoy.onTouchEnd -= PlayAnim;
            JoystickManager.Instance.FightCommonBtn.onTouchEnd -= PlayAnim;
            JoystickManager.Instance.FightCommonBtn.ActiveCollider(false, false);
            
            JoystickManager.Instance.ThrowBtn.gameObject.SetActive(true);
            JoystickManager.Instance.ThrowBtn.ActiveCollider(false, false);
        }
    }

    protected override void OnStart()
    {
        
    }

    /// <summary>
    /// Resets ResumeTime and clears animator actions at once, then defers the rest to a coroutine
    /// started on the controller, because this state object is not itself a MonoBehaviour.
    /// </summary>
    public override void Start()
    {
        OnStart();
        
        _ctrl.BalanceComp.ResumeTime = 0;
        _ctrl.AnimatorComp.NoAction();
        _curYield = DelayStart();
        _ctrl.StartCoroutine(_curYield);
    }
    
    /// <summary>
    /// Waits before arming. TwoHands takes 0.2 s, raises its idle flag, then waits another 0.2 s
    /// (0.4 s in total). Other types wait 0.2 s. It then activates the weapon and hooks up input or
    /// notifications.
    /// </summary>
    private IEnumerator DelayStart()
    {
        if (_ctrl.CurWpon.EquipAnimType == EquipAnim.TwoHands)
        {
            yield return new WaitForSeconds(0.2f);
            _ctrl.AnimatorComp.TwoHandWponIdle(true);
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            yield return new WaitForSeconds(0.2f);
        }

        // Only the local player gets the kick button; the throw button is shown but its collider
        // is kept disabled.
        if (_ctrl.IsRole)
        {
            _ctrl.PointerComp.InitKickPointer(true);
            JoystickManager.Instance.KickBtn.onTouchEnd += KickAtk_Equip;
            JoystickManager.Instance.KickBtn.ActiveCollider(true, false);
            JoystickManager.Instance.ThrowBtn.gameObject.SetActive(true);
            JoystickManager.Instance.ThrowBtn.ActiveCollider(false, false);
        }
        
        // A new equip starts with no cooldown.
        _nextUseTime = 0;
        switch (_ctrl.CurWpon.EquipAnimType)
        {
            case EquipAnim.SingleHand_Pan:
                _ctrl.AnimatorComp.SingleHandWponIdle(true);
                break;
            case EquipAnim.TwoHands:
                _ctrl.AnimatorComp.TwoHandWponIdle(true);
                break;
            case EquipAnim.SingleHand_Finger:
                _ctrl.AnimatorComp.SingleHandWponIdle_Finger(true);
                break;
            case EquipAnim.Ranged:
                _ctrl.AnimatorComp.RangedWponIdle(true);
                break;
        }
        
        // The weapon object and its equipped-state collider are switched on only now, after the
        // delay.
        _ctrl.CurWpon.Active(true);
        _ctrl.CurWpon.ActiveCollider(WponState.Equiped);
        // A heavier head while armed; End puts it back to 1.
        _ctrl.JointComp.Head.Rigid.mass = 3;
        // Non-player fighters are driven by Notify events instead of joystick input.
        if (!_ctrl.IsRole)
        {
            _ctrl.Notify.add((ushort)NotifyType.EquipCheck, PlayAnim);
            _ctrl.Notify.add((ushort)NotifyType.EquipCheck2, PlayAtk2);
        }

        if (_ctrl.IsRole)
        {
            // Releasing the move joystick or the common fight button triggers the main attack.
            JoystickManager.Instance.MoveJoy.onTouchEnd += PlayAnim;
            JoystickManager.Instance.FightCommonBtn.onTouchEnd += PlayAnim;
            JoystickManager.Instance.FightCommonBtn.ActiveCollider(true, false);
        }
    }

    /// <summary>
    /// Kick-button handler. It turns the knob's offset into a ground-plane direction and switches
    /// to JumpKick. It is ignored while a skill is in use, while airborne, or while a catch, head
    /// attack or kick is already under way.
    /// </summary>
    public void KickAtk_Equip()
    {
        if (_ctrl.UsingSkill)
        {
            return;
        }

        // UI-space offset of the knob from the button centre; its x and y stand for world x and z.
        Vector3 dir = JoystickManager.Instance.KickBtn.fgImage.transform.position - JoystickManager.Instance.KickBtn.bgImage.transform.position;
        if (OnGround && !_ctrl.AnimatorComp.Params.Catch && !_ctrl.AnimatorComp.Params.HeadAtk && !_ctrl.AnimatorComp.Params.KickAtk
            && !_ctrl.AnimatorComp.CurState.Equals("KickAtk"))
        {
            // Example: an offset of (30, 40, 0) normalizes to (0.6, 0.8, 0) and maps to (0.6, 0,
            // 0.8).
            dir = dir.normalized;
            dir = new Vector3(dir.x, 0, dir.y);
            // A knob left at the centre gives a zero vector, so the body's flattened forward
            // direction is used instead.
            if (dir == Vector3.zero)
            {
                dir = _ctrl.Trans.forward;
                dir.y = 0;
            }

            // The direction travels as a '|'-separated string, which the JumpKick state receives
            // as its parameter.
            _ctrl.SetBalanceState(PlayerState.JumpKick, ValueParseTool.Vector3ToStr(dir, '|'));
        }
    }

    public override void Update()
    {
        // When LandCheck fails, the frame's balance, ragdoll and targeting work is skipped.
        if (!LandCheck())
        {
            return;
        }
        ResumePower();
        OnGround = CheckOnGround();
        if (Input.GetKeyUp(KeyCode.B))
        {
            _ctrl.CurWpon.Active(false);
        }
        if (Input.GetKeyUp(KeyCode.N))
        {
            _ctrl.CurWpon.Active(true);
        }

        // In the air, joints go limp with the DriveOff drive; on the ground SetRagdoll holds the
        // weapon pose.
        if (!OnGround)
        {
            _ctrl.JointComp.ActivateRagdoll(_ctrl.JointComp.DriveOff);
        }
        else
        {
            SetRagdoll();
        }
        
        // Targeting runs only while the game mode is in its Start state, or in a scene named
        // "Test".
        if (GameModeManager.Instance.GameMode.ModeState1 == GameModeBase.ModeState.Start || SceneManager.GetActiveScene().name.Equals("Test"))
        {
            if (!_ctrl.IsRole)
            {
                // Random.Range(1, 101) on ints yields 1 to 100, so the local player is picked with
                // AILevel*2 percent chance. AILevel 25 gives 50%; 50 or more always picks the
                // player.
                if (_ctrl.AILevel * 2 >= UnityEngine.Random.Range(1, 101))
                {
                    _ctrl.Target = PlayerCtrl.Role;
                }
                else
                {
                    _ctrl.Target = PlayerManager.Instance.GetNearPlayer(_ctrl.JointComp.COMP, _ctrl.JointComp.Root.trans);
                }

                if (_ctrl.Target != null)
                {
                    _ctrl.TargetDisSqrt = Vector3.SqrMagnitude(_ctrl.Target.Trans.position - _ctrl.Trans.position);
                }
            }
            else
            {
                // The local player looks only within 2.5 units. If the nearest one is lying down,
                // the weapon is hidden and the state returns to Balance, unless a head attack is
                // playing.
                PlayerCtrl _target = PlayerManager.Instance.GetNearPlayer(_ctrl.JointComp.COMP, _ctrl.JointComp.Root.trans, 2.5f);
                if (_target != null)
                {
                    _ctrl.Target = _target;
                    if (!string.IsNullOrWhiteSpace(_ctrl.AnimatorComp.CurState) && !_ctrl.AnimatorComp.CurState.Equals("HeadAtk")
                        && _target.State == PlayerState.LieDown)
                    {
                        _ctrl.CurWpon.Active(false);
                        _ctrl.SetBalanceState(PlayerState.Balance);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Main attack. It fires only in the Start mode state or the "Test" scene, with a non-blank
    /// animator state that is not SHWponAtk or THWponAtk, and once the cooldown has passed.
    /// </summary>
    private void PlayAnim()
    {
        if (GameModeManager.Instance.GameMode.ModeState1 == GameModeBase.ModeState.Start || SceneManager.GetActiveScene().name.Equals("Test"))
        {
            if (!string.IsNullOrWhiteSpace(_ctrl.AnimatorComp.CurState) && !_ctrl.AnimatorComp.CurState.Equals("SHWponAtk")
                                                                           && !_ctrl.AnimatorComp.CurState.Equals("THWponAtk")
                                                                           && Time.time >= _nextUseTime)
            {
                if (_ctrl.IsRole)
                {
                    // For the local player, turns the root joint toward the nearest fighter within
                    // 12 units, keeping only the horizontal direction.
                    PlayerCtrl _target = PlayerManager.Instance.GetNearPlayer(_ctrl.JointComp.COMP, _ctrl.JointComp.Root.trans, 12);
                    if (_target != null)
                    {
                        Vector3 dir = (_target.Trans.position - _ctrl.Trans.position).normalized;
                        dir.y = 0;
                        Quaternion tarRota  = Quaternion.LookRotation(dir);
                        // Copies the x component of the joint's current target rotation into the
                        // new rotation before it is inverted and applied.
                        tarRota.x = _ctrl.JointComp.Root.Joint.targetRotation.x;
                        _ctrl.JointComp.Root.Joint.targetRotation = Quaternion.Inverse(tarRota);
                    }
                }
                
                // The cooldown comes from the weapon: with UseCd 0.8 at Time.time 10, the next
                // attack is allowed at 10.8.
                _nextUseTime = Time.time + _ctrl.CurWpon.UseCd;
                switch (_ctrl.CurWpon.EquipAnimType)
                {
                    case EquipAnim.SingleHand_Pan:
                        _ctrl.AnimatorComp.SingleHandWponAtk(true);
                        break;
                    case EquipAnim.TwoHands:
                        _ctrl.AnimatorComp.TwoHandWponAtk(true);
                        break;
                    case EquipAnim.SingleHand_Finger:
                        _ctrl.AnimatorComp.SingleHandWponAtk_Finger(true);
                        break;
                    case EquipAnim.Ranged:
                        _ctrl.AnimatorComp.RangedWponAtk(true);
                        break;
                }

                if (_ctrl.IsRole)
                {
                    _ctrl.CurWpon.PlayAttackClip();
                }
            }
        }
    }

    /// <summary>
    /// Second attack, gated exactly like PlayAnim but with a fixed 1-second cooldown. Because it
    /// writes the same _nextUseTime, it also delays PlayAnim.
    /// </summary>
    private void PlayAtk2()
    {
        if (GameModeManager.Instance.GameMode.ModeState1 == GameModeBase.ModeState.Start || SceneManager.GetActiveScene().name.Equals("Test"))
        {
            if (!string.IsNullOrWhiteSpace(_ctrl.AnimatorComp.CurState) && !_ctrl.AnimatorComp.CurState.Equals("SHWponAtk")
                                                                           && !_ctrl.AnimatorComp.CurState.Equals("THWponAtk")
                                                                           && Time.time >= _nextUseTime)
            {
                if (_ctrl.IsRole)
                {
                    PlayerCtrl _target = PlayerManager.Instance.GetNearPlayer(_ctrl.JointComp.COMP, _ctrl.JointComp.Root.trans, 12);
                    if (_target != null)
                    {
                        Vector3 dir = (_target.Trans.position - _ctrl.Trans.position).normalized;
                        dir.y = 0;
                        Quaternion tarRota  = Quaternion.LookRotation(dir);
                        tarRota.x = _ctrl.JointComp.Root.Joint.targetRotation.x;
                        _ctrl.JointComp.Root.Joint.targetRotation = Quaternion.Inverse(tarRota);
                    }
                }
                
                _nextUseTime = Time.time + 1;
                switch (_ctrl.CurWpon.EquipAnimType)
                {
                    case EquipAnim.SingleHand_Pan:
                        _ctrl.AnimatorComp.SingleHandWponAtk2(true);
                        break;
                    case EquipAnim.TwoHands:
                        _ctrl.AnimatorComp.TwoHandWponAtk2(true);
                        break;
                    case EquipAnim.SingleHand_Finger:
                        _ctrl.AnimatorComp.SingleHandWponAtk_Finger2(true);
                        break;
                    case EquipAnim.Ranged:
                        _ctrl.AnimatorComp.RangedWponAtk(true);
                        break;
                }

                if (_ctrl.IsRole)
                {
                    _ctrl.CurWpon.PlayAttackClip();
                }
            }
        }
    }

    /// <summary>
    /// Grounded only; with a weapon present, the weapon's own CanMove must also allow it.
    /// </summary>
    public override bool CanMove()
    {
        if (!_ctrl.CurWpon)
        {
            return OnGround;
        }
        return OnGround && _ctrl.CurWpon.CanMove;
    }

    /// <summary>
    /// Sets grounded joint drives. Root, head and body use the Wpon drive, and the legs and feet
    /// use CoreStiffness. The arms depend on the weapon type: CoreStiffness for TwoHands, BalanceOn
    /// for the single-hand types (Finger also covers the right hand), and Wpon for Ranged.
    /// </summary>
    private void SetRagdoll()
    {
        _ctrl.JointComp.Root.Joint.angularXDrive = _ctrl.JointComp.Wpon;
        _ctrl.JointComp.Root.Joint.angularYZDrive = _ctrl.JointComp.Wpon;
        _ctrl.JointComp.Head.Joint.angularXDrive = _ctrl.JointComp.Wpon;
        _ctrl.JointComp.Head.Joint.angularYZDrive = _ctrl.JointComp.Wpon;
        _ctrl.JointComp.Body.Joint.angularXDrive = _ctrl.JointComp.Wpon;
        _ctrl.JointComp.Body.Joint.angularYZDrive = _ctrl.JointComp.Wpon;


        // An EquipAnimType outside these four cases leaves the arm drives as they were.
        switch (_ctrl.CurWpon.EquipAnimType)
        {
            case EquipAnim.TwoHands:
                _ctrl.JointComp.UpperArm_R.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
                _ctrl.JointComp.UpperArm_R.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;
                _ctrl.JointComp.LowerArm_R.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
                _ctrl.JointComp.LowerArm_R.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;

                _ctrl.JointComp.UpperArm_L.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
                _ctrl.JointComp.UpperArm_L.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;
                _ctrl.JointComp.LowerArm_L.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
                _ctrl.JointComp.LowerArm_L.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;
                break;
            case EquipAnim.SingleHand_Pan:
                _ctrl.JointComp.UpperArm_R.Joint.angularXDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.UpperArm_R.Joint.angularYZDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.LowerArm_R.Joint.angularXDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.LowerArm_R.Joint.angularYZDrive = _ctrl.JointComp.BalanceOn;

                _ctrl.JointComp.UpperArm_L.Joint.angularXDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.UpperArm_L.Joint.angularYZDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.LowerArm_L.Joint.angularXDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.LowerArm_L.Joint.angularYZDrive = _ctrl.JointComp.BalanceOn;
                break;
            case EquipAnim.SingleHand_Finger:
                _ctrl.JointComp.UpperArm_R.Joint.angularXDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.UpperArm_R.Joint.angularYZDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.LowerArm_R.Joint.angularXDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.LowerArm_R.Joint.angularYZDrive = _ctrl.JointComp.BalanceOn;

                _ctrl.JointComp.UpperArm_L.Joint.angularXDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.UpperArm_L.Joint.angularYZDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.LowerArm_L.Joint.angularXDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.LowerArm_L.Joint.angularYZDrive = _ctrl.JointComp.BalanceOn;

                _ctrl.JointComp.Hand_R.Joint.angularXDrive = _ctrl.JointComp.BalanceOn;
                _ctrl.JointComp.Hand_R.Joint.angularYZDrive = _ctrl.JointComp.BalanceOn;
                break;
            case EquipAnim.Ranged:
                _ctrl.JointComp.UpperArm_R.Joint.angularXDrive = _ctrl.JointComp.Wpon;
                _ctrl.JointComp.UpperArm_R.Joint.angularYZDrive = _ctrl.JointComp.Wpon;
                _ctrl.JointComp.LowerArm_R.Joint.angularXDrive = _ctrl.JointComp.Wpon;
                _ctrl.JointComp.LowerArm_R.Joint.angularYZDrive = _ctrl.JointComp.Wpon;

                _ctrl.JointComp.UpperArm_L.Joint.angularXDrive = _ctrl.JointComp.Wpon;
                _ctrl.JointComp.UpperArm_L.Joint.angularYZDrive = _ctrl.JointComp.Wpon;
                _ctrl.JointComp.LowerArm_L.Joint.angularXDrive = _ctrl.JointComp.Wpon;
                _ctrl.JointComp.LowerArm_L.Joint.angularYZDrive = _ctrl.JointComp.Wpon;
                _ctrl.JointComp.Hand_R.Joint.angularXDrive = _ctrl.JointComp.Wpon;
                _ctrl.JointComp.Hand_R.Joint.angularYZDrive = _ctrl.JointComp.Wpon;
                break;
        }


        _ctrl.JointComp.UpperLeg_R.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.UpperLeg_R.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.LowerLeg_R.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.LowerLeg_R.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.UpperLeg_L.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.UpperLeg_L.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.LowerLeg_L.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.LowerLeg_L.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;

        _ctrl.JointComp.Foot_R.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.Foot_R.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.Foot_L.Joint.angularXDrive = _ctrl.JointComp.CoreStiffness;
        _ctrl.JointComp.Foot_L.Joint.angularYZDrive = _ctrl.JointComp.CoreStiffness;
    }
}
