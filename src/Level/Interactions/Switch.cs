/*
 * A trigger pad that, when entered while ready, powers its PowerLines for TimeOn seconds. It then
 * turns them off and waits ChargePeriod seconds before it can fire again. Update counts down
 * _timeRemaining and moves between On, Recharging and Off. The light shades from green to red
 * while on, shows red when ready and is hidden while recharging. ResetLevelMessage turns the lines
 * off and makes the pad ready again at once.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.Level.Interactions
{
    public class Switch : MonoBehaviour, IListener<ResetLevelMessage>
    {
        public float TimeOn = 1f;
        public float ChargePeriod = 5f;

        public List<Transform> PowerLines;
        public Sprite On;
        public Sprite Off;
        public SpriteRenderer SwitchImage;
        public SpriteRenderer LightImage;
        public AudioClip OnSound;
        public AudioClip OffSound;

        /// <summary>
        /// These are the light colours: green just after switching on, red when ready, and fully
        /// transparent while recharging.
        /// </summary>
        private readonly Color _green = new Color(.51f, .79f, .61f, 1f);
        private readonly Color _red = new Color(.96f, .6f, .62f, 1f);
        private readonly Color _none = new Color(0, 0, 0, 0);
        /// <summary>
        /// Holds the objects currently inside the trigger. Destroyed ones are dropped at the start
        /// of each Update.
        /// </summary>
        private List<GameObject> _colliders;
        private SwitchState _switchState;
        private float _timeRemaining;
        private AudioSource _audioSource;

        /// <summary>
        ///     Called after all Awake methods of all Scripts have executed
        /// </summary>
        private void Start()
        {
            _colliders = new List<GameObject>();
            EventAggregator.Register<ResetLevelMessage>(this);

            _switchState = SwitchState.Off;
            _audioSource = GetComponent<AudioSource>();
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<ResetLevelMessage>(this);
        }

        /// <summary>
        ///     Called once every frame
        /// </summary>
        private void Update()
        {
            _colliders = _colliders.Where(x => x != null).ToList();

            // The timer keeps decreasing in every state. Entering the trigger while ready resets
            // it to TimeOn.
            _timeRemaining -= Time.deltaTime;

            // After TimeOn seconds the lines are cut and the charge wait begins. With the
            // defaults, that is 1 second on, then 5 seconds before the pad reacts again.
            if (_timeRemaining <= 0 && _switchState == SwitchState.On)
            {
                TurnOff();

                _timeRemaining = ChargePeriod;
                _switchState = SwitchState.Recharging;
            }
            else if (_switchState == SwitchState.Recharging && _timeRemaining <= 0)
            {
                // Recharging ends when the timer runs out a second time; only after that can a
                // trigger entry fire again.
                _switchState = SwitchState.Off;
            }

            if (_switchState == SwitchState.On)
            {
                // This is the fraction of on time elapsed. Halfway through a 1-second TimeOn, the
                // light is midway between green and red.
                LightImage.color = Color.Lerp(_green, _red, (TimeOn - _timeRemaining) / TimeOn);
            }
            else if (_switchState == SwitchState.Off)
            {
                LightImage.color = _red;
            }
            else
            {
                LightImage.color = _none;
            }
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            _colliders.Add(collider.gameObject);

            // Entries while On or Recharging are recorded but do not retrigger the pad or extend
            // the timer.
            if (_switchState == SwitchState.Off)
            {
                _switchState = SwitchState.On;
                _timeRemaining = TimeOn;

                PowerLines.ForEach(p => p.GetComponent<PowerLineSwitch>().On());

                SwitchImage.sprite = On;

                _audioSource.clip = OnSound;
                _audioSource.Play();
            }
        }

        /// <summary>
        /// Forwards On to the transform's ISwitchable with this switch as the source. Transforms
        /// without one are skipped.
        /// </summary>
        private void SafeOn(Transform x)
        {
            var switchable = x.GetComponent<ISwitchable>();
            if (switchable != null)
            {
                switchable.On(gameObject);
            }
        }

        /// <summary>
        /// Remove does nothing for an object that was never recorded.
        /// </summary>
        private void OnTriggerExit2D(Collider2D collider)
        {
            _colliders.Remove(collider.gameObject);
        }

        private void TurnOff()
        {
            // PowerLineSwitch.Off only starts draining, so the lines retract over the following
            // frames.
            PowerLines.ForEach(p => p.GetComponent<PowerLineSwitch>().Off());

            SwitchImage.sprite = Off;

            _switchState = SwitchState.Recharging;

            _audioSource.clip = OffSound;
            _audioSource.Play();
        }

        private void SafeOff(Transform x)
        {
            var switchable = x.GetComponent<ISwitchable>();
            if (switchable != null)
            {
                switchable.Off(gameObject);
            }
        }

        /// <summary>
        /// Reset zeroes the timer and sets Off directly, skipping the recharge wait, so the next
        /// trigger entry fires the pad. No Off sound plays, and the light turns red on the next
        /// Update.
        /// </summary>
        public void Handle(ResetLevelMessage message)
        {
            _timeRemaining = 0;
            PowerLines.ForEach(p => p.GetComponent<PowerLineSwitch>().Off());

            SwitchImage.sprite = Off;

            _switchState = SwitchState.Off;
        }
    }
}
