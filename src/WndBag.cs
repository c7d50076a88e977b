/*
 * Shows the player's bag in a scrolling grid. Each open sorts the stored item list in place, by
 * Order descending and then by Id ascending, and rebuilds the grid with one cell per item. Cells
 * are filled on demand by indexing that same sorted list. Clicking an item whose Id is 10000 or
 * higher closes the bag and opens the equipment detail, with the bag's OnOpen passed to it as the
 * callback.
 */
using System;
using System.Linq;
using SuperScrollView;
using UnityEngine;
using UnityEngine.Events;

public class WndBag : BaseWndSingleton<WndBag, WndBagMono>
{
    public override void OnInit(WndBagMono _T2)
    {
        base.OnInit(_T2);
        mono.btnClose.SetClickEvent(OnClose);
    }
    #region 缓存
    public override void OnOpen()
    {
        base.OnOpen();
        CommonFunction.SetTxt(mono.txtTitle, 2200);
        BasePrefData<PlayerBag>.Instance.Data.Sort((PlayerBag.Item a, PlayerBag.Item b) =>
        {
            if (a.Order != b.Order)
            {
                return b.Order.CompareTo(a.Order);
            }
            return a.Id.CompareTo(b.Id);
        });
        mono.gridView.InitGridView(BasePrefData<PlayerBag>.Instance.Data.Count, OnGetItemByRowColumn, null);
        mono.gridView.RefreshAllShownItem();

    }
    LoopGridViewItem OnGetItemByRowColumn(LoopGridView gridView, int itemIndex, int row, int column)
    {
        // Cells are pooled by prefab name, so SetData runs on every fetch, while the click handler
        // is attached only the first time a cell is used.
        LoopGridViewItem item = gridView.NewListViewItem(gridView.ItemPrefabDataList[0].mItemPrefab.name);
        WndItemBag itemUI = item.GetComponent<WndItemBag>();
        itemUI.SetData(BasePrefData<PlayerBag>.Instance.Data[itemIndex]);
        if (!item.IsInitHandlerCalled)
        {
            item.IsInitHandlerCalled = true;
            itemUI.SetClickEvent(ItemOnClick, itemUI);
        }

        return item;
    }
    void ItemOnClick(object obj)
    {
        WndItemBag item = obj as WndItemBag;
        if (item.Data.Id < 10000)
        {
            return;
        }
        OnClose();
        BaseWndSingleton<WndEquipDetail, WndEquipDetailMono>.Instance.Open(item.Data.Uid, BaseWndSingleton<WndBag, WndBagMono>.Instance.OnOpen);
    }
    #endregion



}
