/*
 * Keeps a per-id record of completed challenge types, loaded from FileBasedPrefs as JSON when
 * Current first creates the instance and rewritten in full after every Add.
 */
using System.Collections.Generic;
using Assets.Plugins.FileBasedPrefs;
using Assets.Scripts.Extensions;
using Assets.Scripts.Story;
using Newtonsoft.Json;

namespace Assets.Scripts.Managers
{
    public class ChallengeManager
    {
        private static ChallengeManager _current;
        public static ChallengeManager Current
        {
            get { return _current ?? (_current = new ChallengeManager()); }
        }

        private readonly Dictionary<string, ChallengeTypes> _completedChallenges;
        public ChallengeManager()
        {
            var prefs = FileBasedPrefs.GetString("CompletedChallenges", "");
            // A null deserialization result falls back to an empty dictionary, so a first run with
            // nothing stored still works.
            _completedChallenges = JsonConvert.DeserializeObject<Dictionary<string, ChallengeTypes>>(prefs) ?? new Dictionary<string, ChallengeTypes>();
        }

        public bool HasChallenge(string id, ChallengeTypes challenge)
        {
            return _completedChallenges.ContainsKey(id) && _completedChallenges[id].Has(challenge);
        }

        public void Add(string id, ChallengeTypes challenge)
        {
            if (_completedChallenges.ContainsKey(id))
            {
                // Merges the new challenge into the existing value with the Add extension rather
                // than replacing it.
                _completedChallenges[id] = _completedChallenges[id].Add(challenge);
            }
            else
            {
                _completedChallenges[id] = challenge;
            }

            FileBasedPrefs.SetString("CompletedChallenges", JsonConvert.SerializeObject(_completedChallenges));
        }
    }
}
