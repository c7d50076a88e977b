/*
 * Shows a diamond reward popup with one or two amounts, keeps their total and a callback, and on
 * confirm grants the total, closes, then runs the callback. Open fills only the second reward slot
 * and opens the window, while OpenOnPurchased fills both slots and adds the two amounts together.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 每日奖励
/// </summary>
public class WndMonthCardReward : BaseWndSingleton<WndMonthCardReward, WndMonthCardRewardMono>
{
	protected int Diamond = 0;  // 钻石数量
    protected Action confirm;

    public override void OnInit(WndMonthCardRewardMono _T2)
    {
        base.OnInit(_T2);
        mono.btnClose.SetClickEvent(this.OnClose);
		mono.btnConfirm.SetClickEvent(this.OnConfirm);
    }

	private void OnConfirm()
	{
		// Clears the currency animation start point, which WndNewMain.SetUIFXPos sets, before the
		// grant.
		CommonFunction.CurrencyAnimStart = Vector3.zero;
        if (this.Diamond > 0)
            CommonFunction.ProcessingPlayerCT(this.Diamond);
		this.OnClose();
        confirm?.Invoke();
	}

    public override void OnOpen()
    {
        base.OnOpen();
        mono.txtTitle.SetTxt(2262); // 每日领取
        mono.txtConfirm.SetTxt(2028);
    }


    /// <summary>
    /// 当月卡无购买时的显示
    /// </summary>
    /// <param name="daily">每日获得数量</param>
    public void Open(int daily, Action callback)
    {
		mono.rewardMono1.gameObject.SetVisible(false);
		mono.rewardMono2.txtNum.SetTxt(daily.ToString());
		this.Diamond = daily;
        this.confirm = callback;
        this.OnOpen();
    }

	/// <summary>
	/// 当月卡有购买时的显示
	/// </summary>
	/// <param name="purchased">购买送的数量</param>
	/// <param name="daily">每日领取数量</param>
	public void OpenOnPurchased(int purchased, int daily, Action callback)
	{
        mono.rewardMono1.gameObject.SetVisible(true);
		mono.rewardMono1.txtNum.SetTxt(purchased.ToString());
		mono.rewardMono2.txtNum.SetTxt(daily.ToString());
		// This is the total granted on confirm: for example, purchased 300 and daily 100 give 400.
		this.Diamond = purchased + daily;
        this.confirm = callback;
	}

}
