/*
 * Base handler for touch-pointer input, with empty virtual hooks. Ending a touch calls
 * Active(false), which stores the flag and hides Bow.
 */
using UnityEngine;

[System.Serializable]
public class PointerBase
{
	public GameObject Bow;
	public bool _active = false;

	public virtual void onMoveStart()
	{

	}

	public virtual void OnTouchStart()
	{

	}

	public virtual void OnTouchEnd()
	{
		Active(false, Vector3.zero);
	}

	protected virtual void Active(bool active, Vector3 dir)
	{
		_active = active;
		Bow.SetActive(active);
	}

	public virtual void OnMove(Vector2 dir)
	{

	}

	public virtual void OnUpdate()
	{

	}

}
