/*
 * Drives the real menu and map editor scenes through Harness command strings and checks the
 * results through scene objects, the shared save and the captured output. Each test builds a fresh
 * Harness, so it starts from an empty save folder. Steps are spaced by "frames" commands because
 * menu changes, fades and scene loads take several frames to settle. Settings the menu writes to
 * global engine state are put back in finally blocks so later tests in the same process are
 * unaffected.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Localization;
using Assets.Scripts.MapEditor.Tools;
using Assets.Scripts.Messages.Fade;
using Assets.Scripts.Messages.MainMenu;
using Assets.Scripts.Models;
using Assets.Scripts.UI.MainMenu;
using Kino;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEventAggregator;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Null-conditional because the event system may have nothing selected, which the tests
        /// then see as a null name.
        /// </summary>
        private static string Selected { get { return EventSystem.current.currentSelectedGameObject?.name; } }

        [Fact]
        public void M1_PanelsOpenAndBackReturnsWithASelectionKept()
        {
            // With no save progress, the menu hides Continue and LevelSelect. GameObject.Find only
            // sees active objects, so those Null checks mean they are absent or inactive.
            var game = new Harness().Start("MainMenu").Run("frames 5");
            Assert.Equal("Play", Selected);
            Assert.Contains("sound: Hover", game.Output);
            Assert.Null(GameObject.Find("Continue"));
            Assert.Null(GameObject.Find("LevelSelect"));

            // Quit is selected first so that the later check shows Back moving the selection to
            // Play rather than back to Quit. One frame after the click, the panel change has
            // already started the glitch effect.
            game.Run("select Quit", "button Options", "frames 1");
            Assert.Contains("sound: Click", game.Output);
            Assert.True(Object.FindObjectOfType<AnalogGlitch>().scanLineJitter > 0);
            game.Run("frames 60");
            // The initial panels are gone and the options panel's first row has taken the
            // selection.
            Assert.Null(GameObject.Find("InitialOptionsPanels"));
            Assert.Equal("DisableHints", Selected);

            // Back destroys the options clone and makes a new clone of the initial panels instead
            // of reactivating the scene's original.
            game.Run("press Back", "frames 60");
            Assert.Null(GameObject.Find("Options(Clone)"));
            Assert.NotNull(GameObject.Find("InitialOptionsPanels(Clone)"));
            Assert.Equal("Play", Selected);

            // Fading out replaces the whole bokeh set. The count stays the same, but Intersect,
            // which compares the objects by reference, finds none of the old ones.
            var bokeh = Object.FindObjectsOfType<Bokeh>();
            Assert.Equal(45, bokeh.Length);
            EventAggregator.SendMessage(new FadeMessage { FadeType = FadeType.Out });
            game.Run("frames 15");
            Assert.Equal(45, Object.FindObjectsOfType<Bokeh>().Length);
            Assert.Empty(Object.FindObjectsOfType<Bokeh>().Intersect(bokeh));
        }

        [Fact]
        public void M1_OpeningAPanelInTheHistoryPopsBackToIt()
        {
            var game = new Harness().Start("MainMenu").Run("button Options", "frames 60");
            // Opening a panel that is already in the menu history is treated as a return to it.
            // After that, one Back leaves the initial panels showing and the options panel gone.
            EventAggregator.SendMessage(new OpenMenuMessage { Menu = Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/InitialOptionsPanels")) });
            game.Run("frames 60", "press Back", "frames 60");

            Assert.NotNull(GameObject.Find("InitialOptionsPanels(Clone)"));
            Assert.Null(GameObject.Find("Options(Clone)"));
        }

        [Fact]
        public void M2_PlayWithNoProgressGoesIntoTheGame()
        {
            var game = new Harness().Start("MainMenu").Run("button Play", "frames 20");

            Assert.Equal("Game", Engine.ActiveScene);
            Assert.Contains("sound: Victory", game.Output);
        }

        [Fact]
        public void M2_WithProgressPlayOpensTheLevelSelectAndContinueResumes()
        {
            // The save is edited from the main menu and the scene is then reloaded, so the menu
            // reads level 1 as completed and level 2 as current. With that progress, Play opens
            // the level select in the same scene instead of loading the game.
            var game = new Harness().With(save => { save.CompletedLevels.Add("1"); save.CurrentLevel = "2"; }, "MainMenu").Run("button Play", "frames 5");
            Assert.NotNull(GameObject.Find("LevelSelect(Clone)"));
            Assert.Equal("MainMenu", Engine.ActiveScene);

            // The menu scene is reloaded to leave the level select. Continue then loads
            // CurrentLevel "2", whose localized title is "Decision".
            game.Run("scene MainMenu", "frames 2", "button Continue", "frames 20", "frames 20");
            Assert.Equal("Game", Engine.ActiveScene);
            Assert.Equal("Decision", Harness.Text("LevelName"));
        }

        [Fact]
        public void M2_QuitFadesThenEndsTheProgram()
        {
            // Quit only asks the engine to stop once its fade is over. After 5 frames no quit has
            // been requested yet, and 20 frames later one has.
            var game = new Harness().Start("MainMenu").Run("frames 20", "button Quit", "frames 5");
            Assert.False(Engine.QuitRequested);
            game.Run("frames 20");
            Assert.True(Engine.QuitRequested);
            Assert.Contains("sound: Transition", game.Output);
        }

        [Fact]
        public void M3_TheLevelSelectListsProgressAndStartsALevel()
        {
            var game = new Harness().With(save =>
            {
                save.CompletedLevels.AddRange(new[] { "1", "2" });
                save.BestTimes["1"] = 75.456f;
                save.Deaths = 3;
            }, "MainMenu").Run("button LevelSelect", "frames 5");

            // The list is reversed to read in level order 1, 2, 3. Level 3 is listed only because
            // 1 and 2 are completed, which makes it the next one to play.
            var buttons = Object.FindObjectsOfType<LoadLevelButton>().Reverse().ToList();
            Assert.Equal(new[] { "1", "2", "3" }, buttons.Select(b => b.LevelId));
            Assert.Equal(new[] { "The Beginning", "Decision", "Sacrifice" }, buttons.Select(b => b.Title.text));
            // The unfinished level's title takes a different tint from the grey of the completed
            // ones.
            Assert.Equal(new Color(1f, 0.41f, 0.38f), buttons[2].Title.color);
            Assert.Equal(new Color32(50, 50, 50, 255), buttons[1].Title.color);
            // 75.456 seconds shows as 01:15:45: 1 minute, 15 seconds, then 45 hundredths with the
            // rest dropped. A level with no best time gets an empty line. The total time equals
            // level 1's time because it is the only one recorded.
            Assert.Equal("Best time: <i>01:15:45</i>", buttons[0].BestTimeText.text);
            Assert.Equal("", buttons[1].BestTimeText.text);
            Assert.Equal("3", Harness.Text("TotalDeaths"));
            Assert.Equal("01:15:45", Harness.Text("TotalTime"));

            var scroll = Object.FindObjectOfType<ScrollRect>();
            // The first selection is the next level to play. The scroll position follows the
            // selected index over the count: index 2 of 3 gives 2/3, and later index 1 gives 1/3.
            Assert.Equal(buttons[2].transform.GetChild(0).gameObject, EventSystem.current.currentSelectedGameObject);
            Assert.Equal(2 / 3f, scroll.normalizedPosition.x, 3);
            var back = Harness.Find<Button>("Back");
            // Navigation wraps. Back leads down to the selected level, the first level's left
            // leads to the last level, and the last level's right leads to the stats panel's
            // button.
            Assert.Equal(buttons[2].GetComponentInChildren<Button>(), back.navigation.selectOnDown);
            var first = buttons[0].GetComponentInChildren<Button>().navigation;
            Assert.Equal(buttons[2].GetComponentInChildren<Button>(), first.selectOnLeft);
            Assert.Equal(back, first.selectOnUp);
            Assert.Equal(Object.FindObjectOfType<PlayerStats>().GetComponentInChildren<Button>(), buttons[2].GetComponentInChildren<Button>().navigation.selectOnRight);

            game.Run("select Button 2", "frames 60");
            Assert.Equal(1 / 3f, scroll.normalizedPosition.x, 2);
            Assert.Equal(buttons[1].GetComponentInChildren<Button>(), back.navigation.selectOnUp);

            // Clicking a level stores it as CurrentLevel and loads it, which shows its title.
            game.Run("button Button 2", "frames 20", "frames 20");
            Assert.Equal("2", Harness.Save.CurrentLevel);
            Assert.Equal("Decision", Harness.Text("LevelName"));
        }

        [Fact]
        public void M3_WithNoProgressOnlyTheFirstLevelIsListed()
        {
            var game = new Harness().Start("MainMenu");
            // The level select is opened by message because Play would go straight into the game
            // with no progress.
            EventAggregator.SendMessage(new OpenMenuMessage { Menu = Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/LevelSelect")) });
            game.Run("frames 5");

            // With nothing completed, only level 1 is listed, alongside a single stats panel.
            Assert.Equal("1", Object.FindObjectOfType<LoadLevelButton>().LevelId);
            Assert.Single(Object.FindObjectsOfType<LoadLevelButton>());
            Assert.Single(Object.FindObjectsOfType<PlayerStats>());
        }

        [Fact]
        public void M4_OptionsChangeTheSettings()
        {
            var game = new Harness().Start("MainMenu").Run("button Options", "frames 5");
            try
            {
                // Each toggle writes to the save at once and also applies its effect: dark mode
                // turns the camera background black, and VSync sets vSyncCount to 1.
                game.Run("button DisableHints", "button DarkMode", "button VSync", "frames 2");
                Assert.True(Harness.Save.Config.DisableHints);
                Assert.True(Harness.Find<OptionOnOff>("DisableHints").Checkmark.enabled);
                Assert.True(Harness.Save.Config.DarkMode);
                Assert.Equal(Color.black, Camera.main.backgroundColor);
                Assert.Equal(1, QualitySettings.vSyncCount);
                Assert.True(Harness.Save.Config.VSync);

                // Leaving fullscreen hides the Resolution row. Turning fullscreen back on shows it
                // again.
                game.Run("button Fullscreen", "frames 2");
                Assert.False(Screen.fullScreen);
                Assert.Null(GameObject.Find("Resolution"));
                game.Run("button Fullscreen", "frames 2");
                Assert.NotNull(GameObject.Find("Resolution"));

                // The axis goes back to 0 between the two -1 pulses so that each one counts as a
                // separate step. Two steps left reach 1280 x 720, which is shown tinted away from
                // white and only applied when the button is pressed.
                game.Run("select Resolution", "frames 1", "axis Horizontal -1", "frames 2", "axis Horizontal 0", "frames 1", "axis Horizontal -1", "frames 2", "axis Horizontal 0", "frames 2");
                Assert.Equal("1280 x 720", Harness.Find<ResolutionSelector>("Resolution").Text.text);
                Assert.NotEqual(Color.white, Harness.Find<ResolutionSelector>("Resolution").Text.color);
                game.Run("button Resolution", "frames 2");
                Assert.Equal(1280, Screen.width);

                // ClearGameData also resets the config, and UnlockAllLevels marks 7 levels as
                // completed.
                game.Run("button ClearGameData");
                Assert.False(Harness.Save.Config.DisableHints);
                game.Run("button UnlockAllLevels");
                Assert.Equal(7, Harness.Save.CompletedLevels.Count);
            }
            finally
            {
                // Resolution and vSyncCount are engine-wide and outlive the test, so they are
                // reset here even when an assertion fails.
                Screen.SetResolution(1920, 1080, true);
                QualitySettings.vSyncCount = 0;
            }
        }

        [Fact]
        public void M4_TheLanguageRowWrapsAndEveryLabelFollows()
        {
            var game = new Harness().Start("MainMenu").Run("button Options", "frames 5", "select Language", "frames 1");
            var value = Harness.Find<LanguageSelector>("Language").Text;

            // One step left from the starting language wraps to the last one, Traditional Chinese.
            // Every label is relocalized, not just the selector.
            game.Run("axis Horizontal -1", "frames 2", "axis Horizontal 0", "frames 2");
            Assert.Equal("漢語", value.text);
            Assert.Equal("zh-Hant", Harness.Save.Config.Language);
            Assert.Equal("關閉提示", GameObject.Find("DisableHints").GetComponentInChildren<Text>().text);

            // The first step right wraps back to the start of the list, and the second reaches
            // French.
            game.Run("axis Horizontal 1", "frames 2", "axis Horizontal 0", "frames 2", "axis Horizontal 1", "frames 2", "axis Horizontal 0", "frames 2");
            Assert.Equal("Français", value.text);
            Assert.Equal("Désactiver les indices", GameObject.Find("DisableHints").GetComponentInChildren<Text>().text);
        }

        [Fact]
        public void M5_AKeyOrJoystickButtonSetsTheInputDevice()
        {
            // The joystick name picks the controller family, and a button press from it sets the
            // input device. The hint text then uses that controller's button name.
            var game = new Harness().Start("MainMenu").Run("joystick Controller (XBOX 360 For Windows)", "key JoystickButton0", "frames 1");
            Assert.Equal("Xbox", Harness.Save.Config.InputDevice);
            Assert.Equal("Press A to make a clone", LocalizationManager.Current.Localize("hint_clone"));

            game.Run("joystick Wireless Controller", "key JoystickButton1", "frames 1");
            Assert.Equal("PS4", Harness.Save.Config.InputDevice);
            game.Run("key Space", "frames 1");
            Assert.Equal("Keyboard", Harness.Save.Config.InputDevice);
            // Restarting with the same harness reuses its save folder, so the last device,
            // Keyboard, is read back.
            game.Start("MainMenu");
            Assert.Equal("Keyboard", Harness.Save.Config.InputDevice);
        }

        [Fact]
        public void E1_TheWallToolDrawsTwoPointWallsOnTheGrid()
        {
            // Choosing a tool highlights its button and creates exactly one tool instance.
            var game = new Harness().Start("MapEditor").Run("button WallTool", "frames 1");
            Assert.Equal("ButtonSelected", Harness.Find<Image>("WallTool").sprite.name);
            Assert.Single(Object.FindObjectsOfType<WallTool>());

            // Screen positions are snapped onto the grid. The second point appears both as the end
            // of the preview line and as the cursor's position, with the cursor at z 5.
            game.Run("mouse 1000 560", "mousedown 0", "frames 1", "mouse 1100 600", "frames 1");
            var preview = Object.FindObjectOfType<WallTool>().GetComponent<LineRenderer>();
            Assert.Equal(2, preview.positionCount);
            Assert.Equal(new Vector3(1.5f, 0.5f), preview.GetPosition(1));
            Assert.Equal(new Vector3(1.5f, 0.5f, 5), GameObject.Find("Cursor").transform.position);

            // The second click commits a wall from the first snapped point to the second.
            game.Run("mousedown 0", "frames 1");
            var wall = GameObject.Find("Wall(Clone)").GetComponent<LineRenderer>();
            Assert.Equal(new List<Vector3> { new Vector3(0.5f, 0), new Vector3(1.5f, 0.5f) }, new List<Vector3> { wall.GetPosition(0), wall.GetPosition(1) });

            game.Run("mousedown 0", "frames 1", "mousedown 1", "frames 1");
            // Walls are counted by name because other line renderers in the scene, such as the
            // tool's preview, would be counted too.
            Assert.Equal(3, Object.FindObjectsOfType<LineRenderer>().Count(l => l.name == "Wall(Clone)"));
        }
    }
}
