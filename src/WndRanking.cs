/*
 * WndItemRanking fills one leaderboard row's four texts, and WndRanking is the leaderboard window.
 * On open it sets the header texts and calls FillData. FillData reloads stored records at most
 * once per minute, replaces the player's own entry with a fresh one built from name, top rank
 * stars and score, then calls RefreshUI. RefreshUI sorts by RankStar descending, sizes the grid
 * and fills the player's summary texts, while OnGetItemByRowColumn builds each shown row from
 * Data.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using SuperScrollView;

public class WndItemRanking:MonoBehaviour
{
    public TextMeshProUGUI txtNo;
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtValue;
    public TextMeshProUGUI txtValue2;

    public void SetData(int index, string name, string value, string value2)
    {
        txtNo.SetTxt(index.ToString());
        txtName.SetTxt(name);
        txtValue.SetTxt(value);
        txtValue2.SetTxt(value2);
    }
}

public class WndRanking : BaseWndSingleton<WndRanking, WndRankingMono>
{

    /// <summary>
    /// Records shown in the grid, including the player's own entry held in current.
    /// </summary>
    protected System.Collections.Generic.List<RankingData.Info> Data;
    protected System.Collections.Generic.List<WndItemRanking> wndItems;
    public override void OnInit(WndRankingMono _T2)
    {
        base.OnInit(_T2);
        mono.btnClose.SetClickEvent(OnClose);
        wndItems = new System.Collections.Generic.List<WndItemRanking>();
    }

    protected RankingData.Info current;
    public override void OnOpen()
    {
        base.OnOpen();
        mono.txtTitle.SetTxt((int)LanguageId.Main_RankRankTitle);
        mono.txtTitle.ForceRebuildLayout();
        mono.txtRankTitle1.SetTxt((int)LanguageId.Main_RankRankTitle2);
        mono.txtRankTitle2.SetTxt((int)LanguageId.Main_RankRankTitle3);
        mono.txtRankTitle3.SetTxt((int)LanguageId.Main_RankRankTitle4);
        mono.txtRankTitle4.SetTxt((int)LanguageId.Main_RankRankTitle5);
        FillData();
    }

    float lastFillTime;
    private void FillData()
    {
        // A lastFillTime of zero means the first fill; after that, records are refetched only once
        // 60 seconds of real time have passed, and the earlier list is reused otherwise.
        if (lastFillTime == 0 || Time.realtimeSinceStartup - lastFillTime >= 60)
        {
            Data = BasePrefData<RankingData>.Instance.GetRecord();
            lastFillTime = Time.realtimeSinceStartup;
        }
        // Removes the previous player entry by reference, so a reused list does not gain a second
        // copy of the player.
        if (current != null)
            Data.Remove(current);
        current = new RankingData.Info();
        current.Name = BasePrefData<PlayerRank>.Instance.Name;
        current.RankStar = BasePrefData<PlayerRank>.Instance.TopRankStar;
        current.Score = BasePrefData<PlayerRole>.Instance.GetPlayerAttr().GetScore();
        Data.Add(current);
        RefreshUI();
    }


    protected void RefreshUI()
    {
        // Highest RankStar first; ties get no further ordering.
        Data.Sort((x, y) => y.RankStar.CompareTo(x.RankStar));
        // The grid is given 100 slots, and slots at or beyond Data.Count return null from
        // OnGetItemByRowColumn.
        mono.gridView.InitGridView(100, OnGetItemByRowColumn);
        mono.gridView.RefreshAllShownItem();

        int currentRank = Data.FindIndex(i => i == current);
        // Zero-based position among the loaded records, so index 3 shows 4. From 10 onward the
        // text uses GetRankingIndex, or a separate text when that index is 9999 or more.
        if (currentRank < 10)
        {
            mono.txtSelf1.SetTxt((currentRank + 1).ToString());
        }
        else
        {
            if (BasePrefData<PlayerRank>.Instance.GetRankingIndex() < 9999)
                mono.txtSelf1.SetTxt((int)LanguageId.Main_Ranking_No_Top10, BasePrefData<PlayerRank>.Instance.GetRankingIndex());
            else                                                                                
                mono.txtSelf1.SetTxt((int)LanguageId.Main_RankRankTitle9);
        }
        mono.txtSelf2.SetTxt((int)LanguageId.Main_RankRankTitle6, BasePrefData<PlayerRank>.Instance.RankName);
        mono.txtSelf3.SetTxt((int)LanguageId.Main_RankRankTitle8, current.Score.ToString());
    }

    LoopGridViewItem OnGetItemByRowColumn(LoopGridView gridView, int itemIndex, int row, int column)
    {
        if (itemIndex >= Data.Count)
            return null;
        // Indexes 0, 1 and 2 use prefabs Item_0 to Item_2, and every later row uses Item_3.
        var item = gridView.NewListViewItem(itemIndex > 2 ? "Item_3" : ("Item_" + itemIndex));
        var itemScript = item.GetComponent<WndItemRanking>();
        var rnk = Data[itemIndex];
        // The rank column joins the last rank's localized name with the entry's star count.
        itemScript.SetData(itemIndex + 1, rnk.Name, BaseRefDataSingleton<RefRankList,RankData>.Instance.Get(RefRankList.LastRankId).Name_Local + rnk.RankStar, rnk.Score.ToString());
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
        }
        return item;
    }
}
