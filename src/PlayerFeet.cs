/*
 * Turns trigger contacts on the feet into kick hits. While the owner's animator flags
 * KickCheckingDmg, any other non-invincible player entering the trigger takes hand plus kick
 * damage and an upward-and-away impulse on its root. Its power before and after the hit then
 * decides between the HitFly state and a splash with camera feedback. A per-name cooldown limits
 * hits on the same player to one per 0.8 seconds.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayerFeet : MonoBehaviour
{
    public PlayerCtrl Ctrl;
    Dictionary<string, float> dic = new Dictionary<string, float>();

    void Start()
    {
        if (Ctrl == null)
        {
            Ctrl = transform.root.GetComponent<PlayerCtrl>();
        }
    }

    private float _nextCameraTime;

    /// <summary>
    /// Clears the feedback cooldown so the next knock-down hit plays feedback at once.
    /// </summary>
    public void RefreshCameraTime()
    {
        _nextCameraTime = 0;
    }
    
    void OnTriggerEnter(Collider other)
    {
        // Colliders on the weapon layer never count as kick targets.
        if (other.gameObject.layer == LayerManager.Weapon)
        {
            return;
        }
        PlayerCtrl hit = other.transform.root.GetComponent<PlayerCtrl>();
        if (hit != null)
        {
            if (hit != Ctrl)
            {
                if (Ctrl.AnimatorComp.Params.KickCheckingDmg)
                {
                    if (!hit.Invinsible)
                    {
                        bool can = false;
                        // The cooldown is keyed by the target's GameObject name: a hit at t=3.0
                        // blocks that name until t=3.8. Players sharing a name share the cooldown,
                        // and entries are never removed.
                        if (!dic.ContainsKey(hit.name))
                        {
                            can = true;
                            dic.Add(hit.name, Time.time + 0.8f);
                        }
                        else
                        {
                            if (Time.time > dic[hit.name])
                            {
                                can = true;
                                dic[hit.name] = Time.time + 0.8f;
                            }
                        }

                        if (can)
                        {
                            // Power is read before OnDamage so the branches below can tell whether
                            // this hit took it to zero.
                            float power = hit.BalanceComp.Power;
                            int dmg = Ctrl.DamageHand + Ctrl.DamageKick;
                            hit.OnDamage(Ctrl, dmg, dmg);

                            if (Ctrl.IsRole || hit.IsRole)
                            {
                                Ctrl.PlayerAttackClip(2);
                            }
                         
                            if (hit.HasDead) return;
                            // Y is zeroed after normalizing, so a height difference shortens the
                            // push: (0.6, 0.8, 0) becomes (0.6, 0, 0), giving an impulse of (120,
                            // 150, 0).
                            var dir = (hit.Trans.position - Ctrl.Trans.position).normalized;
                            dir.y = 0;
                            hit.JointComp.Root.Rigid.AddForce(dir * 200 + Vector3.up * 150, ForceMode.Impulse);


                            // HitFly applies only while power is left; a hit that drops power to
                            // exactly 0 takes the splash branch instead.
                            if (power > 0)
                            {
                                if (hit.BalanceComp.Power > 0)
                                {
                                    hit.SetBalanceState(PlayerState.HitFly);
                                }
                                else
                                {
                                    if (hit.BalanceComp.Power == 0)
                                    {
                                        if (Ctrl.IsRole || hit.IsRole)
                                        {
                                            hit.ShowSplash();

                                            // Limits the feedback to once per 2 seconds for each
                                            // feet component.
                                            if (Time.time >= _nextCameraTime)
                                            {
                                                _nextCameraTime = Time.time + 2;
                                                GameModeManager.Instance.PlayHitFeedBack(0.1f);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
