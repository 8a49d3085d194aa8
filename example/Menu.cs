// The "MainMenu" and "MapEditor" scenes and their prefabs, built in code. Each Button's onClick is
// wired as the Unity inspector would wire it.
using System;
using Assets.Scripts.GUI;
using Assets.Scripts.MapEditor;
using Assets.Scripts.MapEditor.Tools;
using Assets.Scripts.UI.MainMenu;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Scenes;

namespace Example
{
    /// <summary>
    /// The scenes and prefabs here are wired through the static fields below: Register fills them,
    /// and the prefab factories and scene builders read them.
    /// </summary>
    public static class Menu
    {
        /// <summary>
        /// Prefabs kept for later wiring. _levelSelect and _options become the Panel of menu
        /// buttons, _bokeh the BokehSpawner's Bokeh, and _wallTool the map editor button's Tool.
        /// </summary>
        private static GameObject _levelSelect, _options, _bokeh, _wallTool;

        public static void Register()
        {
            // A prefab with a null path is reached only through the field that holds it. The Bokeh
            // sprite is set on the object Prefab returns.
            _bokeh = Engine.Prefab(null, () => Make("Bokeh", null, typeof(SpriteRenderer), typeof(Bokeh)));
            _bokeh.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/UI/MainMenu/Bokeh");
            _levelSelect = Engine.Prefab("Prefabs/UI/LevelSelect", LevelSelect);
            _options = Engine.Prefab("Prefabs/UI/Options", Options);
            // This must come after the two lines above, because InitialOptionsPanels reads
            // _levelSelect and _options. Passing null leaves the panel without a parent.
            Engine.Prefab("Prefabs/UI/InitialOptionsPanels", () => InitialOptionsPanels(null));
            _wallTool = Engine.Prefab(null, () =>
            {
                var tool = Make("WallTool", null, typeof(LineRenderer), typeof(WallTool));
                // The wall the tool draws is its own parentless object, not a child of the tool.
                tool.GetComponent<WallTool>().Wall = Make("Wall", null, typeof(LineRenderer));
                return tool;
            });
            // The builders read _bokeh and _wallTool, which are set above.
            Engine.RegisterScene("MainMenu", BuildMainMenu);
            Engine.RegisterScene("MapEditor", BuildMapEditor);
        }

        /// <summary>A label whose text is a localization key.</summary>
        private static Text Key(Transform parent, string key)
        {
            // Every label made here is named "Label", so each button with a key has a child of
            // that name; Options renames the resolution row's second one.
            return Label("Label", parent, key, typeof(RectTransform), typeof(LocalizeUIText), typeof(DarkModeText));
        }

        /// <summary>A menu button: its click plays DefaultButton's sound, then calls method on script.</summary>
        private static GameObject MenuButton(string name, Transform parent, string key, Type script, string method, params object[] args)
        {
            var go = Make(name, parent, typeof(RectTransform), typeof(Image), typeof(Button), typeof(DefaultButton), typeof(AudioSource));
            var button = go.GetComponent<DefaultButton>();
            button.Hover = Sound("Hover");
            button.Click = Sound("Click");
            // The DefaultButton's OnClick is added before the script's method, so the sound
            // listener runs first.
            var click = go.GetComponent<Button>().onClick;
            click.AddPersistentListener(button, "OnClick");
            // With no script, no component is added; with no method, only the sound listener is
            // wired; with no key, no label is made. Tile passes null for all three to get a bare
            // button.
            var component = script != null ? go.AddComponent(script) : null;
            if (method != null) click.AddPersistentListener(component, method, args);
            if (key != null) Key(go.transform, key);
            return go;
        }

        private static GameObject Panel(string name)
        {
            return Make(name, null, typeof(RectTransform), typeof(GuiFader));
        }

        private static GameObject InitialOptionsPanels(Transform parent)
        {
            var panel = Panel("InitialOptionsPanels");
            // worldPositionStays false keeps the panel's local layout under the new parent.
            panel.transform.SetParent(parent, false);
            // Play is the DefaultSelected button. Play and LevelSelect both open _levelSelect, and
            // Continue and LevelSelect also carry HideLevelSelectAndContinue.
            var play = MenuButton("Play", panel.transform, "ui_play", typeof(PlayButton), "OnPress");
            play.AddComponent<DefaultSelected>();
            play.GetComponent<PlayButton>().Panel = _levelSelect;
            play.GetComponent<PlayButton>().Victory = Sound("Victory");
            var resume = MenuButton("Continue", panel.transform, "ui_continue", typeof(ContinueGame), "OnPress");
            resume.GetComponent<ContinueGame>().Transition = Sound("Transition");
            resume.AddComponent<HideLevelSelectAndContinue>();
            var levels = MenuButton("LevelSelect", panel.transform, "ui_level_select", typeof(OpenPanelButton), "OnPress");
            levels.GetComponent<OpenPanelButton>().Panel = _levelSelect;
            levels.AddComponent<HideLevelSelectAndContinue>();
            MenuButton("Options", panel.transform, "ui_options", typeof(OpenPanelButton), "OnPress").GetComponent<OpenPanelButton>().Panel = _options;
            MenuButton("Quit", panel.transform, "ui_quit", typeof(QuitButton), "OnPress").GetComponent<QuitButton>().Transition = Sound("Transition");
            return panel;
        }

        /// <summary>A row with a checkmark and its background.</summary>
        private static T Check<T>(T option, out Image checkmark, out Image background)
        {
            // T has no constraint, so option is cast through object to Component; a T that is not
            // a Component throws InvalidCastException here. Returning option lets callers keep
            // their typed reference.
            var row = ((Component)(object)option).transform;
            checkmark = Make("Checkmark", row, typeof(Image)).GetComponent<Image>();
            background = Make("Background", row, typeof(Image)).GetComponent<Image>();
            return option;
        }

        /// <summary>A row with left and right arrows and a value text.</summary>
        private static Text Arrows(Transform row, out Image left, out Image right)
        {
            left = Make("Left", row, typeof(Image)).GetComponent<Image>();
            right = Make("Right", row, typeof(Image)).GetComponent<Image>();
            // The value label starts with empty text.
            return Label("Value", row, "", typeof(RectTransform));
        }

        private static GameObject Options()
        {
            var panel = Panel("Options");
            // Each pair is the name given to the row's object and its OptionOnOff.Name, plus the
            // localization key of its label.
            var rows = new[]
            {
                ("DisableHints", "ui_disable_hints"), ("DisableStory", "ui_disable_story"), ("DisableMusic", "ui_disable_music"),
                ("DisableVibration", "ui_disable_vibration"), ("EnableColorblindMode", "ui_colorblind_mode"), ("DarkMode", "ui_dark_mode")
            };
            foreach (var (name, key) in rows)
            {
                var option = Check(MenuButton(name, panel.transform, key, typeof(OptionOnOff), "OnPress").GetComponent<OptionOnOff>(), out var check, out var back);
                option.Name = name;
                option.Checkmark = check;
                option.Background = back;
            }
            // Child 0 is the first row made, DisableHints, because Panel adds only components and
            // the buttons' own children go under each button.
            panel.transform.GetChild(0).gameObject.AddComponent<DefaultSelected>();

            var vsync = Check(MenuButton("VSync", panel.transform, "ui_vsync", typeof(VSyncOption), "OnPress").GetComponent<VSyncOption>(), out var vCheck, out var vBack);
            vsync.Checkmark = vCheck;
            vsync.Background = vBack;
            var fullscreen = Check(MenuButton("Fullscreen", panel.transform, "ui_fullscreen", typeof(FullscreenOption), "OnPress").GetComponent<FullscreenOption>(), out var fCheck, out var fBack);
            fullscreen.Checkmark = fCheck;
            fullscreen.Background = fBack;
            var resolution = MenuButton("Resolution", panel.transform, "ui_resolution", typeof(ResolutionSelector), "Apply").GetComponent<ResolutionSelector>();
            // The out arguments write the two arrow images straight into the selector's LeftButton
            // and RightButton fields.
            resolution.Text = Arrows(resolution.transform, out resolution.LeftButton, out resolution.RightButton);
            // The rename keeps this label apart from the row's "ui_resolution" label, which is
            // also named "Label".
            Key(resolution.transform, "ui_apply").name = "ApplyLabel";
            fullscreen.ResolutionsOption = resolution.gameObject;
            // With no method, a click on Language only plays the DefaultButton sound.
            var language = MenuButton("Language", panel.transform, "ui_language", typeof(LanguageSelector), null).GetComponent<LanguageSelector>();
            language.Text = Arrows(language.transform, out language.LeftButton, out language.RightButton);
            MenuButton("ClearGameData", panel.transform, "ui_clear_data", typeof(ClearGameData), "OnPress");
            MenuButton("UnlockAllLevels", panel.transform, "ui_unlock_all", typeof(UnlockAllLevels), "OnPress");
            return panel;
        }

        /// <summary>The level button and PlayerStats shape: the root script, its first child the Button.</summary>
        private static GameObject Tile(string name, Type script, string method)
        {
            // The root carries the script, and the Button made next becomes its child 0, which
            // LevelSelect reads back as the tile's face.
            var root = Make(name, null, typeof(RectTransform), script);
            var button = MenuButton("Button", root.transform, null, null, null);
            button.AddComponent<Animator>();
            // A click calls method on the root's script, after the DefaultButton sound.
            if (method != null) button.GetComponent<Button>().onClick.AddPersistentListener(root.GetComponent(script), method);
            return root;
        }

        private static GameObject LevelSelect()
        {
            var panel = Panel("LevelSelect");
            MenuButton("Back", panel.transform, "ui_back", typeof(LevelSelectNavigationOverride), null);
            var scroll = Make("ScrollRect", panel.transform, typeof(RectTransform), typeof(ScrollRect), typeof(MoveScrollRect), typeof(LevelSelectPanel));
            var content = Make("Content", scroll.transform, typeof(RectTransform), typeof(GridLayoutGroup));
            // The cast holds because Content is made with a RectTransform.
            scroll.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
            var list = scroll.GetComponent<LevelSelectPanel>();

            // The two tiles are made with no parent, outside the panel, and LevelSelectPanel keeps
            // them as ButtonPrefab and PlayerStats.
            list.ButtonPrefab = Tile("LevelButton", typeof(LoadLevelButton), "OnPress");
            var load = list.ButtonPrefab.GetComponent<LoadLevelButton>();
            var face = list.ButtonPrefab.transform.GetChild(0);
            load.Transition = Sound("Transition");
            // A new controller carrying only a name; PlayerStats is given the same one below.
            load.DarkMode = new RuntimeAnimatorController { name = "LevelButtonDark" };
            load.Title = Label("Title", face, "", typeof(RectTransform));
            load.Screenshot = Make("Screenshot", face, typeof(Image)).GetComponent<Image>();
            load.BestTimeText = Label("BestTimeText", face, "", typeof(RectTransform));

            list.PlayerStats = Tile("PlayerStats", typeof(PlayerStats), null);
            var stats = list.PlayerStats.GetComponent<PlayerStats>();
            face = list.PlayerStats.transform.GetChild(0);
            stats.DarkMode = load.DarkMode;
            // Each localized caption is made just before its value label on the face.
            Key(face, "ui_total_time");
            stats.TotalTime = Label("TotalTime", face, "", typeof(RectTransform));
            Key(face, "ui_total_deaths");
            stats.TotalDeaths = Label("TotalDeaths", face, "", typeof(RectTransform));
            return panel;
        }

        private static void BuildMainMenu()
        {
            GameManagers();
            Camera(Effects);
            Make("EventSystem", null, typeof(EventSystem));
            Make("BokehSpawner", null, typeof(BokehSpawner)).GetComponent<BokehSpawner>().Bokeh = _bokeh;
            var canvas = Make("Canvas", null, typeof(RectTransform)).transform;
            Fader(canvas);
            Make("Input", null, typeof(HideCursor), typeof(GetControllerType));
            var manager = Make("MainMenuManager", canvas, typeof(RectTransform), typeof(MainMenuManager));
            // The menu panel is built again, this time under MainMenuManager, separately from the
            // registered prefab.
            InitialOptionsPanels(manager.transform);
        }

        private static void BuildMapEditor()
        {
            Camera();
            Make("EventSystem", null, typeof(EventSystem));
            var toolbar = Make("ToolBar", null, typeof(RectTransform), typeof(ToolBar)).GetComponent<ToolBar>();
            toolbar.ButtonSelected = Sprite("ButtonSelected");
            toolbar.ButtonDeselected = Sprite("ButtonDeselected");
            var wall = Make("WallTool", toolbar.transform, typeof(RectTransform), typeof(Image), typeof(ToolBarButton), typeof(Button));
            wall.GetComponent<ToolBarButton>().Tool = _wallTool;
            // A click calls the toolbar's SelectTool with "Wall", and ToolBarButton.Tool holds the
            // _wallTool prefab.
            wall.GetComponent<Button>().onClick.AddPersistentListener(toolbar, "SelectTool", "Wall");
            Make("Cursor", null, typeof(SpriteRenderer), typeof(FollowMouse));
        }
    }
}
