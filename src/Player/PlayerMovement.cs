/*
 * Applies input to a Rigidbody2D with acceleration, a speed cap and friction. It also moves a
 * faint child sprite in the input direction, and that sprite grows more opaque as its offset
 * grows. Start builds the child and swaps in colorblind sprites when the save config asks for
 * them.
 */
using Assets.Scripts.Managers;
using UnityEngine;

namespace Assets.Scripts.Player
{
    public class PlayerMovement : MonoBehaviour
    {
        public float MaxSpeed = 5f;
        public float Acceleration = 0.7f;
        public float Friction = 0.9f;

        private Rigidbody2D _rigidbody;
        private GameObject _direction;

        private void Start()
        {
            _rigidbody = GetComponent<Rigidbody2D>();
            _direction = new GameObject("Direction");
            _direction.transform.parent = transform; 
            _direction.transform.localPosition = Vector3.zero;

            var light = Resources.Load<Sprite>("Images/UI/MainMenu/Bokeh");
            var directionSprite = _direction.AddComponent<SpriteRenderer>();
            directionSprite.sprite = light;
            directionSprite.color = new Color(1, 1, 1, 0);
            _direction.transform.localScale = Vector3.one * 0.1f;
            directionSprite.sortingLayerName = "Player";
            directionSprite.sortingOrder = transform.GetComponent<SpriteRenderer>().sortingOrder+1;

            if (Singleton<SaveGameManager>.Instance.SaveData.Config.EnableColorblindMode)
            {
                var sprite = GetComponent<SpriteRenderer>();
                // A sprite named "Player" gets the player variant; any other name gets the clone
                // one.
                var colorblindSprite = Resources.Load<Sprite>(sprite.sprite.name == "Player"
                    ? "Images/Player-Colorblind"
                    : "Images/Clone-Colorblind");
                sprite.sprite = colorblindSprite;
            }
        }

        public void Move(Vector2 velocity)
        {
            // Calls arriving before Start has fetched the rigidbody do nothing.
            if (_rigidbody == null)
                return;

            var force = velocity * Acceleration;
            if (force.magnitude == 0)
            {
                // With no input the speed shrinks by Friction per call, e.g. 5, 4.5, 4.05.
                _rigidbody.velocity *= Friction;
            }
            else
            {
                // From rest, full input adds 0.7 per call and reaches the 5 cap on the eighth
                // call.
                _rigidbody.velocity = Vector2.ClampMagnitude(_rigidbody.velocity + force, MaxSpeed);
            }
            
            var xYVelocity = Vector3.zero;
            // The smoothing velocity starts at zero on each call, so damping restarts every step.
            // The target is 0.2 × force, 0.14 units for full input, which gives an alpha of up to
            // about 0.56.
            _direction.transform.localPosition = Vector3.SmoothDamp(_direction.transform.localPosition, force * 0.2f, ref xYVelocity, 0.05f);
            _direction.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, _direction.transform.localPosition.magnitude * 4);
        }
    }
}
