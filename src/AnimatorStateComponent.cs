/*
 * Holds the shared bool flags that transitions read, and runs the upper and lower state machines
 * for one player. Gameplay code calls the setter methods; each one changes a flag and sometimes
 * also adjusts the controller's speed, balance state or hand joints, or broadcasts a notification.
 * The state machines then react on their next update. Init must run first, and until it does both
 * update methods return early.
 */
using UnityEngine;

[System.Serializable]
public class AnimatorStateComponent
{
    /// <summary>
    /// Flags read by transition conditions; all of them start false except balanced.
    /// </summary>
    [System.Serializable]
    public class AnimatorParam
    {
        public bool Climb;
        public bool Climbing;
        public bool Swim;
        public bool Move;
        public bool FastMove;
		public bool Punch;
		public bool HeavyPunch;
		public bool Struggle;
		public bool Catch;
		public bool Catching;
		public bool Throw;
		public bool LeftPunch;
		public bool RightPunch;
		public bool isJumping;
        public bool LeftHandCheckingDmg;
        public bool RightHandCheckingDmg;
        public bool HeavyLeftCheckingDmg;
        public bool HeavyRightCheckingDmg;
        public bool HeadCheckingDmg;
        public bool BeCatching;
        public bool HeadAtk;
        public bool KickAtk;
        public bool KickCheckingDmg;
		public bool balanced = true;

		public bool SingleHandWpon;
        public bool SingleHandWponAtk;
        public bool SingleHandWponAtk2;

		public bool SingleHandWpon_Finger;
		public bool SingleHandWponAtk_Finger;
		public bool SingleHandWponAtk_Finger2;

		public bool TwoHandWpon;
        public bool TwoHandWponAtk;
        public bool TwoHandWponAtk2;

        public bool RangedWpon;
        public bool RangedWponAtk;
        public bool RangedWponAtk2;

        public bool WponCheckingDmg;
        public bool WponCheckingDmg2;
    }

    public AnimatorParam Params;

    public UpperStateMachine Upper { get; private set; }
    public LowerStateMachine Lower { get; private set; }

    /// <summary>
    /// Names of the current upper and lower states, copied at each OnUpdate before the machines
    /// update, so they show the state at the start of the frame.
    /// </summary>
    public string CurState;
    public string LowerState;

    private PlayerCtrl _ctrl;
    public void Init(PlayerCtrl ctrl)
    {
        _ctrl = ctrl;
        // Params is created before either machine, and each machine property is assigned before
        // its Init runs, because states read _animator.Params and _animator.Upper through the
        // controller while they build their transitions.
        Params = new AnimatorParam();
        Upper = new UpperStateMachine();
        Upper.Init(ctrl);
        Lower = new LowerStateMachine();
        Lower.Init(ctrl);
    }

    public void OnUpdate()
    {
        if (_ctrl == null)
            return;
        CurState = Upper.CurState.Name;
        LowerState = Lower.CurState.Name;
        Upper.OnUpdate();
        Lower.OnUpdate();
    }
    public void OnFixedUpdate()
    {
        if (_ctrl == null)
            return;
        Upper.OnFixedUpdate();
        Lower.OnFixedUpdate();
    }

    private void OnAnimationFinish(string animaName)
    {
    }

    public void Move(bool move)
    {
        Params.Move = move;
    }

    public void FastMove(bool active)
    {
        Params.FastMove = active;
        // Fast movement doubles BalanceSpeed, so 5 becomes 10. Turning it off, like turning off
        // Swim or Catching, sets speed back to BalanceSpeed no matter which other flags are still
        // on.
        if (active)
            _ctrl.CurSpeed = _ctrl.BalanceSpeed * 2;
        else
            _ctrl.CurSpeed = _ctrl.BalanceSpeed;
    }

	public void Punch(bool punch)
	{
		Params.Punch = punch;
        // The notification is sent only when the flag turns on, as it is in HeavyPunch and Catch.
        if (punch)
        {
            _ctrl.Notify.broadcast((ushort)103);
        }
	}

    public void HeavyPunch(bool punch)
    {
        Params.HeavyPunch = punch;
        if (punch)
        {
            _ctrl.Notify.broadcast((ushort)103);
        }
    }

    public void SingleHandWponIdle(bool active)
    {
        Params.SingleHandWpon = active;
    }

    public void SingleHandWponAtk(bool active)
    {
        Params.SingleHandWponAtk = active;
    }

    public void SingleHandWponAtk2(bool active)
    {
        Params.SingleHandWponAtk2 = active;
    }

	public void SingleHandWponIdle_Finger(bool active)
	{
		Params.SingleHandWpon_Finger = active;
	}

	public void SingleHandWponAtk_Finger(bool active)
	{
		Params.SingleHandWponAtk_Finger = active;
	}

	public void SingleHandWponAtk_Finger2(bool active)
	{
		Params.SingleHandWponAtk_Finger2 = active;
	}


	public void TwoHandWponIdle(bool active)
	{
		Params.TwoHandWpon = active;
	}

	public void TwoHandWponAtk(bool active)
	{
		Params.TwoHandWponAtk = active;
	}

	public void TwoHandWponAtk2(bool active)
	{
		Params.TwoHandWponAtk2 = active;
	}

    public void RangedWponIdle(bool active)
    {
        Params.RangedWpon = active;
    }

    public void RangedWponAtk(bool active)
    {
        Params.RangedWponAtk = active;
    }

    public void RangedWponAtk2(bool active)
    {
        Params.RangedWponAtk2 = active;
    }

    public void WponCheckingDmg(bool active)
    {
        Params.WponCheckingDmg = active;
    }

    public void WponCheckingDmg2(bool active)
    {
        Params.WponCheckingDmg2 = active;
    }

    public void Swim(bool swim)
    {
        Params.Swim = swim;
        if(swim)
            _ctrl.CurSpeed = _ctrl.SwimSpeed;
        else
            _ctrl.CurSpeed = _ctrl.BalanceSpeed;
    }

    public void Climb(bool climb)
    {
        Params.Climb = climb;
    }
    public void HeadAtk(bool atk)
    {
        Params.HeadAtk = atk;
    }

    public void KickAtk(bool atk)
    {
        Params.KickAtk = atk;
    }

    public void Climbing(bool climb)
    {
        Params.Climbing = climb;
        // When climbing stops, each hand contact that holds a joint gets its FixedJoint's
        // breakForce set to 0, so the joint breaks under any force and that hand lets go.
        if(_ctrl.JointComp.Hand_L_Contact.hasJoint && !climb)
        {
            var joint = _ctrl.JointComp.Hand_L_Contact.GetComponent<UnityEngine.FixedJoint>();
            if (joint!= null)
                joint.breakForce = 0;
        }
        if (_ctrl.JointComp.Hand_R_Contact.hasJoint && !climb)
        {
            var joint = _ctrl.JointComp.Hand_R_Contact.GetComponent<UnityEngine.FixedJoint>();
            if (joint != null)
                joint.breakForce = 0;
        }
    }


    public void Struggle(bool active)
    {
        Params.Struggle = active;
    }

    public void Catch(bool active)
    {
        Params.Catch = active;
        if (active)
        {
            _ctrl.Notify.broadcast((ushort)103);
        }
    }

    public void Catching(bool active)
    {
        Params.Catching = active;
        // Holding something lowers speed to CatchSpeed and sets the balance state to Catching;
        // letting go only restores the speed and leaves the state as it is.
        if (active)
        {
            _ctrl.CurSpeed = _ctrl.CatchSpeed;
            _ctrl.SetBalanceState(PlayerState.Catching);
        }
        else
            _ctrl.CurSpeed = _ctrl.BalanceSpeed;
    }

    public void Throw(bool active)
    {
        Params.Throw = active;

        // The balance state is reset only when a throw ends while the controller is in ThrowEnemy.
        if(!active && _ctrl.State == PlayerState.ThrowEnemy)
        {
            _ctrl.SetBalanceState(PlayerState.Balance);
        }
    }

    /// <summary>
    /// Clears the move, punch, catch, catching, throw, struggle and head attack flags through the
    /// controller's AnimatorComp, so Catching(false) also restores BalanceSpeed; all other flags
    /// are left unchanged.
    /// </summary>
    public void NoAction()
    {
        _ctrl.AnimatorComp.Move(false);
        _ctrl.AnimatorComp.Punch(false);
        _ctrl.AnimatorComp.Catch(false);
        _ctrl.AnimatorComp.Catching(false);
        _ctrl.AnimatorComp.Throw(false);
        _ctrl.AnimatorComp.Struggle(false);
        _ctrl.AnimatorComp.HeadAtk(false);
    }
}
