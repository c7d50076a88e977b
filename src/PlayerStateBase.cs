/*
 * Base class for player states: it holds the controller and state name and declares the Init,
 * Start, Update, End and CanMove lifecycle. The default OnStart deactivates any held weapon.
 */
using UnityEngine;

public abstract class PlayerStateBase
{
	public PlayerState Name { get; private set; }
	protected PlayerCtrl _ctrl;

	protected PlayerStateBase(PlayerState name, PlayerCtrl ctrl)
	{
		this._ctrl = ctrl;
		this.Name = name;
	}


	public abstract void Init(string param);

	public abstract void Update();

	public abstract void Start();

	public abstract void End();

	public abstract bool CanMove();

	public virtual void OnEnd(string param)
	{

	}

	protected virtual void OnStart()
	{
		if (this._ctrl.CurWpon != null)
		{
			this._ctrl.CurWpon.Active(false);
		}
	}
}
