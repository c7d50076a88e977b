/// <summary>
/// Defines the guards of the animator state machine. Each transition holds a From state, a To state
/// and a parameter block, and CheckCondition reports whether the switch should happen by reading
/// flags from that block. Every subclass here only reads the parameters, so calling CheckCondition
/// has no side effects. Most come in pairs: an entry that returns true while a flag is set and an
/// exit that returns true once it is cleared. A few combine flags to require a sequence, such as
/// Catch then Catching then Throw, or to hold a state while Move stays set.
/// </summary>
public abstract class TransitionBase
{
    public AnimatorState From { get; protected set; }

    public AnimatorState To { get; protected set; }

    /// <summary>
    /// Parameter block whose flags every CheckCondition reads; nothing in these classes writes to
    /// it.
    /// </summary>
    protected AnimatorStateComponent.AnimatorParam _param;

    /// <summary>
    /// Stores the endpoints without checking them. From and To have protected setters, so only
    /// subclasses could change them, and none here do.
    /// </summary>
    public TransitionBase(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param)
    {
        From = from;
        To = to;
        _param = param;
    }

    /// <summary>
    /// Returns true when the switch to To should happen; every implementation here decides from
    /// _param flags alone.
    /// </summary>
    public abstract bool CheckCondition();
}

public class Transition_Run2Idle : TransitionBase
{
    public Transition_Run2Idle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    /// <summary>
    /// True as soon as Move is clear, with no other flag checked; Transition_LowerIdle2Run tests
    /// the exact opposite.
    /// </summary>
    public override bool CheckCondition()
    {
        if (!_param.Move)
        {
            return true;
        }

        return false;
    }
}

public class Transition_Run2FastRun : TransitionBase
{
    public Transition_Run2FastRun(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Needs both flags, so FastMove set while Move is clear does not enter fast running.
        if (_param.Move && _param.FastMove)
        {
            return true;
        }

        return false;
    }
}

public class Transition_FastRun2Idle : TransitionBase
{
    public Transition_FastRun2Idle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Leaves fast running if either flag clears. When FastMove is clear and Move is set, this
        // and Transition_FastRun2Run both return true.
        if (!_param.FastMove || !_param.Move)
        {
            return true;
        }

        return false;
    }
}

public class Transition_FastRun2Run : TransitionBase
{
    public Transition_FastRun2Run(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Drops back to plain running only while Move stays set. With both flags clear, only
        // Transition_FastRun2Idle holds.
        if (!_param.FastMove && _param.Move)
        {
            return true;
        }

        return false;
    }
}

public class Transition_Climb2UpperIdle : TransitionBase
{
    public Transition_Climb2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to,
        param)
    {
    }

    public override bool CheckCondition()
    {
        // Same test as Transition_SwimIdle2UpperIdle: both Swim and Climb must be clear. With Swim
        // set and Climb clear, Transition_Climb2SwimIdle holds instead.
        if (!_param.Swim && !_param.Climb)
        {
            return true;
        }

        return false;
    }
}

public class Transition_Climb2SwimIdle : TransitionBase
{
    public Transition_Climb2SwimIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to,
        param)
    {
    }

    public override bool CheckCondition()
    {
        // Swim set and Climb clear. Together with Transition_Climb2UpperIdle, this covers every
        // flag combination in which Climb is clear.
        if (_param.Swim && !_param.Climb)
        {
            return true;
        }

        return false;
    }
}

public class Transition_HeavyPunch2UpperIdle : TransitionBase
{
    public Transition_HeavyPunch2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to,
        param)
    {
    }

    public override bool CheckCondition()
    {
        // Exits the heavy punch once HeavyPunch clears; no other flag is consulted.
        if (!_param.HeavyPunch)
        {
            return true;
        }

        return false;
    }
}

public class Transition_HeadAtk2UpperIdle : TransitionBase
{
    public Transition_HeadAtk2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Same single-flag exit pattern, reading HeadAtk.
        if (!_param.HeadAtk)
        {
            return true;
        }

        return false;
    }
}

public class Transition_Punch2UpperIdle : TransitionBase
{
    public Transition_Punch2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Exits on Punch clearing, independent of Move, unlike the left and right punch exits
        // below.
        if (!_param.Punch)
        {
            return true;
        }

        return false;
    }
}

public class Transition_RightPunch2Idle : TransitionBase
{
    public Transition_RightPunch2Idle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Besides RightPunch clearing, Move must be clear, so while Move is set this returns false
        // even after the punch flag drops.
        if (!_param.RightPunch && !_param.Move)
        {
            return true;
        }

        return false;
    }
}

public class Transition_LeftPunch2Idle : TransitionBase
{
    public Transition_LeftPunch2Idle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Mirrors Transition_RightPunch2Idle using LeftPunch.
        if (!_param.LeftPunch && !_param.Move)
        {
            return true;
        }

        return false;
    }
}

public class Transition_Catch2UpperIdle : TransitionBase
{
    public Transition_Catch2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Leaves Catch whenever the Catch flag clears, whatever Catching holds.
        if (!_param.Catch)
        {
            return true;
        }

        return false;
    }
}

public class Transition_Catch2Catching : TransitionBase
{
    public Transition_Catch2Catching(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Requires Catch to still be set, so Catching alone does not advance the grab.
        if (_param.Catch && _param.Catching)
        {
            return true;
        }

        return false;
    }
}

public class Transition_Catching2UpperIdle : TransitionBase
{
    public Transition_Catching2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to,
        param)
    {
    }

    public override bool CheckCondition()
    {
        // Tests only Catching, so leaving this state does not wait for Catch to clear.
        if (!_param.Catching)
        {
            return true;
        }

        return false;
    }
}

public class Transition_Catching2Throw : TransitionBase
{
    public Transition_Catching2Throw(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // All three flags must be set; a Throw while Catch or Catching is clear returns false.
        if (_param.Catch && _param.Catching && _param.Throw)
        {
            return true;
        }

        return false;
    }
}

public class Transition_Struggle2UpperIdle : TransitionBase
{
    public Transition_Struggle2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to,
        param)
    {
    }

    public override bool CheckCondition()
    {
        // Exits the struggle once Struggle clears.
        if (!_param.Struggle)
        {
            return true;
        }

        return false;
    }
}

public class Transition_THWponIdle2THWponAtk : TransitionBase
{
    public Transition_THWponIdle2THWponAtk(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from,
        to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Enters the two-hand attack on TwoHandWponAtk alone.
        if (_param.TwoHandWponAtk)
        {
            return true;
        }

        return false;
    }
}

public class Transition_THWponAtk2_2THWponIdle : TransitionBase
{
    public Transition_THWponAtk2_2THWponIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from,
        to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Reads TwoHandWponAtk2, while Transition_THWponAtk2THWponIdle reads TwoHandWponAtk, so
        // each attack state exits on its own flag.
        if (!_param.TwoHandWponAtk2)
        {
            return true;
        }

        return false;
    }
}

public class Transition_THWponAtk2THWponIdle : TransitionBase
{
    public Transition_THWponAtk2THWponIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from,
        to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Exits on TwoHandWponAtk clearing, the same flag that Transition_THWponIdle2THWponAtk
        // enters on.
        if (!_param.TwoHandWponAtk)
        {
            return true;
        }

        return false;
    }
}

public class Transition_SHWponAtk2_2SHWponIdle : TransitionBase
{
    public Transition_SHWponAtk2_2SHWponIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from,
        to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Single-hand counterpart of the split above: SingleHandWponAtk2 here, SingleHandWponAtk
        // in Transition_SHWponAtk2SHWponIdle.
        if (!_param.SingleHandWponAtk2)
        {
            return true;
        }

        return false;
    }
}

public class Transition_SHWponAtk2SHWponIdle : TransitionBase
{
    public Transition_SHWponAtk2SHWponIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to,
        param)
    {
    }

    public override bool CheckCondition()
    {
        if (!_param.SingleHandWponAtk)
        {
            return true;
        }

        return false;
    }
}

public class Transition_SHWponIdle2SHWponAtk2 : TransitionBase
{
    public Transition_SHWponIdle2SHWponAtk2(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from,
        to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Enters the second single-hand attack on SingleHandWponAtk2. If SingleHandWponAtk is also
        // set, Transition_SHWponIdle2SHWponAtk returns true too.
        if (_param.SingleHandWponAtk2)
        {
            return true;
        }

        return false;
    }
}

public class Transition_SHWponIdle2UpperIdle : TransitionBase
{
    public Transition_SHWponIdle2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from,
        to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Leaves the single-hand idle once SingleHandWpon clears; the _Finger states use
        // SingleHandWpon_Finger instead.
        if (!_param.SingleHandWpon)
        {
            return true;
        }

        return false;
    }
}

public class Transition_SHWponIdle2SHWponAtk : TransitionBase
{
    public Transition_SHWponIdle2SHWponAtk(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from,
        to, param)
    {
    }

    public override bool CheckCondition()
    {
        if (_param.SingleHandWponAtk)
        {
            return true;
        }

        return false;
    }
}

public class Transition_SHWponIdle_Finger2SHWponAtk_Finger : TransitionBase
{
    public Transition_SHWponIdle_Finger2SHWponAtk_Finger(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) :
        base(from,
            to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Entry for the _Finger attack, driven only by SingleHandWponAtk_Finger.
        if (_param.SingleHandWponAtk_Finger)
        {
            return true;
        }

        return false;
    }
}

public class Transition_SHWponAtk_Finger2SHWponIdle_Finger : TransitionBase
{
    public Transition_SHWponAtk_Finger2SHWponIdle_Finger(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) :
        base(from,
            to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Exit paired with the entry above, reading the same flag.
        if (!_param.SingleHandWponAtk_Finger)
        {
            return true;
        }

        return false;
    }
}

public class Transition_SHWponIdle_Finger2UpperIdle : TransitionBase
{
    public Transition_SHWponIdle_Finger2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from,
        to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Leaves the _Finger idle once SingleHandWpon_Finger clears.
        if (!_param.SingleHandWpon_Finger)
        {
            return true;
        }

        return false;
    }
}

public class Transition_SHWponAtk_Finger2_2SHWponIdle_Finger : TransitionBase
{
    public Transition_SHWponAtk_Finger2_2SHWponIdle_Finger(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) :
        base(from,
            to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Exit for the second _Finger attack, reading SingleHandWponAtk_Finger2.
        if (!_param.SingleHandWponAtk_Finger2)
        {
            return true;
        }

        return false;
    }
}

public class Transition_SHWponIdle_Finger2SHWponAtk_Finger2 : TransitionBase
{
    public Transition_SHWponIdle_Finger2SHWponAtk_Finger2(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) :
        base(from,
            to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Entry paired with the exit above, reading SingleHandWponAtk_Finger2.
        if (_param.SingleHandWponAtk_Finger2)
        {
            return true;
        }

        return false;
    }
}

public class Transition_RangedWponIdle2Catch : TransitionBase
{
    public Transition_RangedWponIdle2Catch(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to,
        param)
    {
    }

    public override bool CheckCondition()
    {
        // Catch is taken only while RangedWponAtk is clear, so a set attack flag blocks it.
        // Transition_RangedWponIdle2RangedWponAtk tests that flag alone.
        if (!_param.RangedWponAtk && _param.Catch)
        {
            return true;
        }

        return false;
    }
}

public class Transition_RangedWponIdle2RangedWponAtk : TransitionBase
{
    public Transition_RangedWponIdle2RangedWponAtk(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(
        from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Enters the ranged attack on RangedWponAtk, whether or not Catch is set.
        if (_param.RangedWponAtk)
        {
            return true;
        }

        return false;
    }
}

public class Transition_RangedWponIdle2RangedWponAtk2 : TransitionBase
{
    public Transition_RangedWponIdle2RangedWponAtk2(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(
        from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Enters the second ranged attack on RangedWponAtk2; if RangedWponAtk is also set, the
        // previous transition returns true as well.
        if (_param.RangedWponAtk2)
        {
            return true;
        }

        return false;
    }
}

public class Transition_RangedWponAtk2RangedWponIdle : TransitionBase
{
    public Transition_RangedWponAtk2RangedWponIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(
        from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Exits on RangedWponAtk clearing, paired with Transition_RangedWponIdle2RangedWponAtk.
        if (!_param.RangedWponAtk)
        {
            return true;
        }

        return false;
    }
}

public class Transition_RangedWponAtk2_2RangedWponIdle : TransitionBase
{
    public Transition_RangedWponAtk2_2RangedWponIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) :
        base(from,
            to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Exits on RangedWponAtk2 clearing, paired with Transition_RangedWponIdle2RangedWponAtk2.
        if (!_param.RangedWponAtk2)
        {
            return true;
        }

        return false;
    }
}

public class Transition_RangedWponIdle2UpperIdle : TransitionBase
{
    public Transition_RangedWponIdle2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from,
        to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Leaves the ranged idle once RangedWpon clears.
        if (!_param.RangedWpon)
        {
            return true;
        }

        return false;
    }
}

public class Transition_JumpKickAtk2UpperIdle : TransitionBase
{
    public Transition_JumpKickAtk2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(
        from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Same test as Transition_JumpKickAtk2LowerIdle; the two differ only in the states they
        // are given.
        if (!_param.KickAtk)
        {
            return true;
        }

        return false;
    }
}

public class Transition_SwimIdle2Climb : TransitionBase
{
    public Transition_SwimIdle2Climb(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Climb set and Swim clear; with both set, neither this nor Transition_SwimIdle2UpperIdle
        // holds.
        if (_param.Climb && !_param.Swim)
        {
            return true;
        }

        return false;
    }
}

public class Transition_SwimIdle2UpperIdle : TransitionBase
{
    public Transition_SwimIdle2UpperIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to,
        param)
    {
    }

    public override bool CheckCondition()
    {
        // Both flags must be clear, the same test as Transition_Climb2UpperIdle.
        if (!_param.Swim && !_param.Climb)
        {
            return true;
        }

        return false;
    }
}

public class Transition_LowerIdle2Run : TransitionBase
{
    public Transition_LowerIdle2Run(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // True whenever Move is set.
        if (_param.Move)
        {
            return true;
        }

        return false;
    }
}

public class Transition_LowerIdle2JumpKick : TransitionBase
{
    public Transition_LowerIdle2JumpKick(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(from, to,
        param)
    {
    }

    public override bool CheckCondition()
    {
        // Enters the jump kick on KickAtk alone; the two KickAtk exits return true once it clears.
        if (_param.KickAtk)
        {
            return true;
        }

        return false;
    }
}

public class Transition_JumpKickAtk2LowerIdle : TransitionBase
{
    public Transition_JumpKickAtk2LowerIdle(AnimatorState from, AnimatorState to, AnimatorStateComponent.AnimatorParam param) : base(
        from, to, param)
    {
    }

    public override bool CheckCondition()
    {
        // Exits once KickAtk clears.
        if (!_param.KickAtk)
        {
            return true;
        }

        return false;
    }
}
