// The host's scene table, MainUI: the idle windows' inspector values.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static partial void SetupIdle(MgrMainUI ui)
        {
            // The condition view that the item details copy.
            Engine.AddPlaceholderChild<WndItemInformationMono>(ui.idle.WndIdleItemDetailsMono.gridCondition, "WndItemInformationMono");
        }
    }
}
