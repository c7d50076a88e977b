/*
 * Upper-body animation state machine for a fighter. Each TransitionBase subclass tests the shared
 * AnimatorParam flags in CheckCondition to decide whether the move from its from-state to its
 * to-state may happen. UpperStateMachine builds one instance of each upper-body state for a
 * PlayerCtrl, initializes them and starts in UpperIdle. It forwards frame and physics updates to
 * the current state, and SetCurState, the only place _curState changes, always ends the old state
 * before starting the new one.
 */
using UnityEngine;


#region Transition
/// <summary>
/// Passes only when Move and FastMove are both set; Move alone does not pass.
/// </summary>
public class Transition_UpperIdle2UpperRun : TransitionBase
{
    public Transition_UpperIdle2UpperRun(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.Move && _param.FastMove)
            return true;
        return false;
    }
}

/// <summary>
/// Passes for HeadAtk only if no kick, catch or punch is requested. With HeadAtk and Punch both
/// set, only the Punch transition passes.
/// </summary>
public class Transition_UpperIdle2HeadAtk : TransitionBase
{
    public Transition_UpperIdle2HeadAtk(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.HeadAtk && !_param.KickAtk && !_param.Catch && !_param.Punch)
            return true;
        return false;
    }
}

/// <summary>
/// Punch needs no other flag to be clear, so this passes even when HeadAtk, KickAtk or Catch are
/// also set.
/// </summary>
public class Transition_UpperIdle2Punch : TransitionBase
{
    public Transition_UpperIdle2Punch(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.Punch)
            return true;
        return false;
    }
}

/// <summary>
/// Mirrors the head attack test. With HeadAtk and KickAtk set together, both this test and the head
/// attack test fail.
/// </summary>
public class Transition_UpperIdle2JumpKickAtk : TransitionBase
{
    public Transition_UpperIdle2JumpKickAtk(AnimatorState from, AnimatorState to,
        AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.KickAtk && !_param.HeadAtk && !_param.Catch && !_param.Punch)
            return true;
        return false;
    }
}


/// <summary>
/// Passes on HeavyPunch with no other flag checked.
/// </summary>
public class Transition_UpperIdle2HeavyPunch : TransitionBase
{
    public Transition_UpperIdle2HeavyPunch(AnimatorState from, AnimatorState to,
        AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.HeavyPunch)
            return true;
        return false;
    }
}

/// <summary>
/// Passes whenever Struggle is set, regardless of any attack flag.
/// </summary>
public class Transition_UpperIdle2Struggle : TransitionBase
{
    public Transition_UpperIdle2Struggle(AnimatorState from, AnimatorState to,
        AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.Struggle)
            return true;
        return false;
    }
}

/// <summary>
/// Climb likewise needs only its own flag.
/// </summary>
public class Transition_UpperIdle2Climb : TransitionBase
{
    public Transition_UpperIdle2Climb(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param)
        : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.Climb)
            return true;
        return false;
    }
}

/// <summary>
/// Passes only without Punch. HeadAtk or KickAtk being set does not block a catch, though Catch
/// does block those two tests.
/// </summary>
public class Transition_UpperIdle2Catch : TransitionBase
{
    public Transition_UpperIdle2Catch(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param)
        : base(from, to,
            param)
    {
    }

    public override bool CheckCondition()
    {
        if (!_param.Punch && _param.Catch)
            return true;
        return false;
    }
}

/// <summary>
/// Swim alone is enough; no attack flags are checked.
/// </summary>
public class Transition_UpperIdle2SwimIdle : TransitionBase
{
    public Transition_UpperIdle2SwimIdle(AnimatorState from, AnimatorState to,
        AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.Swim)
            return true;
        return false;
    }
}

/// <summary>
/// Tests only SingleHandWpon; no other weapon flag needs to be clear.
/// </summary>
public class Transition_UpperIdle2SHWponIdle : TransitionBase
{
    public Transition_UpperIdle2SHWponIdle(AnimatorState from, AnimatorState to,
        AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.SingleHandWpon)
            return true;
        return false;
    }
}

/// <summary>
/// Tests only the finger variant's flag, separate from SingleHandWpon.
/// </summary>
public class Transition_UpperIdle2SHWponIdle_Finger : TransitionBase
{
    public Transition_UpperIdle2SHWponIdle_Finger(AnimatorState from, AnimatorState to,
        AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.SingleHandWpon_Finger)
            return true;
        return false;
    }
}

public class Transition_UpperIdle2RangedWponIdle : TransitionBase
{
    public Transition_UpperIdle2RangedWponIdle(AnimatorState from, AnimatorState to,
        AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.RangedWpon)
            return true;
        return false;
    }
}

/// <summary>
/// Tests only TwoHandWpon, the flag the return transition below checks in reverse.
/// </summary>
public class Transition_UpperIdle2THWponIdle : TransitionBase
{
    public Transition_UpperIdle2THWponIdle(AnimatorState from, AnimatorState to,
        AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.TwoHandWpon)
            return true;
        return false;
    }
}

/// <summary>
/// Return transition: passes once TwoHandWpon is cleared, the inverse of the UpperIdle to
/// THWponIdle test.
/// </summary>
public class Transition_THWponIdle2UpperIdle : TransitionBase
{
    public Transition_THWponIdle2UpperIdle(AnimatorState from, AnimatorState to,
        AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (!_param.TwoHandWpon)
            return true;
        return false;
    }
}

public class Transition_THWponIdle2THWponAtk2 : TransitionBase
{
    public Transition_THWponIdle2THWponAtk2(AnimatorState from, AnimatorState to,
        AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.TwoHandWponAtk2)
            return true;
        return false;
    }
}

/// <summary>
/// Passes as soon as Throw is false.
/// </summary>
public class Transition_Throw2UpperIdle : TransitionBase
{
    public Transition_Throw2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param)
        : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (!_param.Throw)
        {
            return true;
        }

        return false;
    }
}

#endregion

public class UpperStateMachine
{
    public State_UpperRun UpperRun;
    public State_Punch Punch;
    public State_Struggle Struggle;
    public State_Catch Catch;
    public State_Catching Catching;
    public State_Throw Throw;
    public State_SwimIdle SwimIdle;
    public State_Climb Climb;
    /// <summary>
    /// FallDown and Jump are plain AnimatorState fields that Init does not create, so they stay
    /// null unless assigned from outside.
    /// </summary>
    public AnimatorState FallDown;
    public AnimatorState Jump;
    public State_HeadAtk HeadAtk;
    public State_JumpKick KickAtk;
    public State_HeavyPunch HeavyPunch;
    public State_THWponIdle THWponIdle;
    public State_THWponAtk THWponAtk;
    public State_THWponAtk2 THWponAtk2;
    public State_SHWponIdle SHWponIdle;
    public State_SHWponAtk SHWponAtk;
    public State_SHWponAtk2 SHWponAtk2;
    public State_SHWponIdle_Finger SHWponIdle_Finger;
    public State_SHWponAtk_Finger SHWponAtk_Finger;
    public State_SHWponAtk_Finger2 SHWponAtk_Finger2;
    public State_RangedWponIdle RangedWponIdle;
    public State_RangedWponAtk RangedWponAtk;
    public State_RangedWponAtk2 RangedWponAtk2;
    public State_UpperIdle UpperIdle;
    private AnimatorState _curState = null;

    public AnimatorState CurState
    {
        get { return _curState; }
    }


    public void Init(PlayerCtrl ctrl)
    {
        UpperIdle = new State_UpperIdle("UpperIdle", ctrl);
        UpperRun = new State_UpperRun("UpperRun", ctrl);
        Punch = new State_Punch("Punch", ctrl);
        Struggle = new State_Struggle("Struggle", ctrl);
        Catch = new State_Catch("Catch", ctrl);
        Catching = new State_Catching("Catching", ctrl);
        Throw = new State_Throw("Throw", ctrl);
        // Created with the name "Swim", while the field is SwimIdle.
        SwimIdle = new State_SwimIdle("Swim", ctrl);
        Climb = new State_Climb("Climb", ctrl);
        HeadAtk = new State_HeadAtk("HeadAtk", ctrl);
        KickAtk = new State_JumpKick("KickAtk", ctrl);
        HeavyPunch = new State_HeavyPunch("HeavyPunch", ctrl);
        THWponIdle = new State_THWponIdle("THWponIdle", ctrl);
        THWponAtk = new State_THWponAtk("THWponAtk", ctrl);
        THWponAtk2 = new State_THWponAtk2("THWponAtk2", ctrl);
        SHWponIdle = new State_SHWponIdle("SHWponIdle", ctrl);
        SHWponAtk = new State_SHWponAtk("SHWponAtk", ctrl);
        SHWponAtk2 = new State_SHWponAtk2("SHWponAtk2", ctrl);
        SHWponIdle_Finger = new State_SHWponIdle_Finger("SHWponIdle_Finger", ctrl);
        SHWponAtk_Finger = new State_SHWponAtk_Finger("SHWponAtk_Finger", ctrl);
        SHWponAtk_Finger2 = new State_SHWponAtk_Finger2("SHWponAtk_Finger2", ctrl);
        RangedWponIdle = new State_RangedWponIdle("RangedWponIdle", ctrl);
        RangedWponAtk = new State_RangedWponAtk("RangedWponAtk", ctrl);
        RangedWponAtk2 = new State_RangedWponAtk2("RangedWponAtk2", ctrl);

        // All 24 states are constructed before the first Init call, and the Init calls follow the
        // same order as construction.
        UpperIdle.Init();
        UpperRun.Init();
        Punch.Init();
        Struggle.Init();
        Catch.Init();
        Catching.Init();
        Throw.Init();
        SwimIdle.Init();
        Climb.Init();
        HeadAtk.Init();
        KickAtk.Init();
        HeavyPunch.Init();
        THWponIdle.Init();
        THWponAtk.Init();
        THWponAtk2.Init();
        SHWponIdle.Init();
        SHWponAtk.Init();
        SHWponAtk2.Init();
        SHWponIdle_Finger.Init();
        SHWponAtk_Finger.Init();
        SHWponAtk_Finger2.Init();
        RangedWponIdle.Init();
        RangedWponAtk.Init();
        RangedWponAtk2.Init();

        // On the first Init, _curState is null, so no End is called. Calling Init again ends the
        // running state and replaces every state object.
        SetCurState(UpperIdle);
    }

    public void SetCurState(AnimatorState state)
    {
        // The outgoing state ends before the new one starts. Passing the current state again
        // restarts it, and a null argument is not checked and fails at Start().
        if (_curState != null)
            _curState.End();
        _curState = state;
        _curState.Start();
    }

    public void OnUpdate()
    {
        // Before Init, _curState is null, so both update forwarders do nothing.
        if (_curState != null)
        {
            _curState.Update();
        }
    }

    public void OnFixedUpdate()
    {
        if (_curState != null)
        {
            _curState.FixUpdate();
        }
    }

    private void OnAnimationFinish(string animaName)
    {
    }
}
