// The host's scene table, MainUI: the shop tab's inspector values.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static partial void SetupShop(MgrMainUI ui)
        {
            // The goods views that the daily shops copy.
            Engine.AddPlaceholderChild<WndItemDailyGoods>(ui.wndAdShopMono.dailyShopEquip.tranGrid, "WndItemDailyGoods");
            Engine.AddPlaceholderChild<WndItemDailyGoods>(ui.wndAdShopMono.dailyShopSkin.tranGrid, "WndItemDailyGoods");
        }
    }
}
