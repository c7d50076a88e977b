/*
 * Extension checks on PlayerCtrl used by the states. Being in water compares the COMP height with
 * SurfaceY, ground and water use sphere casts, climbing uses ray casts, and punching depends on
 * both players' states. The static hit and raycasts fields are scratch results shared by every
 * call.
 */
using UnityEngine;

public static class PlayerStateCheck
{
	public const string CanBeGrabbed = "CanBeGrabbed";
	private static RaycastHit[] raycasts;
	private static RaycastHit hit;

	public static bool CanClimb(this PlayerCtrl _ctrl)
	{
		return CanClimb(_ctrl, Vector3.zero);
	}

	public static bool CanClimb(this PlayerCtrl _ctrl, Vector3 direction)
	{
		// A zero direction means the root's forward with its vertical part removed.
		if (direction == Vector3.zero)
		{
			direction = _ctrl.JointComp.Root.trans.forward;
			direction.y = 0;
		}
		// Casts 2 units on the Ground layer, first from the left foot and then from the body. Any
		// hit tagged CanBeGrabbed counts.
		raycasts = Physics.RaycastAll(_ctrl.JointComp.Foot_L.trans.position, direction, 2f, (1 << LayerManager.Ground));
		foreach (var item in raycasts)
		{
			if (item.collider.CompareTag(CanBeGrabbed))
			{
				return true;
			}
		}

		raycasts = Physics.RaycastAll(_ctrl.JointComp.Body.trans.position, direction, 2f, (1 << LayerManager.Ground));
		foreach (var item in raycasts)
		{
			if (item.collider.CompareTag(CanBeGrabbed))
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsInWater(this PlayerCtrl _ctrl)
	{
		if (_ctrl.JointComp.COMP.position.y <= GameModeManager.Instance.SurfaceY)
		{
			//海水
			return true;
		}

		return false;
	}

	public static bool IsOnGround(this PlayerCtrl _ctrl)
	{
		// The sphere (radius 0.5) starts 0.5 above COMP, so its bottom sweeps from COMP down to
		// 1.7 below it. SlopeDir becomes the hit normal, or Vector3.one on a miss.
		if (Physics.SphereCast(_ctrl.JointComp.COMP.position + Vector3.up * 0.5f, 0.5f, Vector3.down, out hit, 1.7f, (1 << LayerManager.Ground) | (1 << LayerManager.Push) | (1 << LayerManager.Push_Hammer)))
		{
			_ctrl.SlopeDir = hit.normal;
			return true;
		}
		_ctrl.SlopeDir = Vector3.one;
		return false;
	}

	public static bool IsOnWater(this PlayerCtrl _ctrl)
	{
		// True only when the first hit below, among the Water and Ground layers, is on the Water
		// layer.
		if (Physics.SphereCast(_ctrl.JointComp.COMP.position, 0.5f, Vector3.down, out hit, 999, (1 << LayerManager.Water) | (1 << LayerManager.Ground)) && hit.transform.gameObject.layer == LayerManager.Water)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 检查自身能否挥拳
	/// </summary>
	public static bool CanBePunch(this PlayerCtrl ctrl)
	{
		if (ctrl.State == PlayerState.Normal)
		{
			if (ctrl.Target.State == PlayerState.Normal || ctrl.Target.State == PlayerState.Catching || ctrl.Target.State == PlayerState.FastRun || ctrl.Target.State == PlayerState.Equip)
			{
				return true;
			}
		}
		return false;
	}
}
