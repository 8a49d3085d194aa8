/*
 * Turns gameplay messages into achievement unlocks: while alive it subscribes to player-death,
 * exit-reached and new-timeline messages. Each handler calls the static AwardAchievement, which
 * only broadcasts an AchievementUnlockedMessage for whatever listens. A countdown in Update grants
 * the opened-game award once, five seconds after the component starts ticking. Deaths are also
 * counted in the save data, which is written on every death.
 */
using Assets.Scripts.Messages;
using Assets.Scripts.Story;
using Assets.Scripts.XboxIntegration;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEventAggregator;
using PlayerDiedMessage = Assets.Scripts.Messages.PlayerDiedMessage;

namespace Assets.Scripts.Managers
{
    public class AchievementManager : MonoBehaviour, IListener<PlayerDiedMessage>, IListener<ReachedExitMessage>, IListener<AddTimelineMessage>
    {
        /// <summary>
        /// Seconds left before the opened-game award; it keeps counting below zero afterwards, but
        /// the flag stops the award from firing again.
        /// </summary>
        private float _lateStartTimer = 5f;
        private bool _hasGivenOpenedGameAward;

        private void Start()
        {
            EventAggregator.Register<PlayerDiedMessage>(this);
            EventAggregator.Register<ReachedExitMessage>(this);
            EventAggregator.Register<AddTimelineMessage>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<PlayerDiedMessage>(this);
            EventAggregator.UnRegister<ReachedExitMessage>(this);
            EventAggregator.UnRegister<AddTimelineMessage>(this);
        }

        private void Update()
        {
            _lateStartTimer -= Time.deltaTime;
            if (_lateStartTimer <= 0 && !_hasGivenOpenedGameAward)
            {
                AwardAchievement(Achievements.OpenedGame);
                _hasGivenOpenedGameAward = true;
            }
        }

        /// <summary>
        /// Static so callers need no instance; every call sends a new message, including repeats of
        /// an achievement already granted.
        /// </summary>
        public static void AwardAchievement(Achievement achievement)
        {
            EventAggregator.SendMessage(new AchievementUnlockedMessage{ Achievement = achievement });
        }

        public void Handle(PlayerDiedMessage message)
        {
            // Sent on every death, not just the first.
            AwardAchievement(Achievements.FirstDeath);

            // Reads, increments and saves the stored death count on each death, so the total
            // survives restarts; e.g. a stored 99 becomes 100 here.
            var count = Singleton<SaveGameManager>.Instance.SaveData.Deaths + 1;
            Singleton<SaveGameManager>.Instance.SaveData.Deaths = count;
            Singleton<SaveGameManager>.Instance.Save();

            // Fires on the hundredth death and again on every later one.
            if (count >= 100)
            {
                AwardAchievement(Achievements.Die100);
            }
        }

        public void Handle(ReachedExitMessage message)
        {
            // Granted on every exit reached; the level-specific awards below are chosen by the
            // current level prefab name.
            AwardAchievement(Achievements.FirstSteps);

            if (LevelManager.CurrentLevelPrefab == "Decision")
            {
                // If both flags are set, the clone award wins because its branch is tested first.
                if (message.CompletedWithClone)
                {
                    AwardAchievement(Achievements.LetCloneSurvive);
                }
                else if (message.CompletedWithPlayer)
                {
                    AwardAchievement(Achievements.ZapClone);
                }
            }
            else if (LevelManager.CurrentLevelPrefab == "Suicide")
            {
                if (message.CompletedWithNoDeath)
                {
                    AwardAchievement(Achievements.SurvivedReiII);
                }
            }
            else if (LevelManager.CurrentLevelPrefab == "PushDeadBodies")
            {
                if (message.CompletedWithNoDeath)
                {
                    AwardAchievement(Achievements.SurvivedDeadBodies);
                }
            }
            else if (LevelManager.CurrentLevelPrefab == "Dangerous")
            {
                if (message.CompletedWithNoDeath)
                {
                    AwardAchievement(Achievements.SurvivedDangerous);
                }
            }
            else if (LevelManager.CurrentLevelPrefab == "TheTruth")
            {
                AwardAchievement(Achievements.GameOver);
            }
        }

        public void Handle(AddTimelineMessage message)
        {
            AwardAchievement(Achievements.FirstClone);
        }
    }
}
