/*
 * Animates a power line with a second, thinner LineRenderer drawn over the authored line. This
 * strip grows or shrinks along the line's path as power charges or drains. On and Off only set a
 * transitional state. Update then moves _currentPower toward MaxPower or zero, calls the linked
 * ISwitchable's On every frame while fully powered and its Off every frame while draining, and
 * finally cuts the strip to the matching fraction of the line's length. A ResetLevelMessage
 * empties the line at once.
 */
using System.Linq;
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.Level.Interactions
{
    public class PowerLineSwitch : MonoBehaviour, IListener<ResetLevelMessage>
    {
        public float MaxPower = .5f;
        public Color OnColor;
        public Color OffColor;
        public GameObject Object;

        private ISwitchable _object;
        private PowerLineState _state;
        private float _currentPower;
        private Vector3[] _points;
        private float _maxLength;
        private LineRenderer _powerStrip;
        private LineRenderer _lr;

        /// <summary>
        ///     Called after all Awake methods of all Scripts have executed
        /// </summary>
        private void Start()
        {
            _lr = GetComponent<LineRenderer>();

            // CreatePowerStrip must run first because it fills _points, which CalculateMaxLength
            // measures. Both rely on _lr being set above.
            CreatePowerStrip();
            CalculateMaxLength();

            // Object must be assigned. If it has no ISwitchable, _object stays null and the line
            // only animates.
            _object = Object.GetComponent<ISwitchable>();

            EventAggregator.Register<ResetLevelMessage>(this);
        }

        /// <summary>
        ///     Called once every frame
        /// </summary>
        private void Update()
        {
            if (_state == PowerLineState.PoweringOn)
            {
                // Dividing by _maxLength makes the strip advance at a constant world speed of
                // 5/MaxPower units per second (10 with the default 0.5). A 4-unit line therefore
                // fills in 0.4 seconds.
                _currentPower = Mathf.Min(_currentPower + Time.deltaTime / _maxLength * 5,
                    MaxPower);

                // The Min clamp above makes this exact comparison become true.
                if (_currentPower == MaxPower)
                {
                    _state = PowerLineState.On;
                }
            }
            else if (_state == PowerLineState.PoweringOff)
            {
                // While draining, the target is told Off every frame, before power reaches zero.
                if (_object != null)
                {
                    _object.Off(gameObject);
                }

                _currentPower = Mathf.Max(_currentPower - Time.deltaTime / _maxLength * 5,
                    0);

                if (_currentPower == 0)
                {
                    _state = PowerLineState.Off;
                }
            }

            // On is repeated every frame while powered. The ISwitchable classes here ignore a
            // source they already hold.
            if (_state == PowerLineState.On
                && _object != null)
            {
                _object.On(gameObject);
            }

            SetPowerLineLength();
        }

        private void CreatePowerStrip()
        {
            // The strip is a child object that shares the line's material and is drawn above it
            // through sortingOrder. It uses world space so the computed world points can be set
            // directly.
            _powerStrip = new GameObject("Power").AddComponent<LineRenderer>();
            _powerStrip.material = _lr.material;
            _powerStrip.transform.parent = transform;

            _powerStrip.widthMultiplier = 0.05f;
            _powerStrip.startColor = _powerStrip.endColor = OnColor;
            _powerStrip.sortingOrder = 1;
            _powerStrip.positionCount = _lr.positionCount;

            _powerStrip.useWorldSpace = true;

            _powerStrip.transform.localPosition = Vector3.zero;

            // The authored positions are copied here so that CalculateMaxLength can measure them.
            _points = new Vector3[_lr.positionCount];
            _lr.GetPositions(_points);
        }

        /// <summary>
        /// Sums segment lengths in world space, where the strip is cut. A line with under two
        /// points gives zero, which makes the power rate divide by zero.
        /// </summary>
        private void CalculateMaxLength()
        {
            _points = ToWorldSpace(_points);
            for (int i = 0; i < _points.Length - 1; i++)
            {
                _maxLength += Vector3.Distance(_points[i], _points[i + 1]);
            }
        }

        private Vector3[] ToWorldSpace(Vector3[] points)
        {
            // Local positions are converted through the line's transform. For a world-space line
            // the same array is returned unchanged.
            return _lr.useWorldSpace ? points : points.Select(x => _lr.transform.TransformPoint(x)).ToArray();
        }

        private void SetPowerLineLength()
        {
            // Positions are reread every frame, so the strip follows the line if its points or
            // transform change.
            _points = new Vector3[_lr.positionCount];
            _lr.GetPositions(_points);
            _points = ToWorldSpace(_points);

            float currentLength = 0;
            // This is the length to draw. With _maxLength 6 and power at half of MaxPower, 3 units
            // are drawn.
            float Length = _maxLength * _currentPower / MaxPower;

            for (int i = 1; i < _points.Length; i++)
            {
                // At zero power every point collapses onto the first, which hides the strip.
                if (Length == 0)
                {
                    _points[i] = _points[0];
                }
                else if (i == _points.Length - 1)
                {
                    // Reaching here means every earlier segment fits. MoveTowards never
                    // overshoots, so at full power the last point lands exactly on the line's end.
                    _points[i] = Vector3.MoveTowards(_points[i - 1], _points[i], Length - currentLength);
                }
                else
                {
                    float subLength = Vector3.Distance(_points[i - 1], _points[i]);
                    float previousLength = currentLength;
                    currentLength = currentLength + subLength;

                    // Once the running total passes the target, the cut point goes inside this
                    // segment. Every later point is moved onto it, giving the rest of the strip
                    // zero length.
                    if (currentLength >= Length)
                    {
                        // For segments 2, 4 and 1 with Length 3: at i=2, previousLength is 2 and
                        // the total is 6, so the fraction is 0.25 and the cut lies 1 unit along
                        // the second segment.
                        float fractionOfSegment = (Length - previousLength) / subLength;
                        Vector3 cutPoint = Vector3.MoveTowards(_points[i - 1], _points[i],
                            subLength * fractionOfSegment);

                        for (int j = i; j < _points.Length; j++)
                        {
                            _points[j] = cutPoint;
                        }

                        break;
                    }
                }
            }

            _powerStrip.SetPositions(_points);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<ResetLevelMessage>(this);
        }

        /// <summary>
        /// Switch classes call On and Off. These only change the state; Update does the gradual
        /// charging and draining.
        /// </summary>
        public void On()
        {
            _state = PowerLineState.PoweringOn;
        }

        public void Off()
        {
            _state = PowerLineState.PoweringOff;
        }

        /// <summary>
        /// Reset drops power to zero at once instead of draining. The PoweringOff state makes the
        /// next Update tell the target Off and then settle in Off.
        /// </summary>
        public void Handle(ResetLevelMessage message)
        {
            Off();
            _currentPower = 0;
        }
    }
}
