/*
 * Shows the level UI counter of how many clones may still be created. Timeline and new-level
 * messages only set a flag; on the next Update the code recounts CloneMovement and Spawner objects
 * in the scene and rewrites the text. Several such messages in one frame therefore cause a single
 * recount. Story hide/show messages toggle every child Graphic at once, and each recount also
 * shows or hides them depending on whether the level allows clones.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Level;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;
using Assets.Scripts.Player;
using UnityEngine;
using UnityEngine.UI;
using UnityEventAggregator;

namespace Assets.Scripts.GUI
{
    public class ClonesRemainingCount : MonoBehaviour, IListener<NewLevelMessage>, IListener<AddTimelineMessage>,
        IListener<ClearTimelineMessage>, IListener<Messages.Story.HideLevelUi>, IListener<Messages.Story.ShowLevelUi>
    {
        public Text Text;
        public List<Graphic> _graphics;
        /// <summary>
        /// Message handlers set this and Update clears it after one recount, so the scene search
        /// happens on the following frame.
        /// </summary>
        private bool _shouldUpdate;

        /// <summary>
        ///     Method is called when script is loaded so we can load in the components
        /// </summary>
        private void Awake()
        {
            EventAggregator.Register<AddTimelineMessage>(this);
            EventAggregator.Register<ClearTimelineMessage>(this);
            EventAggregator.Register<NewLevelMessage>(this);
            EventAggregator.Register<Messages.Story.HideLevelUi>(this);
            EventAggregator.Register<Messages.Story.ShowLevelUi>(this);

            // The graphics are collected once here and stay hidden until a recount or a
            // ShowLevelUi message enables them. Children added later are not in this list.
            _graphics = GetComponentsInChildren<Graphic>().ToList();
            _graphics.ForEach(x => x.enabled = false);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<AddTimelineMessage>(this);
            EventAggregator.UnRegister<ClearTimelineMessage>(this);
            EventAggregator.UnRegister<NewLevelMessage>(this);
            EventAggregator.UnRegister<Messages.Story.HideLevelUi>(this);
            EventAggregator.UnRegister<Messages.Story.ShowLevelUi>(this);
        }

        /// <summary>
        ///     Called once every frame
        /// </summary>
        private void Update()
        {
            if (_shouldUpdate)
            {
                UpdateText();
                _shouldUpdate = false;
            }
        }

        public void UpdateText()
        {
            // FindObjectsOfType searches the whole scene. Update calls this method only on frames
            // where _shouldUpdate is set.
            int cloneMovements = FindObjectsOfType<CloneMovement>().Length;
            int spawners = FindObjectsOfType<Spawner>().Length;

            // The remaining allowance is split evenly between spawners using integer division; 7
            // left and 2 spawners shows 3. With no spawner at all the whole allowance is shown.
            int count = (LevelPropertiesManager.ClonesAllowed - cloneMovements) / Mathf.Max(spawners, 1);

            Text.text = count.ToString();

            // A level allowing zero or fewer clones hides the counter graphics. Any other level
            // shows all of them, overriding an earlier HideLevelUi.
            if (LevelPropertiesManager.ClonesAllowed <= 0)
            {
                _graphics.ForEach(x => x.enabled = false);
            }
            else
            {
                _graphics.ForEach(x => x.enabled = true);
            }
        }

        public void Handle(AddTimelineMessage message)
        {
            _shouldUpdate = true;
        }

        public void Handle(ClearTimelineMessage message)
        {
            _shouldUpdate = true;
        }

        public void Handle(NewLevelMessage message)
        {
            _shouldUpdate = true;
        }

        /// <summary>
        /// Hide and show take effect immediately, are not deferred to Update, and leave the text
        /// unchanged.
        /// </summary>
        public void Handle(Messages.Story.HideLevelUi message)
        {
            _graphics.ForEach(x => x.enabled = false);
        }

        public void Handle(Messages.Story.ShowLevelUi message)
        {
            _graphics.ForEach(x => x.enabled = true);
        }
    }
}
