/*
 * Controls the lifetime of effects. When DestroyTime is positive, Start builds a scaled timer of
 * that length and registers it with TimerSystem. When the timer fires, the object is either
 * deactivated or, unless DestroyObj is set, handed back to GamePool; otherwise it is destroyed.
 * OnEnable clears trails, re-arms the timer on reuse, resets material alphas and may start a fade,
 * while UseSelfRotation pins the world rotation every frame.
 */
using UnityEngine;
using System.Collections;

public class FxDuration : MonoBehaviour {

	public float DestroyTime = 0;
	public bool IsHide = false;
	public bool DestroyObj = false;
	public TrailRenderer[] trailRenderers;

	public float FadeOutTime = 0;
	public float DelayFadeTime = 0;
	public Material[] Materials = null;
	public float[] InitMatAlphas = null;
	public float[] EndMatAlphas = null;

	public bool UseSelfRotation = false;
	public Vector3 Euler;

	TimerSystem.TimerBase _timer;
	void Start () {
		if (DestroyTime > 0)
		{
			_timer = new TimerSystem.Timer_Scale();
			// Converts seconds to milliseconds, e.g. 1.25 s becomes 1250.
			_timer.lifeTime = Mathf.RoundToInt(DestroyTime * 1000);
			BindCallBack ();
			TimerSystem.Inst.AddModeTimer(_timer);
		}
	}

	void BindCallBack()
	{
		// IsHide picks deactivation or Destroy, and the choice is bound again each time the timer
		// is re-armed.
		if (IsHide)
			_timer.callback = new Callback(Hide);
		else 
			_timer.callback = new Callback(Destroy);
	}

	public void ClearTrailRenderPoint()
	{
		int num = trailRenderers.Length;
		if(num > 0)
		{
			for(int i = 0; i < num; i ++)
			{
				if(trailRenderers[i])
					trailRenderers[i].Clear();
			}
		}
	}
	
	void Update()
    {
        if(UseSelfRotation)
            this.transform.rotation = Quaternion.Euler(Euler);
    }
	
	void OnEnable()
	{
		ClearTrailRenderPoint();
		
		// _timer is still null on the first enable because OnEnable runs before Start. Start does
		// that first registration, and this branch re-arms the timer on later re-enables.
		if (DestroyTime > 0 && _timer!= null)
		{
            _timer.Reset();
            BindCallBack();
			TimerSystem.Inst.AddModeTimer(_timer);
        }

		// 初始化材质的透明度
		if (Materials != null && Materials.Length > 0)
		{
			for (int i = 0, count = Materials.Length; i < count; i++)
			{
				Color color = Materials[i].GetColor("_Color");
				// InitMatAlphas needs an entry for each material; only the alpha channel is
				// changed.
				Materials[i].SetColor("_Color", new Color(color.r, color.g, color.b, InitMatAlphas[i]));
			}
			if (FadeOutTime>0)
			{
				StartCoroutine(FadeOut());
			}
		}
	}

	void Hide()
	{
		// Resetting first lets the same timer be added again on the next OnEnable.
		_timer.Reset();
		gameObject.SetActive(false);
	}

	void Destroy()
	{
        _timer.Reset();
        if (!DestroyObj)
		{
			// The object is recycled under gameObject.name, so the pool key follows the object's
			// current name.
			GamePool.Ins.RecycleGO(gameObject.name, transform);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public IEnumerator FadeOut()
	{
		// 延后淡出
		if (DelayFadeTime>0)
		{
			yield return new WaitForSeconds(DelayFadeTime);
		}

		float time = 0;
		// After the delay, alpha is lerped each frame from the initial to the end value by
		// time/FadeOutTime. With FadeOutTime 2, at 1 s it is at the midpoint, and Mathf.Lerp
		// clamps the last step past 1.
		while (time <= FadeOutTime)
		{
			yield return null;
			time += Time.deltaTime;

			if (Materials != null && Materials.Length>0)
			{
				for (int i = 0, count = Materials.Length; i < count; i++)
				{
					Color color = Materials[i].GetColor("_Color");
					Materials[i].SetColor("_Color", new Color(color.r, color.g, color.b, Mathf.Lerp(InitMatAlphas[i], EndMatAlphas[i], time / FadeOutTime)));
					
				}
			}
		}
	}

}
