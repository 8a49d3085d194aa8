/*
 * MonoBehaviour components for level and menu UI, most of which react to EventAggregator messages,
 * registering on startup and unregistering in OnDestroy so destroyed objects stop receiving them.
 * GuiFader is the shared alpha driver: it hides its graphics on Awake, moves one fade value toward
 * 1 or 0 while fading, and runs a callback on arrival; InLevelText and LevelName chain fade-in and
 * fade-out through those callbacks. Level messages reset and run the timer, set the hint and name,
 * and hide or show level UI. Other components drive a save spinner, a menu scroll position and a
 * small idle sway.
 */
using System.Linq;
using Assets.Scripts.Extensions;
using Assets.Scripts.Level;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;
using Assets.Scripts.Messages.Story;
using Assets.Scripts.Messages.UI;
using Assets.Scripts.UI;
using Assets.Scripts.UI.MainMenu;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Holds one fade value in 0..1 shared by every collected graphic; FadeIn and FadeOut only set
    /// direction and callback, while Update steps the value and writes it back as alpha.
    /// </summary>
    public class GuiFader : MonoBehaviour
    {
        private System.Collections.Generic.List<UnityEngine.UI.Graphic> _graphics;
        private CanvasRenderer _canvasRenderer;
        private System.Collections.Generic.List<SpriteRenderer> _sr;
        private float _currentFade;
        private bool _isFadingIn;
        private bool _isFadingOut;
        private System.Action _callback;
        private bool _destroyAfterFading;

        private void Awake()
        {
            // Graphics on this object and its children; sprite renderers and the first canvas
            // renderer found are faded with them.
            _graphics = GetComponents<UnityEngine.UI.Graphic>().ToList();
            _graphics.AddRange(GetComponentsInChildren<UnityEngine.UI.Graphic>());
            _sr = GetComponentsInChildren<SpriteRenderer>().ToList();
            _canvasRenderer = GetComponentInChildren<CanvasRenderer>();

            _isFadingIn = false;

            // Start fully transparent to match _currentFade, which begins at 0, so nothing shows
            // before FadeIn.
            _graphics.ForEach(graphic =>
            {
                var color = graphic.color;
                color.a = 0;
                graphic.color = color;
            });

            _sr.ForEach(graphic =>
            {
                var color = graphic.color;
                color.a = 0;
                graphic.color = color;
            });

            if (_canvasRenderer != null)
            {
                _canvasRenderer.SetAlpha(0);
            }
        }

        /// <summary>
        /// Fade units per second: at 1 a full fade takes one second, at 2 half a second.
        /// </summary>
        public float FadeSpeed = 1f;

        /// <summary>
        /// Continues from the current value rather than 0, so calling it during a fade-out reverses
        /// smoothly; each call replaces the earlier callback.
        /// </summary>
        public void FadeIn(System.Action callback = null)
        {
            _isFadingIn = true;
            _isFadingOut = false;
            _callback = callback;
        }

        public void FadeOut(System.Action callback = null, bool destroyAfterFading = true)
        {
            _isFadingIn = false;
            _isFadingOut = true;
            _callback = callback;
            _destroyAfterFading = destroyAfterFading;
        }

        private void Update()
        {
            if (_isFadingIn)
            {
                // Clamped so the value lands exactly on 1, which the equality check needs; e.g.
                // 0.98 plus a step of 0.033 becomes 1, not 1.013.
                _currentFade = Mathf.Min(1f, _currentFade + Time.deltaTime * FadeSpeed);
                if (_currentFade == 1f)
                {
                    // Clearing the flag ends the fade-in, so the callback runs once.
                    _isFadingIn = false;
                    if (_callback != null)
                        _callback();
                }
            }
            else if (_isFadingOut)
            {
                // Clamped the same way so the value reaches exactly 0.
                _currentFade = Mathf.Max(0f, _currentFade - Time.deltaTime * FadeSpeed);
                if (_currentFade == 0f)
                {
                    if (_callback != null)
                        _callback();
                    if (_destroyAfterFading)
                    {
                        // Destroy is deferred to the end of the frame, so the alpha writes below
                        // still run this frame.
                        Destroy(gameObject);
                    }
                }
            }


            // Alpha is rewritten every frame, even when idle; the null checks skip graphics whose
            // objects were destroyed since Awake.
            _graphics.ForEach(graphic =>
            {
                if (graphic != null)
                {
                    var color = graphic.color;
                    color.a = _currentFade;
                    graphic.color = color;
                }
            });

            _sr.ForEach(graphic =>
            {
                if (graphic != null)
                {
                    var color = graphic.color;
                    color.a = _currentFade;
                    graphic.color = color;
                }
            });

            if (_canvasRenderer != null)
            {
                _canvasRenderer.SetAlpha(_currentFade);
            }
        }
    }
}


namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Shows its child text once: fade in, fade straight back out, then destroy this whole object.
    /// </summary>
    public class InLevelText : MonoBehaviour
    {
        private void Start()
        {
            var gf = GetComponentInChildren<GuiFader>();
            gf.FadeIn(() =>
            {
                // destroyAfterFading is false because the callback already destroys this object,
                // which takes the fader with it.
                gf.FadeOut(() => Destroy(gameObject), false);
            });
        }
    }
}


namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Shows the hint of the level object in each NewLevelMessage, and clears it on HideLevelUi or
    /// when hints are disabled in the saved config.
    /// </summary>
    public class LevelHint : MonoBehaviour, IListener<NewLevelMessage>, IListener<HideLevelUi>
    {
        [HideInInspector]
        public UnityEngine.UI.Text Text;

        private void Start()
        {
            EventAggregator.Register<NewLevelMessage>(this);
            EventAggregator.Register<HideLevelUi>(this);

            Text = GetComponent<UnityEngine.UI.Text>();
            // A LevelHintText already in the scene at startup is shown directly, without waiting
            // for a message.
            var startingLevel = FindObjectOfType<LevelHintText>();
            if (startingLevel != null)
            {
                Handle(new NewLevelMessage() { Level = startingLevel.gameObject });
            }
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<NewLevelMessage>(this);
            EventAggregator.UnRegister<HideLevelUi>(this);
        }

        public void Handle(NewLevelMessage message)
        {
            // The setting is read on every message, so a change takes effect at the next level.
            if (Singleton<SaveGameManager>.Instance.SaveData.Config.DisableHints)
            {
                Text.text = string.Empty;
                return;
            }
            // message.Level must be set; a level without LevelHintText gets an empty hint.
            var levelHint = message.Level.GetComponent<LevelHintText>();
            Text.text = levelHint != null ? levelHint.HintText : string.Empty;
        }

        public void Handle(HideLevelUi message)
        {
            Text.text = string.Empty;
        }
    }
}


namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Shows each new level's name using the GuiFader and Text on this same object.
    /// </summary>
    public class LevelName : MonoBehaviour, IListener<NewLevelMessage>
    {
        private GuiFader _gf;
        private UnityEngine.UI.Text _text;

        private void Start()
        {
            _gf = GetComponent<GuiFader>();
            _text = GetComponent<UnityEngine.UI.Text>();
            EventAggregator.Register<NewLevelMessage>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<NewLevelMessage>(this);
        }

        public void Handle(NewLevelMessage message)
        {
            _text.text = message.Name;
            // After the fade-in completes, the name stays fully visible for 3 seconds and then
            // fades out; the object is kept so the next level can reuse it, and the earlier
            // level's wait is stopped.
            StopAllCoroutines();
            _gf.FadeIn(() => StartCoroutine(WaitBeforeFadingOut()));
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so a time scale of 0 keeps the name on screen.
        /// </summary>
        private System.Collections.IEnumerator WaitBeforeFadingOut()
        {
            yield return new WaitForSeconds(3);
            _gf.FadeOut(null, false);
        }
    }
}


namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Counts level time in seconds between a LevelStartMessage and a LevelStopMessage and prints
    /// it every frame.
    /// </summary>
    public class LevelTimer : MonoBehaviour, IListener<ResetLevelMessage>, IListener<NewLevelMessage>, IListener<LevelStartMessage>, IListener<LevelStopMessage>, IListener<HideLevelUi>, IListener<ShowLevelUi>
    {
        private UnityEngine.UI.Text _text;
        private float _time;
        private bool _isLevelRunning;
        private bool _hideText;

        /// <summary>
        /// Registering in Awake rather than Start lets it receive messages sent from other objects'
        /// Start at scene load.
        /// </summary>
        private void Awake()
        {
            _text = GetComponent<UnityEngine.UI.Text>();
            _text.text = "0.00";
            EventAggregator.Register<ResetLevelMessage>(this);
            EventAggregator.Register<NewLevelMessage>(this);
            EventAggregator.Register<LevelStartMessage>(this);
            EventAggregator.Register<LevelStopMessage>(this);
            EventAggregator.Register<HideLevelUi>(this);
            EventAggregator.Register<ShowLevelUi>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<ResetLevelMessage>(this);
            EventAggregator.UnRegister<NewLevelMessage>(this);
            EventAggregator.UnRegister<LevelStartMessage>(this);
            EventAggregator.UnRegister<LevelStopMessage>(this);
            EventAggregator.UnRegister<HideLevelUi>(this);
            EventAggregator.UnRegister<ShowLevelUi>(this);
        }

        private void Update()
        {
            if (_isLevelRunning)
            {
                _time += Time.deltaTime;
            }
            // N2 rounds to two decimals with the culture's group separator, e.g. 1234.567 shows as
            // 1,234.57 in an English culture; hidden text is empty, but the time keeps counting.
            _text.text = _hideText ? "" : _time.ToString("N2");
        }

        public void Handle(ResetLevelMessage message)
        {
            // Reset zeroes the time but leaves the running state, so a running timer restarts from
            // 0 at once.
            _time = 0;
        }

        public void Handle(NewLevelMessage message)
        {
            _time = 0;
        }

        public void Handle(LevelStartMessage message)
        {
            _isLevelRunning = true;
        }

        public void Handle(LevelStopMessage message)
        {
            _isLevelRunning = false;
        }

        public void Handle(HideLevelUi message)
        {
            _hideText = true;
        }

        public void Handle(ShowLevelUi message)
        {
            // The timer is shown only when ShowTimer is set.
            _hideText = !message.ShowTimer;
        }
    }
}


namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Scrolls a menu horizontally so the hovered level button, or the stats panel after them, is
    /// centred, easing toward that target.
    /// </summary>
    public class MoveScrollRect : MonoBehaviour, IListener<ButtonHoveredMessage>
    {
        public UnityEngine.RectTransform MaskTransform;
        private UnityEngine.RectTransform _content;
        private UnityEngine.UI.ScrollRect _sr;
        private System.Collections.Generic.List<UnityEngine.UI.Button> _buttons;
        private bool _isLoaded;
        private Vector2 _targetNormalizedPosition;

        private void Start()
        {
            EventAggregator.Register<ButtonHoveredMessage>(this);
            _sr = GetComponent<UnityEngine.UI.ScrollRect>();
            _content = _sr.content;
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<ButtonHoveredMessage>(this);
        }

        private void Update()
        {
            // On the first Update the buttons are collected, the button in the content's
            // second-to-last child is selected, and the position snaps to the target so this frame
            // does not ease. The content needs at least two children, with a Button under that
            // child.
            if (!_isLoaded)
            {
                Load();
                _content.GetChild(_content.childCount - 2).GetComponentInChildren<UnityEngine.UI.Button>().Select();
                _sr.normalizedPosition = _targetNormalizedPosition;
            }
            // Covers 10 * deltaTime of the remaining distance: about 17% per frame at 60 fps;
            // above 0.1 s per frame Lerp clamps t to 1 and it jumps straight there.
            _sr.normalizedPosition = Vector2.Lerp(_sr.normalizedPosition, _targetNormalizedPosition, 10 * Time.deltaTime);
        }

        public void Load()
        {
            _buttons = GetComponentsInChildren<UnityEngine.UI.Button>().ToList();
            _isLoaded = true;
        }

        /// <summary>
        /// Relies on _buttons from Load, so only buttons collected on the first Update move the
        /// view; other hovers do nothing.
        /// </summary>
        public void Handle(ButtonHoveredMessage message)
        {
            UnityEngine.UI.Button selectedButton = _buttons.FirstOrDefault(x => x == message.Button);
            if (selectedButton != null)
            {
                this.CenterOnItem(selectedButton.GetComponent<UnityEngine.RectTransform>());
            }
        }

        /// <summary>
        /// The target's parent must carry LoadLevelButton or PlayerStats. Level buttons are listed
        /// in content order with the first PlayerStats last, and the index maps linearly onto x in
        /// 0..1: with five level buttons plus stats, the third button gives 2 / 5 = 0.4 and stats
        /// 1. Only x is set; y keeps its value.
        /// </summary>
        public void CenterOnItem(UnityEngine.RectTransform target)
        {
            var buttons = _content.GetComponentsInChildren<LoadLevelButton>().Select(x => x.gameObject).ToList();
            buttons.Add(_content.GetComponentsInChildren<PlayerStats>().Select(x => x.gameObject).First());
            var button = target.parent.GetComponent<LoadLevelButton>() != null ? target.parent.GetComponent<LoadLevelButton>().gameObject : target.parent.GetComponent<PlayerStats>().gameObject;
            var currentElement = buttons.IndexOf(button);
            _targetNormalizedPosition.x = (currentElement) / (buttons.Count - 1f);
        }
    }
}


namespace Assets.Scripts.GUI
{
    public class RemoveIfConsole : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}


namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Fades a spinning image in on a Show message and out after a hide.
    /// </summary>
    public class SaveGameSpinner : Singleton<MonoBehaviour>, IListener<SpinnerMessage>
    {
        private UnityEngine.UI.Image _image;
        private bool _show;
        private bool _isLateHide;
        private float _lateHideTimer;

        private void Start()
        {
            _image = GetComponentInChildren<UnityEngine.UI.Image>();

            EventAggregator.Register<SpinnerMessage>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<SpinnerMessage>(this);
        }

        private void Update()
        {
            var showInt = _show ? 1 : 0;
            // Alpha moves 20% of the remaining way each frame, e.g. 0, 0.2, 0.36, 0.488 when
            // showing, so its speed depends on frame rate.
            _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, Mathf.Lerp(_image.color.a, showInt, .2f));

            if (_image.color.a > 0)
            {
                // Spins 256 degrees per second around z while any alpha remains; rotation resets
                // once alpha is exactly 0.
                _image.transform.Rotate(0, 0, 256 * Time.deltaTime);
            }
            else
            {
                _image.transform.rotation = Quaternion.identity;
            }

            // The timer starts at 0 and is only ever decreased, so a pending hide applies on the
            // first Update after the message.
            if (_isLateHide)
            {
                _lateHideTimer -= Time.deltaTime;
                if (_lateHideTimer < 0)
                {
                    _isLateHide = false;
                    _show = false;
                }
            }
        }

        public void Handle(SpinnerMessage message)
        {
            if (message.Show)
            {
                _show = true;
                _isLateHide = false;
            }
            else
            {
                // A Show that arrives later clears this flag, so a pending hide is cancelled.
                _isLateHide = true;
            }
        }
    }
}


namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Removes its object as soon as it starts; Destroy is deferred to the end of the frame, so the
    /// first Update can still run and repeats the call.
    /// </summary>
    public class ShowIfConsole : MonoBehaviour
    {
        void Start()
        {
            Destroy(gameObject);
        }

        void Update()
        {
            Destroy(gameObject);
        }
    }
}


namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Bobs a UI element around the anchored position it had in Start.
    /// </summary>
    public class UiSway : MonoBehaviour
    {
        float _swaySpeed = 4f;
        float _swayAmount = 2.5f;
        private UnityEngine.RectTransform _rt;
        private Vector2 _initialPosition;

        void Start()
        {
            _rt = GetComponent<UnityEngine.RectTransform>();
            _initialPosition = _rt.anchoredPosition;
        }

        void Update()
        {
            // Both axes use the same sine, so it moves along a diagonal, up to 2.5 units each way
            // with a period of 2π / 4 ≈ 1.57 s; fixedTime advances only once per fixed step, so
            // the motion moves in steps of the fixed timestep.
            _rt.anchoredPosition = _initialPosition + new Vector2(Mathf.Sin(Time.fixedTime * _swaySpeed) * _swayAmount, Mathf.Sin(Time.fixedTime * _swaySpeed) * _swayAmount);
        }
    }
}
