/*
 * Reads player input each physics step, drives PlayerMovement with it and records it into a
 * Timeline of keyframes that is drawn as a trail. Recording begins on the first non-zero input, or
 * a frame after startup if any CloneMovement exists. The Clone button hands every KeyboardInput's
 * timeline to listeners and resets this player. Restart clears the timelines and resets. MainMenu
 * fades out and loads the menu scene.
 */
using System;
using System.Linq;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;
using Assets.Scripts.Messages.Fade;
using Assets.Scripts.Messages.UI;
using Assets.Scripts.Models;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEventAggregator;

namespace Assets.Scripts.Player
{
    public class KeyboardInput : MonoBehaviour
    {
        private PlayerMovement _playerMovement;
        private Timeline _timeline;
        private Vector2 _lastVelocity;
        private float _time;
        private float _timeSinceLastKeyframe;
        private LineRenderer _lineRenderer;

        private AudioClip _cloneSound;
        private AudioClip _cannotCloneSound;
        private AudioClip _restartSound;

        /// <summary>
        /// Gates the time counters; once set it is never cleared here, so resets keep recording.
        /// </summary>
        private bool _startRecording;

        private void Start()
        {
            _playerMovement = GetComponent<PlayerMovement>();
            _timeline = new Timeline(transform.position);
            _lineRenderer = GetComponent<LineRenderer>();
            _lineRenderer.enabled = Singleton<SaveGameManager>.Instance.SaveData.Config.EnablePlayerTrail;

            _cloneSound = Resources.Load<AudioClip>("Sounds/Clone");
            _cannotCloneSound = Resources.Load<AudioClip>("Sounds/CannotClone");
            _restartSound = Resources.Load<AudioClip>("Sounds/Restart");

            StartCoroutine(LateStart());
        }

        public Timeline GetTimeline()
        {
            return _timeline;
        }
        
        private System.Collections.IEnumerator LateStart()
        {
            // Waiting one frame lets objects created during this frame's start-up be counted.
            yield return new WaitForSeconds(0);

            _startRecording = FindObjectsOfType<CloneMovement>().Any();
        }

        private void FixedUpdate()
        {
            if (_startRecording)
            {
                _time += Time.fixedDeltaTime;
                _timeSinceLastKeyframe += Time.fixedDeltaTime;
            }

            // Fetched every step because PlayerDeath.Kill destroys this component; afterwards the
            // lookup yields null and Movement stops moving the player.
            _playerMovement = GetComponent<PlayerMovement>();
            Movement();
        }

        private void Update()
        {
            Clone();
            Exit();
        }

        private void Exit()
        {
            if (CnInputManager.GetButtonDown("MainMenu"))
            {
                EventAggregator.SendMessage(new FadeMessage
                {
                    Callback = () => SceneManager.LoadScene("MainMenu"),
                    FadeType = FadeType.Out
                });
            }
        }

        private void Clone()
        {
            if (CnInputManager.GetButtonDown("Clone"))
            {
                // Only clone if there is room
                if (CanClone())
                {
                    // The timelines are gathered before ResetPlayer replaces this one, so the
                    // message keeps the just-recorded keyframes.
                    EventAggregator.SendMessage(new AddTimelineMessage(FindObjectsOfType<KeyboardInput>().Select(x => x.GetTimeline()).ToArray()));
                    ResetPlayer();

                    AudioSource.PlayClipAtPoint(_cloneSound, transform.position);
                }
                else
                {
                    AudioSource.PlayClipAtPoint(_cannotCloneSound, transform.position);
                }
            }

            if (CnInputManager.GetButtonDown("Restart"))
            {
                EventAggregator.SendMessage(new ClearTimelineMessage());
                ResetPlayer();
                EventAggregator.SendMessage(new GlitchScreenMessage());

                AudioSource.PlayClipAtPoint(_restartSound, transform.position);
            }
        }

        private bool CanClone()
        {
            // One tagged object is subtracted before comparing; e.g. with ClonesAllowed 2, three
            // tagged objects give 2 < 2, so cloning is refused.
            return (GameObject.FindGameObjectsWithTag("Player").Length - 1) < LevelPropertiesManager.ClonesAllowed;
        }

        private void ResetPlayer()
        {
            EventAggregator.SendMessage(new ResetPlayerPositionMessage());
            EventAggregator.SendMessage(new ResetLevelMessage());
            // The new timeline starts from the first keyframe's position, so the original spawn
            // point carries through any number of resets.
            _timeline = new Timeline(_timeline.Keyframes[0].Position);
            _time = 0;
            _lineRenderer.positionCount = 0;
        }

        private void Movement()
        {
            var Horizontal = CnInputManager.GetAxisRaw("Horizontal");
            var Vertical = CnInputManager.GetAxisRaw("Vertical");
            var velocity = new Vector2(Horizontal, Vertical);

            if (velocity != Vector2.zero && !_startRecording)
            {
                _startRecording = true;
                EventAggregator.SendMessage(new StartRecordingMessage());
            }

            // A keyframe is added when either axis changes by more than 0.1, as in going from
            // (0,0) to (1,0), or when more than 0.05 s of recorded time has passed.
            if (Math.Abs(_lastVelocity.x - velocity.x) > 0.1f ||
                Math.Abs(_lastVelocity.y - velocity.y) > 0.1f ||
                _timeSinceLastKeyframe > 0.05f)
            {
                _timeSinceLastKeyframe = 0;
                // The position is taken before this step's Move is applied.
                _timeline.AddKeyframe(_time, velocity, transform.position);

                // Update trail
                var positions = _timeline.Keyframes.Select(frame => new Vector3(frame.Position.x, frame.Position.y)).Distinct().ToArray();
                // Distinct drops every repeated point, so idle keyframes at one spot add no trail
                // vertices.
                _lineRenderer.positionCount = positions.Length;
                _lineRenderer.SetPositions(positions);
            }

            if (_playerMovement != null)
            {
                _playerMovement.Move(velocity);
            }
            _lastVelocity = velocity;
        }
    }
}
