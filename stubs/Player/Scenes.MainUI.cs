// The host's scene table, the boot scene MainUI: the inspector values that no default gives.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The boot scene's inspector values: the idle-mode switch and the five tabs of the lobby's pager.</summary>
        static void SetupMainUI()
        {
            Root<SingletonManager>().EnableIdleMode = IdleMode;
            // The sounds of the Addressables label "Audio" that MgrMusic loads (blank clips: nothing is heard).
            UnityEngine.AddressableAssets.Addressables.Labels["Audio"] = new System.Collections.Generic.List<string> { "BGM_Fight", "BGM_Main",
                "Clip_AddStar", "Clip_Attack", "Clip_BeCatch", "Clip_CanonFire", "Clip_Click", "Clip_CombatClick", "Clip_CountDown",
                "Clip_DrawBridge", "Clip_GameLose", "Clip_GameWin", "Clip_GetItemInChest", "Clip_HeadButt", "Clip_JumpKick",
                "Clip_JumpKickOnHit", "Clip_LevelUp", "Clip_LoseStar", "Clip_NewName", "Clip_PunchOnHit", "Clip_Reward", "Clip_Running",
                "Clip_ScrollOnEnd", "Clip_Swimming", "Clip_Throw", "Clip_WeaponAttack" };
            MgrMainUI ui = Root<MgrMainUI>();
            BaseMono[] pages = { ui.wndAdShopMono, ui.wndRoleMono, ui.wndNewMainMono, ui.wndTrainMono, ui.WndEquipMono };
            string[] keys = { "Shop", "Role", "Battle", "Train", "Equip" };
            for (int i = 0; i < pages.Length; i++)
                ui.scrollPanel.ItemData.Add(new ScrollPanelItem { order = i, TitleId = 5300 + i, WndMono = pages[i], ParamKey = keys[i],
                    IconNormal = (Sprite)Resources.Blank(typeof(Sprite), "Icon_" + keys[i]), IconSelected = (Sprite)Resources.Blank(typeof(Sprite), "Icon_" + keys[i] + "2") });
            SetupLobby(ui);
            SetupShop(ui);
            SetupRoles(ui);
            SetupIdle(ui);
        }

        // Each area's inspector values, in Scenes.<Area>.cs.
        static partial void SetupLobby(MgrMainUI ui);
        static partial void SetupShop(MgrMainUI ui);
        static partial void SetupRoles(MgrMainUI ui);
        static partial void SetupIdle(MgrMainUI ui);

        /// <summary>Placeholder children carrying T, as a scene file lists them.</summary>
        static T[] Children<T>(Transform parent, params string[] names) where T : Component
            => Array(names, n => Engine.AddPlaceholderChild<T>(parent, n));

        /// <summary>The toggles share one ToggleGroup, on their parent (one on at a time).</summary>
        static void Grouped(params UnityEngine.UI.Toggle[] toggles)
        {
            var group = toggles[0].transform.parent.gameObject.AddComponent<UnityEngine.UI.ToggleGroup>();
            foreach (var t in toggles) t.group = group;
        }

        static TOut[] Array<TIn, TOut>(TIn[] items, System.Func<TIn, TOut> f) => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(items, f));
    }
}
