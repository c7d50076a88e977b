/*
 * Shows one bag item's equipment details and lets the player equip it, jump to the replacement
 * list, or upgrade it by spending two duplicate items plus gold. Open loads the bag item and its
 * ItemData, lets OnOpen reset the static texts, and then sets which buttons are visible from the
 * item's equipped state and quality. The button handlers write to PlayerEquip and PlayerBag and
 * ask WndEquip to redraw. Item and Data are set only by Open, so every handler assumes Open has
 * already run.
 */
using System;
using UnityEngine.UI;

public class WndEquipDetail : BaseWndSingleton<WndEquipDetail, WndEquipDetailMono>
{
	public PlayerBag.Item Item { get; private set; }
	protected ItemData Data { get; private set; }
	/// <summary>
	/// Optional callback run on every close. Each Open call overwrites it, so only the latest
	/// caller's callback runs.
	/// </summary>
	private Action cbOnClose;

	public override void OnInit(WndEquipDetailMono _T2)
	{
		base.OnInit(_T2);
		mono.btnClose.SetClickEvent(OnClose);
		mono.btnRepalce.SetClickEvent(OnOpenEqiupList);
		mono.btnUpgrade.SetClickEvent(UpgradeOnClick);
		mono.btnUse.SetClickEvent(UseOnClick);
	}

	public override void OnOpen()
	{
		base.OnOpen();
		mono.txtTitle.SetTxt(2203);
		mono.txtRepalce.SetTxt(2204);
		mono.txtUse.SetTxt(2311);
		mono.txtUpgrade.SetTxt(2205);
		mono.txtIntensify.SetTxt(2210);
		mono.txtInput.SetTxt(2211);

		mono.matSelection.SetVisible(false);
	}

	public override void OnClose()
	{
		base.OnClose();
		cbOnClose?.Invoke();
	}

	private void OnOpenEqiupList()
	{
		// Weapons sit in numbered slots, so the list is told which slot this weapon occupies.
		// Other types are one per type and need no position.
		if (Data.TypeString == ItemType.Weapon.ToString())
		{
			WndEquipList.Instance.Open(Data.TypeString, BasePrefData<PlayerEquip>.Instance.GetWeaponPos(Item.Uid));
		}
		else
		{
			WndEquipList.Instance.Open(Data.TypeString);
		}

		OnClose();
	}

	public void Open(string uid, Action onClose = null)
	{
		// OnOpen runs first so its static texts and the hidden material picker are reset before
		// the item-specific state is drawn.
		OnOpen();
		cbOnClose = onClose;
		Item = BasePrefData<PlayerBag>.Instance.Get(uid);
		Data = RefItemList.Instance.Get(Item.Id);
		mono.wndItem.SetData(Item);
		mono.wndItem.txtNum.SetTxt($"Lv.{Data.Quality}");

		if (BasePrefData<PlayerEquip>.Instance.IsUsed(uid))
		{
			mono.goUsed.SetVisible(true);
			mono.txtUsed.SetTxt(2202);
			mono.goRedPointRepalce.SetActive(BasePrefData<PlayerBag>.Instance.HaveBetterEquip(Data.TypeString, Item));
		}
		else
		{
			mono.goUsed.SetVisible(false);
		}

		// Equipped items offer Replace and unequipped ones offer Use. Both depend on goUsed, which
		// was set just above.
		mono.btnRepalce.SetVisible(mono.goUsed.activeSelf);
		mono.btnUse.SetVisible(!mono.goUsed.activeSelf);

		// At quality 5 all upgrade UI is hidden and the method returns before the material and
		// cost slots are filled.
		if (Data.Quality == 5)
		{
			mono.wndItemMaterial.SetVisible(false);
			mono.wndItemGold.SetVisible(false);
			mono.btnUpgrade.SetVisible(false);
			return;
		}

		mono.btnUpgrade.SetVisible(true);
		mono.wndItemMaterial.SetVisible(true);
		mono.wndItemGold.SetVisible(true);

		mono.wndItemMaterial.SetMatItem(Item.Id);
		int cost = BasePrefData<PlayerEquip>.Instance.GetUpgradeCost(Data.Quality);
		mono.wndItemGold.txtExp.SetTxt(cost.ToString());
	}

	private void UpgradeOnClick()
	{
		var materials = BasePrefData<PlayerBag>.Instance.GetMaterials(Item.Id);
		// Fewer than three entries are rejected. After this item's own uid is removed below, two
		// entries must remain to be consumed.
		if (materials.Count < 3)
		{
			WndHint.Instance.Show(2313);
			return;
		}

		int quality = RefItemList.Instance.Get(Item.Id).Quality;
		int cost = BasePrefData<PlayerEquip>.Instance.GetUpgradeCost(quality);
		if (!CommonFunction.CanBuyByGD(cost))
		{
			WndHint.Instance.Show(2314);
			return;
		}

		string uid = Item.Uid;
		// Drops the item being upgraded so it is never consumed. The loop then deletes the first
		// two remaining entries from both the equip data and the bag data.
		materials.RemoveAll(i => i.Uid == uid);
		for (int i = 0; i < 2; i++)
		{
			BasePrefData<PlayerEquip>.Instance.Remove(materials[i].Uid);
			BasePrefData<PlayerBag>.Instance.Remove(materials[i].Uid);
		}

		// Gold is charged only after the materials are removed and the level is raised. Open(uid)
		// then redraws at the new quality, and it also resets cbOnClose to null.
		BasePrefData<PlayerBag>.Instance.Upgrade(uid, 1);
		CommonFunction.ProcessingPlayerGold(cost, false);

		WndEquip.Instance.RefreshUI();
		Open(uid);
	}

	private void UseOnClick()
	{
		if (Data.TypeString == ItemType.Weapon.ToString())
		{
			// A negative slot means every weapon slot is full, so instead of equipping, WndEquip
			// is switched into its replace mode.
			int usedEquip = BasePrefData<PlayerEquip>.Instance.GetWeaponEmptyPos();
			if (usedEquip >= 0)
			{
				BasePrefData<PlayerEquip>.Instance.UseWeapon(usedEquip, Item.Uid);
				WndEquip.Instance.RefreshUI();
			}
			else
			{
				WndEquip.Instance.SetWeaponReplaceState(true);
			}
		}
		else
		{
			BasePrefData<PlayerEquip>.Instance.UseEquip(Data.TypeInt, Item.Uid);
			WndEquip.Instance.RefreshUI();
		}

		OnClose();
	}
}
