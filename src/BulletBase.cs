/*
 * Base projectile logic. Shot records the firing direction. Any collision or trigger contact
 * resolves to the root transform of the touched object. When that root carries a PlayerCtrl that
 * is not the owner and is not invincible, the hit applies damage, knockback and hit effects
 * through the owning weapon. Contacts are ignored until Container is set, and Shot must run first
 * so _dir holds the knockback direction.
 */
using UnityEngine;
using DG.Tweening;
public class BulletBase : MonoBehaviour {

    public PlayerCtrl Container;
    public RangedWponLogic Weapon;
    protected Vector3 _dir;
    public virtual bool Shot()
    {
        _dir = transform.forward;
        return true;
    }
    void OnCollisionEnter(Collision collision)
    {
        if (Container == null)
            return;
        OnHit(collision.transform.root);
    }
    void OnTriggerEnter(Collider other)
    {
        if (Container == null)
            return;
        OnHit(other.transform.root);
    }
    protected virtual void OnHit(Transform trans)
    {
        PlayerCtrl logic = trans.GetComponent<PlayerCtrl>();
        if (logic != null && Container != null && logic != Container && !logic.Invinsible)
        {
            CheckDmg(logic);
            Weapon.PlayHitFx(transform.position);
        }
    }

    protected virtual void CheckDmg(PlayerCtrl logic)
    {
        // Power is read before OnDamage so the branch below can compare the target's power before
        // the hit with its power after the hit.
        float power = logic.BalanceComp.Power;
        int hurt = Container.DamageHand + Container.DamageWeapon;
        logic.OnDamage(Container, hurt, hurt + Weapon.Damage);
        if (Container.IsRole || logic.IsRole)
        {
            Weapon.PlayHitClip();
        }
        if (!logic.HasDead)
        {
            Vector3 forcedir = _dir;
            // Zeroing y keeps the push horizontal: with _dir (0.6, 0.8, 0), the impulse is (30, 0,
            // 0) plus the upward 6, giving (30, 6, 0).
            forcedir.y = 0;
            logic.JointComp.AddForceGroup(forcedir * 50 + Vector3.up * 6, ForceMode.Impulse);

            if (power > 0)
            {
                if (logic.BalanceComp.Power > 0)
                    logic.SetBalanceState(PlayerState.HitFly, null, null);
                else if (logic.BalanceComp.Power == 0)
                {
                    if (Container.IsRole || logic.IsRole)
                    {
                        logic.ShowSplash();
                        GameModeManager.Instance.PlayHitFeedBack(0.05f);
                    }
                }
            }
        }
    }
}
