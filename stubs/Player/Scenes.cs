// The host's scene table (no scene files exist): for each scene, the part of its file that the code needs
// and can't get elsewhere — the root objects (each named after its first component type) and the few
// inspector values that no default gives. Everything else is filled as Unity's deserializer leaves it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>Build order: MainUI = 0, Fight = 1. Maps and the gym are Addressables scenes.</summary>
        public static readonly string[] BuildOrder = { "MainUI", "Fight" };

        /// <summary>SingletonManager.EnableIdleMode of the boot scene (the start's --idle).</summary>
        public static bool IdleMode;

        /// <summary>Each root: its component types joined by '+' (the object is named after the first).</summary>
        static readonly Dictionary<string, string[]> roots = new Dictionary<string, string[]>
        {
            // The services that the fight uses too, and the timers' driver, sit on SingletonManager's object, which it keeps
            // across scenes (a later copy destroys itself, so no service or driver doubles).
            ["MainUI"] = new[] { "SingletonManager+AdsManager+EventReportManager+UnityIAPManeger+GamePool+MgrUIText+TimerDriver", "LoadingCanvas",
                "MgrMusic", "MgrMainUI", "EventSystem" },
            ["Fight"] = new[] { "FightUIMgr+Canvas", "HpUIRoot", "JoystickManager", "GameCamera+Camera" },
            // The maps (Scenes.Fight.cs): the mode manager with the map's config, the fighters' list and the path graph.
            ["T14"] = Map("Config_Bridge"), ["Guide"] = Map("Config_Guide"), ["WponGuide"] = Map("Config_Guide"),
            ["L_Bridge"] = Map("Config_Bridge"), ["L_Cannon"] = Map("Config_Cannon"), ["L_Fan"] = Map("Config_Fan"),
            ["GYM_n"] = new[] { "IdleManager", "FitnessManager", "FitnessCamera+Camera" },
        };

        static string[] Map(string config) => new[] { "GameModeManager+" + config, "PlayerManager", "AstarPath" };

        static readonly Dictionary<string, Action> setup = new Dictionary<string, Action>
        {
            ["MainUI"] = () => { SetupMainUI(); SetupMatchScreen(); },
            ["Fight"] = SetupFight,
            ["T14"] = SetupMap, ["Guide"] = SetupMap, ["WponGuide"] = SetupMap, ["L_Bridge"] = SetupMap, ["L_Cannon"] = SetupMap, ["L_Fan"] = SetupMap,
            ["GYM_n"] = SetupGym,
        };

        static T Root<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>A component type by its class name (as a scene file names its scripts).</summary>
        static Type Resolve(string name) => typeof(Scenes).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

        /// <summary>Builds the scene's objects (SceneManager calls this inside its load).</summary>
        public static void Build(string scene)
        {
            if (!roots.TryGetValue(scene, out var list)) throw new ArgumentException("no scene " + scene + " in the scene table");
            var specs = list.Select(r => r.Split('+').Select(Resolve).ToArray()).Where(t => t.All(x => x != null)).ToList();
            Engine.CreateRoots(specs);
            if (setup.TryGetValue(scene, out var action)) action();
        }
    }
}
