/*
 * Drives a clone that wanders at random inside a rectangle and shows help text, until a door
 * switch turns on or it reaches world x 2 or more, after which it walks to the exit and shows
 * thank-you text. Update reads state set in Start and finds the door lazily by name on its first
 * frames. It then picks the freed or patrolling branch each frame. Both branches call
 * SpawnMessage, which shares a countdown timer with Update. Each message is made from a prefab
 * loaded from Resources and parented to the clone.
 */
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using Assets.Scripts.Level.Interactions;
using Assets.Scripts.Player;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This cs file might seem set up like it's valid code before a Scriptable Object
/// or variation system could be developed, BUT IT IS NOT.
///
/// <para/>This cs file was only set up to support 1 level (level_CloneReflectionAndStuff)
/// and thus only adapts to said level.
/// </summary>
namespace Assets.Scripts.Enemies
{
    public class WeirdlySpecificCloneAIForThatOneLevel : MonoBehaviour
    {
        /// <summary>
        /// Only entries 0 and 1 are read, as opposite corners of the patrol rectangle; their z
        /// values are ignored.
        /// </summary>
        public List<Vector3> PatrolPoints;
        public GameObject Exit;

        private PlayerDeath _pd;

        private MoveSwitch _door;
        /// <summary>
        /// Seconds to wait at a reached point before moving on; it starts at 1, so the first move
        /// waits too.
        /// </summary>
        private float _delayTime = 1f;
        private Vector3 _dest;
        private Vector3 _exitDest;

        private GameObject _message;
        private GameObject _lastMessage;
        private bool _justFreed;
        /// <summary>
        /// Starts at 0 and is counted down every frame, even before the door is found, so a message
        /// appears as soon as a branch calls SpawnMessage.
        /// </summary>
        private float _messageSpawnDelay;
        string _previousMessage = string.Empty;

        private List<string> _helpMessages = new List<string>
        {
            "clone_help_1",
            "clone_help_2",
            "clone_help_3",
            "clone_help_4",
            "clone_help_5",
            "clone_help_6"
        };
        private List<string> _savedMessages = new List<string>
        {
            "clone_save_1",
            "clone_save_2"
        };

        private void Start()
        {
            _pd = GetComponent<PlayerDeath>();
            _dest = transform.localPosition;
            _exitDest = Exit.transform.localPosition;
            _message = Resources.Load<GameObject>("Prefabs/Objects/InLevelText");
        }

        private void Update()
        {
            // A dead clone stops moving, and its message timer stops as well.
            if (_pd.IsDead) return;

            _messageSpawnDelay -= Time.deltaTime;

            if (_door == null)
            {
                _door = GameObject.Find("Door").GetComponent<MoveSwitch>();
                // Skips the rest of this frame once the door has been looked up.
                return;
            }

            if (_door.IsOn || transform.position.x >= 2)
            {
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, _exitDest, 2 * Time.deltaTime);

                if(!_justFreed)
                {
                    _justFreed = true;
                    Destroy(_lastMessage);
                    // A negative delay makes the SpawnMessage call below show a saved message in
                    // this same frame.
                    _messageSpawnDelay = -1;
                }

                SpawnMessage(true);

                return;
            }

            _justFreed = false;

            _delayTime -= Time.deltaTime;
            // Exact equality works because MoveTowards lands exactly on its target. _dest starts
            // at the spawn position, so the first frame picks a point.
            if (transform.localPosition == _dest)
            {
                Vector3 tl = PatrolPoints[0];
                Vector3 br = PatrolPoints[1];
                // With corners (-3, 2) and (1, -1), x is drawn between -3 and 1 and y between 2
                // and -1, while z becomes 0.
                _dest = new Vector3(Random.Range(tl.x, br.x), Random.Range(tl.y, br.y));
                _delayTime = 1;
            }

            // Help messages keep appearing while the clone waits at a point.
            SpawnMessage(false);

            if (_delayTime > 0) return;
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, _dest, 1 * Time.deltaTime);
        }

        /// <summary>
        /// This is an impromptu first draft solution.
        /// </summary>
        /// <param name="isFree"></param>
        private void SpawnMessage(bool isFree)
        {
            // Spawns at most one message every 2 seconds.
            if (_messageSpawnDelay < 0)
            {
                _messageSpawnDelay = 2.0f;

                var message = isFree ? _savedMessages.Random(_previousMessage) : _helpMessages.Random(_previousMessage);
                _previousMessage = message;

                var newitem = Instantiate(_message);
                newitem.transform.position = transform.position;
                newitem.GetComponentInChildren<Text>().text = message;
                // The message is placed in world space first, then parented so it follows the
                // clone.
                newitem.transform.SetParent(transform);
                _lastMessage = newitem;
            }
        }
    }
}
