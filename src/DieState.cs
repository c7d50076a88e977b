/*
 * The death state. Entry pushes the head down, turns the body into a ragdoll with the Die drive,
 * clears the hand and root joints, and starts a coroutine. After a delay, the coroutine spawns a
 * death effect at the body's position, clamped to the surface, and deactivates the player. Each
 * frame keeps the ragdoll active and drives the root's vertical velocity toward the surface.
 */
using System.Collections;
using UnityEngine;

public class DieState : PlayerStateBase
{
    bool _calculate;
    protected Vector3 pos;

    public DieState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
    {
      
    }

    public override void End()
    {
    }

    public override void Init(string param)
    {
    }

    public override void Start()
    {
        OnStart();
        _calculate = true;
        _ctrl.JointComp.Head.Rigid.AddForce(Vector3.down * 40, ForceMode.Impulse);       
        _ctrl.JointComp.ActivateRagdoll(_ctrl.JointComp.Die);

        _ctrl.JointComp.ClearHand();
        _ctrl.JointComp.ClearRootJoint();
        _ctrl.StartCoroutine(DelayShowFx());
    }

    void Calculate()
    {
        if (_calculate)
        {
            // The speed is proportional to the gap between the root and the target height, half
            // the scale below SurfaceY. With SurfaceY 0, root y -2 and scale y 1, the speed is
            // 3*(0+2-0.5)=4.5 upward; above the target it turns negative.
            _ctrl.JointComp.Root.Rigid.velocity = Vector3.up * 3 * (GameModeManager.Instance.SurfaceY - _ctrl.JointComp.Root.trans.position.y- _ctrl.transform.localScale.y*0.5f);
            return;
        }
        _ctrl.JointComp.SetVelocity(Vector3.up * -0.4f);
    }


    public override void Update()
    {
        Calculate();
        _ctrl.AnimatorComp.NoAction();
        _ctrl.AnimatorComp.Swim(false);
        _ctrl.JointComp.ActivateRagdoll(_ctrl.JointComp.Die);
    }

    IEnumerator DelayShowFx()
    {
        // The role in Score mode gets no effect and is not deactivated.
        if (_ctrl.IsRole && GameModeManager.Instance.Mode == GameModeType.Score)
        {
            yield break;
        }
        // Guide mode waits one frame; every other mode waits 2 seconds.
        if (GameModeManager.IsGuide)
        {
            yield return new WaitForEndOfFrame();
        }
        else
        {
            yield return new WaitForSeconds(2);
        }
        // The position is taken before the load is requested and is raised to the surface inside
        // the callback if it lies below it.
        pos = _ctrl.Trans.position;
        AddressableLoader.Load<GameObject>("Death_Cow", (go) =>
         {
             var deathObj = GameObject.Instantiate(go);
             if (pos.y < GameModeManager.Instance.SurfaceY)
             {
                 pos.y = GameModeManager.Instance.SurfaceY;
             }
             deathObj.transform.position = pos;
         });
        // Deactivation follows the load request directly, with no wait in this coroutine for the
        // callback.
        _ctrl.gameObject.SetActive(false);
    }


    public override bool CanMove()
    {
        return false;
    }
}
