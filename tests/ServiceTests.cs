/*
 * Checks persistence and the game services behind it: the save, challenges, enum flag helpers and
 * localization. A restart is done by calling Start again on the same Harness, which reuses its
 * save folder, so data written before is read back from storage. A new Harness gets a fresh folder
 * and therefore a default save.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.Localization;
using Assets.Scripts.Managers;
using Assets.Scripts.Story;
using Assets.Scripts.UI.MainMenu;
using Xunit;

namespace Tests
{
    public class ServiceTests
    {
        [Fact]
        public void S1_SaveSurvivesARestartOfTheProgram()
        {
            // Setting the values alone does not persist them. The explicit Save call is what the
            // restart reads back.
            var game = new Harness().Start();
            Harness.Save.Deaths = 7;
            Harness.Save.BestTimes["2"] = 3.5f;
            Harness.Save.Config.DisableHints = true;
            Harness.Save.CompletedLevels.Add("1");
            Harness.Save.CurrentLevel = "2";
            Singleton<SaveGameManager>.Instance.Save();

            game.Start("MainMenu");

            Assert.Equal(7, Harness.Save.Deaths);
            Assert.Equal(3.5f, Harness.Save.BestTimes["2"]);
            Assert.True(Harness.Save.Config.DisableHints);
            // With progress restored, the main menu shows the level select, and Continue resumes
            // level 2.
            Assert.NotNull(UnityEngine.GameObject.Find("LevelSelect"));
            game.Run("button Continue", "frames 40");
            Assert.Equal("Decision", Harness.Text("LevelName"));
        }

        [Fact]
        public void S1_AnEmptyStoreGivesADefaultSave()
        {
            new Harness().Start();

            // A fresh folder gives no current level, no completed levels and English as the
            // language.
            Assert.Null(Harness.Save.CurrentLevel);
            Assert.Empty(Harness.Save.CompletedLevels);
            Assert.Equal("en", Harness.Save.Config.Language);
        }

        [Fact]
        public void S3_ChallengesMergePerLevelAndSurviveARestart()
        {
            var game = new Harness().Start();
            // Nothing calls Save here, so the restart can only see these if Add stores them
            // itself. Adding the same challenge twice and adding different types to one level both
            // end up as one combined entry per level.
            ChallengeManager.Current.Add("2", ChallengeTypes.CompleteWithPlayer);
            ChallengeManager.Current.Add("2", ChallengeTypes.CompleteWithClone);
            ChallengeManager.Current.Add("2", ChallengeTypes.CompleteWithClone);
            ChallengeManager.Current.Add("3", ChallengeTypes.NoDeaths);

            game.Start();

            Assert.True(ChallengeManager.Current.HasChallenge("2", ChallengeTypes.CompleteWithPlayer));
            Assert.True(ChallengeManager.Current.HasChallenge("2", ChallengeTypes.CompleteWithClone));
            Assert.False(ChallengeManager.Current.HasChallenge("2", ChallengeTypes.NoDeaths));
            Assert.True(ChallengeManager.Current.HasChallenge("3", ChallengeTypes.NoDeaths));
            Assert.False(ChallengeManager.Current.HasChallenge("4", ChallengeTypes.NoDeaths));
        }

        private enum Small : byte
        {
            One = 1
        }

        [Fact]
        public void EnumHasNeedsEveryBitAndAddCombines()
        {
            // Has requires every bit of its argument. A mask with one missing bit fails, and None,
            // which has no bits, is contained in any value. Add ORs the flags together.
            var both = ChallengeTypes.CompleteWithClone | ChallengeTypes.NoDeaths;
            Assert.True(both.Has(ChallengeTypes.NoDeaths));
            Assert.False(both.Has(ChallengeTypes.CompleteWithPlayer));
            Assert.False(both.Has(ChallengeTypes.CompleteWithPlayer | ChallengeTypes.NoDeaths));
            Assert.True(ChallengeTypes.CompleteWithPlayer.Has(ChallengeTypes.None));
            Assert.Equal(both, ChallengeTypes.NoDeaths.Add(ChallengeTypes.CompleteWithClone));
            // The byte-backed enum gives different results from ChallengeTypes: Has returns false
            // even for its own value, and Add throws ArgumentException.
            Assert.False(Small.One.Has(Small.One));
            Assert.Throws<System.ArgumentException>(() => Small.One.Add(Small.One));
        }

        [Fact]
        public void S2_EveryLanguageLoadsWithEveryKey()
        {
            new Harness().Start();
            LocalizationManager.Current.SwitchLanguage("en");
            var english = LocalizationManager.Current.Localize("level_thetruth");
            // The key set is taken from the English strings file and checked in every language.
            var keys = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(
                UnityEngine.Resources.Load<UnityEngine.TextAsset>("strings.en").text).Keys;

            foreach (var language in Language.Languages)
            {
                // Switching the language also writes the code into the saved config.
                LocalizationManager.Current.SwitchLanguage(language.WebApiLanguageCode);
                Assert.Equal(language.WebApiLanguageCode, Harness.Save.Config.Language);
                foreach (var key in keys)
                {
                    Assert.DoesNotContain("Failed to localize", LocalizationManager.Current.Localize(key));
                }
                // Every non-English language must translate this title differently from English.
                if (language.WebApiLanguageCode != "en") Assert.NotEqual(english, LocalizationManager.Current.Localize("level_thetruth"));
            }
        }

        [Fact]
        public void S2_AMissingKeyIsMarked()
        {
            new Harness().Start();

            // A missing key is returned as a marker string rather than an exception, which the
            // loop above searches for.
            Assert.Equal("Failed to localize: no_such_key", LocalizationManager.Current.Localize("no_such_key"));
        }

        [Fact]
        public void S2_ControllerTokensFollowTheSavedDevice()
        {
            new Harness().Start();

            // The device is read when Localize is called, so changing the config takes effect
            // without a reload. For a device with no button mapping, such as "Switch" here, the
            // controller token is left in the text as written.
            Harness.Save.Config.InputDevice = "Xbox";
            Assert.Equal("Press A to make a clone", LocalizationManager.Current.Localize("hint_clone"));
            Harness.Save.Config.InputDevice = "Keyboard";
            Assert.Equal("Move with the arrow keys", LocalizationManager.Current.Localize("hint_start"));
            Harness.Save.Config.InputDevice = "Switch";
            Assert.Equal("Press controller:clone to make a clone", LocalizationManager.Current.Localize("hint_clone"));
        }
    }
}
