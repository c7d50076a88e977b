/*
 * Drives the chest popup in two modes. For an owned chest, OnOpen(string) shows the unlock,
 * countdown, ad-open or open state based on the chest's stored timestamp. For a shop preview,
 * OnOpen(int, ...) shows only the purchase buttons the caller supplies. SetData fills the reward
 * texts from ItemData, and RefreshUI picks the button state. The CountDown coroutine ticks once a
 * second and calls RefreshUI again when time runs out. Opening the chest removes it from the bag
 * and passes its id to WndChestReward.
 */
using System;
using System.Collections;
using UnityEngine;

public class WndGameChest : BaseWndSingleton<WndGameChest, WndGameChestMono>
{
	public ItemData Data { get; private set; }
	protected PlayerBag.Item Item;
	/// <summary>
	/// Copied from Item.Exp in RefreshUI. A value of 0 takes the not-yet-unlocking branch, and any
	/// other value starts CountDown.
	/// </summary>
	private int timeStamp;

	public override void OnInit(WndGameChestMono _T2)
	{
		base.OnInit(_T2);
		mono.btnClose.SetClickEvent(OnClose);
		mono.btnCountdown.SetClickEvent(UnlockOnClick);
		mono.btnAdOpen.SetClickEvent(AdOpenOnClick);
		mono.btnOpen.SetClickEvent(OpenChest);
	}

	public void OnOpen(string chestUid)
	{
		Item = BasePrefData<PlayerBag>.Instance.ChestData.Find(i => i.Uid == chestUid);
		SetData(Item.Id);

		mono.btnShopOpen1.SetVisible(false);
		mono.btnShopOpen2.SetVisible(false);

		mono.goCountdowning.SetActive(true);
		mono.btnAdOpen.SetActive(true);
		OnOpen();
		RefreshUI();
	}

	private void SetData(int id)
	{
		Data = RefItemList.Instance.Get(id);
		mono.txtChest.SetText(Data.Name_Local);
		mono.txtChest.SetColor(CommonFunction.GetQualityColor(Data.Quality));
		CommonFunction.SetSprite(mono.imgIcon, Data.IconName);
		var attrs = Data.ChestAttrs();
		mono.txtExp.SetText("x" + attrs[0]);
		mono.txtGold.SetText(CommonFunction.ToKMG(attrs[1], 1) + "-" + CommonFunction.ToKMG(attrs[2], 1));
		mono.txtExp.SetText("x" + Data.Quality);
		mono.txtEquip.SetTxt("x" + attrs[3]);
	}

	private void RefreshUI()
	{
		timeStamp = Item.Exp;

		mono.txtAdOpen.SetTxt(2279);
		mono.btnOpen.SetActive(false);
		// Stops any running CountDown, so re-entry from CountDown's own end never leaves two
		// coroutines writing the same texts.
		mono.StopAllCoroutines();
		if (timeStamp == 0)
		{
			bool unlockAble = BasePrefData<PlayerBag>.Instance.CanUnlockChest(Item.Uid);
			mono.btnCountdown.SetActive(unlockAble);
			mono.btnLock.SetActive(!unlockAble);
			mono.goCountdowning.SetActive(false);
			if (unlockAble)
			{
				mono.txtCountdown.SetTxt(2287);
				mono.txtCountdown2.SetText(CommonFunction.ParseSecondsToString(Data.ChestUnlockSec()));
			}
			else
			{
				mono.txtLock.SetTxt(2289);
			}
		}
		else
		{
			mono.StartCoroutine(CountDown());
		}
	}

	private IEnumerator CountDown()
	{
		mono.btnLock.SetActive(false);

		// Remaining seconds until timeStamp. For example, timeStamp 1000 with a current time of
		// 940 gives 60, shown as the TimeSpan text 00:01:00.
		long surplusTime = timeStamp - CommonFunction.GetLongTime(DateTime.Now);
		if (surplusTime > 0)
		{
			mono.btnCountdown.SetActive(false);
			while (surplusTime > 0)
			{
				var ts = new TimeSpan(0, 0, (int)surplusTime);
				mono.txtCountdowning.SetTxt(2288, ts.ToString());

				// A realtime wait keeps the countdown running even when Time.timeScale is 0.
				yield return new WaitForSecondsRealtime(1);
				surplusTime = timeStamp - CommonFunction.GetLongTime(DateTime.Now);
			}

			// When time is up, RefreshUI restarts CountDown, which now takes the else branch and
			// shows the open button.
			RefreshUI();
		}
		else
		{
			mono.btnAdOpen.SetActive(false);
			mono.btnLock.SetActive(false);
			mono.btnCountdown.SetActive(false);
			mono.goCountdowning.SetActive(false);

			mono.txtOpen.SetTxt(2279);
			mono.btnOpen.SetActive(true);
		}
	}

	private void UnlockOnClick()
	{
		BasePrefData<PlayerBag>.Instance.UnlockChest(Item.Uid);
		OnClose();
		WndNewMain.Instance.SetGameChest();
	}

	private void AdOpenOnClick()
	{
		// The ad completion callback opens the chest exactly as the open button does.
		AdsManager.instance.ShowRewardVideo(ADType.Ads_Combat_DoubleReward, OpenChest);
	}

	public void OpenChest()
	{
		// Item stays in the field, so its Id is still available after the chest is removed from
		// the bag.
		OnClose();
		BasePrefData<PlayerBag>.Instance.RemoveChest(Item.Uid);
		WndChestReward.Instance.OpenGameChest(Item.Id);
		WndNewMain.Instance.SetGameChest();
	}

	public override void OnOpen()
	{
		base.OnOpen();
		WndNewMain.Instance.SetGameChestTip(false);
	}

	/// <summary>
	/// Preview mode: Item is not set here, so only the supplied callbacks act. A null callback
	/// hides its button.
	/// </summary>
	public void OnOpen(int chestId, Action open1, Action open2)
	{
		SetData(chestId);
		if (open1 != null)
		{
			mono.txtShopOpen1.SetTxt(2279);
			mono.btnShopOpen1.SetVisible(true);
			mono.btnShopOpen1.SetClickEvent(open1);
		}
		else
		{
			mono.btnShopOpen1.SetVisible(false);
		}

		if (open2 != null)
		{
			mono.btnShopOpen2.SetVisible(true);
			mono.btnShopOpen2.SetClickEvent(open2);
		}
		else
		{
			mono.btnShopOpen2.SetVisible(false);
		}

		mono.btnAdOpen.SetActive(false);
		mono.btnLock.SetActive(false);
		mono.btnCountdown.SetActive(false);
		mono.goCountdowning.SetActive(false);
		mono.btnOpen.SetActive(false);
		OnOpen();
	}
}
