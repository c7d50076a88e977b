/*
 * Runs the lower-body layer. Init constructs all four states before calling Init on any of them,
 * then enters LowerIdle. SetCurState ends the old state before it starts the new one, and the
 * update methods pass each call on to whichever state is current.
 */
using UnityEngine;

public class LowerStateMachine
{
    public State_LowerIdle LowerIdle;
    public State_LowerRun LowerRun;
    public State_LowerFastRun LowerFastRun;
    public State_LowerKick LowerJumpKick;

    private AnimatorState _curState;
    public AnimatorState CurState
    {
        get
        {
            return _curState;
        }
    }

    public void Init(PlayerCtrl ctrl)
    {
        LowerIdle = new State_LowerIdle("LowerIdle", ctrl);
        LowerRun = new State_LowerRun("LowerRun", ctrl);
        LowerJumpKick = new State_LowerKick("LowJumpKick", ctrl);
        LowerFastRun = new State_LowerFastRun("LowerFastRun", ctrl);

        LowerIdle.Init();
        LowerRun.Init();
        LowerJumpKick.Init();
        LowerFastRun.Init();
        SetCurState(LowerIdle);
    }

    /// <summary>
    /// The new state must not be null, because Start is called on it; passing the current state
    /// again ends it and then starts it again.
    /// </summary>
    public void SetCurState(AnimatorState state)
    {
        if (_curState != null)
        {
            _curState.End();
        }
        _curState = state;
        _curState.Start();
    }

    public void OnUpdate()
    {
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
