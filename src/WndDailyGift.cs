/*
 * Drives the daily gift window of ad-rewarded slots for diamonds, a chest and experience. OnInit
 * gives each slot its settings and the reward granted after the ad. OnOpen sets the texts and
 * starts a once-a-second ticker that fetches the network time and hands it to each slot's
 * RefreshState. CanRecv lets other code ask whether any slot still has views left.
 */
using System;
using System.Collections;
using BeldeVia;
using UnityEngine;

public class WndDailyGift : BaseWndSingleton<WndDailyGift, WndDailyGiftMono>
{
    /// <summary>
    /// A slot counts as available while its Count is below MaxCount. When Count is null the lifted
    /// comparison yields false, so that slot adds nothing. CanRecvGold is fixed to false.
    /// </summary>
    public bool CanRecv => CanRecvDiamond || CanRecvGold || CanRecvExp
                           || mono.adsRole.Count?.Value < mono.adsRole.MaxCount;
    public bool CanRecvGold => false;
    public bool CanRecvExp => mono.adsExp.Count?.Value < mono.adsExp.MaxCount;
    public bool CanRecvDiamond => mono.adsDiamond.Count?.Value < mono.adsDiamond.MaxCount;

    public override void OnInit(WndDailyGiftMono _wnd)
    {
        base.OnInit(_wnd);
        mono.btnClose.SetClickEvent(OnClose);

        mono.adsDiamond.SetGiftData("diamond", 5, 60, ADType.Ads_Shop_FreeDiamond, () =>
        {
            BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetUIFXPos(mono.adsDiamond.transform.position);
            // The diamond amount comes from one random draw on the drop list, read as that
            // reward's Num.
            DropData drop = BaseRefDataSingleton<RefDropList, DropData>.Instance.Random(1);
            RewardData reward = new RewardData(drop.Reward);
            var amount = (int) reward.Num;
            CommonFunction.ProcessingPlayerCT(amount, true);
            BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetDailyGiftState();
        });

        mono.adsRole.SetGiftData("role", 5, 60, ADType.Ads_Shop_FreeItem, () =>
        {
            BaseWndSingleton<WndChestReward, WndChestRewardMono>.Instance.OpenChest(2, 0,1);
            BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetDailyGiftState();
        });

        
        mono.adsExp.SetGiftData("exp", 3, 60, ADType.Ads_Shop_FreeGold, () =>
        {
            BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetUIFXPos(mono.adsExp.transform.position);
            InfiniteNumber amount = RandomTool.Range(3, 6);
            CommonFunction.ProcessingPlayerExp(amount, true);
            BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetDailyGiftState();
        });
    }

    IEnumerator ShopTicker()
    {
        // Waits in real-time seconds, so timeScale changes do not slow it. The coroutine belongs
        // to mono, so Unity stops it when that object is deactivated or destroyed.
        while (mono != null)
        {
            RefreshChestState();
            yield return new WaitForSecondsRealtime(1);
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();
        RefreshLocalText();
        mono.StartCoroutine(ShopTicker());
    }

    private void RefreshLocalText()
    {
        CommonFunction.SetTxt(mono.txtTitle, 2221);
        
        mono.adsDiamond.RefreshLocalText(2041);
        mono.adsRole.RefreshLocalText(2042);
        mono.adsExp.RefreshLocalText(2284);
    }

    public void RefreshChestState()
    {
        SingletonManager.Ins.OnGetNetWebTimeStamp((dt) =>
        {
            mono.adsDiamond.RefreshState(dt);
            mono.adsRole.RefreshState(dt);
            mono.adsExp.RefreshState(dt);
        });
    }
}
