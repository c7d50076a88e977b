/*
 * Applies headbutt damage when the owner's head hits another player while the animator's
 * head-damage window is open, with the same 0.4 second per-target cooldown the hands use. Each
 * counted hit deals DamageHand plus DamageHead. It can send a still-balanced target into HitFly or
 * play splash and camera feedback when balance breaks, and it ends with a strong forward and
 * upward shove unless the target died.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class PlayerHead : MonoBehaviour
{
    public PlayerCtrl Ctrl;
    /// <summary>
    /// Maps a target's name to its next allowed hit time. This map is separate from the hands'
    /// cooldown timers.
    /// </summary>
    private Dictionary<string, float> dic = new Dictionary<string, float>();

    private float _nextCameraTime;
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.layer == LayerManager.Weapon)
        {
            return;
        }
        PlayerCtrl target = col.transform.root.GetComponent<PlayerCtrl>();
        if (target != null && target != Ctrl)
        {
            if (Ctrl.AnimatorComp.Params.HeadCheckingDmg && !target.Invinsible)
            {
                var isCheck = false;
                if (!dic.ContainsKey(target.name))
                {
                    isCheck = true;
                    dic.Add(target.name,Time.time + 0.4f);
                }
                else
                {
                    if (Time.time > dic[target.name])
                    {
                        isCheck = true;
                        dic[target.name] = Time.time + 0.4f;
                    }
                }
                if (isCheck)
                {
                    float tempPower = target.BalanceComp.Power;
                    // Headbutt damage adds both stats, so DamageHand 10 and DamageHead 5 give 15
                    // for both arguments.
                    int damageHead = Ctrl.DamageHand + Ctrl.DamageHead;
                    target.OnDamage(Ctrl, damageHead, damageHead);
                    // The attack clip plays when either side is the role player.
                    if (Ctrl.IsRole || target.IsRole)
                    {
                        Ctrl.PlayerAttackClip(1);
                    }
                    if (target.HasDead)
                    {
                        return;
                    }
                    // Acts only if the target had balance before the hit. If balance remains, the
                    // target is forced into HitFly; if this hit emptied it, the splash plays along
                    // with camera feedback limited to once per 2 seconds.
                    if (tempPower > 0f)
                    {
                        if (target.BalanceComp.Power > 0f)
                        {
                            target.SetBalanceState(PlayerState.HitFly);
                        }
                        else if (target.BalanceComp.Power == 0f)
                        {
                            if (Ctrl.IsRole||target.IsRole)
                            {
                                target.ShowSplash();
                                if (Time.time >= _nextCameraTime)
                                {
                                    _nextCameraTime = Time.time + 2.0f;
                                    GameModeManager.Instance.PlayHitFeedBack(.1f);
                                }
                            }
                        }
                    }
                    // Runs after every counted hit that did not kill, pushing along the owner's
                    // root facing with 300 forward and 100 upward.
                    target.JointComp.Root.Rigid.AddForce(Ctrl.JointComp.Root.trans.forward*300 + Vector3.up*100, ForceMode.Impulse);
                }
            }
        }
    }
}
