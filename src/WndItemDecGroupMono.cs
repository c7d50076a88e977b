/*
 * Shows one decoration category as a titled horizontal LoopListView2 of WndItemDecDetailMono
 * cells. SetData loads the category's items by type name and scrolls back to the start. For its
 * whole lifetime the row listens for "RefreshIdleDecorate" messages and redraws the cell with that
 * id if it belongs to this category.
 */
using System.Collections.Generic;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using LANLARO.CloudSaveScripts;
using LANLARO.DataClass.JsonTemplates;

public class WndItemDecGroupMono : MonoBehaviour
{
    public TextMeshProUGUI  txtTitle;
    [Space]
    public LoopListView2    listView;
    
    List<IdleDecorateData> Data;

    void Awake()
    {
        Messenger<int>.AddListener("RefreshIdleDecorate", RefreshIdleDecorate);
    }
    void OnDestroy()
    {
        Messenger<int>.RemoveListener("RefreshIdleDecorate", RefreshIdleDecorate);
    }

    public void SetData(IdleDecorateData.DecorateType type)
    {
        txtTitle.SetText(type.ToString());
        // The reference lookup is keyed by the enum member's name string.
        Data = RefIdleDecorateList.Instance.GetData(type.ToString());
        listView.InitListView(Data.Count, OnGetItemByIndex);
        listView.MovePanelToItemIndex(0, 0);
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        LoopListViewItem2 item = listView.NewListViewItem(listView.ItemPrefabDataList[0].mItemPrefab.name);
        
        WndItemDecDetailMono wnd = item.GetComponent<WndItemDecDetailMono>();
        wnd.SetData(Data[index]);

        return item;
    }

    void RefreshIdleDecorate(int id)
    {
        // Does nothing before SetData has run or while the row is inactive.
        if (Data == null || !gameObject.activeSelf) return;
        int index = Data.FindIndex(i => i.Id == id);
        if (index >= 0)
        {
            listView.RefreshItemByItemIndex(index);
        }
    }
}
