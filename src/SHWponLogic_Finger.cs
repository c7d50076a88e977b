/*
 * Replaces the base physics step without calling it: until CanPick is set, each step raycasts 2
 * units down for the Ground layer and sets it on a hit, and a held weapon is pinned to the hand.
 * Touching the holder's root body turns all weapon colliders off for 0.2 seconds, then restores
 * the equipped state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SHWponLogic_Finger : SHWponLogic
{
    protected override void FixedUpdate()
    {
        if(!CanPick)
        {
            if(Physics.Raycast(_trans.position, Vector3.down, 2F, 1<<LayerManager.Ground))
            {
                CanPick = true;
            }
        }
        if(Container != null)
        {
            _trans.position = Container.JointComp.Hand_R.trans.position;
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if(this.Container == null)
        {
            return;
        }
        if(collision.gameObject == this.Container.JointComp.Root.trans.gameObject)
        {
            // A new coroutine starts on every stay callback while contact lasts.
            this.StartCoroutine(this.KeepOutBody());
        }
    }

    protected IEnumerator KeepOutBody()
    {
        for(int i = 0; i < this.Colliders.Length; i++)
        {
            this.Colliders[i].enabled = false;
        }
        yield return new WaitForSeconds(0.2F);
        this.ActiveCollider(WponState.Equiped);
    }
}
