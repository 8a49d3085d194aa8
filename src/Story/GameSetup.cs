/*
 * JSON model of the game setup, a list of levels whose snake_case keys such as in_text map to
 * fields through JsonProperty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Assets.Scripts.Story
{
    [JsonObject]
    public class GameSetup
    {
        /// <summary>
        /// The list order is the play order: LevelManager starts at the first entry and moves to
        /// the next index after each exit.
        /// </summary>
        public List<Level> Levels;
    }
    
    [JsonObject]
    public class Level
    {
        public string Id;
        public string Name;
        public string Prefab;
        [JsonProperty("in_text")]
        public string InText;
        [JsonProperty("clones_allowed")]
        public int ClonesAllowed;
        [JsonProperty("level_hint_text")]
        public string LevelHintText;
        public ChallengeTypes Challenges;
    }
}
