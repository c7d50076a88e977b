/*
 * Shows a detail panel for one idle decoration or training item: it fills the icon, name,
 * description and an information grid, then shows only the action block that matches the item's
 * saved state (buy, use, in use, delivering or fully purchased). Both Open overloads hide every
 * block first and store the item's id in dataId, which the click closures and the delivery
 * countdown read later. After a successful buy, use or delivery the panel re-opens itself from
 * fresh reference data so it reflects the new state. Buy and use also ask WndIdleSystem to refresh
 * that item's cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityTexture;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using LANLARO.BonusScripts;
using LANLARO.CloudSaveScripts;

public class WndIdleItemDetails : BaseWndSingleton<WndIdleItemDetails, WndIdleItemDetailsMono>
{
    /// <summary>
    /// Id of the item currently shown. Closures registered in Open read this field when clicked
    /// rather than capturing the data argument, so they act on whichever item is open at that
    /// moment.
    /// </summary>
    private int dataId = 0;
    /// <summary>
    /// Gold granted by the rewarded-video shortfall button. It is computed in the decoration Open
    /// and read later inside the ad callback.
    /// </summary>
    private long fixCoin = 0;
    /// <summary>
    /// Information rows under gridCondition, filled by index through CommonFunction.GetNewItem in
    /// both SetInformations overloads.
    /// </summary>
    protected List<WndItemInformationMono> Informations = new List<WndItemInformationMono>();
    
    public override void OnInit(WndIdleItemDetailsMono _T2)
    {
        base.OnInit(_T2);

        mono.btnClose.SetClickEvent(OnClose);
    }


    public override void OnOpen()
    {
        base.OnOpen();

        // Stops a countdown started for an earlier item. Without this it would keep writing to
        // txtDeliverCountdown and, because it reads dataId, would later mark the newly shown item
        // as delivered.
        mono.StopAllCoroutines();
    }


    public void Open(IdleDecorateData data)
    {
        OnOpen();

        mono.imgIcon.SetSprite(data.Icon);
        mono.txtName.SetTxt(data.Name_Local);
        mono.txtDesc.SetTxt(data.Desc_Local);

        dataId = data.Id;

        // Saved state of this decoration; null means it has not been bought yet.
        IdleData.Decorate dec = IdleData.Instance.GetDecorate(data.Id);

        // The grid gets the buy awards, only the first affect entry, and the unlock condition, in
        // that order.
        SetInformations(data.GetBuyAwards(), data.GetAffects()[0], data.GetUnlocks());

        // Hide every action block so that only the one chosen below ends up visible.
        mono.goBuy.SetActive(false);
        mono.btnUse.SetActive(false);
        mono.goUsed.SetActive(false);
        mono.goDeliver.SetActive(false);
        mono.goPurchased.SetActive(false);

        // Not owned: show the buy block with its price and any gold shortfall.
        if (dec == null)
        {
            mono.btnBuy.SetClickEvent(() =>
            {
                if (IdleData.Instance.BuyDecorate(dataId))
                {
                    Open(RefIdleDecorateList.Instance.Get(dataId));
                    WndIdleSystem.Instance.RefreshItem(dataId);
                }
            });
            mono.goBuy.SetActive(true);
            mono.txtBuy.SetTxt((int)Txt.IdleSystem_10);

            // Only the first buy-consume entry is used as the price.
            IdleCurrencyInfo consume = data.GetBuyConsumes()[0];
            long coin = consume.Num;
            mono.txtConsume.SetTxt(coin.ToKMG());
            // A positive deficit means gold is below the price; zero or negative hides the
            // shortfall line.
            InfiniteNumber deficit = (InfiniteNumber) coin - IdleData.Instance.Gold;
            if (deficit > (InfiniteNumber) 0)
            {
                mono.txtDeficit.SetTxt((int)Txt.IdleSystem_13, deficit.ToKMG(1));
                mono.txtDeficit.transform.parent.SetVisible(true);
                mono.txtDeficit.ForceRebuildLayout();
            }
            else
            {
                mono.txtDeficit.transform.parent.SetVisible( false);
            }

            // Cap for the ad shortcut is the price reduced by VideoFixCoin percent, rounded up.
            // For example, coin 1000 and VideoFixCoin 30 give ceil(1000*70/100f) = 700.
            fixCoin = Mathf.CeilToInt(coin * (100 - data.VideoFixCoin) / 100f);
            // The shortcut is offered only when the player is short by no more than that cap. With
            // a cap of 700, a deficit of 500 qualifies and a deficit of 800 does not.
            if (deficit > (InfiniteNumber)0 && deficit <= fixCoin)
            {
                // The unlock condition must also exist and currently pass.
                var condition = data.GetUnlocks();
                if (condition != null && condition.Check())
                {
                    // The grant is lowered to exactly the shortfall, so the reward brings gold up
                    // to the price and no higher.
                    fixCoin = (long)deficit;
                    mono.btnFixDeficit.SetActive(true);
                    mono.btnFixDeficit.SetClickEvent(() =>
                    {
                        AdsManager.instance.ShowRewardVideo(ADType.Ads_Idle_Deliver, new Callback(() =>
                            {
                                // Adds fixCoin gold first, so the purchase below can succeed.
                                IdleData.Instance.ProcessingCurrency(true, 
                                    new IdleCurrencyInfo{Type = IdleData.AwardType.goods_gold, Num = fixCoin});
                                
                                if (IdleData.Instance.BuyDecorate(dataId))
                                {
                                    Open(RefIdleDecorateList.Instance.Get(dataId));
                                    WndIdleSystem.Instance.RefreshItem(dataId);
                                }
                            })
                        );
                    });
                    mono.txtFixDeficit.SetTxt((int)Txt.IdleSystem_12);
                    // Returns early so the line after this block does not hide the shortcut button
                    // that was just shown.
                    return;
                }
            }

            // Reached when the player can afford the item, when the shortfall exceeds the cap, or
            // when the unlock check fails.
            mono.btnFixDeficit.SetActive(false);
        }
        else
        {
            // Owned: the saved state picks which block to show.
            if (dec.State == IdleData.DecState.Using)
            {
                mono.goUsed.SetActive(true);
                mono.txtUsed.SetTxt((int)Txt.IdleSystem_05);
            }
            else if (dec.State == IdleData.DecState.HasBuy)
            {
                // Marks the decoration as used, re-opens to show the in-use block, then refreshes
                // the item's cell.
                mono.btnUse.SetClickEvent(() =>
                {
                    IdleData.Instance.SetDecorateUsed(dataId);
                    Open(RefIdleDecorateList.Instance.Get(dataId));

                    WndIdleSystem.Instance.RefreshItem(dataId);
                });
                mono.btnUse.SetActive(true);
                mono.txtUse.SetTxt((int)Txt.IdleSystem_09);
            }
            else if (dec.State == IdleData.DecState.Deliver)
            {
                mono.goDeliver.SetActive(true);
                mono.txtDeliver.SetTxt((int)Txt.IdleSystem_08);
                // Ticks once per second until delivery. The StopAllCoroutines call in OnOpen ends
                // it whenever the panel is re-opened.
                mono.StartCoroutine(Countdown(dec));

                // Skipping the wait with an ad marks the decoration delivered and re-opens the
                // panel. Unlike buy and use, this path does not call RefreshItem.
                mono.btnAdDeliver.SetClickEvent(() =>
                {
                    AdsManager.instance.ShowRewardVideo(ADType.Ads_Idle_Deliver, new Callback(() =>
                        {
                            IdleData.Instance.SetDecorateDelivered(dataId);
                            Open(RefIdleDecorateList.Instance.Get(dataId));
                        })
                    );
                });
                mono.btnAdDeliver.SetActive(true);
                mono.txtAdDeliver.SetTxt((int)Txt.IdleSystem_14);
            }
        }
    }


    /// <summary>
    /// Remaining time is DeliverTime minus the current time from CommonFunction.GetLongTime, used
    /// as seconds by the TimeSpan below. It is re-read from the clock on each tick and waits in
    /// real time, so the game's time scale does not slow it.
    /// </summary>
    private IEnumerator Countdown(IdleData.Decorate data)
    {
        long time = data.DeliverTime - CommonFunction.GetLongTime(DateTime.Now);
        if (time > 0)
        {
            while (time > 0)
            {

                // Shows minutes and zero-padded seconds; for example, 125 becomes "2:05". Hours
                // are not shown, so 3700 gives "1:40".
                TimeSpan t = new TimeSpan(0, 0, (int)time);
                mono.txtDeliverCountdown.SetTxt($"{t.Minutes}:{t.Seconds.ToString("d2")}");

                yield return new WaitForSecondsRealtime(1);

                time = data.DeliverTime - CommonFunction.GetLongTime(DateTime.Now);
            }
        }

        // Runs when time is up, including when it had already passed on entry. The re-open then
        // shows the decoration's new state.
        IdleData.Instance.SetDecorateDelivered(dataId);
        Open(RefIdleDecorateList.Instance.Get(dataId));
    }


    public void Open(IdleTrainingData data)
    {
        OnOpen();

        mono.imgIcon.SetSprite(data.Icon);
        mono.txtName.SetTxt(data.Name_Local);
        mono.txtDesc.SetTxt(data.Desc_Local);

        dataId = data.Id;

        IdleData.Training dec = IdleData.Instance.GetTraining(dataId);

        mono.goBuy.SetActive(false);
        mono.btnUse.SetActive(false);
        mono.goUsed.SetActive(false);
        mono.goDeliver.SetActive(false);
        mono.goPurchased.SetActive(false);

        // The buy block shows when the item is not owned or is below MaxLv; otherwise the item is
        // maxed.
        if (dec == null || dec.Level < data.MaxLv)
        {
            mono.btnBuy.SetClickEvent(() =>
            {
                if (IdleData.Instance.BuyTraining(dataId))
                {
                    Open(RefIdleTrainingList.Instance.Get(dataId));
                    WndIdleSystem.Instance.RefreshItem(dataId);
                }
            });
            mono.goBuy.SetActive(true);
            // The training path never offers the ad shortcut.
            mono.btnFixDeficit.SetActive(false);
            // First purchase: price and stats come from level 1.
            if (dec == null)
            {
                mono.txtBuy.SetTxt((int)Txt.IdleSystem_10);
                IdleTrainingInfo info = data.GetInfo(1);
                long coin = info.LevelUpCoins;
                mono.txtConsume.SetTxt(coin.ToKMG());
                InfiniteNumber deficit = (InfiniteNumber)coin - IdleData.Instance.Gold;
                if (deficit > (InfiniteNumber)0)
                {
                    mono.txtDeficit.SetTxt((int)Txt.IdleSystem_13, deficit.ToKMG(1));
                    mono.txtDeficit.transform.parent.SetVisible(true);
                    mono.txtDeficit.ForceRebuildLayout();
                }
                else
                {
                    mono.txtDeficit.transform.parent.SetVisible(false);
                }

                // With no next level the grid shows plain level-1 values without gains.
                SetInformations(info, null);
            }
            else
            {
                // Upgrade: the price is the next level's LevelUpCoins.
                mono.txtBuy.SetTxt((int)Txt.IdleSystem_11);
                IdleTrainingInfo next = data.GetInfo(dec.Level + 1);
                long coin = next.LevelUpCoins;
                mono.txtConsume.SetTxt(coin.ToKMG());
                InfiniteNumber deficit = (InfiniteNumber)coin - IdleData.Instance.Gold;
                if (deficit > (InfiniteNumber)0)
                {
                    mono.txtDeficit.SetTxt((int)Txt.IdleSystem_13, deficit.ToKMG(1));
                    mono.txtDeficit.transform.parent.SetVisible(true);
                    mono.txtDeficit.ForceRebuildLayout();
                }
                else
                {
                    mono.txtDeficit.transform.parent.SetVisible(false);
                }

                // Passing the current and next levels makes the grid show each gain.
                SetInformations(data.GetInfo(dec.Level), next);
            }
        }
        else
        {
            // Maxed: show the current level only, plus the purchased marker.
            SetInformations(data.GetInfo(dec.Level), null);
            mono.goPurchased.SetActive(true);
            mono.txtPurchased.SetTxt((int)Txt.IdleSystem_04);
        }
    }


    /// <summary>
    /// Fills one row per info entry in argument order; any rows past that count get null data.
    /// </summary>
    private void SetInformations(params IIdleInfo[] info)
    {
        Informations.Clear();
        for (int i = 0; i < info.Length; i++)
        {
            CommonFunction.GetNewItem<WndItemInformationMono>(ref Informations, i, mono.gridCondition).SetData(info[i]);
        }
        for (int i = info.Length; i < Informations.Count; i++)
        {
            Informations[i].SetData(null as IIdleInfo);
        }
    }

    /// <summary>
    /// Always fills three rows: play time, pay coins, and a level condition. With a next level,
    /// values show the gain, e.g. PlayTime 10 and next 15 give "10(+5)", and the condition row
    /// shows the next level's requirement.
    /// </summary>
    private void SetInformations(IdleTrainingInfo cur, IdleTrainingInfo next)
    {
        Informations.Clear();
        WndItemInformationMono item1 = CommonFunction.GetNewItem(ref Informations, 0, mono.gridCondition);
        WndItemInformationMono item2 = CommonFunction.GetNewItem(ref Informations, 1, mono.gridCondition);
        WndItemInformationMono item3 = CommonFunction.GetNewItem(ref Informations, 2, mono.gridCondition);
        if (next == null)
        {
            item1.SetData((int)Txt.IdleSystem_21, cur.PlayTime,string.Empty);
            item2.SetData((int)Txt.IdleSystem_22, cur.PayCoins,string.Empty);
            item3.SetData(cur.LevelCondition);
        }
        else
        {
            item1.SetData((int)Txt.IdleSystem_21, cur.PlayTime + $"(+{next.PlayTime - cur.PlayTime})" ,string.Empty);
            item2.SetData((int)Txt.IdleSystem_22, cur.PayCoins + $"(+{next.PayCoins - cur.PayCoins})",string.Empty);
            item3.SetData(next.LevelCondition);
        }
    }
}
