// The Unity player's part: starts the engine stand-in, loads the first scene of the table (which
// holds the game's start object), runs frames and plays the commands read from stdin or from the
// file given as the argument (see ../shared/DESIGN.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Console.OutputEncoding = Encoding.UTF8;
            Boot();
            TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            string line;
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                try { Run(line); }
                catch (Exception e) { Console.WriteLine("! " + e.Message); }
            }
            if (!Engine.QuitRequested) Application.Quit();
            // What the scripts handed to the native side on quit (the save) finishes before exit.
            for (int i = 0; i < 2000 && NativeSdk.LWPlayerActivity.Busy; i++) System.Threading.Thread.Sleep(1);
            return 0;
        }

        /// <summary>Starts the engine and loads the first scene, as the Unity player does.</summary>
        public static void Boot()
        {
            Engine.Init();
            SceneTable.Register();
            SceneManager.LoadScene(SceneTable.FirstScene);
            Engine.Frame();
        }

        public static void Run(string command)
        {
            string[] parts = command.Split(' ', 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait": Engine.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "frames": Engine.RunFrames(int.Parse(arg)); break;
                case "show": Console.Write(Show()); break;
                case "click":
                    EventSystem.Click(Find(arg));
                    Engine.RunFrames(2);
                    break;
                case "drag":
                    string[] ends = arg.Split(' ');
                    Drag(Find(ends[0]), Find(ends[1]));
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    Engine.RunFrames(2);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default: throw new ArgumentException("unknown command: " + parts[0]);
            }
        }

        /// <summary>Begin-drag on from, drag over to, end-drag, with frames between as a finger takes.</summary>
        public static void Drag(GameObject from, GameObject to)
        {
            var data = new PointerEventData();
            EventSystem.BeginDrag(from, data);
            Engine.Frame();
            EventSystem.DragTo(data, EventSystem.ScreenPosition(to));
            Engine.RunFrames(2);
            EventSystem.EndDrag(data);
            Engine.RunFrames(2);
        }

        /// <summary>
        /// Finds an active object by path: the first name anywhere in the scene, each next name among
        /// the descendants; "Name#N" picks the Nth (from 0) of same-named siblings.
        /// </summary>
        public static GameObject Find(string path)
        {
            GameObject current = null;
            foreach (string segment in path.Split('/'))
            {
                string name = segment;
                int index = 0;
                int hash = segment.LastIndexOf('#');
                if (hash > 0 && int.TryParse(segment.Substring(hash + 1), out index)) name = segment.Substring(0, hash);
                var pool = current == null
                    ? Engine.AllSceneObjects()
                    : current.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(g => g != current);
                var matches = pool.Where(g => g.activeInHierarchy && g.name == name).ToList();
                // Among several, prefer direct children, so "Parent/Child#N" counts siblings.
                var children = matches.Where(g => current != null && g.transform.parent == current.transform).ToList();
                if (children.Count > 0) matches = children;
                if (index >= matches.Count) throw new ArgumentException("no active object at " + path);
                current = matches[index];
            }
            return current;
        }

        public static string PathOf(GameObject go)
        {
            string path = "";
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                string segment = t.name;
                if (t.parent != null)
                {
                    var same = Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild)
                        .Where(c => c.name == t.name && c.gameObject.activeInHierarchy).ToList();
                    if (same.Count > 1) segment += "#" + same.IndexOf(t);
                }
                path = path.Length == 0 ? segment : segment + "/" + path;
            }
            return path;
        }

        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene " + SceneManager.GetActiveScene().name);
            foreach (var go in Engine.AllSceneObjects().Where(g => g.activeInHierarchy))
            {
                string path = PathOf(go);
                // GetComponents, not GetComponent: looking must not give a blank stand-in a widget.
                if (go.GetComponents<Button>().FirstOrDefault() is Button b && b.enabled) sb.AppendLine($"  button {path}{(b.interactable ? "" : " (disabled)")}");
                if (go.GetComponents<Toggle>().FirstOrDefault() is Toggle t && t.enabled) sb.AppendLine($"  toggle {path} = {(t.isOn ? "on" : "off")}");
                if (go.GetComponents<Slider>().FirstOrDefault() is Slider s && s.enabled) sb.AppendLine($"  slider {path} = {s.value:0.###}");
                if (go.GetComponents<Text>().FirstOrDefault() is Text x && x.enabled) sb.AppendLine($"  text {path}: {x.text}");
                if (go.GetComponents<TMPro.TextMeshProUGUI>().FirstOrDefault() is TMPro.TextMeshProUGUI m && m.enabled) sb.AppendLine($"  text {path}: {m.text}");
            }
            return sb.ToString();
        }
    }
}
