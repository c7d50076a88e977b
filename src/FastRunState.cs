/*
 * Sprint state for a ragdoll fighter. Init lazily fetches a smoke effect, from GamePool when
 * present or else through AddressableLoader. FxOnLoaded parents it under COMP and shows it only if
 * the fighter is still sprinting. Start sends an armed fighter that did not come from Equip back
 * to Equip. Otherwise it clears combat animator flags, starts the run animation and, for the local
 * player, binds kick and head-attack input that End unbinds. Update drops to Balance when airborne
 * with power left and handles targeting: the player aborts near a lying fighter, and AI fighters
 * punch when close.
 */
using DG.Tweening;
using System.Collections;

using UnityEngine;
using UnityEngine.AI;

using UnityEngine.SceneManagement;

/// <summary>
/// 冲刺
/// </summary>
public class FastRunState : LandState
{
    /// <summary>
    /// Loaded asynchronously, so it stays null until FxOnLoaded runs; Start shows it only if it is
    /// already present.
    /// </summary>
    private GameObject _smokeFx;
    private bool OnGround;
    private RaycastHit _hit;
    private Vector3 _dir;
    /// <summary>
    /// Set by Check once a head attack is launched; while true, CanMove reports false.
    /// </summary>
    private bool _fire;
    /// <summary>
    /// Reach in units for Check's sphere cast and distance test.
    /// </summary>
    protected float HeadAtkDistance = 4;
    /// <summary>
    /// Largest angle in degrees between facing and target that still turns the body toward the
    /// target.
    /// </summary>
    protected float HeadAtkAngle = 60;

    public FastRunState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override bool CanMove()
    {
        return !_fire;
    }

    public override void End()
    {

        // Hides the smoke through a mode timer with a delay of 600 instead of hiding it at once.
        TimerSystem.Inst.AddModeTimer(600, () => { _smokeFx.SetActive(false); }, true);

        _ctrl.AnimatorComp.FastMove(false);
        if (_ctrl.IsRole)
        {
            MgrMusic.Instance?.PauseClip(MgrMusic.Clip.Clip_Running);
            JoystickManager.Instance.KickBtn.onTouchEnd -= Kick;
            JoystickManager.Instance.FightCommonBtn.onTouchEnd -= HeadAtk;
            JoystickManager.Instance.MoveJoy.onTouchEnd -= HeadAtk;
            JoystickManager.Instance.KickBtn.ActiveCollider(false, false);
            JoystickManager.Instance.FightCommonBtn.ActiveCollider(false, false);

            _ctrl.PointerComp.InitKickPointer(false);
        }
    }

    public override void Init(string param)
    {

        // Loads the effect only once; later Inits reuse the same object.
        if (_smokeFx == null)
        {
            if (GamePool.Ins)
            {
                GamePool.Ins.GetGO("RunSmoke", FxOnLoaded, GamePool.PoolType.Prefab);
            }
            else
                AddressableLoader.Load<GameObject>("RunSmoke", FxOnLoaded);
        }
    }

    private void FxOnLoaded(GameObject _fx)
    {
        _fx.transform.parent = _ctrl.JointComp.COMP;
        _fx.transform.localPosition = Vector3.zero + Vector3.down * 0.75f;
        // The load may finish after the sprint ended, so the effect is shown only if the state is
        // still FastRun.
        if (_ctrl.State == PlayerState.FastRun)
        {
            _fx.SetActive(true);
        }
        else
        {
            _fx.SetActive(false);
        }

        _smokeFx = _fx;
    }

    public override void Start()
    {
        base.Start();
        // Holding a weapon and arriving from any state other than Equip redirects to Equip and
        // skips the sprint setup.
        if (_ctrl.PreState != PlayerState.Equip && _ctrl.CurWpon != null)
        {
            _ctrl.SetBalanceState(PlayerState.Equip, null);
            return;
        }

        _fire = false;

        _ctrl.AnimatorComp.Punch(false);
        _ctrl.AnimatorComp.Catch(false);
        _ctrl.AnimatorComp.Catching(false);
        _ctrl.AnimatorComp.Throw(false);
        _ctrl.AnimatorComp.Struggle(false);
        _ctrl.AnimatorComp.HeadAtk(false);

        _ctrl.AnimatorComp.FastMove(true);

        if (_smokeFx)
        {
            _smokeFx.SetActive(true);
        }

        if (_ctrl.IsRole)
        {
            MgrMusic.Instance?.SoundPlayShot(MgrMusic.Clip.Clip_Running, MgrMusic.PlayType.Normal, 1);
            JoystickManager.Instance.KickBtn.onTouchEnd += Kick;
            JoystickManager.Instance.MoveJoy.onTouchEnd += HeadAtk;
            JoystickManager.Instance.FightCommonBtn.onTouchEnd += HeadAtk;
            JoystickManager.Instance.KickBtn.ActiveCollider(true, false);
            JoystickManager.Instance.FightCommonBtn.ActiveCollider(true, false);

            _ctrl.PointerComp.InitKickPointer(true);
        }
    }

    private void Kick()
    {
        _ctrl.AnimatorComp.FastMove(false);
        // Kicking is handed to the controller's balance state after the run animation is switched
        // off.
        _ctrl._balanceState.KickAtk();
    }

    public override void Update()
    {
        if (!LandCheck())
        {
            return;
        }
        ResumePower();

        OnGround = PlayerStateCheck.IsOnGround(_ctrl);
        // Off the ground, the sprint ends into Balance only while power remains; with no power,
        // the state stays and only this frame's work is skipped.
        if (!OnGround)
        {
            if (_ctrl.BalanceComp.Power > 0)
            {
                _ctrl.SetBalanceState(PlayerState.Balance);
            }

            return;
        }

        if (_ctrl.IsRole)
        {
            PlayerCtrl _target = PlayerManager.Instance.GetNearPlayer(_ctrl.JointComp.COMP, _ctrl.JointComp.Root.trans, 2.5f);
            if (_target != null)
            {
                _ctrl.Target = _target;
                if (!string.IsNullOrWhiteSpace(_ctrl.AnimatorComp.CurState) && !_ctrl.AnimatorComp.CurState.Equals("HeadAtk")
                                                                               && !_ctrl.AnimatorComp.CurState.Equals("KickAtk") && _ctrl.BalanceComp.
                                                                               Power > 0 && _target.State == PlayerState.LieDown)
                {
                    _ctrl.SetBalanceState(PlayerState.Balance);
                }
            }
        }
        else
        {
            if (GameModeManager.Instance.GameMode.ModeState1 == GameModeBase.ModeState.Start || FightUIMgr.instance == null)
            {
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
                    // The squared distance limit of 9 means 3 units: a target at (2, 0, 2) gives 8
                    // and allows the punch.
                    if (_ctrl.TargetDisSqrt <= 9)
                    {
                        if (PlayerStateCheck.CanBePunch(_ctrl))
                        {
                            _ctrl.AnimatorComp.Punch(true);
                            _ctrl.AnimatorComp.Catch(false);
                        }
                    }
                }
            }
        }

        _ctrl.JointComp.DeactivateRagdoll();
    }

    /// <summary>
    /// Casts a 0.5-radius sphere forward up to HeadAtkDistance. A hit on another fighter's Player
    /// or PlayerBody layer launches a head attack. The body first turns toward that fighter if it
    /// is within 4 flat units and 60 degrees of forward.
    /// </summary>
    private void Check()
    {
        _dir = _ctrl.Trans.forward;

        if (Physics.SphereCast(_ctrl.Trans.position, 0.5f, _dir, out _hit, HeadAtkDistance, 1 << LayerManager.Player | 1 << LayerManager.PlayerBody |
         1 << LayerManager.Push | 1 << LayerManager.Push_Hammer | 1 << LayerManager.Ground))
        {
            // Hits on this fighter's own hierarchy are ignored.
            if (_hit.transform.root.gameObject != _ctrl.gameObject)
            {
                if ((_hit.transform.gameObject.layer == LayerManager.Player || _hit.transform.gameObject.layer == LayerManager.PlayerBody))
                {
                    PlayerCtrl _target = _hit.transform.root.GetComponent<PlayerCtrl>();
                    if (_target != null)
                    {
                        Vector3 dir = _target.Trans.position - _ctrl.Trans.position;
                        dir.y = 0;
                        if (dir.sqrMagnitude <= HeadAtkDistance * HeadAtkDistance)
                        {
                            // The dot product of the two unit vectors gives the cosine; a target
                            // 45 degrees to the side yields 45, which is within HeadAtkAngle.
                            float angle = Mathf.Acos(Vector3.Dot(_ctrl.Trans.forward.normalized, dir.normalized)) * Mathf.Rad2Deg;
                            if (angle <= HeadAtkAngle)
                            {
                                Quaternion tarRota = Quaternion.Inverse(Quaternion.LookRotation(dir));
                                Debug.Log(tarRota.eulerAngles);
                                _ctrl.JointComp.Root.SetTargetRotation(tarRota);
                            }
                        }
                    }
                    _fire = true;
                    HeadAtk();
                }
            }
        }
    }

    private void HeadAtk()
    {
        // Requires that no catch, head attack or kick flag is set, and that power left after the
        // cost stays above the minimum. Example: power 50, cost 20, minimum 10 leaves 30 > 10.
        if (!_ctrl.AnimatorComp.Params.Catch && !_ctrl.AnimatorComp.Params.HeadAtk && !_ctrl.AnimatorComp.Params.KickAtk
             && _ctrl.BalanceComp.Power - GameModeManager.JointCfg.PowerCast_HeadAtk > GameModeManager.JointCfg.UsePowerMin)
        {
            _ctrl.AnimatorComp.Punch(false);
            _ctrl.AnimatorComp.HeadAtk(true);
            _ctrl.AnimatorComp.KickAtk(false);
        }
    }

    /// <summary>
    /// Returns to Balance after 0.4 s, but only if the fighter is still sprinting then.
    /// </summary>
    private IEnumerator DelayChangeState()
    {
        yield return new WaitForSeconds(0.4f);
        if (_ctrl.State == PlayerState.FastRun)
        {
            _ctrl.SetBalanceState(PlayerState.Balance);
        }
    }
}
