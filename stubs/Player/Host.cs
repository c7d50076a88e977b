// The host's part of the engine stand-in (Unity's player is not available here): boots a scene, runs
// frames and delivers what a player's finger would (clicks, toggles, typing, drags, keys). The start
// program (Program.cs) and the tests drive the game through this class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class Host
    {
        /// <summary>Exceptions that the game's callbacks threw during frames.</summary>
        public static List<Exception> Errors => Engine.Exceptions;

        /// <summary>Drops everything and loads scene 0 (MainUI) as the player does at start.</summary>
        public static void Boot(bool idleMode = false)
        {
            Engine.Reset();
            held.Clear();
            Scenes.IdleMode = idleMode;
            SceneManager.Builder = Scenes.Build;
            SceneManager.BuildScenes = Scenes.BuildOrder;
            SceneManager.LoadScene(0);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        /// <summary>Runs frames until the given seconds of game time have passed (at most that many seconds × 100 of frames).</summary>
        public static void Wait(float seconds)
        {
            float until = Time.time + seconds;
            int limit = Mathf.CeilToInt(seconds / Time.FrameSeconds) * 100 + 1;
            for (int i = 0; i < limit && Time.time < until; i++) Engine.Frame();
        }

        static IEnumerable<GameObject> Roots() => Engine.AllObjects().Where(g => g.transform.parent == null);

        /// <summary>
        /// The object at PATH (names from a root joined by '/'), active or not; null if none. A name may end in
        /// [N] to take the N-th (from 0) of the objects of that name under the same parent (list items share names).
        /// </summary>
        public static GameObject Find(string path) => Find(Roots().Select(r => r.transform), path.Trim('/').Split('/'), 0, false)?.gameObject;

        static Transform Find(IEnumerable<Transform> level, string[] parts, int i, bool shownOnly)
        {
            string name = parts[i];
            int index = -1, open = name.LastIndexOf('[');
            if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out index)) name = name.Substring(0, open);
            var named = level.Where(t => t.name == name && (!shownOnly || t.gameObject.activeInHierarchy)).ToList();
            // Without [N] every object of the name is tried in turn, as two roots may share a name.
            foreach (Transform t in index < 0 ? named : named.Skip(index).Take(1))
            {
                Transform found = i == parts.Length - 1 ? t : Find(t.Cast<Transform>(), parts, i + 1, shownOnly);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The object at PATH for a tap: where several siblings share a name, the one that shows.</summary>
        static GameObject Active(string path)
        {
            GameObject go = Find(Roots().Select(r => r.transform), path.Trim('/').Split('/'), 0, true)?.gameObject ?? Find(path);
            if (go == null) throw new ArgumentException("no object at " + path);
            if (!go.activeInHierarchy) throw new ArgumentException("not active: " + path);
            return go;
        }

        static PointerEventData Pointer(GameObject go)
        {
            var data = new PointerEventData(EventSystem.current);
            Vector3 p = go.transform.position;
            data.position = data.pressPosition = new Vector2(p.x, p.y);
            return data;
        }

        /// <summary>A tap: pointer down, up and click, each on the nearest object up the hierarchy that handles it.</summary>
        public static void Click(string path)
        {
            GameObject go = Active(path);
            var data = Pointer(go);
            bool pressed = Send(go, data, ExecuteEvents.pointerDownHandler) != null;
            pressed |= Send(go, data, ExecuteEvents.pointerUpHandler) != null;
            // A stick or a fight button takes the tap as its press and release, without a click handler.
            if (Send(go, data, ExecuteEvents.pointerClickHandler) == null && !pressed) throw new ArgumentException("nothing to click at " + path);
        }

        static GameObject Send<T>(GameObject go, BaseEventData data, ExecuteEvents.EventFunction<T> f) where T : IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Length > 0)
                {
                    ExecuteEvents.Execute(t.gameObject, data, f);
                    return t.gameObject;
                }
            return null;
        }

        public static void Toggle(string path)
        {
            var toggle = Active(path).GetComponents<UnityEngine.UI.Toggle>().FirstOrDefault();
            if (toggle == null) throw new ArgumentException("no toggle at " + path);
            if (toggle.interactable) toggle.isOn = !toggle.isOn;
        }

        /// <summary>Types TEXT into the input field (its text, then end-edit).</summary>
        public static void Type(string path, string text)
        {
            GameObject go = Active(path);
            var input = go.GetComponents<InputField>().FirstOrDefault();
            var tmp = go.GetComponents<TMP_InputField>().FirstOrDefault();
            if (input != null) { input.text = text; input.onEndEdit.Invoke(input.text); }
            else if (tmp != null) { tmp.text = text; tmp.onEndEdit.Invoke(tmp.text); }
            else throw new ArgumentException("no input field at " + path);
        }

        /// <summary>
        /// A drag by (dx, dy) screen units: begin-drag, drag, end-drag. hold: the finger moves there in a few drag events
        /// and stays down (as a thumb on a stick) until Release.
        /// </summary>
        public static void Drag(string path, float dx, float dy, bool hold = false)
        {
            GameObject go = Active(path);
            var data = Pointer(go);
            Send(go, data, ExecuteEvents.pointerDownHandler);
            Send(go, data, ExecuteEvents.beginDragHandler);
            int moves = hold ? 4 : 1;
            for (int i = 0; i < moves; i++)
            {
                data.delta = new Vector2(dx, dy) / moves;
                data.position += data.delta;
                Send(go, data, ExecuteEvents.dragHandler);
            }
            if (hold) held[path] = (go, data);
            else Lift(go, data);
        }

        static readonly Dictionary<string, (GameObject go, PointerEventData data)> held = new Dictionary<string, (GameObject, PointerEventData)>();

        /// <summary>Lifts the finger that a held drag left down at PATH: end-drag, pointer up.</summary>
        public static void Release(string path)
        {
            if (!held.TryGetValue(path, out var f)) throw new ArgumentException("no finger held at " + path);
            held.Remove(path);
            Lift(f.go, f.data);
        }

        static void Lift(GameObject go, PointerEventData data)
        {
            Send(go, data, ExecuteEvents.endDragHandler);
            Send(go, data, ExecuteEvents.pointerUpHandler);
        }

        public static void Key(string name) => Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), name, true));

        /// <summary>The active hierarchy under PATH (or every root): names, and each text (input fields' too), toggle state and sprite name.</summary>
        public static string Tree(string path = null)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path)) foreach (var r in Roots().Where(g => g.activeInHierarchy)) Print(r, 0, sb);
            else Print(Active(path), 0, sb);
            return sb.ToString();
        }

        static void Print(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (var c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text t: sb.Append(" \"").Append(t.text).Append('"'); break;
                    case TMP_Text t: sb.Append(" \"").Append(t.text).Append('"'); break;
                    case InputField f: sb.Append(" \"").Append(f.text).Append('"'); break;
                    case TMP_InputField f: sb.Append(" \"").Append(f.text).Append('"'); break;
                    case UnityEngine.UI.Toggle t: sb.Append(t.isOn ? " [on]" : " [off]"); break;
                    case Image i when i.sprite != null: sb.Append(" <").Append(i.sprite.name).Append('>'); break;
                }
            }
            sb.Append('\n');
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Print(child.gameObject, depth + 1, sb);
        }

        /// <summary>What the player does at quit: the app goes to the background (OnApplicationPause(true)), then OnApplicationQuit, then PlayerPrefs written.</summary>
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationPause", true);
            Engine.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }
}
