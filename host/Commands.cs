// The host's commands (what a player's taps, waits and tilts do) and the printout of the shown screens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    public static class Commands
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Runs the frames of these seconds. Frames while the game saves on its worker thread do not count:
        /// on a device that save takes their time, here they would pass in none.</summary>
        static void RunFor(float seconds)
        {
            for (int frames = Mathf.CeilToInt(seconds / EngineLoop.FrameTime - 1e-4f); frames > 0;)
            {
                bool saving = DataManager.Instance != null && DataManager.Instance.IsSaving;
                EngineLoop.Step();
                if (saving) System.Threading.Thread.Sleep(1); else frames--;
            }
        }

        /// <summary>Runs one command line; returns the screens to print, or null.</summary>
        public static string Run(string line)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
            switch (w[0].ToLowerInvariant())
            {
                case "send":
                    Send(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                    RunFor(0.5f);
                    break;
                case "wait": RunFor(F(1)); break;
                case "touch":
                    EngineLoop.SetPointer(F(1), F(2), true); EngineLoop.Step();
                    EngineLoop.SetPointer(F(1), F(2), false); RunFor(0.5f);
                    break;
                case "drag":
                    int steps = Math.Max(2, (int)(F(5) / EngineLoop.FrameTime));
                    for (int i = 0; i <= steps; i++) EngineLoop.SetPointer(Mathf.Lerp(F(1), F(3), i / (float)steps), Mathf.Lerp(F(2), F(4), i / (float)steps), true);
                    EngineLoop.SetPointer(F(3), F(4), false);
                    RunFor(F(5) + 0.5f);
                    break;
                case "tilt": EngineLoop.SetAcceleration(new Vector3(F(1), F(2), F(3))); RunFor(0.5f); break;
                case "key": EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); RunFor(0.5f); break;
                case "print": break;
                case "quit": Application.Quit(); return null;
                default: return "unknown command: " + w[0];
            }
            return Print();
        }

        /// <summary>Sends a message by name to a shown object, as a tap on a button wired to it does; the argument is
        /// read as the receiving method's parameter type (a number, an enum, a name of an object).</summary>
        public static void Send(string objectName, string message, string arg = null)
        {
            GameObject go = Shown(objectName);
            if (go == null) { Console.WriteLine("nothing shown named " + objectName); return; }
            for (Transform t = go.transform; t != null; t = t.parent)   // a tap on a text reaches the button it lies on
                if (Handles(t.gameObject, message)) { go = t.gameObject; break; }
            if (arg == null) { go.SendMessage(message, SendMessageOptions.DontRequireReceiver); return; }
            MethodInfo m = go.GetComponents<Component>().Select(c => c.GetType().GetMethod(message, Members, null, new[] { typeof(string) }, null)
                ?? c.GetType().GetMethods(Members).FirstOrDefault(x => x.Name == message && x.GetParameters().Length == 1)).FirstOrDefault(x => x != null);
            go.SendMessage(message, m == null ? arg : Convert(arg, m.GetParameters()[0].ParameterType), SendMessageOptions.DontRequireReceiver);
        }

        static bool Handles(GameObject go, string message) => go.GetComponents<Component>().Any(c =>
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.GetMethods(Members | BindingFlags.DeclaredOnly).Any(m => m.Name == message)) return true;
            return false;
        });

        static object Convert(string arg, Type type)
        {
            if (type == typeof(string) || type == typeof(object)) return arg;
            if (type.IsEnum) return Enum.Parse(type, arg, true);
            if (type == typeof(GameObject)) return Shown(arg);
            if (typeof(Component).IsAssignableFrom(type)) return Shown(arg)?.GetComponent(type);
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>An active object of that name (or path) first, else any.</summary>
        public static GameObject Find(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
                       .FirstOrDefault(g => g.activeInHierarchy && (g.name == name || EngineLoop.PathOf(g).EndsWith("/" + name)))
                   ?? EngineLoop.FindAny(name);
        }

        /// <summary>A shown object of that name (as printed) or path, in the printout's order; NAME#N is the Nth of them.</summary>
        static GameObject Shown(string name)
        {
            int hash = name.LastIndexOf('#'), n = 1;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash); else n = 1;
            return EngineLoop.Roots().SelectMany(r => Tree(r.transform)).Select(t => t.gameObject)
                .Where(g => g.activeInHierarchy && (g.name == name || ("/" + EngineLoop.PathOf(g).Replace("(Clone)", "")).EndsWith("/" + name)))
                .Skip(n - 1).FirstOrDefault();
        }

        static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Tree(t.GetChild(i))));

        /// <summary>The shown screens, overlays and popups with the text of their visible labels,
        /// indented by hierarchy.</summary>
        public static string Print()
        {
            var sb = new StringBuilder();
            foreach (GameObject root in EngineLoop.Roots().Where(r => r.activeInHierarchy))
            {
                bool scene = root.GetComponentInChildren<ScreenBase>() == null && root.GetComponent<UIRoot>() == null && root.GetComponentInChildren<UILabel>() != null;
                if (scene) sb.AppendLine("[scene " + root.name + "]");
                Walk(root.transform, 0, sb, scene);
            }
            return sb.ToString().TrimEnd();
        }

        static void Walk(Transform t, int depth, StringBuilder sb, bool inScreen)
        {
            if (!t.gameObject.activeInHierarchy) return;
            string kind = t.GetComponent<ScreenBase>() is ScreenBase s ? (s.IsOverlay ? "overlay" : "screen")
                : t.GetComponent<ModalPopup>() != null || t.GetComponent<LabelPopup>() != null ? "popup" : null;
            string name = t.name.Replace("(Clone)", "");
            if (kind != null) { sb.AppendLine("[" + kind + " " + name + "]"); depth = 0; inScreen = true; }
            UILabel label = t.GetComponent<UILabel>();
            string text = label != null ? (label.enabled ? label.text : null) : t.GetComponent<UIInput>() is UIInput input ? "[" + input.text + "]"
                : t.GetComponent<UIPopupList>() is UIPopupList list ? "[" + list.selection + "]" : t.GetComponent<UISlider>() is UISlider slider ? slider.sliderValue.ToString("0%")
                : t.GetComponent<IconButton>() is IconButton icon ? "(icon " + (string.IsNullOrEmpty(icon.IconName) ? "empty" : icon.IconName) + ")" : null;
            BoxButton button = t.GetComponent<BoxButton>();
            string state = button == null ? "Enabled" : typeof(BoxButton).GetField("state", Members).GetValue(button).ToString();
            if (inScreen && !string.IsNullOrEmpty(text) && Mathf.Abs(t.position.x) <= Screen.width)   // not moved off the screen
                sb.Append(' ', 2 * depth + 2).Append(name).Append(": ").Append(text.Replace("\n", " / "))
                  .AppendLine(state == "Enabled" ? "" : " (" + state.ToLowerInvariant() + ")");
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), depth + 1, sb, inScreen);
        }
    }
}
