using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ElveTro.Level.Settings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    // The Unity player's part: data folders, the engine's start, the first scene's objects, then frames
    // until Application.Quit. Lines on standard input stand in for the mouse and keyboard:
    //   click NAME        a click on the named object (its OnMouseDown, or a UI control's click)
    //   type NAME TEXT    text into the named input field
    //   key KEY           a key pressed for one frame (a KeyCode name), or typed text: key devconsole
    //   show NAME         what the screen shows of the named object: its text, or whether it is shown
    //   quit              Application.Quit
    public static class Program
    {
        const float FrameTime = 1f / 60f;
        static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();

        public static int Main(string[] args)
        {
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Game.csproj")))
                root = Path.GetDirectoryName(root);
            Resources.Roots = new List<string> { Path.Combine(root, "004_ElveTro", "Resources") };
            Application.dataPath = Path.Combine(root, "004_ElveTro");
            if (args.Length > 0)
            {
                Application.persistentDataPath = args[0];
                // The profiles live in the user's local application data (LocalLow on Windows).
                var local = Directory.CreateDirectory(Path.Combine(args[0], "Local")).FullName;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", local);
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.FilePath = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

            // Build settings: the UI scene (main menu) first, the map, then the levels.
            var levels = Resources.Load<LevelSettings>("Container/LevelSettings").LevelDatas.Select(x => x.key);
            EngineHost.BuildScenes = new[] { "UI", "Map" }.Concat(levels).ToArray();
            // The UI scene holds the managers and the canvas with the menus and dialogs.
            EngineHost.SceneLoading += scene =>
            {
                if (scene == "UI")
                    GameObject.Instantiate(Resources.Load<GameObject>("Scenes/UI")).name = "UI";
            };
            EngineHost.Start();

            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Enqueue(line);
                lines.Enqueue("quit");
            }) { IsBackground = true }.Start();

            for (int frame = 1; EngineHost.IsRunning; frame++)
            {
                EngineHost.Step(FrameTime);
                // One input line each half second at most, so a dialog it opens has faded in.
                if (frame % 30 == 0 && lines.TryDequeue(out var line))
                    Perform(line.Trim());
                Thread.Sleep(15);
            }
            return 0;
        }

        static void Perform(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return;
            switch (parts[0])
            {
                case "quit":
                    Application.Quit();
                    break;
                case "click" when parts.Length > 1:
                    var target = GameObject.Find(line.Substring(6).Trim());
                    if (target == null)
                        Debug.LogWarning("No active object named " + line.Substring(6).Trim());
                    else if (target.GetComponent<IPointerClickHandler>() is IPointerClickHandler handler)
                        handler.OnPointerClick(new PointerEventData(EventSystem.current));
                    else
                        target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                    break;
                case "type" when parts.Length > 2:
                    var field = GameObject.Find(parts[1]);
                    if (field != null && field.GetComponent<InputField>() != null)
                        field.GetComponent<InputField>().text = parts[2];
                    else
                        Debug.LogWarning("No input field named " + parts[1]);
                    break;
                case "show" when parts.Length > 1:
                    var shown = GameObject.Find(parts[1]);
                    Console.WriteLine(parts[1] + ": " + (shown == null ? "not shown" : shown.GetComponent<Text>()?.text ?? "shown"));
                    break;
                case "key" when parts.Length > 1:
                    if (Enum.TryParse<KeyCode>(parts[1], out var key))
                    {
                        Input.SetKey(key, true);
                        EngineHost.Step(FrameTime);
                        Input.SetKey(key, false);
                    }
                    else
                        Input.inputString = parts[1];
                    break;
                default:
                    Debug.LogWarning("Unknown input: " + line);
                    break;
            }
        }
    }
}
