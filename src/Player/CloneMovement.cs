/*
 * Replays a recorded timeline on a clone. On each physics step it advances its own clock by the
 * fixed step, asks the Timeline for the input active at that time, and passes that input's
 * velocity to the PlayerMovement on the same object. Whenever the recorded input changes, the
 * clone snaps to the recorded position, but only if the gap is under DistanceCorrectionMax and no
 * collider other than a "Player"-named one lies in between. The recorded path is drawn once into
 * the LineRenderer, which is visible only when the player-trail setting is on.
 */
using System.Linq;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.Player
{
    public class CloneMovement : MonoBehaviour
    {
        public Timeline Timeline;
        public float DistanceCorrectionMax;
        private PlayerMovement _playerMovement;
        private float _time;

        private CapturedInput _capturedInput; // current captured input.
        private bool _isLineLoaded;

        void Start()
        {
            _playerMovement = GetComponent<PlayerMovement>();

            GetComponent<LineRenderer>().enabled = Singleton<SaveGameManager>.Instance.SaveData.Config.EnablePlayerTrail;
        }

        void FixedUpdate()
        {
            // Until a PlayerMovement is found, nothing runs, not even the clock, so playback
            // starts from time zero once it is found.
            if (_playerMovement == null)
                return;

            SetLine();

            _time += Time.fixedDeltaTime;

            var previous = Timeline.GetVelocity(_time);

            // The snap happens only on the step where the input changes, so between changes the
            // clone moves by velocity alone and may drift.
            if (previous != _capturedInput)
            {
                _capturedInput = previous;

                var distance = Vector3.Distance(transform.position, previous.Position);

                if (distance < DistanceCorrectionMax && NoBlockers(distance, previous.Position))
                {
                    transform.position = previous.Position;
                }
            }

            _playerMovement.Move(previous.Velocity);
        }

        void SetLine()
        {
            if (_isLineLoaded || Timeline == null)
                return;

            var lr = GetComponent<LineRenderer>();
            // The z coordinate is dropped and Distinct removes every repeated point, not only
            // neighbouring ones.
            var positions = Timeline.Keyframes.Select(x => new Vector3(x.Position.x, x.Position.y)).Distinct().ToArray();
            lr.positionCount = positions.Length;
            lr.SetPositions(positions);
            
            _isLineLoaded = true;
        }

        private bool NoBlockers(float distance, Vector3 targetPosition)
        {
            var direction = targetPosition - transform.position;
            var allHits = Physics2D.RaycastAll(transform.position, direction, distance);
            // Hits on objects whose name starts with "Player" are ignored, so only other colliders
            // block the snap.
            return allHits
                    .Where(x => x.transform != null && !x.transform.name.StartsWith("Player"))
                    .ToArray()
                    .Length == 0;
        }
    }
}
