// The host's scene table, MainUI: the lobby page's inspector values.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static partial void SetupLobby(MgrMainUI ui)
        {
            WndNewMainMono main = ui.wndNewMainMono;
            // The first chest slot is the view the tutorial points at; the other slots copy it (CommonFunction.GetNewItem).
            main.itemGameChest.transform.SetParent(main.gridGameChest, false);
            // The rank-reward teaser's panel, whose tap opens the rank-reward list (WndNewMain binds goRankReward's parent).
            main.goRankReward.transform.SetParent(Engine.AddPlaceholderChild<Image>(main.transform, "rankReward").transform, false);
            // One star image per star of a level (PlayerRank.StarMax).
            Children<Image>(main.goRankStar, "Star1", "Star2", "Star3", "Star4", "Star5");
            // Each label, badge and red dot sits in the object that the code shows and hides.
            Nest(main.goExp.transform, main.txtLv, main.txtExp, main.imgExp);
            Nest(main.goSkinCoin.transform, main.txtSkinCoin);
            Nest(main.btnDailyBonus.transform, main.goDailyBonusRedPoint);
            Nest(main.btnDailyGift.transform, main.goDailyGiftRedPoint);
            Nest(main.btnTimeBonus.transform, main.goTimeBonusRedPoint);
            Nest(main.btnDailyTask.transform, main.goDailyTaskRedPoint);
            Nest(main.goRankReward.transform, main.txtRankReward, main.imgReward, main.goLockToolTip, main.txtNewReward, main.goRankRewardRedPoint);
            Nest(main.goRankRewardRedPoint.transform, main.txtRankRewardRedPoint);
            Nest(main.goRankEmpty.transform, main.txtRankEmpty);
            Nest(main.goGameChestTip.transform, main.txtGameChestTip);
            Nest(main.goRankingAni.transform, main.txtRankingTitle, main.txtRanking, main.imgRanking);
            // The tab bar's first button is the template itself, laid out in the bar with its copies.
            ui.scrollPanel.goItem.transform.SetParent(ui.scrollPanel.tranItemGrid, false);
            ScrollButton tabButton = ui.scrollPanel.goItem.GetComponent<ScrollButton>();
            Nest(tabButton.imgRedDot.transform, tabButton.txtRedDot);
            // The task row the daily task list copies.
            WndItemDailyTask task = ui.wndDailyTaskMono.wndItem;
            task.transform.SetParent(ui.wndDailyTaskMono.scrollRect.content, false);
            Nest(task.goGet.transform, task.txtReward, task.txtState, task.goMask, task.goGetTip);
            Nest(task.goRecved.transform, task.txtRecved);
            // The task window's own bar: each label in its button.
            WndDailyTaskMono tasks = ui.wndDailyTaskMono;
            Nest(tasks.btnReward.transform, tasks.txtReward);
            Nest(tasks.btnRecved.transform, tasks.txtRecved);
            Nest(tasks.btnAdReward.transform, tasks.txtAdReward);
            // A rank reward row: each state's and the feature panel's texts in their marker; its rewards' claimed marks start hidden.
            WndItemRankReward rank = ui.wndRankRewardMono.LoopListView.ItemPrefabDataList[0].mItemPrefab.GetComponent<WndItemRankReward>();
            Nest(rank.goDeactive.transform, rank.txtDeactive);
            Nest(rank.goActive.transform, rank.txtActive);
            Nest(rank.goFunc.transform, rank.txtFunc, rank.imgFunc);
            Nest(rank.goFuncLock.transform, rank.txtFuncLock);
            Nest(rank.goFuncUnlock.transform, rank.txtFuncUnlock);
            Unclaimed(rank.rewardMono, rank.adsRewardMono);
            // The settings' language toggles share a ToggleGroup; the hidden restore row holds its label.
            WndNewSettingMono setting = ui.wndNewSettingMono;
            Grouped(setting.objToggleChinese, setting.objToggleEnglish, setting.objToggleChinese2);
            Nest(setting.goResotre.transform, setting.txtResotre);
            // The rename window shows only the legacy field (WndInputEdit lifts its length limit and reads it last).
            ui.wndInputEditMono.inputField.gameObject.SetActive(false);
            Nest(ui.wndInputEditMono.btnCancel.transform, ui.wndInputEditMono.txtCancel);
            // Pop-up windows start closed.
            foreach (BaseMono wnd in new BaseMono[] { ui.wndToutorialMono, ui.wndNewSettingMono, ui.wndNewConfirmationMono, ui.wndNewHintMono, ui.wndAddEnergyMono,
                ui.wndInputEditMono, ui.wndRankRewardMono, ui.wndDailyTaskMono, ui.WndRankingMono })
                wnd.gameObject.SetActive(false);
        }
    }
}
