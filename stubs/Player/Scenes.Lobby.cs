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
            // The tab bar's first button is the template itself, laid out in the bar with its copies.
            ui.scrollPanel.goItem.transform.SetParent(ui.scrollPanel.tranItemGrid, false);
            // The task row the daily task list copies.
            ui.wndDailyTaskMono.wndItem.transform.SetParent(ui.wndDailyTaskMono.scrollRect.content, false);
            // Pop-up windows start closed.
            foreach (BaseMono wnd in new BaseMono[] { ui.wndNewSettingMono, ui.wndNewConfirmationMono, ui.wndNewHintMono, ui.wndAddEnergyMono,
                ui.wndInputEditMono, ui.wndRankRewardMono, ui.wndDailyTaskMono, ui.WndRankingMono })
                wnd.gameObject.SetActive(false);
        }
    }
}
