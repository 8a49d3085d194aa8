// The "Game" scene, the GameManagers object and the prefabs the game loads, built in code as a
// Unity scene and its prefab files would hold them.
using System;
using Assets.Scripts.GUI;
using Assets.Scripts.Level;
using Assets.Scripts.Managers;
using Assets.Scripts.Music;
using Assets.Scripts.Player;
using Assets.Scripts.Story;
using Assets.Scripts.UI.LevelText;
using Assets.Scripts.UI.MainMenu;
using Assets.Scripts.UI.MobileUI;
using Kino;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Scenes
    {
        public const int PlayerLayer = 8;
        public static GameObject Clone, LevelText;
        public static readonly Type[] Effects = { typeof(DarkModeCamera), typeof(AnalogGlitch), typeof(GlitchListener), typeof(CameraSway) };

        /// <summary>An object with components, under a parent, at a local position.</summary>
        public static GameObject Make(string name, Transform parent, float x, float y, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y);
            return go;
        }

        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            return Make(name, parent, 0, 0, components);
        }

        /// <summary>A UI object with a Text holding text, in the scenes' dark grey.</summary>
        public static Text Label(string name, Transform parent, string text, params Type[] components)
        {
            var label = Make(name, parent, components).AddComponent<Text>();
            label.text = text;
            label.color = new Color32(50, 50, 50, 255);
            return label;
        }

        public static Sprite Sprite(string name) { return Resources.Load<Sprite>("Images/" + name); }
        public static AudioClip Sound(string name) { return Resources.Load<AudioClip>("Sounds/" + name); }

        public static void Register(string levelOverride)
        {
            RegisterPrefabs();
            Levels.Register();
            Menu.Register();
            Engine.RegisterScene("Game", () => BuildGame(levelOverride));
            Engine.RegisterScene("GameManagers", GameManagers);
        }

        public static void GameManagers()
        {
            Make("GameManagers", null, typeof(SaveGameManager), typeof(AchievementManager), typeof(ControllerManager));
        }

        /// <summary>The main camera; the game's scenes give it its effects.</summary>
        public static GameObject Camera(params Type[] scripts)
        {
            var camera = Make("Main Camera", null, typeof(Camera));
            foreach (var script in scripts) camera.AddComponent(script);
            camera.tag = "MainCamera";
            camera.transform.localPosition = new Vector3(0, 0, -10);
            return camera;
        }

        public static Fader Fader(Transform canvas)
        {
            var fader = Make("Fader", canvas, typeof(Image), typeof(Fader)).GetComponent<Fader>();
            fader.FadeImage = fader.GetComponent<Image>();
            return fader;
        }

        private static GameObject Body(string name, Type control)
        {
            var go = Make(name, null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(LineRenderer), typeof(PlayerMovement), control, typeof(PlayerDeath));
            go.tag = "Player";
            go.layer = PlayerLayer;
            go.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            go.GetComponent<SpriteRenderer>().sprite = Sprite(name);
            return go;
        }

        private static void RegisterPrefabs()
        {
            Engine.Prefab("Prefabs/Player", () => Body("Player", typeof(KeyboardInput)));
            Clone = Engine.Prefab(null, () => Body("Clone", typeof(CloneMovement)));
            Clone.GetComponent<CloneMovement>().DistanceCorrectionMax = 0.5f;
            Engine.Prefab("Prefabs/Objects/InLevelText", () => Label("InLevelText", null, "", typeof(RectTransform), typeof(GuiFader), typeof(InLevelText), typeof(LocalizeUIText), typeof(DarkModeText)).gameObject);
            LevelText = Engine.Prefab(null, () => Label("LevelText", null, "", typeof(RectTransform), typeof(GuiFader), typeof(LevelText), typeof(DarkModeText)).gameObject);
        }

        private static void BuildGame(string levelOverride)
        {
            GameManagers();
            Camera(Effects).AddComponent<CameraZoomToFitLevel>();

            var music = Make("Music", null, typeof(AudioSource), typeof(MusicFade)).GetComponent<AudioSource>();
            music.clip = Sound("Music");
            music.playOnAwake = true;

            var level = Make("Level", null, typeof(AudioSource), typeof(LevelManager), typeof(CenterLevel));
            level.GetComponent<AudioSource>().clip = Sound("Story");
            var manager = level.GetComponent<LevelManager>();
            manager.LevelOverride = levelOverride;
            manager.DoorColorblind = Sprite("Door-Colorblind");
            manager.ExitColorblind = Sprite("Exit-Colorblind");
            manager.CloneColorblind = Sprite("Clone-Colorblind");

            Make("TimeManager", null, typeof(TimeManager)).GetComponent<TimeManager>().Clone = Clone;

            var background = Make("Background", null, typeof(SpriteRenderer), typeof(DarkModeLevelBackground));
            background.GetComponent<SpriteRenderer>().sprite = Sprite("Background");
            background.transform.localScale = new Vector3(40, 30, 1);

            var canvas = Make("Canvas", null, typeof(RectTransform)).transform;
            // Before the Fader, so the count is taken in the frame after a level change.
            var clones = Make("ClonesRemainingCount", canvas, typeof(RectTransform), typeof(UiSway));
            Make("CloneIcon", clones.transform, typeof(Image));
            var count = Label("Count", clones.transform, "0", typeof(RectTransform), typeof(DarkModeText));
            clones.AddComponent<ClonesRemainingCount>().Text = count;
            Fader(canvas);
            Label("LevelTimer", canvas, "", typeof(RectTransform), typeof(LevelTimer), typeof(DarkModeText));
            Label("LevelName", canvas, "", typeof(RectTransform), typeof(GuiFader), typeof(LevelName), typeof(DarkModeText));
            Label("LevelHint", canvas, "", typeof(RectTransform), typeof(LevelHint), typeof(DarkModeText));


            var pages = Make("LevelTextManager", canvas, typeof(RectTransform), typeof(LevelTextManager)).GetComponent<LevelTextManager>();
            pages.LevelText = LevelText.GetComponent<LevelText>();
            pages.PreviousButton = Make("Previous", pages.transform, typeof(Image));
            pages.NextButton = Make("Next", pages.transform, typeof(Image));

            // A root object, so the Singleton keeps it across scenes.
            Make("SaveGameSpinner", null, typeof(RectTransform), typeof(Image), typeof(SaveGameSpinner));

            var mobile = Make("MobileUI", canvas, typeof(MobileUI)).GetComponent<MobileUI>();
            mobile.Joystick = Make("Joystick", mobile.transform, typeof(Image));
            mobile.RestartButton = Make("RestartButton", mobile.transform, typeof(Image));
            mobile.CloneButton = Make("CloneButton", mobile.transform, typeof(Image));
            foreach (Transform child in mobile.transform)
            {
                child.gameObject.SetActive(false);
            }
        }
    }
}
