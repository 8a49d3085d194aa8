/*
 * Exit trigger for a level. When a collider tagged Player or AllowExit enters, it plays the
 * victory clip at the main camera and sends a ReachedExitMessage saying how the level was
 * finished.
 */
namespace Assets.Scripts.Level
{
    using System.Linq;
    using Messages;
    using Player;
    using UnityEngine;
    using UnityEventAggregator;

    public class Exit : MonoBehaviour
    {
        public string NextLevelName;

        public AudioClip Victory;

        private void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.tag == "Player" || collider.tag == "AllowExit")
            {
                AudioSource.PlayClipAtPoint(Victory, Camera.main.transform.position);
                
                // No death is reported only if every PlayerDeath in the scene is alive; with none
                // found, All returns true.
                var players = FindObjectsOfType<PlayerDeath>();
                // A collider whose name contains Player counts as the player finishing; any other
                // allowed collider counts as a clone.
                var completedWithPlayer = collider.name.Contains("Player");

                // Got to the exit, send a message to announce/save this but do nothing
                EventAggregator.SendMessage(new ReachedExitMessage()
                {
                    CompletedWithPlayer = completedWithPlayer,
                    CompletedWithClone = !completedWithPlayer,
                    CompletedWithNoDeath = players.All(x => !x.IsDead)
                });
            }
        }
    }
}
