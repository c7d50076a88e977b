// The host's scene table, MainUI: the role, equip and train tabs' inspector values.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static partial void SetupRoles(MgrMainUI ui)
        {
            // The relic view that the train list copies (CommonFunction.GetNewItem takes the first child of the content).
            ui.wndTrainMono.itemTrain.transform.SetParent(ui.wndTrainMono.scrollRect.content, false);

            // Role tab: the three stat slots (WndRole._attrShown); the result window's stat lines (role improve writes line 1).
            ui.wndRoleMono.txtAttr = Children<TMPro.TextMeshProUGUI>(ui.wndRoleMono.transform, "txtAttr1", "txtAttr2", "txtAttr3");
            foreach (WndItemUpgradeMono side in new[] { ui.wndUpgradeResultMono.wndItemOld, ui.wndUpgradeResultMono.wndItemNew })
                side.txtAttr = Children<TMPro.TextMeshProUGUI>(side.transform, "txtAttr1", "txtAttr2", "txtAttr3");

            // Equip tab: the helmet slot, the three weapon slots (PlayerEquip.Weapons) and the bag's three filter tabs
            // (all; ids below 120000, the weapons; ids above, the helmets).
            WndEquipMono equip = ui.WndEquipMono;
            Children<WndItemEquip>(equip.gridEquips, "Helmet");
            Children<WndItemEquip>(equip.gridWeapons, "Weapon1", "Weapon2", "Weapon3");
            equip.goGlowFx = Array(Children<Transform>(equip.gridWeapons.parent, "GlowFx1", "GlowFx2", "GlowFx3"), t => t.gameObject);
            equip.toggles = Children<UnityEngine.UI.Toggle>(equip.transform, "ToggleAll", "ToggleWeapon", "ToggleHelmet");
            equip.txtTitles = Array(equip.toggles, t => Engine.AddPlaceholderChild<TMPro.TextMeshProUGUI>(t.transform, "txtTitle"));
            equip.toggles[0].isOn = true;
            // The tabs share a ToggleGroup: one turned on turns the others off before its own listeners run.
            foreach (var tab in equip.toggles)
                tab.onValueChanged.AddListener(on => { foreach (var other in equip.toggles) if (on && other != tab) other.isOn = false; });

            // The pop-up windows start closed.
            foreach (BaseMono wnd in new BaseMono[] { ui.wndBagMono, ui.wndEquipListMono, ui.wndEquipDetailMono, ui.wndUpgradeResultMono, ui.wndRoleDeatilMono })
                wnd.gameObject.SetActive(false);
        }
    }
}
