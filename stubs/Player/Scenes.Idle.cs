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
            Into(tab.goAward, tab.txtAwardTitle, tab.txtAwardNum);
            Into(tab.btnSystem, tab.txtSystem);
            Into(tab.btnTutorial, tab.goTutorialNew, tab.goTutorialRecv);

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
            Into(details.goBuy, details.btnBuy, details.txtConsume, details.btnFixDeficit);
            Into(deficit.gameObject, details.txtDeficit);
            Into(details.btnBuy, details.txtBuy);
            Into(details.btnFixDeficit, details.txtFixDeficit);
            Into(details.btnUse, details.txtUse);
            Into(details.goUsed, details.txtUsed);
            Into(details.goDeliver, details.txtDeliver, details.txtDeliverCountdown, details.btnAdDeliver);
            Into(details.btnAdDeliver, details.txtAdDeliver);
            Into(details.goPurchased, details.txtPurchased);

            // The pop-up windows are closed until opened, and the idle tab until the pager shows it in idle mode.
            foreach (BaseMono wnd in new BaseMono[] { tab, system, details, ui.idle.WndIdleTutorialMono, ui.idle.WndIdleAwardMono })
                wnd.gameObject.SetActive(false);
        }

        /// <summary>A decoration or training card: each state's marker holding its text.</summary>
        static void Card(GameObject prefab)
        {
            var card = prefab.GetComponent<WndItemDecDetailMono>();
            Into(card.goLock, card.txtLock);
            Into(card.goUsed, card.txtUsed);
            Into(card.goPrice, card.txtPrice);
            Into(card.goDeliver, card.txtDeliver);
        }

        static void Into(GameObject parent, params Object[] children)
        {
            foreach (Object c in children) (c is GameObject go ? go.transform : ((Component)c).transform).SetParent(parent.transform, false);
        }
    }
}
