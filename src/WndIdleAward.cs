/*
 * Popup for collecting accumulated idle rewards. OnOpen shows the rate, limit and current amount
 * from IdleData. The two buttons claim through IdleData.GetAward, passing 1 directly or 2 after a
 * rewarded ad.
 */
using UnityEngine.UI;

public class WndIdleAward : BaseWndSingleton<WndIdleAward, WndIdleAwardMono>
{
	public override void OnInit(WndIdleAwardMono _T2)
	{
		base.OnInit(_T2);
		mono.btnClose.SetClickEvent(OnClose);
		mono.btnRecv.SetClickEvent(() =>
		{
			BasePrefData<IdleData>.Instance.GetAward(1);
			OnClose();
		});
		mono.btnAdRecv.SetClickEvent(() =>
		{
			// The claim and the close happen only inside the ad completion callback.
			AdsManager.instance.ShowRewardVideo(ADType.Ads_Idle_Award, () =>
			{
				BasePrefData<IdleData>.Instance.GetAward(2);
				OnClose();
			});
		});
	}

	public override void OnOpen()
	{
		base.OnOpen();
		mono.txtTitle.SetTxt(2442);

		mono.txtAwardTip1.SetTxt(2444, BasePrefData<IdleData>.Instance.PlaceData.AddPerMinute);
		mono.txtAwardTip2.SetTxt(2445, BasePrefData<IdleData>.Instance.PlaceData.AddLimit);
		mono.txtAwardTip3.SetTxt(2443);
		mono.txtAwardTip4.SetTxt(2446);
		mono.txtNum.SetTxt(BasePrefData<IdleData>.Instance.PlaceAward.ToString());

		mono.txtRecv.SetTxt(2447);
		mono.txtAdRecv.SetTxt(2448);
	}
}
