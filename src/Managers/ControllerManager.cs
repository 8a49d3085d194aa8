/*
 * Drives gamepad vibration from game messages: deaths, new timelines and level resets each request
 * a rumble strength. Update decays the tracked strength by one unit per second until it reaches
 * zero, then switches the motors off. Continuous-rumble messages pause and resume that decay. The
 * pad is only written in SetRumble, so during decay it keeps the last strength sent.
 */
using Assets.Scripts.Messages;
using Assets.Scripts.Messages.Controller;
using UnityEngine;
using UnityEventAggregator;
using XInputDotNetPure;
using DisableContinuousRumbleMessage = Assets.Scripts.Messages.Controller.DisableContinuousRumbleMessage;
using EnableContinuousRumbleMessage = Assets.Scripts.Messages.Controller.EnableContinuousRumbleMessage;

namespace Assets.Scripts.Managers
{
    public class ControllerManager : MonoBehaviour, IListener<Messages.PlayerDiedMessage>, IListener<AddTimelineMessage>, IListener<ResetLevelMessage>, IListener<EnableContinuousRumbleMessage>, IListener<DisableContinuousRumbleMessage>
    {
        private const float _rumbleLowerAmount = 1f;
        /// <summary>
        /// Current tracked strength; SetRumble only raises it and Update only lowers it.
        /// </summary>
        private float _rumbleAmount;
        private bool _isContinuous;

        void Start()
        {
            EventAggregator.Register<Messages.PlayerDiedMessage>(this);
            EventAggregator.Register<AddTimelineMessage>(this);
            EventAggregator.Register<ResetLevelMessage>(this);
            EventAggregator.Register<EnableContinuousRumbleMessage>(this);
            EventAggregator.Register<DisableContinuousRumbleMessage>(this);
        }

        void OnDestroy()
        {
            EventAggregator.UnRegister<Messages.PlayerDiedMessage>(this);
            EventAggregator.UnRegister<AddTimelineMessage>(this);
            EventAggregator.UnRegister<ResetLevelMessage>(this);
            EventAggregator.UnRegister<EnableContinuousRumbleMessage>(this);
            EventAggregator.UnRegister<DisableContinuousRumbleMessage>(this);
        }

        void Update()
        {
            // While continuous mode is on, the strength stays frozen, so the pad keeps vibrating
            // until a disable message lets decay resume.
            if (!_isContinuous)
            {
                var wasRumbling = _rumbleAmount > 0;
                _rumbleAmount -= _rumbleLowerAmount * Time.deltaTime;
                if (_rumbleAmount < 0)
                {
                    _rumbleAmount = 0;
                }

                // Stops the motors only on the frame the strength first reaches zero; e.g. a
                // death's 0.35 runs out after about 0.35 seconds.
                if (wasRumbling && _rumbleAmount == 0)
                {
                    SetRumble(0);
                }
            }
        }

        void SetRumble(float amt)
        {
            // With vibration disabled the amount is not raised either, and only the stop is sent to
            // the pad.
            if (Singleton<SaveGameManager>.Instance.SaveData.Config.DisableVibration && amt > 0)
            {
                return;
            }

            // Takes the larger of the current and requested strength, then writes it to both
            // motors of pad 0; a 0.15 request while 0.2 remains rewrites the pad at 0.2.
            if (_rumbleAmount < amt)
            {
                _rumbleAmount = amt;
            }
            GamePad.SetVibration(0, _rumbleAmount, _rumbleAmount);
        }

        public void Handle(Messages.PlayerDiedMessage message)
        {
            SetRumble(.35f);
        }

        public void Handle(AddTimelineMessage message)
        {
            SetRumble(.15f);
        }

        public void Handle(ResetLevelMessage message)
        {
            SetRumble(.15f);
        }

        public void Handle(EnableContinuousRumbleMessage message)
        {
            _isContinuous = true;
        }

        public void Handle(DisableContinuousRumbleMessage message)
        {
            _isContinuous = false;
        }
    }
}
