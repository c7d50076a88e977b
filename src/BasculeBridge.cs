/*
 * Runs a drawbridge through a repeating cycle timed in FixedUpdate. It waits ConnectTime, then
 * turns on the obstacles and triggers and turns each floor from its normal angle to its closed
 * angle over RotateTime. It then turns off the triggers, waits CloseTime, turns the floors back,
 * turns off the obstacles and starts the wait again. SetObstacles also changes A* walkability over
 * each floor's renderer bounds and refreshes player AI, so pathing follows the bridge's state.
 */
using UnityEngine;

public class BasculeBridge : MonoBehaviour
{
	[Space]
	public float CloseTime = 3.0f;
	public float ConnectTime = 10.0f;
	public float RotateTime = 5.0f;

	[System.Serializable]
	public class BridgeFloor
	{
		public Transform Target;
		public float AngleNormal;
		public float AngleClose;
	}
	public BridgeFloor[] bridgeFloors;
	public Collider[] Obstacles;
	public MonoBehaviour[] Triggers;

	bool _toClose;
	float _closeTime;
	float _connectTime;
	float _roteTime;
	void Start()
	{
		// The cycle starts with the connect wait. _closeTime starts at zero, so FixedUpdate goes
		// straight to the second branch.
		_toClose = true;
		_connectTime = ConnectTime;
	}
	
	void FixedUpdate()
	{
		if (_closeTime > 0.0f)
		{
			_closeTime -= Time.fixedDeltaTime;
			if (_closeTime <= 0.0f)
            {
				// Only a sound marks the end of the closed wait; the next FixedUpdate falls
				// through to the rotation branch.
				MgrMusic.Instance?.SoundPlayShot("Clip_DrawBridge");
			}
		}
		else if (_connectTime > 0.0f)
		{
			_connectTime -= Time.fixedDeltaTime;
			if (_connectTime <= 0.0f)
			{
				SetObstacles(true);
				SetTriggers(true);
				MgrMusic.Instance?.SoundPlayShot("Clip_DrawBridge");
			}
		}
		else
		{
			_roteTime += Time.fixedDeltaTime;
			for (int i = 0; i < bridgeFloors.Length; i++)
			{
				if (bridgeFloors[i].Target == null)
					continue;

				Vector3 angles = bridgeFloors[i].Target.localEulerAngles;

				if (_toClose)
					angles.z = Mathf.Lerp(bridgeFloors[i].AngleNormal, bridgeFloors[i].AngleClose, _roteTime / RotateTime);
				else
					angles.z = Mathf.Lerp(bridgeFloors[i].AngleClose, bridgeFloors[i].AngleNormal, _roteTime / RotateTime);

				bridgeFloors[i].Target.localEulerAngles = angles;
			}

			if (_roteTime > RotateTime)
			{
				if (_toClose)
				{
					_closeTime = CloseTime;
					SetTriggers(false);
				}
				else
				{
					_connectTime = ConnectTime;
					SetObstacles(false);
				}

				// The timer reset and direction flip happen together, so the next rotation runs
				// the opposite way from a full zero.
				_roteTime = 0.0f;
				_toClose = !_toClose;
			}
		}
	}

	void SetObstacles(bool value)
	{
		for (int i = 0; i < Obstacles.Length; i++)
		{
			if (Obstacles[i] == null)
				continue;
			Obstacles[i].gameObject.SetActive(value);
		}

		// Lowering the obstacles also marks every non-null player as safe.
		if (!value)
		{
			foreach (PlayerCtrl player in PlayerManager.Instance.PlayerList)
			{
				if (player != null)
				{
					player.IsSafe = true;
				}
			}
		}

		for (int i = 0; i < bridgeFloors.Length; i++)
		{
			if (bridgeFloors[i].Target == null)
				continue;
			Pathfinding.GraphUpdateObject guo = new Pathfinding.GraphUpdateObject(bridgeFloors[i].Target.GetComponentInChildren<Renderer>().bounds);
			guo.modifyWalkability = true;
			// Walkability is the inverse of value. Raised obstacles block the floor area for
			// pathfinding, and lowered ones make it walkable again.
			guo.setWalkability = !value;
			guo.updatePhysics = false;
			guo.updateErosion = true;
			guo.modifyTag = false;
			AstarPath.active.UpdateGraphs(guo);
		}

		PlayerManager.Instance.RefreshAI();
	}

	void SetTriggers(bool value)
	{
		for (int i = 0; i < Triggers.Length; i++)
		{
			if (Triggers[i] == null)
				continue;
			Triggers[i].enabled = value;
		}
	}
}
