/*
 * Scripts the final level as a state machine that Update steps each frame through the State field.
 * Putting the pushable box on the button hands control to the script. It walks the player to a
 * fixed spot, fades out to show the story text, then returns control until the fake exit button is
 * pressed and the outro plays. LevelMessageCompleteMessage advances from the text-reading states,
 * and ResetLevelMessage returns to Playing. The music, a low-pass filter on the end song and a
 * transition sound follow the state, and the DisableStory setting skips the fades and texts.
 */
namespace Assets.Scripts.Level
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Assets.Scripts.Localization;
    using Assets.Scripts.Managers;
    using Interactions;
    using Lasers;
    using Messages;
    using Messages.Story;
    using Messages.Fade;
    using Models;
    using Player;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEventAggregator;

    public class FinalLevelController : MonoBehaviour, IListener<LevelMessageCompleteMessage>, IListener<ResetLevelMessage>
    {
        public SpriteMask LevelCover;
        public LineRenderer PowerLine;
        public Interactions.Button Button;
        public Image BackgroundCover;
        public PlayerDeath Clone;
        public AudioSource EndSong;
        public GameObject Redirector;
        public AudioSource Transition;
        public Interactions.Button FakeButtonExit;
        public FinalLevelCoverHack CoverHack;
        public LaserEmitter LaserEmitter;
        /// <summary>
        /// Max speed given to the player while the script walks them, in place of their usual
        /// value.
        /// </summary>
        private float _moveSpeed = 0.5f;
        
        private GameObject _player;
        private KeyboardInput _keyboardInput;
        private PlayerMovement _playerMovement;
        /// <summary>
        /// Captured when the player is first found; the reset and the later half-speed are both
        /// based on it.
        /// </summary>
        private float _originalMaxSpeed;
        private AudioSource _music;
        private AudioLowPassFilter _lowPass;
        /// <summary>
        /// Makes the transition sound start once during FadeFinalSong rather than every frame.
        /// </summary>
        private bool _playedTransitionSound;
        private bool _disableStory;

        public FinalLevelPlayerState State;

        void Start()
        {
            // Finds the scene's music source by the object name Music; the end song replaces it
            // during the ending.
            _music = GameObject.Find("Music").GetComponent<AudioSource>();
            _lowPass = EndSong.GetComponent<AudioLowPassFilter>();
            // With music disabled both sources are muted, but the state logic still starts and
            // stops them.
            if (Singleton<SaveGameManager>.Instance.SaveData.Config.DisableMusic)
            {
                _music.volume = 0;
                EndSong.volume = 0;
            }

            // Loads both clips' audio data ahead of time so they are ready when played.
            CheckPreloaded(EndSong.clip);
            CheckPreloaded(Transition.clip);
            // DisableStory is read once here, so changing the setting later does not affect this
            // level.
            _disableStory = Singleton<SaveGameManager>.Instance.SaveData.Config.DisableStory;

            EventAggregator.Register<LevelMessageCompleteMessage>(this);
            EventAggregator.Register<ResetLevelMessage>(this);

            PowerLine.enabled = false;
        }
        
        private void CheckPreloaded(AudioClip clip)
        {
            if (clip.loadState != AudioDataLoadState.Loaded)
            {
                clip.LoadAudioData();
            }
        }
        
        void OnDestroy()
        {
            EventAggregator.UnRegister<LevelMessageCompleteMessage>(this);
            EventAggregator.UnRegister<ResetLevelMessage>(this);
        }
        
        void Update()
        {
            // The player is spawned elsewhere and can be recreated, so it is looked up every frame
            // until a KeyboardInput exists; a reset clears _player to repeat the lookup.
            if (_player == null)
            {
                _keyboardInput = FindObjectOfType<KeyboardInput>();
                if (_keyboardInput != null)
                {
                    _player = _keyboardInput.gameObject;
                    _playerMovement = _player.GetComponent<PlayerMovement>();
                    _originalMaxSpeed = _playerMovement.MaxSpeed;
                }
            }

            // Before a player exists the position defaults to the origin, which only the walking
            // states read.
            var playerPosition = _player != null ? _player.transform.position : Vector3.zero;
            var pressedColliders = Button._colliders;

            // The end song's filter opens as the clone nears the redirector vertically. Beyond 0.8
            // units the cutoff stays at 500 Hz. At distance d inside it, cutoff = 500 + (1 -
            // d/0.8) * 7500 / 4, so d = 0.4 gives 1437.5 Hz and d = 0 gives 2375 Hz.
            var cloneDist = Mathf.Abs(Clone.transform.position.y - Redirector.transform.position.y);
            if (cloneDist > 0.8f)
            {
                _lowPass.cutoffFrequency = 500;
            }
            else
            {
                float power = (1 - (cloneDist / 0.8f)) * 7500;
                _lowPass.cutoffFrequency = 500f + (power / 4f);
            }
            
            // Takes over only when exactly one collider is on the button, that collider is the
            // pushable box, the player exists and the state is still Playing.
            if (pressedColliders.Count == 1 && _player != null && State == FinalLevelPlayerState.Playing)
            {
                if (pressedColliders[0].name.Contains("PushableBox"))
                {
                    LevelCover.enabled = false;
                    PowerLine.enabled = true;
                    // Keyboard input is turned off so the player moves only through the scripted
                    // Move calls below.
                    _keyboardInput.enabled = false;

                    _playerMovement.MaxSpeed = _moveSpeed;
                    // Without story the walk is skipped, and because the checks below run in
                    // order, ShowFinalLevelText is handled in this same frame.
                    if (_disableStory)
                    {
                        State = FinalLevelPlayerState.ShowFinalLevelText;
                    }
                    else
                    {
                        State = FinalLevelPlayerState.MovingTowardsBottomDoor;
                    }

                    _music.Stop();
                    EndSong.Play();
                }
            }

            // The state checks are separate ifs in sequence, so a state set earlier in a frame is
            // acted on in that frame.
            if (State == FinalLevelPlayerState.MovingTowardsBottomDoor)
            {
                var targetX = -2.25f;
                if (playerPosition.x > targetX)
                {
                    _playerMovement.Move(Vector2.left);
                }
                else if (playerPosition.x < targetX)
                {
                    _playerMovement.Move(Vector2.right);
                }

                // The 0.05-unit tolerance lets the walk finish without the position landing
                // exactly on -2.25.
                if (Mathf.Abs(playerPosition.x - targetX) < 0.05f)
                {
                    State = FinalLevelPlayerState.MovingTowardsLevelCenter;
                }
            }

            if (State == FinalLevelPlayerState.MovingTowardsLevelCenter)
            {
                // Walks the player up until y reaches 0, then moves on to the text.
                if (playerPosition.y < 0)
                {
                    _playerMovement.Move(Vector2.up);
                }
                else
                {
                    State = FinalLevelPlayerState.ShowFinalLevelText;
                }
            }

            // With story on, the screen fades out and SetupForInLevelText runs as the fade's
            // callback. With story off, a completion message is handled at once, which moves
            // ReadingText on to PlayerReadFinalLevelText.
            if (State == FinalLevelPlayerState.ShowFinalLevelText)
            {
                if (!_disableStory)
                {
                    EventAggregator.SendMessage(new FadeMessage { FadeType = FadeType.Out, Callback = SetupForInLevelText });
                }

                // State must be ReadingText before the direct Handle call, because Handle acts
                // only on that state.
                State = FinalLevelPlayerState.ReadingText;

                if (_disableStory)
                {
                    Handle(new LevelMessageCompleteMessage());
                }
            }

            if (State == FinalLevelPlayerState.ReadingText)
            {
                // A zero move each frame holds the player still while the text is shown.
                _playerMovement.Move(Vector2.zero);
            }

            if (State == FinalLevelPlayerState.PlayerReadFinalLevelText)
            {
                if (Clone.IsDead)
                {
                    // Making the dead clone dynamic hands its body to physics.
                    Clone.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                }

                if (FakeButtonExit.IsOn)
                {
                    State = FinalLevelPlayerState.KilledScientist;
                }
            }

            if (State == FinalLevelPlayerState.KilledScientist)
            {
                // Wait(0, ...) runs the callback on a later frame, after State has been set to
                // GameOverMan below. With story off, Handle then sees Stop and finishes the level.
                StartCoroutine(Wait(0, () =>
                {
                    if (!_disableStory)
                    {
                        EventAggregator.SendMessage(new FadeMessage { FadeType = FadeType.Out, Callback = GameOutro });
                    }
                    else
                    {
                        State = FinalLevelPlayerState.Stop;
                        Handle(new LevelMessageCompleteMessage());
                    }
                }));

                State = FinalLevelPlayerState.GameOverMan;
                _keyboardInput.enabled = false;
            }

            if (State == FinalLevelPlayerState.GameOverMan)
            {
                _playerMovement.Move(Vector2.zero);
            }

            // Reached once GameOutro has shown the final text; it repeats every frame until that
            // text's completion message moves the state to FadeFinalSong.
            if (State == FinalLevelPlayerState.Stop)
            {
                _lowPass.cutoffFrequency = 22000; // No longer lowpass music
                EndSong.Stop();

                if (!_music.isPlaying)
                {
                    _music.Play();
                }
            }

            if (State == FinalLevelPlayerState.FadeFinalSong)
            {
                // Volume falls by 0.01 per second and pitch by 1.2 per second, floored at 0 and
                // 0.5; from pitch 1 the floor is reached after about 0.42 s.
                EndSong.volume = Mathf.Max(0, EndSong.volume - Time.deltaTime / 100f);
                EndSong.pitch = Mathf.Max(0.5f, EndSong.pitch - Time.deltaTime * 1.2f);

                if (!_playedTransitionSound)
                {
                    Transition.Play();
                    _playedTransitionSound = true;
                }
            }
        }

        /// <summary>
        /// Fade callback for the clone story: fades back in, enters in-level story mode, and sends
        /// the localized text as pages split at each &lt;new_page&gt; marker, dropping empty pages.
        /// </summary>
        private void SetupForInLevelText()
        {
            EventAggregator.SendMessage(new FadeMessage {FadeType = FadeType.In});
            EventAggregator.SendMessage(new InLevelStoryMessage());
            var message = LocalizationManager.Current.Localize("final_level_clone_message").Split(new[] { "<new_page>" }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            EventAggregator.SendMessage(new ShowLevelMessageMessage() { LevelMessage = message });
            CoverHack.HideStuff();
        }

        /// <summary>
        /// Fade callback for the ending: silences the laser emitter, shows the final text the same
        /// way, and sets Stop so the next completion message finishes the level.
        /// </summary>
        private void GameOutro()
        {
            LaserEmitter.GetComponent<AudioSource>().enabled = false;
            EventAggregator.SendMessage(new FadeMessage { FadeType = FadeType.In });
            EventAggregator.SendMessage(new InLevelStoryMessage());
            var message = LocalizationManager.Current.Localize("final_level_final_message").Split(new[] {"<new_page>"}, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            EventAggregator.SendMessage(new ShowLevelMessageMessage() { LevelMessage = message });
            State = FinalLevelPlayerState.Stop;
            CoverHack.HideStuff();
        }

        /// <summary>
        /// Runs when a story message is dismissed, and directly from Update when story is off; it
        /// acts only in ReadingText or Stop.
        /// </summary>
        public void Handle(LevelMessageCompleteMessage message)
        {
            if (State == FinalLevelPlayerState.ReadingText)
            {
                State = FinalLevelPlayerState.PlayerReadFinalLevelText;
                EventAggregator.SendMessage(new FadeMessage { FadeType = FadeType.In });
                BackgroundCover.color = new Color(0, 0, 0, 0);
                CoverHack.ShowStuff();
                _keyboardInput.enabled = true;
                // Control returns to the player at half their original max speed.
                _playerMovement.MaxSpeed = _originalMaxSpeed * 0.5f;
            }

            if (State == FinalLevelPlayerState.Stop)
            {
                // The ReachedExitMessage goes out one second later, while FadeFinalSong fades the
                // end song.
                StartCoroutine(Wait(1, () => EventAggregator.SendMessage(new ReachedExitMessage())));
                State = FinalLevelPlayerState.FadeFinalSong;
            }
        }

        /// <summary>
        /// Runs a after the given delay as a coroutine on this component.
        /// </summary>
        private IEnumerator Wait(int seconds, System.Action a)
        {
            yield return new WaitForSeconds(seconds);
            a();
        }

        public void Handle(ResetLevelMessage message)
        {
            // Clearing _player makes Update find the new player. Max speed is restored on the
            // PlayerMovement held from before.
            State = FinalLevelPlayerState.Playing;
            _player = null;
            LevelCover.enabled = true;
            PowerLine.enabled = false;
            _playerMovement.MaxSpeed = _originalMaxSpeed;
            Clone.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

            EndSong.Stop();
            // Update sets the cutoff every frame to a value between 500 and 2375 Hz, so this value
            // lasts only until the next Update.
            _lowPass.cutoffFrequency = 5000f;
            if (!_music.isPlaying)
            {
                _music.Play();
            }
        }
    }
}
