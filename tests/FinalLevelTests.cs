/*
 * Plays the last two levels through the Harness and checks their scripted endings. Each test
 * starts level 6 or 7, usually skips the story, then drives input with Hold and Run and waits on
 * conditions with Until. Said reads the in-level speech bubbles so the tests can check what the
 * clone says. The tests cover the trapped clone's calls and its release, the final level from the
 * button to the main menu, a restart in the middle of the ending, and the ending with story and
 * music turned off.
 */
using System.Linq;
using Assets.Scripts.Enemies;
using Assets.Scripts.Level;
using Assets.Scripts.Level.Interactions;
using Assets.Scripts.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FinalLevelTests
    {
        /// <summary>
        /// Gathers the current strings of every Text named InLevelText(Clone), meaning instantiated
        /// copies only. It gives an empty array when no bubble exists, which is what the restart
        /// test expects.
        /// </summary>
        private static string[] Said()
        {
            return Object.FindObjectsOfType<Text>().Where(t => t.name == "InLevelText(Clone)").Select(t => t.text).ToArray();
        }

        [Fact]
        public void G10_TheTrappedCloneCallsForHelpUntilTheDoorFreesIt()
        {
            var game = new Harness().Start(level: "6").SkipStory().Run("frames 100");
            var clone = Object.FindObjectOfType<WeirdlySpecificCloneAIForThatOneLevel>().transform;
            var door = Object.FindObjectOfType<MoveSwitch>();
            // Passes if any bubble shows one of these cries. The clone may pick any of them, so
            // the test accepts the whole set.
            Assert.Contains(Said(), t => new[] { "Help me!", "Is anyone there?", "Let me out!", "Please open the door!", "I don't want to be here.", "Get me out of here!" }.Contains(t));
            // The clone is still held left of x 2, behind the closed door.
            Assert.True(clone.position.x < 2);

            // Walks right until the door's switch is on. Two more frames let the clone's thanks
            // appear.
            game.Hold("Horizontal", 1, 34).Until(() => door.IsOn).Run("frames 2");
            Assert.Contains(Said(), t => t == "Thank you!" || t == "I'm free!");

            // Has no frame limit and needs the clone's local position to equal CloneExit's
            // exactly.
            game.Until(() => clone.localPosition == GameObject.Find("CloneExit").transform.localPosition);
        }

        /// <summary>
        /// Holds right for 60 frames to push the box onto the button. It then asserts the
        /// controller has left Playing, so each caller starts from inside the ending.
        /// </summary>
        private static FinalLevelController PushBoxOnButton(Harness game)
        {
            var controller = Object.FindObjectOfType<FinalLevelController>();
            game.Hold("Horizontal", 1, 60);
            Assert.NotEqual(FinalLevelPlayerState.Playing, controller.State);
            return controller;
        }

        [Fact]
        public void G11_TheTruthFromTheButtonToGameOver()
        {
            var game = new Harness().Start(level: "7").SkipStory();
            var controller = PushBoxOnButton(game);
            // The end song is announced as soon as the button is pressed, and the level cover is
            // switched off.
            Assert.Contains("sound: EndSong", game.Output);
            Assert.False(controller.LevelCover.enabled);

            // Waits at most 1000 frames for ReadingText, then 20 more frames so the player and
            // camera settle. The player's x is compared to -2.25 at one decimal place.
            game.Until(() => controller.State == FinalLevelPlayerState.ReadingText, 1000).Run("frames 20");
            Assert.Equal(-2.25f, Harness.Player.transform.position.x, 1);
            Assert.True(Harness.Player.transform.position.y >= 0);
            Assert.Equal("The door opens. Behind it stands someone who looks like you.", Harness.Text("LevelText(Clone)"));
            Assert.Equal(15f, Camera.main.transform.position.x);

            // Two Submit presses 5 frames apart page through the text until the controller reaches
            // PlayerReadFinalLevelText. The camera is then back at x 0.
            game.Run("press Submit", "frames 5", "press Submit").Until(() => controller.State == FinalLevelPlayerState.PlayerReadFinalLevelText);
            Assert.Equal(0f, Camera.main.transform.position.x);
            // The player walks at 2.5 during the ending. The restart test expects 5 again
            // afterwards.
            Assert.Equal(2.5f, Harness.Player.GetComponent<PlayerMovement>().MaxSpeed);
            // Any one of the three opening lines is accepted.
            game.Until(() => Said().Any(t => t.StartsWith("What have") || t.StartsWith("Stay away") || t.StartsWith("You were not")));

            // The player walks right until the level text reads the closing sentence.
            game.Hold("Horizontal", 1, 120).Until(() => Harness.Text("LevelText(Clone)") == "The experiment is over.");
            // Paging past the closing text must reach MainMenu within 200 frames.
            game.Run("press Submit", "frames 5", "press Submit").Until(() => Engine.ActiveScene == "MainMenu", 200);
            Assert.Contains("achievement: GAME_OVER (Game Over)", game.Output);
            Assert.Contains("sound: Transition", game.Output);
            Assert.Contains("7", Harness.Save.CompletedLevels);
        }

        [Fact]
        public void G11_ARestartPutsTheFinalLevelBack()
        {
            var game = new Harness().Start(level: "7").SkipStory();
            var controller = PushBoxOnButton(game);
            // Runs the ending until the clone has said something. This way the restart below lands
            // in the middle of the ending, not before it.
            game.Until(() => controller.State == FinalLevelPlayerState.ReadingText, 1000)
                .Run("frames 20", "press Submit", "frames 5", "press Submit")
                .Until(() => controller.State == FinalLevelPlayerState.PlayerReadFinalLevelText)
                .Until(() => Said().Any());

            // Three frames after Restart, the controller, cover, power line, box, speed, button
            // contacts, music and speech must all be back as at the start.
            game.Run("press Restart", "frames 3");
            Assert.Equal(FinalLevelPlayerState.Playing, controller.State);
            Assert.True(controller.LevelCover.enabled);
            Assert.False(controller.PowerLine.enabled);
            Assert.Equal(new Vector3(-1, -2), GameObject.Find("PushableBox").transform.localPosition);
            Assert.Equal(5f, Harness.Player.GetComponent<PlayerMovement>().MaxSpeed);
            // The button's contact list is empty, so nothing is left counted as standing on it.
            Assert.Empty(controller.Button._colliders);
            Assert.True(Harness.Find<AudioSource>("Music").isPlaying);
            Assert.False(controller.EndSong.isPlaying);
            Assert.Empty(Said());
        }

        [Fact]
        public void G11_WithoutStoryOrMusicTheLevelEndsSilently()
        {
            // The save's config is edited before the level starts, turning off both the story and
            // the music.
            var game = new Harness().With(save => { save.Config.DisableStory = true; save.Config.DisableMusic = true; }, level: "7").Run("frames 20");
            var controller = PushBoxOnButton(game);
            // With music off, the end song is kept silent by a volume of 0.
            Assert.Equal(0f, controller.EndSong.volume);
            game.Run("frames 2");
            // Without the story, the controller skips straight to PlayerReadFinalLevelText within
            // two frames, and no level text is ever shown.
            Assert.Equal(FinalLevelPlayerState.PlayerReadFinalLevelText, controller.State);
            Assert.Null(Harness.Text("LevelText(Clone)"));

            // Moves up, then right, until MainMenu loads. The achievement still fires even though
            // no text was read.
            game.Hold("Vertical", 1, 30).Hold("Horizontal", 1, 120).Until(() => Engine.ActiveScene == "MainMenu", 200);
            Assert.Contains("achievement: GAME_OVER", game.Output);
        }
    }
}
