/*
 * Runs a short screen glitch on the attached AnalogGlitch whenever a GlitchScreenMessage arrives,
 * then lets it fade away. Handle sets jitter and drift to 0.3, and each frame Update lowers both
 * and turns the effect off once jitter reaches zero.
 */
using Assets.Scripts.Messages.UI;
using Kino;
using System;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.UI.MainMenu
{
    [RequireComponent(typeof(AnalogGlitch))]
    public class GlitchListener : MonoBehaviour, IListener<GlitchScreenMessage>
    {
        public float DecreaseSpeed = 3f;
        private AnalogGlitch _glitch;

        // Use this for initialization
        private void Start()
        {
            EventAggregator.Register<GlitchScreenMessage>(this);
            _glitch = GetComponent<AnalogGlitch>();
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<GlitchScreenMessage>(this);
        }

        // Update is called once per frame
        private void Update ()
        {
            // Both values drop by DecreaseSpeed per second. At the default 3, a value of 0.3
            // reaches zero after 0.1 s, and Math.Max stops it going negative.
            var delta = DecreaseSpeed * Time.deltaTime;
            _glitch.scanLineJitter = Math.Max(0, _glitch.scanLineJitter - delta);
            _glitch.colorDrift = Math.Max(0, _glitch.colorDrift - delta);

            // Only scanLineJitter decides whether the effect is on. colorDrift starts at the same
            // value in Handle and falls at the same rate, so both reach zero together.
            if (_glitch.scanLineJitter == 0)
            {
                _glitch.enabled = false;
            }
            else if (!_glitch.enabled && _glitch.scanLineJitter > 0)
            {
                _glitch.enabled = true;
            }
        }

        public void Handle(GlitchScreenMessage message)
        {
            _glitch.scanLineJitter = 0.3f;
            _glitch.colorDrift = 0.3f;
        }
    }
}
