/*
 * Runs the game end to end, one level or feature per test. The tests are tagged G1 to G13. Each
 * test builds a new Harness and starts the game, either plainly or through With, which edits the
 * save first. It then scripts input and frames and checks objects in the scene, the static save,
 * LevelManager's chosen prefab and the Harness output lines. Those lines take forms such as
 * "sound: X", "achievement: ID" and "vibration: l r". Some tests skip walking and send messages
 * through EventAggregator directly, such as ReachedExitMessage or StartRecordingMessage. Because
 * Harness.Save and Harness.Player are static, a check after a second Harness sees that newer game.
 */
using Assets.Scripts.GUI;
using Assets.Scripts.Level.Interactions;
using Assets.Scripts.Level.Lasers;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;
using Assets.Scripts.Messages.UI;
using Assets.Scripts.Player;
using Assets.Scripts.Story;
using Example;
using Kino;
using UnityEngine;
using UnityEngine.UI;
using UnityEventAggregator;
using Xunit;

namespace Tests
{
    public class GameTests
    {
        [Fact]
        public void G1_StoryPagesThenTheLevelLoadsCentredAndNamed()
        {
            // With no level given, the game opens on the first story page.
            var game = new Harness().Start().Run("frames 5");
            Assert.StartsWith("You wake up", Harness.Text("LevelText(Clone)"));
            Assert.Contains("sound: Story", game.Output);
            // Submit moves on to the next page.
            game.Run("press Submit", "frames 30");
            Assert.StartsWith("Each recording", Harness.Text("LevelText(Clone)"));
            // Restart, pressed while reading, goes back to the first page.
            game.Run("press Restart", "frames 30");
            Assert.StartsWith("You wake up", Harness.Text("LevelText(Clone)"));

            // Two Submits finish the story. The 40 frames let level 1 load.
            game.Run("press Submit", "frames 5", "press Submit", "frames 40");
            // Level 1's prefab is instantiated as the first child of Level, which is why its name
            // carries the "(Clone)" suffix.
            Assert.Equal("Start(Clone)", GameObject.Find("Level").transform.GetChild(0).name);
            Assert.Equal("The Beginning", Harness.Text("LevelName"));
            Assert.Equal("Move with the arrow keys", Harness.Text("LevelHint"));
            // The timer stays blank until recording starts.
            Assert.Equal("", Harness.Text("LevelTimer"));
            Assert.Equal(4f, Camera.main.orthographicSize, 3);
            Assert.Equal(-4f, Harness.Player.transform.position.x, 3);

            // By 250 frames later the level name has faded fully out.
            game.Run("frames 250");
            Assert.Equal(0f, Harness.Find<Text>("LevelName").color.a);
        }

        [Fact]
        public void G1_DisableStorySkipsThePagesAndDisableHintsTheHint()
        {
            new Harness().With(save => { save.Config.DisableStory = true; save.Config.DisableHints = true; }).Run("frames 20");

            // Harness.Text gives null when the named object does not exist, so this checks that no
            // story page was ever created.
            Assert.Null(Harness.Text("LevelText(Clone)"));
            Assert.Equal("The Beginning", Harness.Text("LevelName"));
            Assert.Equal("", Harness.Text("LevelHint"));
        }

        [Fact]
        public void G2_MovingRecordsKeyframesAndDrawsTheTrail()
        {
            var game = new Harness().With(save => save.Config.EnablePlayerTrail = true, level: "2").Run("frames 20");
            var input = Harness.Player.GetComponent<KeyboardInput>();
            // After 20 idle frames the timeline holds only its first keyframe.
            Assert.Single(input.GetTimeline().Keyframes);

            game.Hold("Horizontal", 1, 20);

            Assert.True(Harness.Player.transform.position.x > -3);
            // Moving for 20 frames adds more than five keyframes. The trail then shows at least
            // three points.
            Assert.True(input.GetTimeline().Keyframes.Count > 5);
            Assert.True(Harness.Player.GetComponent<LineRenderer>().enabled);
            Assert.True(Harness.Player.GetComponent<LineRenderer>().positionCount > 2);
            // The timer text must parse as a number above 1.
            Assert.True(float.Parse(Harness.Text("LevelTimer")) > 1);
        }

        [Fact]
        public void G2_APushedBoxStopsAtTheWallAndSoDoesThePlayer()
        {
            // The player moves up onto the box's row, then pushes right for 150 frames, long
            // enough to reach the wall.
            new Harness().Start(level: "1").SkipStory().Hold("Vertical", 1, 10).Hold("Horizontal", 1, 150);

            // The box stops at x 4.6 and the player at 3.95. The player is 0.65 behind it because
            // the box blocks them.
            Assert.Equal(4.6f, GameObject.Find("PushableBox").transform.position.x, 2);
            Assert.Equal(3.95f, Harness.Player.transform.position.x, 2);
        }

        [Fact]
        public void G3_CloneReplaysTheRunUntilTheLimit()
        {
            // Records 20 frames moving right, then clones. The clone replays that run from the
            // spawn point.
            var game = new Harness().Start(level: "2").Run("frames 20").Hold("Horizontal", 1, 20).Run("press Clone", "frames 1");

            Assert.Contains("achievement: FIRST_CLONE", game.Output);
            Assert.Contains("sound: Clone", game.Output);
            var clone = Object.FindObjectOfType<CloneMovement>();
            // The clone is drawn at sorting order 0.
            Assert.Equal(0, clone.GetComponent<SpriteRenderer>().sortingOrder);
            // Right after cloning, both the clone and the player are back at the spawn point, x
            // -4.
            Assert.Equal(-4f, clone.transform.position.x, 3);
            Assert.Equal(-4f, Harness.Player.transform.position.x, 3);
            game.Run("frames 40");
            // After 40 frames the clone has replayed the walk past x -2. The player, given no
            // input, stays at -4.
            Assert.True(clone.transform.position.x > -2);
            Assert.Equal(-4f, Harness.Player.transform.position.x, 3);
            // Level 2 allows one clone, so the count now reads 0.
            Assert.Equal("0", Harness.Text("Count"));

            // A second clone attempt only plays CannotClone, and exactly one clone remains.
            game.Run("press Clone", "frames 2");
            Assert.Contains("sound: CannotClone", game.Output);
            Assert.Single(Object.FindObjectsOfType<CloneMovement>());

            // With no spawner left, the count shows the whole allowance.
            Object.Destroy(GameObject.Find("Spawner"));
            game.Run("frames 1", "press Restart", "frames 2");
            Assert.Equal("1", Harness.Text("Count"));
        }

        /// <summary>Walks from the spawn point onto Decision's switch.</summary>
        private static Harness ToSwitch(Harness game)
        {
            return game.Hold("Vertical", 1, 20).Hold("Horizontal", 1, 5).Run("frames 10");
        }

        [Fact]
        public void G4_RestartClearsClonesAndResetsTheLevel()
        {
            // Stands on the switch and waits until the door is open. The restart is then checked
            // against a door that has moved.
            var game = ToSwitch(new Harness().Start(level: "2").Run("frames 20"));
            var door = Object.FindObjectOfType<MoveSwitch>();
            game.Until(() => door.IsOn);
            game.Run("press Clone", "frames 30", "press Restart", "frames 2");

            Assert.Contains("sound: Restart", game.Output);
            // Restart sets off the analog glitch effect, so its scan-line jitter is above 0.
            Assert.True(Object.FindObjectOfType<AnalogGlitch>().scanLineJitter > 0);
            Assert.Empty(Object.FindObjectsOfType<CloneMovement>());
            // Restart puts the player back at exactly (-4, 0).
            Assert.Equal(new Vector3(-4, 0), Harness.Player.transform.position);
            // The door returns to its closed local position (2, 0). When it is open it sits at (2,
            // 1.7).
            Assert.Equal(new Vector3(2, 0), door.transform.localPosition);
            Assert.Equal("SwitchOff", Harness.Find<Switch>("Switch").SwitchImage.sprite.name);
            // The clone allowance is refilled to 1.
            Assert.Equal("1", Harness.Text("Count"));
        }

        [Fact]
        public void G5_TheBeamKillsAndTheBodyBlocksIt()
        {
            // Walking right for 40 frames takes the player into the beam. The five extra frames
            // let death and its effects finish.
            var game = new Harness().Start(level: "3").Run("frames 20").Hold("Horizontal", 1, 40).Run("frames 5");
            var body = Harness.Player;

            Assert.True(body.GetComponent<PlayerDeath>().IsDead);
            Assert.Equal("PlayerShocked", body.GetComponent<SpriteRenderer>().sprite.name);
            // A dead body loses its PlayerMovement component.
            Assert.Null(body.GetComponent<PlayerMovement>());
            // The death is counted in the save.
            Assert.Equal(1, Harness.Save.Deaths);
            Assert.Contains("achievement: FIRST_DEATH", game.Output);
            // Both pad motors are set to 0.35 when the player dies.
            Assert.Contains("vibration: 0.35 0.35", game.Output);
            // Point 1 is the beam's far end. It sits at the body's y plus 0.25, so the body has
            // cut the beam short.
            var beamEnd = Object.FindObjectOfType<LaserEmitter>().GetComponent<LineRenderer>().GetPosition(1);
            Assert.Equal(body.transform.position.y + 0.25f, beamEnd.y, 2);

            // The clone replays the fatal run and dies in the beam. Meanwhile the new player goes
            // down and walks right past x 1 alive.
            game.Run("press Clone", "frames 2").Hold("Vertical", -1, 20).Hold("Horizontal", 1, 60);
            Assert.False(Harness.Player.GetComponent<PlayerDeath>().IsDead);
            Assert.True(Harness.Player.transform.position.x > 1);
            Assert.True(Object.FindObjectOfType<CloneMovement>().GetComponent<PlayerDeath>().IsDead);
        }

        [Fact]
        public void G5_TheBeamKillsAlongTheTopWall()
        {
            // Going up first and then right along the top wall still crosses the beam and kills
            // the player.
            new Harness().Start(level: "3").Run("frames 20").Hold("Vertical", 1, 40).Hold("Horizontal", 1, 150);

            Assert.True(Harness.Player.GetComponent<PlayerDeath>().IsDead);
        }

        [Fact]
        public void G5_NoRumbleWithVibrationDisabled()
        {
            var game = new Harness().With(save => save.Config.DisableVibration = true, level: "3").Run("frames 20").Hold("Horizontal", 1, 40);

            Assert.True(Harness.Player.GetComponent<PlayerDeath>().IsDead);
            // No vibration line is written at all when vibration is disabled before the death.
            Assert.DoesNotContain("vibration", game.Output);

            // Disabled while the pad rumbles: the pad is still told to stop.
            var dying = new Harness().Start(level: "3").Run("frames 20", "axis Horizontal 1");
            // Waits until the death rumble has begun.
            dying.Until(() => dying.Output.Contains("vibration: 0.35"));
            // Vibration is disabled while the pad is still rumbling.
            Harness.Save.Config.DisableVibration = true;
            dying.Run("frames 30");
            // The pad stub keeps the last motor values it was given. A 0 here shows that a stop
            // was sent after the setting changed.
            Assert.Equal(0f, XInputDotNetPure.GamePad.LeftMotor);
        }

        [Fact]
        public void G6_TheExitSavesProgressAndLoadsTheNextLevel()
        {
            // Ninety frames walking right reach level 1's exit.
            var game = new Harness().Start(level: "1").SkipStory().Hold("Horizontal", 1, 90);

            Assert.Contains("sound: Victory", game.Output);
            Assert.Contains("achievement: FIRST_STEPS", game.Output);
            // Only level "1" is marked complete.
            Assert.Equal(new[] { "1" }, Harness.Save.CompletedLevels);
            // A best time above 1 is stored for level 1.
            Assert.True(Harness.Save.BestTimes["1"] > 1);
            // The save moves on to level "2", whose prefab is Decision.
            Assert.Equal("2", Harness.Save.CurrentLevel);
            Assert.Equal("Decision", LevelManager.CurrentLevelPrefab);
            Assert.Equal("Decision", Harness.Text("LevelName"));
            // Exactly one Player-tagged object exists after the load, so the old player is not
            // left behind.
            Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        }

        [Fact]
        public void G6_EachLaserLevelHasARouteWithNoDeath()
        {
            // Suicide: the box pushed into the beam, then under it.
            var game = new Harness().Start(level: "3").Run("frames 20").Hold("Vertical", 1, 16).Hold("Horizontal", 1, 27)
                .Hold("Vertical", -1, 14).Hold("Horizontal", 1, 60);
            // The Suicide route ends without a death. This grants the survival achievement and
            // records the NoDeaths challenge for level "3".
            Assert.Contains("achievement: SURVIVED_REI_II", game.Output);
            Assert.True(ChallengeManager.Current.HasChallenge("3", ChallengeTypes.NoDeaths));

            // PushDeadBodies: a box into each beam.
            game = new Harness().Start(level: "4").Run("frames 20").Hold("Vertical", 1, 16).Hold("Horizontal", 1, 20)
                .Hold("Vertical", -1, 14).Hold("Horizontal", 1, 9).Hold("Vertical", 1, 16).Hold("Horizontal", 1, 7)
                .Hold("Vertical", -1, 14).Hold("Horizontal", 1, 60);
            Assert.Contains("achievement: SURVIVED_DEAD_BODIES", game.Output);

            // Dangerous: a clone holds the lower switch; the player pushes the box into the beam, takes the upper one and
            // passes under the box.
            game = new Harness().Start(level: "5").Run("frames 20").Hold("Vertical", -1, 20).Hold("Horizontal", 1, 15)
                .Run("press Clone", "frames 2").Hold("Vertical", 1, 16).Hold("Horizontal", 1, 25).Hold("Horizontal", -1, 10)
                .Hold("Vertical", -1, 14).Hold("Horizontal", 1, 60);
            Assert.Contains("achievement: SURVIVED_DANGEROUS", game.Output);
        }

        [Fact]
        public void G6_ALevelPlacedInTheSceneLeadsOnFromItsExit()
        {
            var game = new Harness();
            // Starts the Game scene with no level chosen. The test then places Decision under
            // Level by hand.
            Program.Start(new Options { Scene = "Game", SaveFolder = game.SaveFolder });
            var level = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Levels/Decision"));
            // Renamed so the name lacks the "(Clone)" suffix that Instantiate adds.
            level.name = "Decision";
            level.transform.SetParent(GameObject.Find("Level").transform);
            game.Run("frames 20");
            // The exit is reached by message instead of by walking.
            EventAggregator.SendMessage(new ReachedExitMessage());
            game.Run("frames 60");

            // Decision is level "2", so it is marked complete and the next prefab is Suicide,
            // level "3".
            Assert.Equal(new[] { "2" }, Harness.Save.CompletedLevels);
            Assert.Equal("Suicide", LevelManager.CurrentLevelPrefab);
        }

        [Fact]
        public void G6_BestTimeIsKeptOnlyWhenFaster()
        {
            // A stored best time of 0.5 is slower to beat than this 50-frame timed run, so it is
            // kept.
            var game = new Harness().With(save => save.BestTimes["2"] = 0.5f, level: "2").Run("frames 20");
            EventAggregator.SendMessage(new StartRecordingMessage());
            game.Run("frames 50");
            EventAggregator.SendMessage(new ReachedExitMessage());
            Assert.Equal(0.5f, Harness.Save.BestTimes["2"]);

            // Against a stored 99, the 50-frame run replaces it. The new best time is expected to
            // read 1 to three decimals.
            game = new Harness().With(save => save.BestTimes["2"] = 99f, level: "2").Run("frames 20");
            EventAggregator.SendMessage(new StartRecordingMessage());
            game.Run("frames 50");
            EventAggregator.SendMessage(new ReachedExitMessage());
            Assert.Equal(1f, Harness.Save.BestTimes["2"], 3);
        }

        [Fact]
        public void G6_LevelChoiceIsOverrideThenSavedThenFirst()
        {
            // A level given at start, "3", wins over the saved "4", so Suicide loads.
            new Harness().With(save => save.CurrentLevel = "4", level: "3").Run("frames 2");
            Assert.Equal("Suicide", LevelManager.CurrentLevelPrefab);
            // With no level given, the saved "4" gives PushDeadBodies.
            new Harness().With(save => save.CurrentLevel = "4").Run("frames 2");
            Assert.Equal("PushDeadBodies", LevelManager.CurrentLevelPrefab);
            // With neither a given level nor a saved one, the first level, Start, loads.
            new Harness().Start().Run("frames 2");
            Assert.Equal("Start", LevelManager.CurrentLevelPrefab);
        }

        [Fact]
        public void G6_TheLastLevelLeadsToTheMainMenu()
        {
            var game = new Harness().Start(level: "7").SkipStory();
            // Reaching the exit of level "7" loads MainMenu, grants GAME_OVER and marks "7"
            // complete.
            EventAggregator.SendMessage(new ReachedExitMessage());
            game.Run("frames 20");

            Assert.Equal("MainMenu", Engine.ActiveScene);
            Assert.Contains("achievement: GAME_OVER", game.Output);
            Assert.Contains("7", Harness.Save.CompletedLevels);
        }

        [Fact]
        public void G7_TheSwitchPowersTheLineThatOpensTheDoor()
        {
            var game = ToSwitch(new Harness().Start(level: "2").Run("frames 20"));
            var door = Object.FindObjectOfType<MoveSwitch>();
            // The switch's light image is checked directly.
            var light = Harness.Find<Switch>("Switch").LightImage;
            Assert.Contains("sound: SwitchOn", game.Output);
            Assert.Equal("SwitchOn", Harness.Find<Switch>("Switch").SwitchImage.sprite.name);
            Assert.NotEqual(0f, light.color.a);

            // Once the door is on, it takes at most 5 frames to slide to (2, 1.7).
            game.Until(() => door.IsOn).Run("frames 5");
            Assert.Equal(new Vector3(2, 1.7f), door.transform.localPosition);

            // The switch turns itself off after a while. The light goes dark, and within 10 frames
            // the door is closed at (2, 0) again.
            game.Until(() => game.Output.Contains("sound: SwitchOff"));
            Assert.Equal(0f, light.color.a);
            game.Run("frames 10");
            Assert.False(door.IsOn);
            Assert.Equal(new Vector3(2, 0), door.transform.localPosition);
        }

        [Fact]
        public void G7_TheSwitchRechargesBeforeItCanBeUsedAgain()
        {
            var game = ToSwitch(new Harness().Start(level: "2").Run("frames 20")).Run("frames 60");
            // Steps off the switch and back on after only 20 frames, too soon for it to have
            // recharged, so the door stays shut.
            game.Hold("Vertical", -1, 10).Run("frames 20").Hold("Vertical", 1, 15).Run("frames 20");
            Assert.False(Object.FindObjectOfType<MoveSwitch>().IsOn);

            // After 250 frames off the switch, stepping back on turns the door on again.
            game.Hold("Vertical", -1, 10).Run("frames 250").Hold("Vertical", 1, 15).Run("frames 30");
            Assert.True(Object.FindObjectOfType<MoveSwitch>().IsOn);
        }

        [Fact]
        public void G7_TheGateNeedsBothSwitches()
        {
            // A single switch plays SwitchOn but does not turn the gate.
            var game = new Harness().Start(level: "5").Run("frames 20").Hold("Vertical", 1, 20).Hold("Horizontal", 1, 15).Run("frames 60");
            var gate = Object.FindObjectOfType<RotateSwitch>();
            Assert.Contains("sound: SwitchOn", game.Output);
            Assert.False(gate.IsOn);

            // The clone replays the walk to the first switch while the player takes the lower one.
            // With both held, the gate turns on and rotates to 90 degrees about z.
            game.Run("press Clone", "frames 2").Hold("Vertical", -1, 20).Hold("Horizontal", 1, 15).Run("frames 60");
            Assert.True(gate.IsOn);
            Assert.Equal(Quaternion.Euler(0, 0, 90), gate.transform.rotation);
        }

        [Fact]
        public void G8_TutorialMessageInsideTheTriggerAndTheHintGoesWhenTheBoxMoves()
        {
            var game = new Harness().Start(level: "1").SkipStory();
            // A second trigger, away from the player, leaves the first one's message alone.
            Object.Instantiate(GameObject.Find("TutorialTrigger")).transform.position = new Vector3(0, -2.5f);
            // Walking right and then up enters the trigger. The hint switches to the box text and
            // PushHint appears.
            game.Hold("Horizontal", 1, 20).Hold("Vertical", 1, 10);
            Assert.Equal("Push the box", Harness.Text("LevelHint"));
            Assert.NotNull(GameObject.Find("PushHint"));

            // Leaving the trigger brings back the default hint.
            game.Hold("Vertical", -1, 20).Run("frames 10");
            Assert.Equal("Move with the arrow keys", Harness.Text("LevelHint"));

            // Pushing the box above y 1.6 removes PushHint within 100 frames.
            game.Hold("Horizontal", 1, 7).Hold("Vertical", 1, 25);
            Assert.True(GameObject.Find("PushableBox").transform.position.y > 1.6f);
            game.Until(() => GameObject.Find("PushHint") == null, 100);
        }

        [Fact]
        public void G9_TheMainMenuButtonFadesToTheMenuInPlayAndWhileReading()
        {
            var game = new Harness().Start(level: "2").Run("frames 20", "press MainMenu", "frames 20");
            Assert.Equal("MainMenu", Engine.ActiveScene);

            // Level 1 is started without skipping the story, so MainMenu is pressed while a story
            // page is showing.
            game.Start(level: "1").Run("frames 5", "press MainMenu", "frames 20");
            Assert.Equal("MainMenu", Engine.ActiveScene);
        }

        [Fact]
        public void G12_OpenedGameAfterFiveSeconds()
        {
            // The achievement must not appear by frame 245 and must appear by frame 255.
            var game = new Harness().Start().Run("frames 245");
            Assert.DoesNotContain("OPENED_GAME", game.Output);

            game.Run("frames 10");
            Assert.Contains("achievement: OPENED_GAME (Opened Game)", game.Output);
        }

        [Fact]
        public void G13_DarkModeAndColorblindSprites()
        {
            new Harness().With(save => { save.Config.DarkMode = true; save.Config.EnableColorblindMode = true; }, level: "2").Run("frames 20");

            Assert.Equal(Color.black, Camera.main.backgroundColor);
            // In dark mode the background's red channel is 23/255 and the fader is black.
            Assert.Equal(23 / 255f, Harness.Find<SpriteRenderer>("Background").color.r, 3);
            Assert.Equal(0f, Harness.Find<Fader>("Fader").FadeImage.color.r);
            // Colorblind mode swaps the door and player sprites for their Colorblind versions.
            Assert.Equal("Door-Colorblind", Harness.Find<SpriteRenderer>("Door").sprite.name);
            Assert.Equal("Player-Colorblind", Harness.Player.GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(Color.white, Harness.Find<Text>("LevelHint").color);

            // No frames run between the message and the check, so the hint's colour must change
            // while SendMessage is still running.
            Harness.Save.Config.DarkMode = false;
            EventAggregator.SendMessage(new DarkModeSettingChanged());
            Assert.Equal(new Color32(50, 50, 50, 255), Harness.Find<Text>("LevelHint").color);
        }

        [Fact]
        public void G13_MusicSwaySpinnerAndMobileControls()
        {
            var game = new Harness().With(save => { save.Config.DisableMusic = true; save.Config.StupidCameraEffects = true; }).Run("frames 20");
            // With music disabled, the music source is kept silent by a volume of 0.
            Assert.Equal(0f, Harness.Find<AudioSource>("Music").volume);
            // StupidCameraEffects moves the camera off x 0 and shifts the clone counter from its
            // zero anchored position.
            Assert.NotEqual(0f, Camera.main.transform.position.x);
            Assert.NotEqual(Vector2.zero, Harness.Find<RectTransform>("ClonesRemainingCount").anchoredPosition);
            // The stub reports a desktop device by default, so MobileUI is inactive.
            Assert.False(GameObject.Find("Canvas").transform.Find("MobileUI").gameObject.activeSelf);

            // Reloads the Game scene. After the spinner message and 10 frames, the spinner's alpha
            // is above 0.5.
            game.Run("scene Game", "frames 2");
            EventAggregator.SendMessage(new SpinnerMessage { Show = true });
            game.Run("frames 10");
            Assert.True(Harness.Find<Image>("SaveGameSpinner").color.a > 0.5f);

            // Starting as a handheld device creates the on-screen joystick and the clone button.
            game.Start(level: "2", handheld: true);
            Assert.NotNull(GameObject.Find("Joystick"));
            Assert.NotNull(GameObject.Find("CloneButton"));
        }
    }
}
