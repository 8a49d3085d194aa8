/*
 * Keeps the recorded timelines for the current level and respawns one clone per timeline. Each
 * AddTimelineMessage appends its timelines, destroys every object tagged Player and spawns clones
 * again for the whole list. NewLevelMessage empties the list; ClearTimelineMessage also destroys
 * the tagged objects.
 */
namespace Assets.Scripts.Managers
{
    using System.Collections.Generic;
    using System.Linq;
    using Messages;
    using Models;
    using Player;
    using UnityEngine;
    using UnityEventAggregator;

    public class TimeManager : MonoBehaviour, IListener<NewLevelMessage>, IListener<AddTimelineMessage>, IListener<ClearTimelineMessage>
    {
        public GameObject Clone;

        private List<Timeline> _cloneTimelines;

        private void Start()
        {
            _cloneTimelines = new List<Timeline>();

            EventAggregator.Register<NewLevelMessage>(this);
            EventAggregator.Register<AddTimelineMessage>(this);
            EventAggregator.Register<ClearTimelineMessage>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<NewLevelMessage>(this);
            EventAggregator.UnRegister<AddTimelineMessage>(this);
            EventAggregator.UnRegister<ClearTimelineMessage>(this);
        }

        public void Handle(NewLevelMessage message)
        {
            _cloneTimelines.Clear();
        }

        public void Handle(AddTimelineMessage message)
        {
            message.Timelines.Each(x => _cloneTimelines.Add(x));

            // Every Player-tagged object is destroyed before the full list is spawned again, so
            // earlier clones are not duplicated.
            GameObject.FindGameObjectsWithTag("Player").Each(clone => Destroy(clone.gameObject));

            var order = 0;

            _cloneTimelines.Each(timeline =>
            {
                var cloneGO = Instantiate(Clone);
                
                cloneGO.GetComponent<CloneMovement>().Timeline = timeline;
                // A clone starts at its timeline's first keyframe, so each timeline needs at least
                // one.
                cloneGO.transform.position = timeline.Keyframes[0].Position;

                // Clone i gets sorting order 2i and its child sprites 2i + 1, so the third clone
                // uses 4 and 5 and each clone draws above the earlier ones.
                cloneGO.GetComponent<SpriteRenderer>().sortingOrder = order;
                cloneGO.GetComponentsInChildren<SpriteRenderer>().Where(x => x.gameObject != cloneGO).Each(x => x.sortingOrder = (order + 1));
                order += 2;
            });
        }

        public void Handle(ClearTimelineMessage message)
        {
            _cloneTimelines.Clear();
            GameObject.FindGameObjectsWithTag("Player").Each(clone => Destroy(clone.gameObject));
        }
    }
}
