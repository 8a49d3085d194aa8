// Stand-in for Kino's AnalogGlitch image effect (a renderer effect): its two settings only.
namespace Kino
{
    public class AnalogGlitch : UnityEngine.MonoBehaviour
    {
        public float scanLineJitter;
        public float colorDrift;
    }
}
