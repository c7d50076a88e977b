// The host's scene table, the boot scene MainUI: the inspector values that no default gives.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The boot scene's inspector values: the idle-mode switch and the five tabs of the lobby's pager.</summary>
        static void SetupMainUI()
        {
            Root<SingletonManager>().EnableIdleMode = IdleMode;
            MgrMainUI ui = Root<MgrMainUI>();
            BaseMono[] pages = { ui.wndAdShopMono, ui.wndRoleMono, ui.wndNewMainMono, ui.wndTrainMono, ui.WndEquipMono };
            string[] keys = { "Shop", "Role", "Battle", "Train", "Equip" };
            for (int i = 0; i < pages.Length; i++)
                ui.scrollPanel.ItemData.Add(new ScrollPanelItem { order = i, TitleId = 5300 + i, WndMono = pages[i], ParamKey = keys[i],
                    IconNormal = (Sprite)Resources.Blank(typeof(Sprite), "Icon_" + keys[i]), IconSelected = (Sprite)Resources.Blank(typeof(Sprite), "Icon_" + keys[i] + "2") });
            // The item views that the lists copy (CommonFunction.GetNewItem takes the first child of the grid).
            Engine.AddPlaceholderChild<WndItemGameChest>(ui.wndNewMainMono.gridGameChest, "WndItemGameChest");
            Engine.AddPlaceholderChild<WndItemTrain>(ui.wndTrainMono.scrollRect.content, "WndItemTrain");
            Engine.AddPlaceholderChild<WndItemDailyGoods>(ui.wndAdShopMono.dailyShopEquip.tranGrid, "WndItemDailyGoods");
            Engine.AddPlaceholderChild<WndItemDailyGoods>(ui.wndAdShopMono.dailyShopSkin.tranGrid, "WndItemDailyGoods");
            Engine.AddPlaceholderChild<WndItemInformationMono>(ui.idle.WndIdleItemDetailsMono.gridCondition, "WndItemInformationMono");

            // Equip tab: the helmet slot, the three weapon slots (PlayerEquip.Weapons) and the bag's three filter tabs.
            WndEquipMono equip = ui.WndEquipMono;
            Children<WndItemEquip>(equip.gridEquips, "Helmet");
            Children<WndItemEquip>(equip.gridWeapons, "Weapon1", "Weapon2", "Weapon3");
            equip.goGlowFx = Array(Children<Transform>(equip.gridWeapons.parent, "GlowFx1", "GlowFx2", "GlowFx3"), t => t.gameObject);
            equip.toggles = Children<UnityEngine.UI.Toggle>(equip.transform, "ToggleAll", "ToggleEquip", "ToggleWeapon");
            equip.txtTitles = Array(equip.toggles, t => Engine.AddPlaceholderChild<TMPro.TextMeshProUGUI>(t.transform, "txtTitle"));
            equip.toggles[0].isOn = true;
        }

        /// <summary>Placeholder children carrying T, as a scene file lists them.</summary>
        static T[] Children<T>(Transform parent, params string[] names) where T : Component
            => Array(names, n => Engine.AddPlaceholderChild<T>(parent, n));

        static TOut[] Array<TIn, TOut>(TIn[] items, System.Func<TIn, TOut> f) => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(items, f));
    }
}
