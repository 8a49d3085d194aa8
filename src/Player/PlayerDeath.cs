/*
 * Turns its object into a dead body once. Kill swaps the sprite, removes movement, stops the body
 * and broadcasts a PlayerDiedMessage. A level reset clears the dead flag.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.Player
{
    public class PlayerDeath : MonoBehaviour, IListener<ResetLevelMessage>
    {
        [HideInInspector]
        public bool IsDead;

        private Sprite _deadSprite;

        private void Start()
        {
            var spriteName = Singleton<SaveGameManager>.Instance.SaveData.Config.EnableColorblindMode ? "Images/PlayerShocked-Colorblind" : "Images/PlayerShocked";
            _deadSprite = Resources.Load<Sprite>(spriteName);
            
            EventAggregator.Register<ResetLevelMessage>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<ResetLevelMessage>(this);
        }

        public void Kill()
        {
            // Guards against repeat kills, so the death message and the death count fire once
            // until a ResetLevelMessage clears the flag.
            if (IsDead) return;

            gameObject.GetComponent<SpriteRenderer>().sprite = _deadSprite;
            Destroy(GetComponent<PlayerMovement>());
            GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            // Zero velocity plus drag 99 keeps the body almost still afterwards.
            GetComponent<Rigidbody2D>().drag = 99;
            gameObject.layer = 0; // Default
            
            if (transform.childCount > 0)
            {
                Destroy(transform.GetChild(0).gameObject);
            }

            IsDead = true;
            EventAggregator.SendMessage(new PlayerDiedMessage());
        }

        /// <summary>
        /// Only the flag is reset; the sprite, movement and layer changes from Kill stay as they
        /// are.
        /// </summary>
        public void Handle(ResetLevelMessage message)
        {
            IsDead = false;
        }
    }
}
