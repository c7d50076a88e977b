/*
 * Runs the idle system window, with two tabs sharing one LoopGridView. The decoration tab shows
 * each category as a full-width row holding its own horizontal list; the training tab shows
 * training items in a four-column grid. Turning a tab toggle on rebuilds the grid, and the item
 * callback picks the prefab from whichever toggle is on. RefreshItem lets the detail panel update
 * the grid after a purchase or use.
 */
using System;
using System.Collections.Generic;
using SuperScrollView;
using UnityEngine;

public class WndIdleSystem : BaseWndSingleton<WndIdleSystem, WndIdleSystemMono>
{
    /// <summary>
    /// Fixed display order of decoration categories; each entry becomes one row of the decoration
    /// tab.
    /// </summary>
    protected List<IdleDecorateData.DecorateType> Decorates = new List<IdleDecorateData.DecorateType>
    {
        IdleDecorateData.DecorateType.Counter,
        IdleDecorateData.DecorateType.Desk1,
        IdleDecorateData.DecorateType.PC1,
        IdleDecorateData.DecorateType.Desk2,
        IdleDecorateData.DecorateType.PC2,
        IdleDecorateData.DecorateType.Desk3,
        IdleDecorateData.DecorateType.PC3,
        IdleDecorateData.DecorateType.Snacks,
        IdleDecorateData.DecorateType.Drinks,
        IdleDecorateData.DecorateType.Aircon,
        IdleDecorateData.DecorateType.Desk4,
        IdleDecorateData.DecorateType.PC4,
        IdleDecorateData.DecorateType.Desk5,
        IdleDecorateData.DecorateType.PC5,
        IdleDecorateData.DecorateType.Desk6,
        IdleDecorateData.DecorateType.PC6,
        IdleDecorateData.DecorateType.Coffeebar,
        IdleDecorateData.DecorateType.Foodcourt,
        IdleDecorateData.DecorateType.Plants,
        IdleDecorateData.DecorateType.Speaker,
        IdleDecorateData.DecorateType.Wifi,
        IdleDecorateData.DecorateType.Entrance,
        IdleDecorateData.DecorateType.Sign,
        IdleDecorateData.DecorateType.Ground,
        IdleDecorateData.DecorateType.Carpet,
        IdleDecorateData.DecorateType.Wall,
    };
    /// <summary>
    /// Filled from the reference list on the first open and kept afterwards.
    /// </summary>
    protected List<IdleTrainingData> Trainings;

    protected int mItemCountPerRow = 4;
    
    public override void OnInit(WndIdleSystemMono _T2)
    {
        base.OnInit(_T2);

        mono.btnClose.SetClickEvent(OnClose);
        // Both toggles share one handler, which ignores false, so only the toggle turning on
        // rebuilds the grid.
        mono.toggleDecorate.onValueChanged.AddListener(ToggleOnValueChanged);
        mono.toggleTrain.onValueChanged.AddListener(ToggleOnValueChanged);
    }

    public override void OnOpen()
    {
        base.OnOpen();

        mono.txtTitle.SetTxt((int)Txt.IdleSystem_01);
        mono.txtDecorate.SetTxt((int)Txt.IdleSystem_02);
        mono.txtDecorate2.SetTxt((int)Txt.IdleSystem_02);
        mono.txtTrain.SetTxt((int)Txt.IdleSystem_03);
        mono.txtTrain2.SetTxt((int)Txt.IdleSystem_03);

        Trainings ??= RefIdleTrainingList.Instance.refList;
        // Builds the grid for whichever tab is currently on.
        ToggleOnValueChanged(true);
    }

    void ToggleOnValueChanged(bool value)
    {
        if(!value) return;
        if (mono.toggleDecorate.isOn)
        {
            // Decoration tab: one column of 960x400 category rows.
            mono.loopView.InitGridView(Decorates.Count, OnGetItemByRowColumn);
            mono.loopView.SetGridFixedGroupCount(GridFixedType.ColumnCountFixed, 1);
            mono.loopView.SetItemSize(new Vector2(960, 400));
        }
        else
        {
            // Training tab: four columns of 250x300 cells.
            mono.loopView.InitGridView(Trainings.Count, OnGetItemByRowColumn);
            mono.loopView.SetGridFixedGroupCount(GridFixedType.ColumnCountFixed, 4);
            mono.loopView.SetItemSize(new Vector2(250,300));
        }
    }


    LoopGridViewItem OnGetItemByRowColumn(LoopGridView gridView, int index, int row, int column)
    {
        if (mono.toggleDecorate.isOn)
        {
            // An out-of-range index returns null, so no item is created.
            if (index < 0 || index >= Decorates.Count)
            {
                return null;
            }
            
            // Prefab 0 is the category row; prefab 1 (below) is the training cell.
            LoopGridViewItem item = mono.loopView.NewListViewItem(mono.loopView.ItemPrefabDataList[0].mItemPrefab.name);

            WndItemDecGroupMono wnd = item.GetComponent<WndItemDecGroupMono>();
            wnd.SetData(Decorates[index]);
            
            // Adds the ScrollRepeater only once per pooled row. It links the row's inner
            // ScrollRect as Emitter to the outer grid's ScrollRect as Parent; the flag stops
            // reused rows from gaining a second component.
            if(!item.IsInitHandlerCalled)
            {
                ScrollRepeater repeater = wnd.listView.ScrollRect.gameObject.AddComponent<ScrollRepeater>();
                repeater.Emitter = wnd.listView.ScrollRect;
                repeater.Parent = mono.loopView.ScrollRect;
                item.IsInitHandlerCalled = true;
            }
            return item;
        }
        else
        {
            if (index < 0 || index >= Trainings.Count)
            {
                return null;
            }
            
            LoopGridViewItem item = mono.loopView.NewListViewItem(mono.loopView.ItemPrefabDataList[1].mItemPrefab.name);

            WndItemDecDetailMono wnd = item.GetComponent<WndItemDecDetailMono>();
            wnd.SetData(Trainings[index]);
            return item;
        }
    }

    /// <summary>
    /// On the decoration tab every shown row is refreshed, since the id could belong to any
    /// category. On the training tab only the matching index is refreshed, and unknown ids are
    /// ignored.
    /// </summary>
    public void RefreshItem(int id)
    {
        if (mono.toggleDecorate.isOn)
        {
            mono.loopView.RefreshAllShownItem();
        }
        else
        {
            int index = Trainings.FindIndex(i => i.Id == id);
            if (index < 0)
            {
                return;
            }
            mono.loopView.RefreshItemByItemIndex(index);
        }
    }
}
