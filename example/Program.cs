// The host's part of Unity: builds the scenes and prefabs in code (Scenes.cs, Levels.cs, Menu.cs),
// runs frames and takes typed commands on standard input. Start: dotnet run --project example
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Localization;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEventAggregator;
using XInputDotNetPure;

namespace Example
{
    /// <summary>
    /// Command-line settings. The defaults are the main menu scene, a ".clones-save" folder in the
    /// user profile, an empty level and a desktop device.
    /// </summary>
    public class Options
    {
        public string Scene = "MainMenu";
        public string SaveFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".clones-save");
        public string Level = "";
        public bool Handheld;
    }

    public class Program : IListener<AchievementUnlockedMessage>
    {
        /// <summary>
        /// Every report line goes through Out, which can be replaced to capture the output.
        /// </summary>
        public static TextWriter Out = Console.Out;

        public static int Main(string[] args)
        {
            var options = new Options();
            // A flag that takes a value reads the next argument through ++i. Any other argument
            // prints the usage and exits with 2 before anything starts.
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--scene": options.Scene = args[++i]; break;
                    case "--save": options.SaveFolder = args[++i]; break;
                    case "--level": options.Level = args[++i]; break;
                    case "--handheld": options.Handheld = true; break;
                    default:
                        Console.Error.WriteLine("usage: [--scene NAME] [--save FOLDER] [--level ID] [--handheld]");
                        return 2;
                }
            }
            Start(options);
            string line;
            // One command per line until input ends, the engine requests quit, or Run returns
            // false.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!Run(line)) break;
            }
            return 0;
        }

        /// <summary>Starts the program afresh: no objects, no static state, the save loaded, then the first scene.</summary>
        public static void Start(Options options)
        {
            // Engine state, singletons, manager statics and prefs cache are all cleared, so Start
            // can run more than once in one process.
            Engine.Reset();
            Singleton<SaveGameManager>.Instance = null;
            Singleton<MonoBehaviour>.Instance = null;
            // Both managers keep their instance in a private static _current field, which only
            // reflection can reach.
            typeof(LocalizationManager).GetField("_current", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            typeof(ChallengeManager).GetField("_current", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            Application.persistentDataPath = options.SaveFolder;
            Assets.Plugins.FileBasedPrefs.FileBasedPrefs.ClearCache();
            SystemInfo.deviceType = options.Handheld ? DeviceType.Handheld : DeviceType.Desktop;
            // A fixed seed of 1 gives every start the same random sequence.
            UnityEngine.Random.InitState(1);
            // Objects on the player layer don't collide with each other.
            Physics2D.IgnoreLayerCollision(Scenes.PlayerLayer, Scenes.PlayerLayer);
            EventAggregator.Register<AchievementUnlockedMessage>(new Program());
            // Removing each handler before adding it keeps a single subscription however often
            // Start runs.
            Engine.SceneLoaded -= SceneLoaded;
            Engine.SceneLoaded += SceneLoaded;
            AudioSource.Played -= Played;
            AudioSource.Played += Played;
            GamePad.VibrationSet -= Vibration;
            GamePad.VibrationSet += Vibration;
            // Scenes and prefabs are registered before any scene is loaded, with options.Level
            // passed on.
            Scenes.Register(options.Level);
            // The boot scene's managers outlive every scene. Their Start sets an empty save in the
            // first frame, so the save is loaded after it, and only then is the first scene loaded.
            Engine.LoadSceneNow("GameManagers");
            // The SaveGameManager comes from the boot scene just loaded, and SkipLoading is set
            // before that scene's first frame runs.
            var saveGameManager = Singleton<SaveGameManager>.Instance;
            saveGameManager.SkipLoading = true;
            Engine.Frame();
            saveGameManager.LoadData(() => Engine.LoadSceneNow(options.Scene));
        }

        private static void SceneLoaded(string name) { Out.WriteLine("scene: " + name); }
        private static void Played(AudioClip clip) { Out.WriteLine("sound: " + clip.name); }
        /// <summary>
        /// Left and right are printed with at most two decimals, 0.5 as "0.5" and 1 as "1"; the pad
        /// number is not printed.
        /// </summary>
        private static void Vibration(int pad, float left, float right) { Out.WriteLine("vibration: {0:0.##} {1:0.##}", left, right); }

        public void Handle(AchievementUnlockedMessage message)
        {
            // Achievement messages, registered for in Start, are printed with their API name and
            // display name.
            Out.WriteLine("achievement: " + message.Achievement.ApiName + " (" + message.Achievement.DisplayName + ")");
        }

        /// <summary>Runs one typed command; false once the program should end.</summary>
        public static bool Run(string line)
        {
            // Repeated spaces produce no empty words.
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            var arg = words.Length > 1 ? words[1] : null;
            // button and select take the Nth object of that name, counted from 1.
            var target = words[0] != "button" && words[0] != "select" ? null
                : GameObject.FindObjectsOfType<Transform>().Reverse().Select(t => t.gameObject).Where(g => g.name == arg)
                    .Skip(words.Length > 2 ? int.Parse(words[2]) - 1 : 0).FirstOrDefault();
            // With targets counted from 1, "button Play 2" takes the second object named Play in
            // the reversed FindObjectsOfType order; with no count, the first.
            switch (words[0])
            {
                // "frames" with no count runs one frame.
                case "frames": Engine.Frames(arg == null ? 1 : int.Parse(arg)); break;
                // The invariant culture makes "0.5" parse the same on every machine.
                case "axis": Input.SetAxis(arg, float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "press": Input.PressButton(arg); break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                case "mouse": Input.mousePosition = new Vector3(float.Parse(arg), float.Parse(words[2])); break;
                case "mousedown": Input.PressMouseButton(int.Parse(arg)); break;
                // "joystick " is 9 characters, so the rest of the line, spaces included, becomes
                // one name: "joystick My Pad" gives "My Pad", and "joystick" alone sets an empty
                // list.
                case "joystick": Input.SetJoystickNames(line.Length > 9 ? new[] { line.Substring(9) } : new string[0]); break;
                case "button":
                    var button = target?.GetComponent<UnityEngine.UI.Button>();
                    // A button that exists but is not interactable is reported rather than
                    // clicked.
                    if (button == null) Out.WriteLine("no button: " + arg);
                    else if (button.interactable) button.onClick.Invoke();
                    else Out.WriteLine("not interactable: " + arg);
                    break;
                case "select":
                    if (target == null) Out.WriteLine("no object: " + arg);
                    else EventSystem.current.SetSelectedGameObject(target);
                    break;
                case "scene": Engine.LoadSceneNow(arg); break;
                case "show": Show(); break;
                case "quit": return false;
                default: Out.WriteLine("unknown command: " + words[0]); break;
            }
            // A command such as clicking a Quit button can set QuitRequested, and the false
            // returned then ends Main's loop.
            return !Engine.QuitRequested;
        }

        private static void Show()
        {
            // Prints the scene and frame, enabled texts with newlines flattened to spaces, the
            // selected object, enabled lines with their points, and Player-tagged objects at their
            // world positions.
            Out.WriteLine("scene " + Engine.ActiveScene + ", frame " + Engine.FrameCount);
            foreach (var text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Reverse().Where(t => t.enabled))
            {
                Out.WriteLine("  text " + text.name + ": " + text.text.Replace("\n", " "));
            }
            var selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            if (selected != null) Out.WriteLine("  selected " + selected.name);
            foreach (var line in UnityEngine.Object.FindObjectsOfType<LineRenderer>().Reverse().Where(l => l.enabled && l.positionCount > 0))
            {
                Out.WriteLine("  line " + line.name + ": " + string.Join(" ", Enumerable.Range(0, line.positionCount).Select(line.GetPosition)));
            }
            foreach (var player in GameObject.FindGameObjectsWithTag("Player"))
            {
                Out.WriteLine("  player " + player.name + " at " + player.transform.position);
            }
        }
    }
}
