/*
 * Lists the bag items that could replace what is equipped in one weapon slot or equipment type,
 * and equips the one tapped. Open gathers and sorts matching items into Data. The LoopGridView
 * pulls entries from Data by index through OnGetItemByRowColumn. ItemOnClick writes the choice to
 * PlayerEquip, then closes and redraws WndEquip.
 */
using System;
using System.Collections.Generic;
using SuperScrollView;

public class WndEquipList : BaseWndSingleton<WndEquipList, WndEquipListMono>
{
	/// <summary>
	/// Weapon slot passed to Open. The default of -1 marks a non-weapon list and sends ItemOnClick
	/// down the UseEquip path.
	/// </summary>
	private int EquipPos;
	public List<PlayerBag.Item> Data = new List<PlayerBag.Item>();

	public override void OnInit(WndEquipListMono _T2)
	{
		base.OnInit(_T2);
		mono.btnClose.SetClickEvent(OnClose);
	}

	public override void OnOpen()
	{
		base.OnOpen();
		mono.txtTitle.SetTxt(2201);
	}

	public void Open(string type, int pos = -1)
	{
		OnOpen();
		Data.Clear();
		EquipPos = pos;
		string usedUid = string.Empty;

		if (type == ItemType.Weapon.ToString())
		{
			usedUid = BasePrefData<PlayerEquip>.Instance.GetWeaponUid(pos);
		}
		else
		{
			// Non-weapon types are keyed by the ItemType value parsed from the type name.
			// Enum.Parse throws if type is not an ItemType name.
			usedUid = BasePrefData<PlayerEquip>.Instance.GetUid((int)Enum.Parse(typeof(ItemType), type));
		}

		foreach (var item in BasePrefData<PlayerBag>.Instance.Data)
		{
			if (item.Uid == usedUid)
			{
				continue;
			}

			var itemData = RefItemList.Instance.Get(item.Id);
			if (itemData != null && itemData.TypeString == type)
			{
				Data.Add(item);
			}
		}

		// Sorted by Id in descending order.
		Data.Sort((x, y) => y.Id.CompareTo(x.Id));

		mono.gridView.InitGridView(Data.Count, OnGetItemByRowColumn);
		mono.gridView.RefreshAllShownItem();

		mono.txtEmpty.SetTxt(Data.Count > 0 ? 0 : 2213);
	}
	private LoopGridViewItem OnGetItemByRowColumn(LoopGridView gridView, int itemIndex, int row, int column)
	{
		LoopGridViewItem item = gridView.NewListViewItem(gridView.ItemPrefabDataList[0].mItemPrefab.name);
		WndItemBag itemBag = item.GetComponent<WndItemBag>();
		itemBag.SetEquipData(Data[itemIndex]);

		// Grid items are pooled and reused, so the click handler is bound only once per item.
		// Because itemBag itself is passed, the handler reads whatever data was last set on it.
		if (!item.IsInitHandlerCalled)
		{
			item.IsInitHandlerCalled = true;
			itemBag.btnUse.SetClickEvent(ItemOnClick, itemBag);
		}

		return item;
	}

	public void ItemOnClick(object obj)
	{
		var itemBag = obj as WndItemBag;
		if (EquipPos >= 0)
		{
			BasePrefData<PlayerEquip>.Instance.UseWeapon(EquipPos, itemBag.Data.Uid);
		}
		else
		{
			var itemData = RefItemList.Instance.Get(itemBag.Data.Id);
			BasePrefData<PlayerEquip>.Instance.UseEquip(itemData.TypeInt, itemBag.Data.Uid);
		}

		OnClose();
		WndEquip.Instance.RefreshUI();
	}

	public WndItemBag GetWndItem(int index = 0)
	{
		// Returns null when the entry at index is not currently shown by the grid.
		var item = mono.gridView.GetShownItemByItemIndex(index);
		if (item != null)
		{
			return item.GetComponent<WndItemBag>();
		}

		return null;
	}
}
