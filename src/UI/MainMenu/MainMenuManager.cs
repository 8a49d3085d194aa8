/*
 * Switches between main menu panels and keeps a back stack of panel names. An OpenMenuMessage
 * shows a new panel and records the one it replaces. The Back button pops a name, sends a
 * GlitchScreenMessage, loads that prefab from Resources/Prefabs/UI and shows it without recording
 * anything. Each switch fades the old panel out and the new one in under this object.
 */
using Assets.Scripts.GUI;
using Assets.Scripts.Messages.MainMenu;
using Assets.Scripts.Messages.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.UI.MainMenu
{
    public class MainMenuManager : MonoBehaviour, IListener<OpenMenuMessage>
    {
        private GameObject _currentPanel;

        /// <summary>
        /// Names are stored without "(Clone)", so each must match a prefab in Resources/Prefabs/UI,
        /// including the starting InitialOptionsPanels.
        /// </summary>
        private Stack<string> _previousPanel = new Stack<string>();

        // Use this for initialization
        private void Start ()
        {
            _currentPanel = GameObject.Find("InitialOptionsPanels");

            GetComponentsInChildren<GuiFader>().Each(x => x.FadeIn());

            EventAggregator.Register<OpenMenuMessage>(this);
        }

        // Update is called once per frame
        private void Update()
        {
            if (_previousPanel.Count > 0)
            {
                if (Input.GetButtonDown("Back"))
                {
                    EventAggregator.SendMessage(new GlitchScreenMessage());
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/" + _previousPanel.Pop()));
                    ShowPanel(go, true);
                }
            }
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<OpenMenuMessage>(this);
        }

        private void ShowPanel(GameObject panel, bool clearPrevious = false)
        {
            if (!clearPrevious)
            {
                var currentPanelName = _currentPanel.name.Replace("(Clone)", "");
                var panelName = panel.name.Replace("(Clone)", "");

                // Opening a panel that is already on the stack pops every name down to and
                // including it instead of pushing. With InitialOptionsPanels and then Options on
                // the stack, opening Options again leaves only InitialOptionsPanels.
                if (_previousPanel.Contains(panelName))
                {
                    while (_previousPanel.Pop() != panelName) { }
                }
                else
                {
                    _previousPanel.Push(currentPanelName);
                }
            }

            _currentPanel.GetComponent<GuiFader>().FadeOut(null, true);
            _currentPanel = panel;
            panel.transform.SetParent(transform, false);
            _currentPanel.GetComponent<GuiFader>().FadeIn();
        }

        public void Handle(OpenMenuMessage message)
        {
            ShowPanel(message.Menu);
        }
    }
}
