/*
 * Shows a single armour or weapon slot on the equipment screen. WndEquip calls LoadData for armour
 * positions and LoadWeapon for weapon positions, and both read the worn uid from PlayerEquip and
 * draw it through SetData. A weapon position below its unlock rank shows a lock and a hint
 * instead. CheckRedPoint lights goRedPoint when the bag holds a better item for the slot's type.
 * Clicks open the item's detail, or a list of candidates for an empty slot.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 装备物品
/// </summary>
public class WndItemEquip : MonoBehaviour
{
    public Image imgQuality;
    public Image imgIcon;
    public GameObject goRedPoint;

    public PlayerBag.Item Item { get; private set; }
    public ItemData Data { get; private set; }
    /// <summary>
    /// Grey quality tint used for empty and locked slots.
    /// </summary>
    private Color colorEmpty = new Color(0.6f, 0.6f, 0.6f);

    private void Awake()
    {
        // Level text starts hidden and blank, and only a locked weapon slot later fills txtLevel.
        this.goLevel.SetVisible(false);
        this.txtLevel.SetTxt(string.Empty);
    }
    /// <summary>
    /// 设置数据
    /// </summary>
    public void SetData(PlayerBag.Item data)
    {
        this.Item = data;
        // A null item draws the empty slot with a plus icon and never shows the red point.
        if (data == null)
        {
            this.imgQuality.SetColor(this.colorEmpty);
            this.imgIcon.SetSprite("Detail_Plus");
            goRedPoint.SetActive(false);
        }
        else
        {
            this.Data = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(data.Id);
            imgQuality.SetColor(CommonFunction.GetQualityColor(Data.Quality));
            imgIcon.SetSprite(Data.IconName);
        }
    }
    /// <summary>
    /// 加载已装备数据
    /// </summary>
    public void LoadData(int pos)
    {
        // Armour position pos maps to ItemType.Helmet + pos; the same type keys the stored uid and
        // is passed to the click handler.
        ItemType itemType = ItemType.Helmet;
        itemType += pos;
        string uid = BasePrefData<PlayerEquip>.Instance.GetUid((int)itemType);
        PlayerBag.Item item = BasePrefData<PlayerBag>.Instance.Get(uid);
        this.SetData(item);
        this.imgQuality.SetClickEvent(ItemOnClick, itemType);
        this.CheckRedPoint(itemType);
    }
    /// <summary>
    /// 加载武器
    /// </summary>
    public void LoadWeapon(int index)
    {
        // The text is cleared on each load, so a slot that has since unlocked no longer shows its
        // unlock message.
        this.txtLevel.SetTxt(string.Empty);
        Vector2Int unlock = PlayerEquip.WeaponUnlock[index];
        // unlock.x is a rank and unlock.y a level within it. The slot stays locked while the
        // player's rank index is below the index of that pair.
        if (BasePrefData<PlayerRank>.Instance.RankIndex < PlayerRank.GetRankIndex(unlock.x, unlock.y))
        {
            this.imgQuality.SetColor(this.colorEmpty);
            this.imgIcon.SetSprite("Common_Lock");
            this.goRedPoint.SetActive(false);
            string rank = BaseRefDataSingleton<RefRankList, RankData>.Instance.GetRankName(unlock.x);
            int level = unlock.y;
            this.txtLevel.SetTxt(2173, rank + level); // {0}{1}解锁
            this.imgQuality.SetClickEvent(() =>
            {
                BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(this.txtLevel.text);
            });
        }
        else
        {
            string uid = BasePrefData<PlayerEquip>.Instance.GetWeaponUid(index);
            PlayerBag.Item item = BasePrefData<PlayerBag>.Instance.Get(uid);
            this.SetData(item);
            // An int argument marks this as a weapon slot, so ItemOnClick can tell it apart from
            // armour slots, which pass an ItemType.
            this.imgQuality.SetClickEvent(ItemOnClick, index);
            this.CheckRedPoint(ItemType.Weapon);
        }
    }
    /// <summary>
    /// 检查背包里是否有更好的装备
    /// </summary>
    public void CheckRedPoint(ItemType type)
    {
        // The check runs against the slot's current Item, which is null when the slot is empty.
        goRedPoint.SetActive(BasePrefData<PlayerBag>.Instance.HaveBetterEquip(type.ToString(), this.Item));
    }
    public GameObject goLevel;
    public TextMeshProUGUI txtLevel;
    /// <summary>
    /// 物品点击
    /// 有物品时打开详情
    /// 无物品且obj为Int时选择武器
    /// 无物品且obj为装备类型时选择装备
    /// </summary>
    private void ItemOnClick(object obj)
    {
        if (this.Item == null)
        {
            // An empty weapon slot opens the weapon list for its position; an empty armour slot
            // opens the list for its type name.
            if (obj is int)
            {
                BaseWndSingleton<WndEquipList, WndEquipListMono>.Instance.Open(ItemType.Weapon.ToString(), (int)obj);
            }
            else
            {
                BaseWndSingleton<WndEquipList, WndEquipListMono>.Instance.Open(obj.ToString());
            }
        }
        else
        {
            BaseWndSingleton<WndEquipDetail, WndEquipDetailMono>.Instance.Open(this.Item.Uid);
        }
    }
}
