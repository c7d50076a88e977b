/*
 * Rank reward window listing each active RankToUnLockData entry in a scrolling list whose rows are
 * WndItemRankReward items. On open it builds the list, then jumps to the first entry the player
 * has reached but not fully claimed. RefreshItem lets a row redraw after a claim.
 */
using SuperScrollView;
using UnityEngine;
using System.Collections.Generic;
using System;

public class WndRankReward : BaseWndSingleton<WndRankReward, WndRankRewardMono>
{
    private List<RankToUnLockData> Data;

    public override void OnInit(WndRankRewardMono _T2)
    {
        base.OnInit(_T2);
        mono.btnClose.SetClickEvent(OnClose);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        mono.txtTitle.SetTxt((int)LanguageId.Rank_LevelUp, string.Empty);
        mono.txtClose.SetTxt((int)LanguageId.Main_TaskConfirmbtn1);
        // Only active entries are listed, so row indexes and RefreshItem refer to this filtered
        // list.
        Data = BaseRefDataSingleton<RefRankToUnLockList, RankToUnLockData>.Instance.refList.FindAll(i => i.Active);
        mono.LoopListView.InitListView(Data.Count, OnGetItemByIndex);
        mono.LoopListView.RefreshAllShownItem();
        
        // 滾動到可領取的索引
        for(int i = 0; i < Data.Count; i++)
        {
            var data = Data[i];
            // Stops at the first reached entry missing either claim; if none qualifies, the list
            // keeps the position InitListView gave it.
            if (BasePrefData<PlayerRank>.Instance.RankIndex >= PlayerRank.GetRankIndex(data.Rank, data.Level))
            {
                var unlock = BasePrefData<PlayerRank>.Instance.UnLock.Contains(data.ID);
                var reward = BasePrefData<PlayerRank>.Instance.Reward.Contains(data.ID);
                if (!unlock || !reward)
                {
                    mono.LoopListView.MovePanelToItemIndex(i, 0f);
                    break;
                }
            }
        }
    }

    private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        // Every row is created from the first prefab in the list's prefab data.
        var item = listView.NewListViewItem(listView.ItemPrefabDataList[0].mItemPrefab.name);
        item.GetComponent<WndItemRankReward>().SetData(Data[index]);
        return item;
    }

    public void RefreshItem(int id)
    {
        var idx = Data.FindIndex(i => i.ID == id);
        mono.LoopListView.RefreshItemByItemIndex(idx);
    }

    public override void OnClose()
    {
        base.OnClose();
        CommonFunction.CurrencyAnimStart = Vector3.zero;
    }
}
