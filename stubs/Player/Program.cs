// The start program of the engine stand-in: loads scene 0 (MainUI) with the saved PlayerPrefs, runs
// frames, and reads host commands from stdin, one a line:
//   step N | wait S | tree [PATH] | click PATH | toggle PATH | type PATH TEXT | drag PATH DX DY [hold] | release PATH
//   | key NAME | quit
// `--idle` sets the boot scene's SingletonManager.EnableIdleMode (off by default, as in the scene).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            PlayerPrefs.Load("PlayerPrefs.json");
            // Unity seeds its Random anew at each launch.
            UnityEngine.Random.InitState(Environment.TickCount);
            Host.Boot(args.Contains("--idle"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                if (w[0] == "quit") break;
                try { Run(w, line.Trim()); }
                catch (Exception e) { Console.Error.WriteLine("error: " + e.Message); }
            }
            Host.Quit();
            // The player ends the process at quit, whatever threads the game still runs.
            Environment.Exit(0);
            return 0;
        }

        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static void Run(string[] w, string line)
        {
            switch (w[0])
            {
                case "step": Host.Step(w.Length > 1 ? (int)Num(w[1]) : 1); break;
                case "wait": Host.Wait(Num(w[1])); break;
                case "tree": Console.Write(Host.Tree(w.Length > 1 ? w[1] : null)); break;
                case "click": Host.Click(w[1]); Host.Step(); break;
                case "toggle": Host.Toggle(w[1]); Host.Step(); break;
                case "type": Host.Type(w[1], line.Substring(line.IndexOf(w[1], 4) + w[1].Length).Trim()); Host.Step(); break;
                case "drag": Host.Drag(w[1], Num(w[2]), Num(w[3]), w.Length > 4 && w[4] == "hold"); Host.Step(); break;
                case "release": Host.Release(w[1]); Host.Step(); break;
                case "key": Host.Key(w[1]); Host.Step(); break;
                default: throw new ArgumentException("unknown command " + w[0]);
            }
        }
    }
}
