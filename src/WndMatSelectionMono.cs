/*
 * Popup grid for picking a material item. OnOpen builds the candidate list with GetMatList, sizes
 * the LoopGridView to it and plays a short scale-up. Each tapped entry passes its WndItemBag to
 * MatOnSelected. The grid callback reads Data by index against the count given to InitGridView, so
 * Data must not change while the grid is shown.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndMatSelectionMono : MonoBehaviour
{
	public GameObject btnClose;
	public TextMeshProUGUI txtTitle;

	public LoopGridView gridView;

	/// <summary>
	/// The delegate value is handed to each pooled grid item when it is first bound. It must be
	/// assigned before OnOpen fills the grid, because later changes do not reach items already
	/// bound.
	/// </summary>
	public Action<object> MatOnSelected;

	private List<PlayerBag.Item> Data = new List<PlayerBag.Item>();

	private void Awake()
	{
		btnClose.SetClickEvent(OnClose);
	}

	public void OnOpen(PlayerBag.Item target, List<PlayerBag.Item> selected)
	{
		txtTitle.SetTxt(2201);
		GetMatList(target, selected);
		Data.RemoveAll(i => i.Uid == target.Uid);

		gridView.InitGridView(Data.Count, OnGetItemByRowColumn);
		gridView.RefreshAllShownItem();

		this.gameObject.SetActive(true);
		// Starts slightly shrunk and springs to full size over 0.5 seconds with an elastic ease.
		this.transform.localScale = Vector3.one * 0.95f;
		this.transform.DOScale(1, 0.5f).SetEase(Ease.OutElastic);
	}

	/// <summary>
	/// Returns the internal Data list itself, so callers share it with the grid, and the next call
	/// clears it.
	/// </summary>
	public List<PlayerBag.Item> GetMatList(PlayerBag.Item target, List<PlayerBag.Item> selected)
	{
		Data.Clear();
		foreach (var item in BasePrefData<PlayerBag>.Instance.Data)
		{
			if (selected.Exists(i => i.Uid == item.Uid))
			{
				continue;
			}

			if (target.Uid == item.Uid)
			{
				continue;
			}

			// Skipped items are those with an Id below 10000, the target itself, items already in
			// selected, and items currently equipped.
			if (item.Id < 10000)
			{
				continue;
			}

			if (BasePrefData<PlayerEquip>.Instance.IsUsed(item.Uid))
			{
				continue;
			}

			Data.Add(item);
		}

		// Sorted ascending by Order, with ties broken by ascending Id.
		Data.Sort((a, b) =>
		{
			if (a.Order != b.Order)
			{
				return a.Order.CompareTo(b.Order);
			}

			return (a.Id).CompareTo(b.Id);
		});
		return Data;
	}

	public void OnClose()
	{
		this.gameObject.SetActive(false);
	}

	private LoopGridViewItem OnGetItemByRowColumn(LoopGridView gridView, int itemIndex, int row, int column)
	{
		LoopGridViewItem item = gridView.NewListViewItem(gridView.ItemPrefabDataList[0].mItemPrefab.name);
		WndItemBag itemBag = item.GetComponent<WndItemBag>();
		itemBag.SetData(Data[itemIndex]);
		// Pooled items are reused, so the selection handler is attached only the first time each
		// item is created.
		if (!item.IsInitHandlerCalled)
		{
			item.IsInitHandlerCalled = true;
			itemBag.SetClickEvent(MatOnSelected, itemBag);
		}

		return item;
	}
}
