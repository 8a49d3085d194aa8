/*
 * On each NewLevelMessage, shifts the new level so the combined bounds of its renderers whose
 * names contain "Floor" are centred on the origin in x and y; a level with no such renderers is
 * left where it is.
 */
namespace Assets.Scripts.Level
{
    using System.Linq;
    using Messages;
    using UnityEngine;
    using UnityEventAggregator;

    public class CenterLevel : MonoBehaviour, IListener<NewLevelMessage>
    {
        private void Start()
        {
            EventAggregator.Register<NewLevelMessage>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<NewLevelMessage>(this);
        }

        public void Handle(NewLevelMessage message)
        {
            var floors = message.Level.GetComponentsInChildren<Renderer>()
                .Where(x => x.name.Contains("Floor"))
                .Select(x => x.bounds).ToList();
            
            if (!floors.Any())
            {
                return;
            }

            // Encapsulate grows a in place, and Bounds is a struct, so a is a local copy;
            // returning it carries the growth into the next step.
            var bounds = floors.Aggregate((a, b) =>
            {
                a.Encapsulate(b);
                return a;
            });
            
            var offset = bounds.center;
            // Zeroing z keeps depth unchanged: a floor centre of (3, -1, 5) moves the level by
            // (-3, 1, 0).
            offset.z = 0;
            message.Level.transform.Translate(-offset);
        }
    }
}
