using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Managers;
using Assets.Scripts.Player;
using Example;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Runs the program as example/ does, from a save folder of its own.</summary>
    public class Harness
    {
        private readonly StringWriter _output = new StringWriter();
        public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "clones-test-" + Guid.NewGuid().ToString("N"));

        public static SaveGame Save { get { return Singleton<SaveGameManager>.Instance.SaveData; } }
        public string Output { get { return _output.ToString(); } }

        public Harness Start(string scene = "Game", string level = "", bool handheld = false)
        {
            Program.Out = _output;
            Program.Start(new Options { Scene = scene, SaveFolder = SaveFolder, Level = level, Handheld = handheld });
            return Run("frames 2");
        }

        /// <summary>Changes the save in the main menu, then loads the scene as the menu would.</summary>
        public Harness With(Action<SaveGame> change, string scene = "Game", string level = "")
        {
            Start("MainMenu", level);
            change(Save);
            Singleton<SaveGameManager>.Instance.Save();
            return Run("scene " + scene, "frames 2");
        }

        public Harness Run(params string[] commands)
        {
            foreach (var command in commands) Program.Run(command);
            return this;
        }

        /// <summary>Holds an axis for a number of frames, then lets go until the player has stopped.</summary>
        public Harness Hold(string axis, float value, int frames)
        {
            return Run("axis " + axis + " " + value.ToString(System.Globalization.CultureInfo.InvariantCulture), "frames " + frames, "axis " + axis + " 0", "frames 30");
        }

        /// <summary>Runs frames until the condition holds, failing after max frames.</summary>
        public Harness Until(Func<bool> condition, int max = 600)
        {
            for (var i = 0; i < max && !condition(); i++) Run("frames 1");
            Xunit.Assert.True(condition(), "not reached in " + max + " frames");
            return this;
        }

        /// <summary>Pages through a level's story until its prefab has faded in.</summary>
        public Harness SkipStory()
        {
            return Run("frames 5", "press Submit", "frames 5", "press Submit", "frames 5", "press Submit", "frames 40");
        }

        public static GameObject Player
        {
            get { return UnityEngine.Object.FindObjectOfType<KeyboardInput>().gameObject; }
        }

        public static string Text(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.enabled && t.name == name).Select(t => t.text).FirstOrDefault();
        }

        public static T Find<T>(string name)
        {
            return GameObject.Find(name).GetComponent<T>();
        }
    }
}
