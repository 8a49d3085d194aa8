/*
 * Spawns a player from the Prefabs/Player resource at this object's position when the level starts
 * and on every ResetPlayerPositionMessage. In the editor it draws a green square to mark the spot.
 */
namespace Assets.Scripts.Level
{
    using Messages;
    using UnityEngine;
    using UnityEventAggregator;

    public class Spawner : MonoBehaviour, IListener<ResetPlayerPositionMessage>
    {
        private GameObject _player;

        private void Start()
        {
            // The first player is spawned directly, before registering, so the start needs no
            // message.
            Handle(new ResetPlayerPositionMessage());
            EventAggregator.Register<ResetPlayerPositionMessage>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<ResetPlayerPositionMessage>(this);
        }

        public void Handle(ResetPlayerPositionMessage message)
        {
            // Each call creates a new player without removing the earlier one here; only the
            // latest is kept in _player.
            _player = (GameObject)Instantiate(Resources.Load("Prefabs/Player"));
            _player.transform.position = transform.position;
        }

        void OnDrawGizmos()
        {
            // The gizmo is a 0.3-unit square centred on the spawner, drawn as four edges.
            Vector3 horizontal = new Vector3(0.15f, 0, 0);
            Vector3 vertical = new Vector3(0, 0.15f, 0);
            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position - horizontal - vertical, transform.position + horizontal - vertical);
            Gizmos.DrawLine(transform.position + horizontal - vertical, transform.position + horizontal + vertical);
            Gizmos.DrawLine(transform.position + horizontal + vertical, transform.position - horizontal + vertical);
            Gizmos.DrawLine(transform.position - horizontal + vertical, transform.position - horizontal - vertical);
        }
    }
}
