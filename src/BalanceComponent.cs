/*
 * Tracks a fighter's balance power. Hits drain Power through Calcutate, and reaching zero puts the
 * PlayerCtrl into Weak, then LieDown once Weak2UnBalance has counted LieDownTime down. Resume
 * starts a ResumeConfigTime countdown that FastResume ticks down while reporting progress over
 * Notify. When the countdown ends, FastResume refills Power and picks a balance state from the
 * controller's situation. Init(PlayerCtrl) must run before any method that uses _ctrl.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns.Proxy;
using System;
using UnityEngine.SceneManagement;

[System.Serializable]
public class BalanceComponent
{
    public Single Power;
    public float ResumeTime;
    public int TotalPower = 100;
    public float ResumeConfigTime = 3f;
    public float LieDownTotalTime = 0.5f;
    public float LieDownTime;
    public Single StruggleForce;
    public Single StruggleForcePerTime = 20.0f;
    public Single StruggleMaxForce = 100;
    /// <summary>
    /// Always true for the player's own role; others qualify only once force passes the max. With
    /// 20 per call and a max of 100, the sixth AddStruggleForce (120) is the first to qualify.
    /// </summary>
    public bool CanStruggle { get { return _ctrl.IsRole || StruggleForce > StruggleMaxForce; } }

    private PlayerCtrl _ctrl;

    public void Init(PlayerCtrl ctrl)
    {
        Power = TotalPower;
        _ctrl = ctrl;
    }

    /// <summary>
    /// Sets both Power and TotalPower but not _ctrl. A later Init(PlayerCtrl) keeps this total,
    /// because it refills Power from TotalPower.
    /// </summary>
    public void Init(int total)
    {
        Power = TotalPower = total;
    }

    public void OnUpdate()
    {
    }

    public void AddStruggleForce()
    {
        StruggleForce += StruggleForcePerTime;
        _ctrl.Notify.broadcast(FightMsgID.UI_UpdateStruggle, StruggleForce, StruggleMaxForce);
    }

    public void FastResume(float time)
    {
        // Guide modes freeze the countdown for non-role fighters. Example with ResumeConfigTime 3:
        // ResumeTime 3 and time 1 leaves 2 and reports progress 1 of 3.
        if (ResumeTime > 0)
        {
            if (!_ctrl.IsRole
                && (GameModeManager.Instance?.Mode == GameModeType.Guide
                    || GameModeManager.Instance?.Mode == GameModeType.GuideWpon))
                return;
            ResumeTime -= time;
            _ctrl.Notify.broadcast(FightMsgID.UI_UpdateStruggle, ResumeConfigTime - ResumeTime, ResumeConfigTime);
        }

        // This block is also reached on entry when no countdown is running, so every such call
        // refills Power and sets a state.
        if (ResumeTime <= 0)
        {
            Power = TotalPower;
            _ctrl.Notify.broadcast(FightMsgID.UI_UpdatePower, _ctrl);
            PlayerState toState = PlayerState.Balance;
            if (_ctrl.State == PlayerState.BeCatching)
            {
                // Power has already been refilled at this point, so returning here skips only the
                // state change.
                if (!_ctrl.IsRole && SceneManager.sceneCount > 1 &&
                    SceneManager.GetSceneAt(1).name.Equals(GlobalSetting.FristCombat))
                    return;
                // 起始场景 有教学的 不起身
                toState = PlayerState.BalanceButBeCatching;
            }
            else if (PlayerStateCheck.IsInWater(_ctrl))
                toState = PlayerState.SwimBalance;
            else
            {
                toState = PlayerState.Balance;
            }

            _ctrl.SetBalanceState(toState);
        }
    }

    public void AutoResumePower()
    {
        if (Power < TotalPower)
        {
            // The gain is a rounded share of TotalPower: with a total of 100 and a rate of 0.05,
            // Power rises by 5. The clamp keeps Power from exceeding TotalPower.
            Power += Mathf.RoundToInt(TotalPower * GameModeManager.JointCfg.ResumePowerPerTime);
            Power = Mathf.Clamp(Power, 0, TotalPower);
            _ctrl.Notify.broadcast(FightMsgID.UI_UpdatePower, _ctrl);
        }
    }

    public void Weak2UnBalance()
    {
        LieDownTime -= Time.deltaTime;
        if (LieDownTime <= 0)
        {
            _ctrl.SetBalanceState(PlayerState.LieDown);
        }
    }

    public void Calcutate(float power)
    {
        if (!_ctrl.Invinsible && _ctrl.State != PlayerState.BalanceButBeCatching)
        {
            if (Power > 0)
            {
                // Example with Power 100: a hit of 30 leaves 70, and a later hit of 80 clamps to
                // 0, which arms LieDownTime and enters Weak.
                Power = Math.Max(0, Power - power);
                if (Power == 0)
                {
                    LieDownTime = LieDownTotalTime;
                    _ctrl.SetBalanceState(PlayerState.Weak);
                }
            }
        }
    }

    public void Resume()
    {
        // A countdown already in progress is not restarted by repeated calls.
        if (ResumeTime > 0)
            return;

        ResumeTime = ResumeConfigTime;
    }
}
