/*
 * Drives the equipment screen, showing worn armour slots, weapon slots and a scrollable bag of
 * unworn items that tab toggles filter. OnInit wires buttons, toggles and the mask once, and every
 * later redraw goes through RefreshUI, which rebuilds the bag list, reloads each slot and then
 * rebroadcasts the red-dot state. Bag, equip and gold state is read from and written to the
 * PlayerBag and PlayerEquip data singletons, and the screen is redrawn from them after each
 * change. The one-click upgrade merges three copies of an item into one upgraded copy and repeats
 * until nothing more can merge. The one-click use fills flagged slots from the bag. The weapon
 * replace mode wobbles the weapon slots so the item open in the detail window can be swapped into
 * one of them.
 */
using DG.Tweening;
using SuperScrollView;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
/// <summary>
/// 装备界面
/// </summary>
public class WndEquip : BaseWndSingleton<WndEquip, WndEquipMono>
{
    /// <summary>
    /// Slot views collected from gridEquips' children in hierarchy order, so index i is armour slot
    /// i and maps to ItemType value 1 + i in GetEquipItem.
    /// </summary>
    private WndItemEquip[] equips;  // 当前装备
    /// <summary>
    /// Weapon slot views in hierarchy order; index i is the weapon position passed to LoadWeapon
    /// and UseWeapon.
    /// </summary>
    private WndItemEquip[] weapons;  // 当前武器
    /// <summary>
    /// Title colour for unselected tabs; the selected tab's title is set to white in RefreshBag.
    /// </summary>
    private Color colorToggleOff = new Color(0.2470588f, 0.3294118f, 0.3490196f);
    /// <summary>
    /// 背包数据（没有使用的装备）
    /// </summary>
    private List<PlayerBag.Item> Data;
    /// <summary>
    /// 初始化
    /// </summary>
    public override void OnInit(WndEquipMono _T2)
    {
        // The base call has to come first, because every line after it reads this.mono.
        base.OnInit(_T2);

        this.mono.btnUpgrade.SetClickEvent(this.AutoUpgradeOnClick);
        this.mono.btnUse.SetClickEvent(this.AutoUseOnClick);

        // Both arrays are fixed here and are null until OnInit runs, which is why RefreshLocalText
        // checks them for null.
        this.equips = this.mono.gridEquips.GetComponentsInChildren<WndItemEquip>();
        this.weapons = this.mono.gridWeapons.GetComponentsInChildren<WndItemEquip>();

        // Glow objects start hidden and are shown only by SetWeaponReplaceState(true).
        foreach (GameObject item in this.mono.goGlowFx)
        {
            if (item != null) item.SetActive(false);
        }
        this.mono.goMask.SetActive(false);
        // Clicking the mask is the way out of weapon replace mode.
        this.mono.goMask.SetClickEvent(() =>
        {
            this.SetWeaponReplaceState(false);
        });

        foreach (Toggle item in this.mono.toggles)
        {
            item.onValueChanged.AddListener((bool value) =>
            {
                // Switching tabs fires for both the toggle turning off and the one turning on, so
                // only the true event refreshes and the bag is rebuilt once per switch.
                if (value) this.RefreshBag();
            });
        }
    }
    #region 消息事件管理
    /// <summary>
    /// 添加消息事件监听
    /// </summary>
    protected override void AddListener()
    {
        base.AddListener();
        // Any bag change triggers a full RefreshUI, so slots, bag and red dot stay in step.
        Messenger.AddListener("RefreshBagData", this.RefreshUI);
        Messenger.AddListener("RefreshLocalText", this.RefreshLocalText);
    }
    /// <summary>
    /// 移除消息事件监听
    /// </summary>
    protected override void RemoveListener()
    {
        base.RemoveListener();
        Messenger.RemoveListener("RefreshBagData", this.RefreshUI);
        Messenger.RemoveListener("RefreshLocalText", this.RefreshLocalText);
    }
    #endregion

    /// <summary>
    /// 界面打开时调用
    /// </summary>
    public override void OnOpen()
    {
        base.OnOpen();
        // Each opening redraws from stored data, because bag contents may have changed while the
        // window was closed.
        this.RefreshUI();
    }
    /// <summary>
    /// 刷新本地化文本
    /// </summary>
    private void RefreshLocalText()
    {
        this.mono.txtTitles[0].SetTxt(2322); // 全部
        this.mono.txtTitles[1].SetTxt(2312); // 装备
        this.mono.txtTitles[2].SetTxt(2201); // 武器
        this.mono.txtUpgrade.SetTxt(2315); // 升级
        this.mono.txtUse.SetTxt(2316); // 使用

        // Besides setting texts, this reports the red dot outward: "1" as soon as any armour or
        // weapon slot shows its red point, otherwise an empty string.
        if (equips != null)
        {
            for (int i = 0; i < equips.Length; i++)
            {
                if (equips[i].goRedPoint.activeSelf)
                {
                    Messenger<string>.Broadcast("RefreshRedDot_EQUIP", "1");
                    return;
                }
            }
        }

        if (weapons != null)
        {
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i].goRedPoint.activeSelf)
                {
                    Messenger<string>.Broadcast("RefreshRedDot_EQUIP", "1");
                    return;
                }
            }
        }
        Messenger<string>.Broadcast("RefreshRedDot_EQUIP", "");
    }
    /// <summary>
    /// 刷新界面
    /// </summary>
    public void RefreshUI()
    {
        // The order matters: RefreshEquip sets each slot's goRedPoint through CheckRedPoint, and
        // RefreshLocalText reads those flags, so the broadcast must come last.
        this.RefreshBag();
        this.RefreshEquip();
        this.RefreshLocalText();
    }
    /// <summary>
    /// 刷新当前佩戴的装备
    /// </summary>
    private void RefreshEquip()
    {
        // 装备
        for (int i = 0; i < this.equips.Length; i++)
        {
            // LoadData and LoadWeapon each reread the stored uid for their position and refresh
            // the slot's red point.
            this.equips[i].LoadData(i);
        }
        // 武器
        for (int i = 0; i < this.weapons.Length; i++)
        {
            this.weapons[i].LoadWeapon(i);
        }
    }
    /// <summary>
    /// 刷新背包
    /// </summary>
    public void RefreshBag()
    {
        // The base list holds bag items with Id above 110000 that no slot is using. The tabs
        // narrow it further: toggle 1 keeps ids below 120000 and toggle 2 keeps ids above it. An
        // item with Id exactly 120000 therefore shows only under toggle 0.
        this.Data = BasePrefData<PlayerBag>.Instance.Data.FindAll(i => i.Id > 110000 && !BasePrefData<PlayerEquip>.Instance.IsUsed(i.Uid));
        if (this.mono.toggles[1].isOn)
        {
            this.mono.txtTitles[0].color = this.colorToggleOff;
            this.mono.txtTitles[1].color = Color.white;
            this.mono.txtTitles[2].color = this.colorToggleOff;
            this.Data = this.Data.FindAll(i => i.Id < 120000);
        }
        else if (this.mono.toggles[2].isOn)
        {
            this.mono.txtTitles[0].color = this.colorToggleOff;
            this.mono.txtTitles[1].color = this.colorToggleOff;
            this.mono.txtTitles[2].color = Color.white;
            this.Data = this.Data.FindAll(i => i.Id > 120000);
        }
        else
        {
            this.mono.txtTitles[0].color = Color.white;
            this.mono.txtTitles[1].color = this.colorToggleOff;
            this.mono.txtTitles[2].color = this.colorToggleOff;
        }
        // Higher Order comes first and ties fall back to ascending Id. For example, Orders 5, 3, 5
        // with Ids 9, 1, 4 sort to (5,4), (5,9), (3,1).
        this.Data.Sort((a, b) =>
        {
            if (a.Order != b.Order) return b.Order.CompareTo(a.Order);
            return a.Id.CompareTo(b.Id);
        });

        // The grid is rebuilt with Data.Count cells, and cell index i always shows Data[i];
        // GetUpgardeItem relies on this.
        this.mono.gridView.InitGridView(this.Data.Count, this.OnGetItemByRowColumn);
        this.mono.gridView.RefreshAllShownItem();
    }
    /// <summary>
    /// 加载背包物品
    /// </summary>
    private LoopGridViewItem OnGetItemByRowColumn(LoopGridView gridView, int itemIndex, int row, int column)
    {
        // The grid recycles item objects, so data is reassigned on every call, but the click
        // handler is attached only the first time a pooled object is used.
        LoopGridViewItem item = gridView.NewListViewItem(gridView.ItemPrefabDataList[0].mItemPrefab.name);
        WndItemBag wh = item.GetComponent<WndItemBag>();
        wh.SetData(this.Data[itemIndex]);
        if (!item.IsInitHandlerCalled)
        {
            item.IsInitHandlerCalled = true;
            wh.SetClickEvent(ItemOnClick, wh);
        }
        return item;
    }
    /// <summary>
    /// 物品点击
    /// </summary>
    private void ItemOnClick(object obj)
    {
        // Opens the detail window for the clicked bag item's uid.
        WndItemBag bag = obj as WndItemBag;
        BaseWndSingleton<WndEquipDetail, WndEquipDetailMono>.Instance.Open(bag.Data.Uid);
    }
    /// <summary>
    /// 获取装备
    /// </summary>
    /// <param name="type">NULL:获取可以替代的装备</param>
    public WndItemEquip GetEquipItem(ref string type)
    {
        // With an empty type, this returns the first slot whose red point is on, armour before
        // weapons, and writes that slot's type name back through ref. It returns null if no slot
        // is flagged.
        if (string.IsNullOrEmpty(type))
        {
            // 装备
            for (int i = 0; i < this.equips.Length; i++)
            {
                if (this.equips[i].goRedPoint.activeSelf)
                {
                    type = ((ItemType)(1 + i)).ToString();
                    return this.equips[i];
                }
            }
            // 武器
            for (int i = 0; i < this.weapons.Length; i++)
            {
                if (this.weapons[i].goRedPoint.activeSelf)
                {
                    type = ItemType.Weapon.ToString();
                    return this.weapons[i];
                }
            }
        }
        else
        {
            // Enum.Parse throws on a name that is not an ItemType. For Weapon only the first
            // weapon slot is returned; any other type N returns armour slot N - 1.
            ItemType itemType = (ItemType)Enum.Parse(typeof(ItemType), type);
            if (itemType == ItemType.Weapon)
            {
                return this.weapons[0];
            }
            else
            {
                return this.equips[(int)itemType - 1];
            }
        }
        return null;
    }
    /// <summary>
    /// 获取背包格子
    /// </summary>
    /// <param name="index">格子Index</param>
    /// <returns></returns>
    public WndItemBag GetBagItem(int index = 0)
    {
        // The index is into the sorted Data list, and the cell must currently be on screen to be
        // found.
        return this.mono.gridView.GetShownItemByItemIndex(index).GetComponent<WndItemBag>();
    }
    /// <summary>
    /// 一键升级
    /// </summary>
    private void AutoUpgradeOnClick()
    {
        // Pass one upgrades worn items. Each needs a reference entry, enough gold for its
        // quality's cost, and at least three same-Id items from GetMaterials.
        bool refresh = false;
        // 身上
        for (int i = 0; i < equips.Length; i++)
        {
            if (equips[i].Item == null) continue;
            ItemData iData = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(equips[i].Item.Id);
            if (iData == null) continue;
            int gold = BasePrefData<PlayerEquip>.Instance.GetUpgradeCost(iData.Quality);
            if (!CommonFunction.CanBuyByGD(gold)) continue;
            List<PlayerBag.Item> items = BasePrefData<PlayerBag>.Instance.GetMaterials(equips[i].Item.Id);
            if (items.Count < 3) continue;
            string uid = equips[i].Item.Uid;
            // The worn item itself is dropped from the materials, and the first two remaining ones
            // are consumed. They are cleared from PlayerEquip as well as the bag, so a material
            // worn in another slot is also unequipped.
            items.RemoveAll(item => item.Uid == uid);
            for (int j = 0; j < 2; j++)
            {
                BasePrefData<PlayerEquip>.Instance.Remove(items[j].Uid);
                BasePrefData<PlayerBag>.Instance.Remove(items[j].Uid);
            }
            // 升级
            BasePrefData<PlayerBag>.Instance.Upgrade(uid);
            CommonFunction.ProcessingPlayerGold(gold, false);
            refresh = true;
        }
        // 武器
        for (int i = 0; i < weapons.Length; i++)
        {
            if (weapons[i].Item == null) continue;
            ItemData iData = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(weapons[i].Item.Id);
            if (iData == null) continue;
            int gold = BasePrefData<PlayerEquip>.Instance.GetUpgradeCost(iData.Quality);
            if (!CommonFunction.CanBuyByGD(gold)) continue;
            List<PlayerBag.Item> items = BasePrefData<PlayerBag>.Instance.GetMaterials(weapons[i].Item.Id);
            if (items.Count < 3) continue;
            string uid = weapons[i].Item.Uid;
            items.RemoveAll(item => item.Uid == uid);
            for (int j = 0; j < 2; j++)
            {
                BasePrefData<PlayerEquip>.Instance.Remove(items[j].Uid);
                BasePrefData<PlayerBag>.Instance.Remove(items[j].Uid);
            }
            // 升级
            BasePrefData<PlayerBag>.Instance.Upgrade(uid);
            CommonFunction.ProcessingPlayerGold(gold, false);
            refresh = true;
        }
        // Redrawing here lets the bag pass below start from the updated stored data.
        if (refresh) this.RefreshUI();
        // 背包
        refresh = false;
        // Pass two merges unworn bag copies. The list is sorted the same way as the bag view, and
        // GroupBy keeps that order inside each Id group, so the highest-Order copy in each triple
        // is the one upgraded.
        List<PlayerBag.Item> list = BasePrefData<PlayerBag>.Instance.Data.FindAll(i => i.Id > 110000 && !BasePrefData<PlayerEquip>.Instance.IsUsed(i.Uid));
        list.Sort((a, b) =>
        {
            if (a.Order != b.Order) return b.Order.CompareTo(a.Order);
            return a.Id.CompareTo(b.Id);
        });
        var group = list.GroupBy(i => i.Id);
        foreach (var item in group)
        {
            List<PlayerBag.Item> ava = item.ToList();
            if (ava.Count < 3) continue;
            ItemData iData = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(ava[0].Id);
            if (iData == null) continue;
            int gold = BasePrefData<PlayerEquip>.Instance.GetUpgradeCost(iData.Quality);
            // This gold check matches the first check inside the loop, so refresh is set only when
            // at least one merge happens.
            if (!CommonFunction.CanBuyByGD(gold)) continue;
            // Each step consumes three copies: ava[i] is upgraded and the next two are removed.
            // With 7 copies, i = 0 merges 0..2, then i + 5 = 5 < 7 so i = 3 merges 3..5, then i +
            // 5 = 8 >= 7 stops, leaving one copy. Gold is checked again before each merge.
            for (int i = 0; i < ava.Count; i += 3)
            {
                if (!CommonFunction.CanBuyByGD(gold)) break;
                // 升级
                BasePrefData<PlayerBag>.Instance.Upgrade(ava[i].Uid);
                BasePrefData<PlayerBag>.Instance.Remove(ava[i + 1].Uid);
                BasePrefData<PlayerBag>.Instance.Remove(ava[i + 2].Uid);
                CommonFunction.ProcessingPlayerGold(gold, false);
                if (i + 5 >= ava.Count) break;
            }
            refresh = true;
        }
        if (refresh) this.RefreshUI();

        // The whole method, worn slots included, runs again after any bag merge, because an
        // upgraded copy may now form a new triple. The recursion ends on the first bag pass that
        // merges nothing.
        if (refresh)
        {
            this.AutoUpgradeOnClick(); // 继续升级
        }
    }
    /// <summary>
    /// 一键使用
    /// </summary>
    private void AutoUseOnClick()
    {
        // Unworn bag items are sorted best-first, so each flagged slot takes the first item of its
        // type in that order.
        bool refresh = false;
        List<PlayerBag.Item> list = BasePrefData<PlayerBag>.Instance.Data.FindAll(i => i.Id > 110000 && !BasePrefData<PlayerEquip>.Instance.IsUsed(i.Uid));
        list.Sort((a, b) =>
        {
            if (a.Order != b.Order) return b.Order.CompareTo(a.Order);
            return a.Id.CompareTo(b.Id);
        });
        // 装备
        for (int i = 0; i < this.equips.Length; i++)
        {
            if (this.equips[i].goRedPoint.activeSelf)
            {
                foreach (PlayerBag.Item item in list)
                {
                    // IsUsed is checked again here because an earlier slot in this same click may
                    // already have equipped an item from this list. Without the check, one item
                    // could fill two slots.
                    if (!BasePrefData<PlayerEquip>.Instance.IsUsed(item.Uid))
                    {
                        ItemData ia = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(item.Id);
                        // Armour slot i accepts only ItemType.Helmet + i, matching the type used
                        // by WndItemEquip.LoadData.
                        if (ia != null && ia.Type == ItemType.Helmet + i)
                        {
                            BasePrefData<PlayerEquip>.Instance.UseEquip(ia.TypeInt, item.Uid);
                            refresh = true;
                            break;
                        }
                    }
                }
            }
        }
        // 武器
        for (int i = 0; i < this.weapons.Length; i++)
        {
            if (this.weapons[i].goRedPoint.activeSelf)
            {
                foreach (PlayerBag.Item item in list)
                {
                    if (!BasePrefData<PlayerEquip>.Instance.IsUsed(item.Uid))
                    {
                        ItemData ia = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(item.Id);
                        // Any weapon fits any weapon slot, so each flagged weapon slot takes the
                        // next weapon that is not already in use.
                        if (ia != null && ia.Type == ItemType.Weapon)
                        {
                            BasePrefData<PlayerEquip>.Instance.UseWeapon(i, item.Uid);
                            refresh = true;
                            break;
                        }
                    }
                }
            }
        }
        if (refresh)
        {
            this.RefreshUI();
        }
    }
    /// <summary>
    /// 获取可以升级的装备
    /// </summary>
    public MonoBehaviour GetUpgardeItem()
    {
        // 已装备的
        for (int i = 0; i < this.equips.Length; i++)
        {
            ItemData iData = this.equips[i].Data;
            if (iData != null && BasePrefData<PlayerBag>.Instance.GetMaterials(iData.Id).Count >= 3)
            {
                return this.equips[i];
            }
        }
        for (int i = 0; i < this.weapons.Length; i++)
        {
            ItemData iData = this.weapons[i].Data;
            if (iData != null && BasePrefData<PlayerBag>.Instance.GetMaterials(iData.Id).Count >= 3)
            {
                return this.weapons[i];
            }
        }
        // 背包里面可以合成的
        for (int i = 0; i < Data.Count; i++)
        {
            PlayerBag.Item item = Data[i];
            if (item != null && BasePrefData<PlayerBag>.Instance.GetMaterials(item.Id).Count >= 3)
            {
                LoopGridViewItem shown = this.mono.gridView.GetShownItemByItemIndex(i);
                if (shown != null) return shown.GetComponent<WndItemBag>();
            }
        }
        return null;
    }
    /// <summary>
    /// 设置武器替换状态
    /// </summary>
    public void SetWeaponReplaceState(bool value)
    {
        // Only the first WeaponCount slots change, so that count must not exceed weapons.Length.
        this.mono.goMask.SetVisible(value);
        int count = BasePrefData<PlayerEquip>.Instance.WeaponCount;
        for (int i = 0; i < count; i++)
        {
            // The quality image stops catching clicks while the root Image starts catching them.
            // Clicks then reach SelectOnClick instead of the slot's normal handler; when the mode
            // turns off, the root stops catching clicks again.
            this.weapons[i].imgQuality.raycastTarget = !value;
            this.weapons[i].GetComponent<Image>().raycastTarget = value;
            this.weapons[i].SetClickEvent(SelectOnClick, this.weapons[i]);
            if (i < this.mono.goGlowFx.Length) { this.mono.goGlowFx[i].SetActive(value); }

            if (value)
            {
                // The slot starts tilted +2 degrees on z and swings to -2 over 0.2 s, yo-yoing
                // forever until DOKill stops it.
                this.weapons[i].transform.SetLocalEulerAngles(Vector3.forward * 2);
                this.weapons[i].transform.DORotate(Vector3.back * 2, 0.2f, RotateMode.Fast).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            }
            else
            {
                this.weapons[i].transform.DOKill(false);
                this.weapons[i].SetLocalEulerAngles(Vector3.zero);
            }
        }
    }
    /// <summary>
    /// 选择替代武器
    /// </summary>
    private void SelectOnClick(object obj)
    {
        WndItemEquip item = obj as WndItemEquip;
        // The clicked slot's position receives the item shown in the detail window, so that window
        // must be holding an item.
        string newUid = item.Item.Uid;
        int pos = BasePrefData<PlayerEquip>.Instance.GetWeaponPos(newUid);
        string oldUid = BaseWndSingleton<WndEquipDetail, WndEquipDetailMono>.Instance.Item.Uid;
        BasePrefData<PlayerEquip>.Instance.UseWeapon(pos, oldUid);
        this.SetWeaponReplaceState(false);
        this.RefreshUI();
    }
}
/// <summary>
/// Inspector-bound references for WndEquip. OpenAsMdiWnd is the entry point that registers dragging
/// and then runs WndEquip.OnOpen.
/// </summary>
public class WndEquipMono : BaseMono
{
    [Header("装备")]
    public Transform gridEquips;
    public GameObject[] goGlowFx;
    [Header("武器")]
    public Transform gridWeapons;
    [Header("背包")]
    public TextMeshProUGUI[] txtTitles;
    public Toggle[] toggles;
    public LoopGridView gridView;
    [Header("快捷")]
    public GameObject btnUpgrade;
    public TextMeshProUGUI txtUpgrade;
    public GameObject btnUse;
    public TextMeshProUGUI txtUse;
    [Space]
    public GameObject goMask;

    public override void OpenAsMdiWnd()
    {
        base.OpenAsMdiWnd();
        ScrollRepeater.RegistOnDrag(this, true);
        BaseWndSingleton<WndEquip, WndEquipMono>.Instance.OnOpen();
    }
}
