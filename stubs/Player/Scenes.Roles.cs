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
            // Each of its labels and red dots sits in the button or mark that the code shows and hides.
            WndItemTrain relic = ui.wndTrainMono.itemTrain;
            Nest(relic.btnUpgrade.transform, relic.goUpgradeRedPoint, relic.txtUpgrade, relic.txtUpgradeCost);
            Nest(relic.goAdsUpgrade.transform, relic.txtAdsUpgrade);
            Nest(relic.goDiamondUpgrade.transform, relic.txtDiamondUpgrade, relic.txtDiamondUpgradeCost);
            Nest(relic.btnImprove.transform, relic.goImprove, relic.goImproveDisable);
            Nest(relic.goImprove.transform, relic.txtImprove, relic.txtImproveCost, relic.goImproveRedPoint);
            Nest(relic.goImproveDisable.transform, relic.txtNextImprove);
            Nest(relic.goLock.transform, relic.txtLock);

            // Role tab: each button's label, cost and red dot inside it; a role card's status and shard bar.
            WndRoleMono role = ui.wndRoleMono;
            Nest(role.btnImprove.transform, role.txtImprove, role.imgImprove, role.txtImproveCost, role.goRedPointImprove);
            Nest(role.btnUpgrade.transform, role.txtUpgrade, role.txtUpgradeCost, role.goRedPointUpgrade);
            Nest(role.goAdsUpgrade.transform, role.txtAdsUpgrade);
            Nest(role.goDiamondUpgrade.transform, role.txtDiamondUpgrade, role.txtDiamondUpgradeCost);
            Nest(role.btnUnlock.transform, role.txtUnlock, role.imgUnlock, role.txtUnlockCost, role.goRedPointUnlock);
            Nest(role.btnSwitch.transform, role.txtSwitch);
            Nest(role.btnBag.transform, role.txtBag, role.goRedPointBag);
            WndItemRole card = role.LoopListView.ItemPrefabDataList[0].mItemPrefab.GetComponent<WndItemRole>();
            Nest(card.goStatus.transform, card.txtStatus);
            Nest(card.slider.transform, card.imgSlider, card.txtSlider);

            // The three stat slots (WndRole._attrShown); the result window's stat lines (role improve writes line 1).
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
            // The tabs share a ToggleGroup.
            Grouped(equip.toggles);

            // The item details: each button's label and red dot in it, the worn mark's label in the mark.
            WndEquipDetailMono detail = ui.wndEquipDetailMono;
            Nest(detail.btnRepalce.transform, detail.txtRepalce, detail.goRedPointRepalce);
            Nest(detail.btnUpgrade.transform, detail.txtUpgrade);
            Nest(detail.btnUse.transform, detail.txtUse);
            Nest(detail.goUsed.transform, detail.txtUsed);

            // The pop-up windows start closed.
            foreach (BaseMono wnd in new BaseMono[] { ui.wndBagMono, ui.wndEquipListMono, ui.wndEquipDetailMono, ui.wndUpgradeResultMono, ui.wndRoleDeatilMono })
                wnd.gameObject.SetActive(false);
        }
    }
}
