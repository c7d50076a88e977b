/*
 * Base class for one animation state on a layer. A subclass adds its outgoing transitions in Init,
 * and Update checks them in list order, moving the layer's state machine to the To state of the
 * first transition whose condition holds. The constructor takes the joint and animator components
 * from the controller, so those must already exist when a state is built.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AnimatorState
{
    public string Name;
    protected abstract AnimatorLayer _animLayer { get; }

    protected JointsComponent _joints;
    protected AnimatorStateComponent _animator;
    protected PlayerCtrl _ctrl;

    public abstract void Init();
    public abstract void End();

    protected AnimatorState(string name, PlayerCtrl ctrl) {
        Name = name;
        _ctrl = ctrl;
        _joints = _ctrl.JointComp;
        _animator = _ctrl.AnimatorComp;
    }

    protected List<TransitionBase> _transitionList = new List<TransitionBase>();

    public virtual void Start()
    {
        
    }
	public virtual void Update() {
        for (int i = 0; i < _transitionList.Count; i++) {
            if (_transitionList[i].CheckCondition()) {
                switch (_animLayer) {
                    case AnimatorLayer.Upper:
                        _animator.Upper.SetCurState(_transitionList[i].To);
                        break;
                    case AnimatorLayer.Lower:
                        _animator.Lower.SetCurState(_transitionList[i].To);
                        break;
                }
                break;
            }
        }
    }
	public virtual void FixUpdate() {
	}
}
