/*
 * The state of a player holding another player by a hand fixed joint. On entry the role hides the
 * catch button, hooks the throw button and enables it only after the frame ends, and the held
 * player is read from whichever hand joint exists. Each landed frame it recovers power, checks the
 * ground and decides from the held player's state whether to let go. A failed LandCheck puts the
 * held player down instead. Releases set breakForce to 0, which makes Unity break the joint.
 */
using System.Collections;
using UnityEngine;

public class CatchingState : LandState
{
    /// <summary>
    /// CanMove returns this value, so it is false until the first landed Update.
    /// </summary>
    private bool _onGround;
    /// <summary>
    /// The field is not cleared, so if neither hand has a joint at Start it keeps the player from
    /// an earlier grab.
    /// </summary>
    private PlayerCtrl _beCatcher;
    private IEnumerator _delayShowBtn;

    public CatchingState(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
    {
    }

    public override void End()
    {
        if (_ctrl.IsRole)
        {
            JoystickManager.Instance.ThrowBtn.ActiveCollider(false);
            JoystickManager.Instance.ThrowBtn.onTouchEnd -= Throw;
            // Stopping the pending coroutine keeps it from re-enabling the throw button after the
            // state has ended.
            if (_delayShowBtn != null)
            {
                _ctrl.StopCoroutine(_delayShowBtn);
            }
        }
    }

    public override void Init(string param)
    {
    }

    public override void Start()
    {
        base.Start();
        if (_ctrl.IsRole)
        {
            JoystickManager.Instance.CatchBtn.gameObject.SetActive(false);
            JoystickManager.Instance.ThrowBtn.ActiveCollider(false);
            _ctrl.UsingSkill = false;
            JoystickManager.Instance.ThrowBtn.onTouchEnd += Throw;
            // Any earlier pending coroutine is stopped first, so only one is waiting.
            if (_delayShowBtn != null)
            {
                _ctrl.StopCoroutine(_delayShowBtn);
            }
            _delayShowBtn = DelayShowBtn();
            _ctrl.StartCoroutine(_delayShowBtn);
        }
        GetBeCatcher();
    }

    IEnumerator DelayShowBtn()
    {
        // The throw button stays inactive from Start until the end of the entry frame.
        yield return new WaitForEndOfFrame();
        if (_ctrl.IsRole)
        {
            JoystickManager.Instance.ThrowBtn.ActiveCollider(true, true);
        }

    }

    public override void Update()
    {
        if (!LandCheck())
        {
            // Releasing the held player comes before clearing the grab animator flags.
            PutDown();
            CatchingFailed();
            return;
        }
        ResumePower();
        _onGround = CheckOnGround();
        CheckBeCatcherState();
    }

    private void Throw()
    {
        _ctrl.SetBalanceState(PlayerState.ThrowEnemy);
    }

    private void CheckBeCatcherState()
    {
        if(_beCatcher == null)
        {
            return;
        }
        // A held player that is standing and able to struggle breaks free: the joint breaks, both
        // players return to Balance, and the held player gets an impulse. The held player's
        // impulse is 100 toward the catcher plus 100 upward; with the catcher 2 units along +x,
        // that is (100,100,0). Both hand blocks can run in the same frame.
        if (_beCatcher.State == PlayerState.BalanceButBeCatching)
        {
            if(_ctrl.JointComp.Hand_R_Contact.FixedJoint !=null && _beCatcher.BalanceComp.CanStruggle)
            {
                _ctrl.JointComp.Hand_R_Contact.FixedJoint.breakForce = 0;
                _beCatcher.SetBalanceState(PlayerState.Balance);
                _beCatcher.JointComp.Root.Rigid.AddForce((_ctrl.Trans.position - _beCatcher.Trans.position).normalized * 100 + Vector3.up * 100, ForceMode.Impulse);
                _ctrl.SetBalanceState(PlayerState.Balance);
                CatchingFailed();
            }
            if(_ctrl.JointComp.Hand_L_Contact.FixedJoint != null && _beCatcher.BalanceComp.CanStruggle)
            {
                _ctrl.JointComp.Hand_L_Contact.FixedJoint.breakForce = 0;
                _beCatcher.JointComp.Root.Rigid.AddForce((_ctrl.Trans.position - _beCatcher.Trans.position).normalized * 100 + Vector3.up * 100, ForceMode.Impulse);
                _beCatcher.SetBalanceState(PlayerState.Balance);
                _ctrl.SetBalanceState(PlayerState.Balance);
                CatchingFailed();
            }
        }
        else if (_beCatcher.State == PlayerState.SwimBalance)
        {
            if(_ctrl.JointComp.Hand_L_Contact.FixedJoint != null)
            {
                _ctrl.JointComp.Hand_L_Contact.FixedJoint.breakForce = 0;
                _ctrl.SetBalanceState(PlayerState.Balance);
                CatchingFailed();
            }
            if(_ctrl.JointComp.Hand_R_Contact.FixedJoint !=  null )
            {
                _ctrl.JointComp.Hand_R_Contact.FixedJoint.breakForce = 0;
                _ctrl.SetBalanceState(PlayerState.Balance);
                CatchingFailed();
            }
        }
        else if(_ctrl.JointComp.Hand_L_Contact.FixedJoint == null && _ctrl.JointComp.Hand_R_Contact.FixedJoint ==  null)
        {
            _ctrl.SetBalanceState(PlayerState.Balance);
            CatchingFailed();
        }
    }

    private void CatchingFailed()
    {
        _ctrl.AnimatorComp.Catch(false);
        _ctrl.AnimatorComp.Catching(false);
        _ctrl.AnimatorComp.Throw(false);
    }

    protected void GetBeCatcher()
    {
        // The right hand takes priority when both hands hold a joint.
        if (_ctrl.JointComp.Hand_R_Contact.FixedJoint != null)
        {
            _beCatcher = _ctrl.JointComp.Hand_R_Contact.FixedJoint.connectedBody.transform.root.GetComponent<PlayerCtrl>();
        }
        else if (_ctrl.JointComp.Hand_L_Contact.FixedJoint != null)
        {
            _beCatcher = _ctrl.JointComp.Hand_L_Contact.FixedJoint.connectedBody.transform.root.GetComponent<PlayerCtrl>();
        }
    }

    public void PutDown()
    {
        // releasedR makes sure the held player's state is changed only once when both hands are
        // released: to Balance if it was standing, or otherwise to ThrowInAir.
        bool releasedR = false;
        if (_ctrl.JointComp.Hand_R_Contact.FixedJoint != null)
        {
            _ctrl.JointComp.Hand_R_Contact.FixedJoint.breakForce = 0;
            releasedR = true;
            if (_beCatcher.State == PlayerState.BalanceButBeCatching)
            {
                _beCatcher.SetBalanceState(PlayerState.Balance);
            }
            else
            {
                _beCatcher.SetBalanceState(PlayerState.ThrowInAir);
            }
        }
        if (_ctrl.JointComp.Hand_L_Contact.FixedJoint != null)
        {
            _ctrl.JointComp.Hand_L_Contact.FixedJoint.breakForce = 0;
            if (releasedR)
            {
                return;
            }
            if (_beCatcher.State == PlayerState.BalanceButBeCatching)
            {
                _beCatcher.SetBalanceState(PlayerState.Balance);
                return;
            }
            _beCatcher.SetBalanceState(PlayerState.ThrowInAir);
        }
    }

    public override bool CanMove()
    {
        return _onGround;
    }
}
