/*
 * Remembers the SpriteRenderer's sprite at Start and puts it back on each ResetLevelMessage,
 * undoing sprite swaps made during play.
 */
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.Level.Interactions
{
    public class ResetableSprite : MonoBehaviour, IListener<ResetLevelMessage>
    {
        private Sprite _originalSprite;
        private SpriteRenderer _spriteRenderer;

        private void Start()
        {
            EventAggregator.Register<ResetLevelMessage>(this);

            // A SpriteRenderer must be on the same object. The sprite captured here is the one
            // restored.
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _originalSprite = _spriteRenderer.sprite;
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<ResetLevelMessage>(this);
        }

        public void Handle(ResetLevelMessage message)
        {
            _spriteRenderer.sprite = _originalSprite;
        }
    }
}
