/*
 * Listens for new levels and sets the main orthographic camera's size so that every floor renderer
 * fits on screen with Margin to spare.
 */
using System.Linq;
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.GUI
{
    public class CameraZoomToFitLevel : MonoBehaviour, IListener<NewLevelMessage>
    {
        public float Margin = 1f;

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
            // Only renderers whose object name contains "Floor" count. A level with none leaves
            // the camera size as it was.
            var renderers = message.Level.GetComponentsInChildren<Renderer>().Where(x => x.name.Contains("Floor"))
                .Select(x => x.bounds)
                .ToList();

            if (!renderers.Any())
            {
                return;
            }

            Bounds bounds = renderers.Aggregate((a, b) =>
            {
                a.Encapsulate(b);
                return a;
            });

            float screenAspectRatio = (float) Screen.width / Screen.height;
            float boundsAspectRatio = bounds.size.x / bounds.size.y;
            // orthographicSize is half the visible height. When the screen is relatively wider
            // than the floor, the height alone decides the fit.
            if (screenAspectRatio >= boundsAspectRatio)
            {
                Camera.main.orthographicSize = bounds.size.y / 2 + Margin;
            }
            else
            {
                // A narrower screen needs the height scaled up so the width fits. A 20x10 floor
                // (ratio 2) on a 4:3 screen (ratio 1.5) gives a factor of 1.333, so the size is
                // 5*1.333+1, about 7.67.
                float differenceInSize = boundsAspectRatio / screenAspectRatio;
                Camera.main.orthographicSize = bounds.size.y / 2 * differenceInSize + Margin;
            }
        }
    }
}
