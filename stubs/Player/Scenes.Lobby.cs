// The host's scene table, MainUI: the lobby page's inspector values.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static partial void SetupLobby(MgrMainUI ui)
        {
            // The item view that the chest slots copy (CommonFunction.GetNewItem takes the first child of the grid).
            Engine.AddPlaceholderChild<WndItemGameChest>(ui.wndNewMainMono.gridGameChest, "WndItemGameChest");
        }
    }
}
