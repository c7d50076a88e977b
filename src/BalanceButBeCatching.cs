/// <summary>
/// A player state that PlayerCtrl switches to for BalanceButBeCatching. Start turns the ragdoll
/// off, sets BalanceComp.StruggleForce to zero and plays the catch sound for the role. Update keeps
/// the struggle and move animations on once LandCheck passes, and End stops struggling. CanMove
/// returns false, so joystick movement is ignored in this state.
/// </summary>
public class BalanceButBeCatching:LandState
{
    public override bool CanMove()
    {
        return false;
    }
    public BalanceButBeCatching(PlayerState name, PlayerCtrl ctrl) : base(name, ctrl)
    {

    }

    public override void End()
    {
        _ctrl.AnimatorComp.Struggle(false);
    }

    public override void Init(string param)
    {
        
    }

    public override void Start()
    {
        base.Start();
        _ctrl.JointComp.DeactivateRagdoll();
        _ctrl.BalanceComp.StruggleForce = 0;
        if (_ctrl.IsRole)
        {
            MgrMusic.Instance?.SoundPlayShot("Clip_BeCatch", MgrMusic.PlayType.Normal, 1f);
        }
    }

    public override void Update()
    {
        if (!LandCheck()) return;
        _ctrl.AnimatorComp.Struggle(true);
        _ctrl.AnimatorComp.Move(true);
    }
}
