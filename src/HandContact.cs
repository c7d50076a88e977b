/*
 * Handles a hand's collisions for an APR character. If the hit object's root has a PlayerLogic and
 * this hand's attack flag is on, the hand deals 20 damage, limited by a per-hand cooldown. If the
 * target is not dying and the catch time has passed, the player's role character can then grab an
 * object tagged CanBeGrabbed on another layer. The grab adds an unbreakable FixedJoint. The Left
 * flag selects which attack flag, cooldown length and reach/punch flags apply.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandContact : MonoBehaviour
{
    public APRController APR_Player;

    public bool Left;

    /// <summary>
    /// Maps a name to the earliest time this hand may hurt again. Each hand owns its own dictionary
    /// and the key is always APR_Player.name, so it holds at most one entry.
    /// </summary>
    private Dictionary<string, float> dic = new();

    public bool hasJoint;


    private void Update()
    {
    }

    private void OnCollisionEnter(Collision col)
    {
        // Objects whose root lacks PlayerLogic end handling here, so grabbing also requires a
        // PlayerLogic root.
        var playerCtrl= col.transform.root.GetComponent<PlayerLogic>();
        if (playerCtrl==null)
        {
            return; 
        }
        //收到攻击

        if (Left)
        {
            //左手
            if (APR_Player.PlayerLogic.LeftHandAtking == true)
            {
                bool canHurt = false;

                if (!dic.ContainsKey(APR_Player.name))
                {
                    canHurt = true;
                    // The first hit lands at once. The left hand then waits 0.3 s; e.g. a hit at
                    // time 10.0 blocks further left-hand damage until after 10.3.
                    dic.Add(APR_Player.name, Time.time + 0.3f);
                }
                else
                {
                    if (Time.time > dic[APR_Player.name])
                    {
                        canHurt = true;
                        dic[APR_Player.name] = Time.time + 0.3f;
                    }
                }

                if (canHurt)
                {
                    playerCtrl.OnDamage(20);
                }
            }
        }
        else
        {
            //右手
            if (APR_Player.PlayerLogic.RightHandAtking == true)
            {
                bool canHurt = false;

                if (!dic.ContainsKey(APR_Player.name))
                {
                    canHurt = true;
                    // The right hand's cooldown is 1.5 s, five times the left hand's.
                    dic.Add(APR_Player.name, Time.time + 1.5f);
                }
                else
                {
                    if (Time.time > dic[APR_Player.name])
                    {
                        canHurt = true;
                        dic[APR_Player.name] = Time.time + 1.5f;
                    }
                }

                if (canHurt)
                {
                    playerCtrl.OnDamage(20);
                }
            }
        }
        // This check runs after damage, so a hit still hurts even when grabbing is blocked by a
        // dying target or by NextPlayCatchTime.
        if (playerCtrl.State == PlayerState.Dying || Time.time < APR_Player.NextPlayCatchTime)
        {
            return; 
        }
        //拉物体
        if (APR_Player.IsRole)
        {
            if (Left)
            {
                //左手
                if (col.gameObject.CompareTag("CanBeGrabbed") && col.gameObject.layer != LayerMask.NameToLayer(APR_Player.thisPlayerLayer))
                {
                    if (!hasJoint)
                    {
                        if (!APR_Player.reachLeftAxisUsed)
                        {
                            if (!hasJoint)
                            {
                                if (!APR_Player.punchingLeft)
                                {
                                    // Both the player's reach flag and hasJoint are set, so later
                                    // contacts skip grabbing with this hand.
                                    APR_Player.reachLeftAxisUsed = true;
                                    hasJoint = true;
                                    // The joint is added and then fetched with GetComponent. An
                                    // infinite breakForce keeps physics from breaking it, and it
                                    // attaches to the collided object's Rigidbody.
                                    gameObject.AddComponent<FixedJoint>();
                                    GetComponent<FixedJoint>().breakForce = Mathf.Infinity;
                                    GetComponent<FixedJoint>().connectedBody = col.gameObject.GetComponent<Rigidbody>();
                                }
                            }
                        }
                    }
                }
            }
            if (!Left)
            {
                //右手
                if (col.gameObject.CompareTag("CanBeGrabbed") && col.gameObject.layer != LayerMask.NameToLayer(APR_Player.thisPlayerLayer))
                {
                    if (!hasJoint)
                    {
                        if (!APR_Player.reachRightAxisUsed)
                        {
                            if (!hasJoint)
                            {
                                if (!APR_Player.punchingRight)
                                {
                                    APR_Player.reachRightAxisUsed = true;
                                    hasJoint = true;
                                    gameObject.AddComponent<FixedJoint>();
                                    GetComponent<FixedJoint>().breakForce = Mathf.Infinity;
                                    GetComponent<FixedJoint>().connectedBody = col.gameObject.GetComponent<Rigidbody>();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
