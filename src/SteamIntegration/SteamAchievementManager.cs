/*
 * Subscribes to achievement-unlocked messages through the event aggregator from Start until
 * OnDestroy, but its Handle method does nothing with each message it receives.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;
using UnityEngine;

namespace Assets.Scripts.SteamIntegration
{
    public class SteamAchievementManager : MonoBehaviour, UnityEventAggregator.IListener<AchievementUnlockedMessage>
    {
        private void Start()
        {
            UnityEventAggregator.EventAggregator.Register<AchievementUnlockedMessage>(this);
        }

        private void OnDestroy()
        {
            UnityEventAggregator.EventAggregator.UnRegister<AchievementUnlockedMessage>(this);
        }

        public void Handle(AchievementUnlockedMessage message)
        {
        }
    }
}
