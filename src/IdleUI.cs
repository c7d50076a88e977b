/*
 * Initialises the idle-mode windows by handing each window singleton its scene component. When
 * SingletonManager.Ins.EnableIdleMode is false, both OnInit and OnDestroy do nothing.
 */
using UnityEngine;

public class IdleUI : MonoBehaviour
{
	[Space]
	public WndSimpleIdleMono WndSimpleIdleMono;

	public WndIdleSystemMono WndIdleSystemMono;
	public WndIdleItemDetailsMono WndIdleItemDetailsMono;
	public WndIdleTutorialMono WndIdleTutorialMono;
	public WndIdleAwardMono WndIdleAwardMono;

	/// <summary>
	/// Unity does not call OnInit itself, so it must be called explicitly. Each window needs its
	/// Mono reference from here before it can be opened.
	/// </summary>
	public void OnInit()
	{
		if (!SingletonManager.Ins.EnableIdleMode)
			return;
		WndSimpleIdle.Instance.OnInit(WndSimpleIdleMono);
		WndIdleSystem.Instance.OnInit(WndIdleSystemMono);
		WndIdleItemDetails.Instance.OnInit(WndIdleItemDetailsMono);
		WndIdleAward.Instance.OnInit(WndIdleAwardMono);
		WndIdleTutorial.Instance.OnInit(WndIdleTutorialMono);
	}

	/// <summary>
	/// Unity calls this when the object is destroyed. Only WndSimpleIdle is torn down here.
	/// </summary>
	public void OnDestroy()
	{
		if (!SingletonManager.Ins.EnableIdleMode)
			return;
		WndSimpleIdle.Instance.OnDestroy();
	}
}
