/*
 * Handles the contacts made by one hand of a ragdoll player, all of it driven from
 * OnCollisionEnter. When the owner is climbing and touches a non-player object tagged
 * CanBeGrabbed, this hand is pinned to it with an unbreakable FixedJoint, and the opposite hand is
 * snapped to nearby ground and pinned to the same body. Against another player it applies light
 * and heavy punch damage, limited by a per-target 0.4 second cooldown that both checks share, and
 * then knocks the target back. If the owner's animator is in its catch phase, the hand then grabs
 * the target, and the opposite hand is pinned to the target's nearest joint. The Left flag chooses
 * the mirrored branch and which sibling hand (Hand_R_Contact or Hand_L_Contact) is driven.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class PlayerHand : MonoBehaviour
{
    /// <summary>
    /// Owning player. Its state, animator parameters, joints and damage values decide every branch
    /// below, so it must be assigned before any collision arrives.
    /// </summary>
    public PlayerCtrl Ctrl;
    /// <summary>
    /// Chooses the mirrored branch. True makes this hand read the left-hand animator flags and
    /// drive the right-hand sibling, and false does the reverse.
    /// </summary>
    [SerializeField] public bool Left;
    /// <summary>
    /// Set when this hand is pinned, either by its own code or by the sibling hand's code. The
    /// catch branch refuses to grab while it is true, and nothing in this class clears it.
    /// </summary>
    public bool hasJoint;
    /// <summary>
    /// Created with AddComponent on the first grab and reused afterwards. The climbing branch only
    /// grabs while this is null.
    /// </summary>
    public FixedJoint FixedJoint;
    private void Start()
    {
    }
    
    private void Update()
    {
        
    }
    
    /// <summary>
    /// Per-target cooldown that maps a target's GameObject name to the Time.time after which it may
    /// be damaged again. It is keyed by name, so objects sharing a name share one timer, and the
    /// light and heavy checks share it too.
    /// </summary>
    private Dictionary<string, float> dic = new Dictionary<string, float>();
    /// <summary>
    /// Earliest Time.time at which a heavy hit may trigger camera hit feedback again, which holds
    /// it to once per 0.5 seconds.
    /// </summary>
    private float _nextCameraTime;
    private void OnCollisionEnter(Collision col)
    {
        // Reads the hierarchy root, so hitting any limb of a ragdoll resolves to that player's
        // controller. Null means the contact is not a player.
        PlayerCtrl target = col.transform.root.GetComponent<PlayerCtrl>();
        // Climb grab path, taken only for non-player contacts while the owner is in Climb state
        // and the animator reports Climbing. A non-player contact outside climbing falls to the
        // combat path, which returns at once for it.
        if (target == null && Ctrl.State == PlayerState.Climb && Ctrl.AnimatorComp.Params.Climbing)
        {
            // Grabs only with a free hand. A left hand that is already pinned skips both branches,
            // because the else-if also tests FixedJoint.
            if (Left && FixedJoint==null)
            {
                if (col.gameObject.CompareTag("CanBeGrabbed"))
                {
                    hasJoint = true;
                    if (FixedJoint == null)
                    {
                        FixedJoint = gameObject.AddComponent<FixedJoint>();
                    }
                    // An infinite break force keeps the grip from snapping under load.
                    FixedJoint.breakForce = Mathf.Infinity;
                    FixedJoint.connectedBody = col.gameObject.GetComponent<Rigidbody>();
                    // Probes up to 1.5 units from the right hand along the body root's forward
                    // direction, against the Ground layer only, to find a surface for the other
                    // hand.
                    if(Physics.Raycast(Ctrl.JointComp.Hand_R.trans.position,Ctrl.JointComp.Root.trans.forward,out var hit,1.5f,(1<<LayerManager.Ground)))
                    {
                        PlayerHand right = Ctrl.JointComp.Hand_R_Contact;
                        // Moves the right hand onto the ray's hit point, but pins it to the body
                        // this hand touched, not to the object the ray struck.
                        Ctrl.JointComp.Hand_R.trans.position = hit.point;
                        right.hasJoint = true;
                        if (right.FixedJoint == null)
                        {
                            right.FixedJoint = right.gameObject.AddComponent<FixedJoint>();
                        }
                        right.FixedJoint.breakForce = Mathf.Infinity;
                        right.FixedJoint.connectedBody = col.gameObject.GetComponent<Rigidbody>();
                    }
                }
            }
            else if(FixedJoint==null)
            {
                if (col.gameObject.CompareTag("CanBeGrabbed"))
                {
                    hasJoint = true;
                    if (FixedJoint == null)
                    {
                        FixedJoint = gameObject.AddComponent<FixedJoint>();
                    }
                    FixedJoint.breakForce = Mathf.Infinity;
                    FixedJoint.connectedBody = col.gameObject.GetComponent<Rigidbody>();
                    if(Physics.Raycast(Ctrl.JointComp.Hand_L.trans.position,Ctrl.JointComp.Root.trans.forward,out var hit,1.5f,(1<<LayerManager.Ground)))
                    {
                        PlayerHand left = Ctrl.JointComp.Hand_L_Contact;
                        Ctrl.JointComp.Hand_L.trans.position = hit.point;
                        left.hasJoint = true;
                        if (left.FixedJoint == null)
                        {
                            left.FixedJoint = left.gameObject.AddComponent<FixedJoint>();
                        }
                        left.FixedJoint.breakForce = Mathf.Infinity;
                        left.FixedJoint.connectedBody = col.gameObject.GetComponent<Rigidbody>();
                    }
                }
            }
        }
        else
        {
            // Combat path. It ignores weapon-layer colliders, contacts that are not players, and
            // the owner's own body.
            if (col.gameObject.layer == LayerManager.Weapon || target == null || Ctrl == target)
            {
                return;
            }
            // Hits count only while the owner is Idle or in HeavyPunch. Any other state skips both
            // damage and catching.
            if (Ctrl.State != PlayerState.Idle && Ctrl.State != PlayerState.HeavyPunch)
            {
                return;
            }
            if (Left)
            {
                // Light punch window: the animator flag for this hand must be on and the target
                // must not be invincible.
                if (Ctrl.AnimatorComp.Params.LeftHandCheckingDmg && !target.Invinsible)
                {
                    var isCheck = false;
                    // A first hit on a target, or a hit after its stored time, passes and restarts
                    // a 0.4 second window. At Time.time 10.0 the entry becomes 10.4, so a contact
                    // at 10.3 is ignored and one at 10.5 counts.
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
                        // Balance power is read before the damage, so the code can tell whether
                        // this hit is the one that emptied it.
                        float tempPower = target.BalanceComp.Power;
                        // Light hits pass half of DamageHand, once as a float and once rounded to
                        // an int. A DamageHand of 10 gives 5f and 5.
                        target.OnDamage(Ctrl,Ctrl.DamageHand * .5f, Mathf.RoundToInt(Ctrl.DamageHand * .5f));
                        if (Ctrl.IsRole)
                        {
                            Ctrl.PlayerAttackClip(0);
                        }
                        // Returning here leaves the whole method, so a killing light hit also
                        // skips the heavy check and the catch.
                        if (target.HasDead)
                        {
                            return;
                        }
                        // If this hit just broke the target's balance, the target's root is shoved
                        // horizontally away from the owner with an impulse of 20. Otherwise only
                        // the touched body is pushed, by three times the contact's relative
                        // velocity.
                        if (tempPower > 0f && target.BalanceComp.Power == 0f)
                        {
                            Vector3 dir = (target.Trans.position - Ctrl.Trans.position).normalized;
                            dir.y = 0;
                            target.JointComp.Root.Rigid.AddForce(dir*20, ForceMode.Impulse);
                        }
                        else
                        {
                            col.gameObject.GetComponent<Rigidbody>().AddForce(col.relativeVelocity * 3,ForceMode.Impulse);
                        }
                    }
                }
            }
            else
            {
                // Right-hand mirror of the light punch above, driven by RightHandCheckingDmg.
                if (Ctrl.AnimatorComp.Params.RightHandCheckingDmg && !target.Invinsible)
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
                        target.OnDamage(Ctrl,Ctrl.DamageHand * .5f, Mathf.RoundToInt(Ctrl.DamageHand * .5f));
                        if (Ctrl.IsRole)
                        {
                            Ctrl.PlayerAttackClip(0);
                        }
                        if (target.HasDead)
                        {
                            return;
                        }
                        if (tempPower > 0f && target.BalanceComp.Power == 0f)
                        {
                            Vector3 dir = (target.Trans.position - Ctrl.Trans.position).normalized;
                            dir.y = 0;
                            target.JointComp.Root.Rigid.AddForce(dir*20, ForceMode.Impulse);
                        }
                        else
                        {
                            col.gameObject.GetComponent<Rigidbody>().AddForce(col.relativeVelocity * 3,ForceMode.Impulse);
                        }
                    }
                }
            }

            // The heavy punch check runs after the light one for the same contact. Both use dic,
            // so a light hit just registered leaves the target in cooldown and this check does not
            // fire for the same collision.
            if (Left)
            {
                if (Ctrl.AnimatorComp.Params.HeavyLeftCheckingDmg && !target.Invinsible)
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
                        // Heavy hits pass the full DamageHand for both arguments.
                        target.OnDamage(Ctrl,Ctrl.DamageHand, Ctrl.DamageHand);
                        if (Ctrl.IsRole)
                        {
                            Ctrl.PlayerAttackClip(0);
                        }
                        if (target.HasDead)
                        {
                            return;
                        }
                        if (tempPower > 0f && target.BalanceComp.Power == 0f)
                        {
                            Vector3 dir = (target.Trans.position - Ctrl.Trans.position).normalized;
                            dir.y = 0;
                            // A heavy hit that breaks balance launches the target with a single
                            // impulse of 200 away horizontally plus 100 upward.
                            target.JointComp.Root.Rigid.AddForce(dir*200 + Vector3.up*100, ForceMode.Impulse);
                            // Splash and camera feedback play only when the owner is the role
                            // player, and _nextCameraTime limits the camera feedback to once per
                            // 0.5 seconds.
                            if (Ctrl.IsRole)
                            {
                                target.ShowSplash();
                                if (Time.time >= _nextCameraTime)
                                {
                                    _nextCameraTime = Time.time + .5f;
                                    GameModeManager.Instance.PlayHitFeedBack(.05f);
                                }
                            }
                        }
                        else
                        {
                            col.gameObject.GetComponent<Rigidbody>().AddForce(col.relativeVelocity * 3,ForceMode.Impulse);
                        }
                    }
                }
            }
            else
            {
                // Right-hand mirror of the heavy punch, driven by HeavyRightCheckingDmg.
                if (Ctrl.AnimatorComp.Params.HeavyRightCheckingDmg && !target.Invinsible)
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
                        target.OnDamage(Ctrl,Ctrl.DamageHand, Ctrl.DamageHand);
                        if (Ctrl.IsRole)
                        {
                            Ctrl.PlayerAttackClip(0);
                        }
                        if (target.HasDead)
                        {
                            return;
                        }
                        if (tempPower > 0f && target.BalanceComp.Power == 0f)
                        {
                            Vector3 dir = (target.Trans.position - Ctrl.Trans.position).normalized;
                            dir.y = 0;
                            target.JointComp.Root.Rigid.AddForce(dir*200 + Vector3.up*100, ForceMode.Impulse);
                            if (Ctrl.IsRole)
                            {
                                target.ShowSplash();
                                if (Time.time >= _nextCameraTime)
                                {
                                    _nextCameraTime = Time.time + .5f;
                                    GameModeManager.Instance.PlayHitFeedBack(.05f);
                                }
                            }
                        }
                        else
                        {
                            col.gameObject.GetComponent<Rigidbody>().AddForce(col.relativeVelocity * 3,ForceMode.Impulse);
                        }
                    }
                }
            }
            
            // Catching is tested after damage. It needs the target to allow it and the owner's
            // animator Catch flag to be on.
            if(!target.CanBeCatch())
                return;
            if (!Ctrl.AnimatorComp.Params.Catch)
            {
                return;
            }
            if (Left)
            {
                // Grabs only colliders tagged CanBeGrabbed, with a free hand and while no catch is
                // already in progress. The first hand to qualify pins itself to the touched body.
                if (col.gameObject.CompareTag("CanBeGrabbed") && Ctrl != target && !hasJoint && !Ctrl.AnimatorComp.Params.Catching)
                {
                    hasJoint = true;
                    if (FixedJoint == null)
                    {
                        FixedJoint = gameObject.AddComponent<FixedJoint>();
                    }
                    FixedJoint.breakForce = Mathf.Infinity;
                    Rigidbody rigid = col.gameObject.GetComponent<Rigidbody>();
                    FixedJoint.connectedBody = rigid;
                    // The opposite hand is pinned to whichever target joint lies nearest to it. If
                    // none is returned, only this hand holds on.
                    JointEntity target1 = target.JointComp.GetNearestJoint(Ctrl.JointComp.Hand_R);
                    if (target1 != null)
                    {
                        PlayerHand right = Ctrl.JointComp.Hand_R_Contact;
                        // Casts up to 1.5 units from the right hand, in the direction from the
                        // chosen joint towards the hand, against the Player layer. A hit moves the
                        // joint to the hit point; otherwise the joint is placed on the hand.
                        if (Physics.Raycast(Ctrl.JointComp.Hand_R.trans.position,
                                (Ctrl.JointComp.Hand_R.trans.position - target1.trans.position).normalized,
                                out var hit, 1.5f, (1 << LayerManager.Player)))
                        {
                            target1.trans.position = hit.point;
                        }
                        else
                        {
                            target1.trans.position = Ctrl.JointComp.Hand_R.trans.position;
                        }
                        right.hasJoint = true;
                        if (right.FixedJoint == null)
                        {
                            right.FixedJoint = right.gameObject.AddComponent<FixedJoint>();
                        }
                        right.FixedJoint.breakForce = Mathf.Infinity;
                        right.FixedJoint.connectedBody = target1.Rigid;
                    }
                    // Puts the target into BeCatching and tells the owner's animator it is
                    // Catching, which the Catching test above uses to block a second catch.
                    target.SetBalanceState(PlayerState.BeCatching);
                    Ctrl.AnimatorComp.Catching(true);
                }
            }
            else
            {
                // Right-hand mirror: pins this hand, moves the target joint nearest the left hand
                // onto it, and pins the left hand to that joint.
                if (col.gameObject.CompareTag("CanBeGrabbed") && Ctrl != target && !hasJoint && !Ctrl.AnimatorComp.Params.Catching)
                {
                    hasJoint = true;
                    if (FixedJoint == null)
                    {
                        FixedJoint = gameObject.AddComponent<FixedJoint>();
                    }
                    FixedJoint.breakForce = Mathf.Infinity;
                    Rigidbody rigid = col.gameObject.GetComponent<Rigidbody>();
                    FixedJoint.connectedBody = rigid;
                    JointEntity target1 = target.JointComp.GetNearestJoint(Ctrl.JointComp.Hand_L);
                    if (target1 != null)
                    {
                        PlayerHand left = Ctrl.JointComp.Hand_L_Contact;
                        if (Physics.Raycast(Ctrl.JointComp.Hand_L.trans.position,
                                (Ctrl.JointComp.Hand_L.trans.position - target1.trans.position).normalized,
                                out var hit, 1.5f, (1 << LayerManager.Player)))
                        {
                            target1.trans.position = hit.point;
                        }
                        else
                        {
                            target1.trans.position = Ctrl.JointComp.Hand_L.trans.position;
                        }
                        if (left.FixedJoint == null)
                        {
                            left.FixedJoint = left.gameObject.AddComponent<FixedJoint>();
                        }
                        left.hasJoint = true;
                        left.FixedJoint.breakForce = Mathf.Infinity;
                        left.FixedJoint.connectedBody = target1.Rigid;
                    }
                    target.SetBalanceState(PlayerState.BeCatching);
                    Ctrl.AnimatorComp.Catching(true);
                }
            }

            
        }
    }
}
