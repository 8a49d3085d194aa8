/*
 * A persistent singleton that takes achievement-unlocked messages; its handler takes no action.
 */
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.XboxIntegration
{
	public class XboxManager : Singleton<XboxManager>, IListener<AchievementUnlockedMessage>
	{
		public void Handle(AchievementUnlockedMessage message)
		{
		}
	}
}
