// The host's scene table, MainUI: the role, equip and train tabs' inspector values.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static partial void SetupRoles(MgrMainUI ui)
        {
            // The relic view that the train list copies.
            Engine.AddPlaceholderChild<WndItemTrain>(ui.wndTrainMono.scrollRect.content, "WndItemTrain");

            // Equip tab: the helmet slot, the three weapon slots (PlayerEquip.Weapons) and the bag's three filter tabs.
            WndEquipMono equip = ui.WndEquipMono;
            Children<WndItemEquip>(equip.gridEquips, "Helmet");
            Children<WndItemEquip>(equip.gridWeapons, "Weapon1", "Weapon2", "Weapon3");
            equip.goGlowFx = Array(Children<Transform>(equip.gridWeapons.parent, "GlowFx1", "GlowFx2", "GlowFx3"), t => t.gameObject);
            equip.toggles = Children<UnityEngine.UI.Toggle>(equip.transform, "ToggleAll", "ToggleEquip", "ToggleWeapon");
            equip.txtTitles = Array(equip.toggles, t => Engine.AddPlaceholderChild<TMPro.TextMeshProUGUI>(t.transform, "txtTitle"));
            equip.toggles[0].isOn = true;
        }
    }
}
