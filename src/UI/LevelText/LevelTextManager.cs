/*
 * Shows the pages of a ShowLevelMessageMessage one at a time as LevelText instances. Submit or
 * right input pages forward, and Restart or left input pages back. Each page change removes the
 * old LevelText and creates a new one. Once the page index passes the last page, the next Update
 * removes the text, fades out and sends LevelMessageCompleteMessage from the fade's callback.
 * While the pages are visible, a MainMenu button press fades out and loads the main menu scene.
 */
using System.Collections.Generic;
using Assets.Scripts.Messages.Fade;
using Assets.Scripts.Messages.Story;
using Assets.Scripts.Models;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI.LevelText
{
    public class LevelTextManager : MonoBehaviour, UnityEventAggregator.IListener<ShowLevelMessageMessage>
    {
        /// <summary>
        /// Cleared after a page turn and set again only on a frame with no paging input, so holding
        /// the axis turns just one page.
        /// </summary>
        private bool _canPress = true;
        public LevelText LevelText;
        public GameObject PreviousButton, NextButton;
        private List<string> _messages;
        private int _currentPage;
        private bool _isVisible;
        private LevelText _currentMessage;
        
        private void Start()
        {
            UnityEventAggregator.EventAggregator.Register<ShowLevelMessageMessage>(this);
            UpdateButtons();
        }

        private void OnDestroy()
        {
            UnityEventAggregator.EventAggregator.UnRegister<ShowLevelMessageMessage>(this);
        }

        private void Update()
        {
            if (!_isVisible)
                return;

            var horizontal = Input.GetAxisRaw("Horizontal");

            // This check comes before input handling, so completion fires on the frame after the
            // last NextPage; with 3 pages, index 3 gives 4 > 3.
            if (_currentPage + 1 > _messages.Count)
            {
                MessagesComplete();
                return;
            }

            if (Input.GetButtonDown("Submit") || horizontal > 0)
            {
                if(_canPress)
                {
                    NextPage();
                    _canPress = false;
                }
            }
            else if (Input.GetButtonDown("Restart") || horizontal < 0)
            {
                if(_canPress)
                {
                    PreviousPage();
                    _canPress = false;
                }
            }
            else
            {
                _canPress = true;
            }

            // Checked on every visible frame, separately from paging.
            if (CnControls.CnInputManager.GetButtonDown("MainMenu"))
            {
                UnityEventAggregator.EventAggregator.SendMessage(new FadeMessage
                {
                    Callback = () =>
                    {
                        SceneManager.LoadScene("MainMenu");
                    },
                    FadeType = FadeType.Out
                });
            }
        }

        public void UpdateButtons()
        {
            var showNextButton = false;
            var showPreviousButton = false;

            // Next shows whenever there are pages, and Previous only past page 0; before any
            // message arrives, _messages is null and both stay hidden.
            if (_messages != null && _messages.Count > 0)
            {
                showNextButton = true;

                if (_currentPage > 0)
                {
                    showPreviousButton = true;
                }
            }

            // Once the index reaches Count, which means past the last page, both buttons are
            // hidden.
            if (_messages != null && _currentPage >= _messages.Count)
            {
                showNextButton = false;
                showPreviousButton = false;
            }

            NextButton.SetActive(showNextButton);
            PreviousButton.SetActive(showPreviousButton);
        }

        public void NextPage()
        {
            _currentPage++;
            ShowMessage();
            UpdateButtons();
        }

        public void PreviousPage()
        {
            if (_currentPage > 0)
            {
                _currentPage--;
                ShowMessage();
                UpdateButtons();
            }
        }

        void MessagesComplete()
        {
            // Removes the page still on screen before the fade-out.
            _currentMessage.Remove();
            _isVisible = false;
            UnityEventAggregator.EventAggregator.SendMessage(new FadeMessage
                { 
                    FadeType = FadeType.Out,
                    Callback = () =>
                    {
                        UnityEventAggregator.EventAggregator.SendMessage(new LevelMessageCompleteMessage());
                    }
                }
            );
        }
        
        public void Handle(ShowLevelMessageMessage message)
        {
            // Each new message starts again at page 0.
            _currentPage = 0;
            _isVisible = true;
            _messages = message.LevelMessage;
            ShowMessage();
            UpdateButtons();
        }

        void ShowMessage()
        {
            if (_currentMessage != null)
            {
                _currentMessage.Remove();
            }

            // Min clamps the index, so NextPage past the end shows the last page again instead of
            // going out of range; with 3 pages, index 3 reads index 2.
            var text = _messages[Mathf.Min(_messages.Count-1, _currentPage)];

            _currentMessage = Instantiate(LevelText);
            _currentMessage.Initialize(text);
            // Passing false keeps the prefab's local layout under this object.
            _currentMessage.transform.SetParent(transform, false);
        }
    }
}
