/*
 * Sets up controller navigation for the level-select grid around the Button on this object, which
 * acts as the back button. Update polls each frame until LoadLevelButtons with a real LevelId
 * exist. It then, once only, links the back button to the first level, chains the level buttons
 * left and right, and ends the chain at the PlayerStats button. After that, Handle retargets the
 * back button's up and down to whichever level or PlayerStats button was hovered last.
 */
using Assets.Scripts.Messages.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEventAggregator;

namespace Assets.Scripts.UI.MainMenu
{
    public class LevelSelectNavigationOverride : MonoBehaviour, IListener<ButtonHoveredMessage>
    {
        /// <summary>
        /// Set once the navigation has been built; from then on Update returns at once.
        /// </summary>
        private bool _isLoaded = false;
        private PlayerStats _playerStats;
        private void Start()
        {
            EventAggregator.Register<ButtonHoveredMessage>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<ButtonHoveredMessage>(this);
        }

        void Update ()
        {
            if (_isLoaded)
            {
                return;
            }

            // LevelId "0" is the LoadLevelButton default before Setup runs, so those buttons are
            // skipped. The list is the reverse of FindObjectsOfType's order, and that order
            // decides which button comes first and last in the chain.
            var levelButtons = FindObjectsOfType<LoadLevelButton>().Reverse().Where(x => x.LevelId != "0").ToList();
            // LevelSelectPanel creates the buttons in its Start, so early frames may find none and
            // the build is retried on the next frame.
            if (levelButtons.Count == 0)
            {
                return;
            }

            _playerStats = FindObjectOfType<PlayerStats>();
            UpdateBackButton(levelButtons);
            UpdateLevelButtons(levelButtons);

            _isLoaded = true;
        }

        private void UpdateLevelButtons(List<LoadLevelButton> levelButtons)
        {
            // Every level button goes up and down to the back button. With three buttons A, B and
            // C: A goes left to C and right to B, B goes left to A and right to C, and C goes left
            // to B and right to the PlayerStats button. With a single button, left and right are
            // left as they were.
            for (var i = 0; i < levelButtons.Count; i++)
            {
                var button = levelButtons[i].GetComponentInChildren<Button>();
                var navigation = button.navigation;
                navigation.selectOnUp = GetComponent<Button>();
                navigation.selectOnDown = GetComponent<Button>();
                if (levelButtons.Count > 1)
                {
                    if (i == 0)
                    {
                        navigation.selectOnLeft = levelButtons.Last().GetComponentInChildren<Button>();
                        navigation.selectOnRight = levelButtons[i + 1].GetComponentInChildren<Button>();
                    }
                    else if (i == (levelButtons.Count - 1))
                    {
                        navigation.selectOnRight = _playerStats.GetComponentInChildren<Button>();
                        navigation.selectOnLeft = levelButtons[i - 1].GetComponentInChildren<Button>();
                    }
                    else
                    {
                        navigation.selectOnLeft = levelButtons[i - 1].GetComponentInChildren<Button>();
                        navigation.selectOnRight = levelButtons[i + 1].GetComponentInChildren<Button>();
                    }
                }
                button.navigation = navigation;
            }

            // PlayerStats closes the chain: left returns to the last level button, and up and down
            // go to the back button. Its right target is not set here.
            var playerNavigation = _playerStats.GetComponentInChildren<Button>().navigation;
            playerNavigation.selectOnLeft = levelButtons.Last().GetComponentInChildren<Button>();
            playerNavigation.selectOnUp = GetComponent<Button>();
            playerNavigation.selectOnDown = GetComponent<Button>();
            _playerStats.GetComponentInChildren<Button>().navigation = playerNavigation;
        }

        private void UpdateBackButton(List<LoadLevelButton> levelButtons)
        {
            var backButton = GetComponent<Button>();

            var navigation = backButton.navigation;
            // If up is already set, the back button's navigation is left as it was.
            if (navigation.selectOnUp != null)
            {
                return;
            }
            navigation.selectOnUp = levelButtons.First().GetComponentInChildren<Button>();
            navigation.selectOnDown = levelButtons.First().GetComponentInChildren<Button>();
            backButton.navigation = navigation;
        }

        public void Handle(ButtonHoveredMessage message)
        {
            // Any button can send a hover message. Only those whose parent holds a LoadLevelButton
            // or PlayerStats change the back button's targets.
            var otherButton = message.Button.transform.parent.GetComponent<LoadLevelButton>();
            if (otherButton != null)
            {
                var navigation = GetComponent<Button>().navigation;
                var other = otherButton.GetComponentInChildren<Button>();
                navigation.selectOnDown = other;
                navigation.selectOnUp = other;
                GetComponent<Button>().navigation = navigation;
            }

            var playerButton = message.Button.transform.parent.GetComponent<PlayerStats>();
            if (playerButton != null)
            {
                var navigation = GetComponent<Button>().navigation;
                var other = playerButton.GetComponentInChildren<Button>();
                navigation.selectOnDown = other;
                navigation.selectOnUp = other;
                GetComponent<Button>().navigation = navigation;
            }
        }
    }
}
