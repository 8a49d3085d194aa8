namespace Assets.Scripts.Level.Lasers
{
    using System.Linq;
    using Player;
    using UnityEngine;

    /// <summary>
    /// Casts a beam along its facing each frame. The beam stops at the first solid collider, and a
    /// PlayerDeath there is killed, so a dead body blocks the beam.
    /// </summary>
    public class LaserEmitter : MonoBehaviour
    {
        public float MaxDistance = 100f;

        private LineRenderer _line;
        private Collider2D _collider;

        private void Start()
        {
            _line = GetComponent<LineRenderer>();
            _collider = GetComponent<Collider2D>();
        }

        private void Update()
        {
            var origin = transform.position;
            var direction = transform.right;
            var hit = Physics2D.RaycastAll(origin, direction, MaxDistance)
                .FirstOrDefault(x => !x.collider.isTrigger && x.collider != _collider);
            var end = hit.collider != null ? (Vector3)hit.point : origin + direction * MaxDistance;

            _line.positionCount = 2;
            _line.SetPosition(0, origin);
            _line.SetPosition(1, end);

            if (hit.collider != null)
            {
                var death = hit.collider.GetComponent<PlayerDeath>();
                if (death != null)
                {
                    death.Kill();
                }
            }
        }
    }
}
