// The host's scene table, MainUI: the idle windows' inspector values.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static partial void SetupIdle(MgrMainUI ui)
        {
            // The idle tab: each badge and label inside its button or marker.
            WndSimpleIdleMono tab = ui.idle.WndSimpleIdleMono;
            Nest(tab.goAward.transform, tab.txtAwardTitle, tab.txtAwardNum);
            Nest(tab.btnSystem.transform, tab.txtSystem);
            Nest(tab.btnTutorial.transform, tab.goTutorialNew, tab.goTutorialRecv);

            // The system window's two tabs share a toggle group (one on at a time), the decorations' tab first.
            var system = ui.idle.WndIdleSystemMono;
            system.toggleDecorate.isOn = true;
            Grouped(system.toggleDecorate, system.toggleTrain);
            // Its item views: a row per decoration type holding that type's cards, and a card per training.
            GameObject row = system.loopView.ItemPrefabDataList[0].mItemPrefab;
            Card(row.GetComponent<WndItemDecGroupMono>().listView.ItemPrefabDataList[0].mItemPrefab);
            Card(system.loopView.ItemPrefabDataList[1].mItemPrefab);

            // The item details: the condition view that its grid copies, and each state's panel holding its widgets.
            WndIdleItemDetailsMono details = ui.idle.WndIdleItemDetailsMono;
            Engine.AddPlaceholderChild<WndItemInformationMono>(details.gridCondition, "WndItemInformationMono");
            Transform deficit = Children<Transform>(details.goBuy.transform, "goDeficit")[0];
            Nest(details.goBuy.transform, details.btnBuy, details.txtConsume, details.btnFixDeficit);
            Nest(deficit, details.txtDeficit);
            Nest(details.btnBuy.transform, details.txtBuy);
            Nest(details.btnFixDeficit.transform, details.txtFixDeficit);
            Nest(details.btnUse.transform, details.txtUse);
            Nest(details.goUsed.transform, details.txtUsed);
            Nest(details.goDeliver.transform, details.txtDeliver, details.txtDeliverCountdown, details.btnAdDeliver);
            Nest(details.btnAdDeliver.transform, details.txtAdDeliver);
            Nest(details.goPurchased.transform, details.txtPurchased);

            // The pop-up windows are closed until opened, and the idle tab until the pager shows it in idle mode.
            foreach (BaseMono wnd in new BaseMono[] { tab, system, details, ui.idle.WndIdleTutorialMono, ui.idle.WndIdleAwardMono })
                wnd.gameObject.SetActive(false);
        }

        /// <summary>A decoration or training card: each state's marker holding its text.</summary>
        static void Card(GameObject prefab)
        {
            var card = prefab.GetComponent<WndItemDecDetailMono>();
            Nest(card.goLock.transform, card.txtLock);
            Nest(card.goUsed.transform, card.txtUsed);
            Nest(card.goPrice.transform, card.txtPrice);
            Nest(card.goDeliver.transform, card.txtDeliver);
        }
    }
}
