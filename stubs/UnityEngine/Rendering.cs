// Stand-in for Unity's renderers, camera, sprites, audio and animator: plain state, no drawing or
// sound. AudioSource.Played tells the host which clip was played.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Material : Object { }
    public class RuntimeAnimatorController : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        /// <summary>
        /// Bounds here have zero size and sit at the transform's position. Unity works them out
        /// from the rendered geometry.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        /// <summary>
        /// The size here is the transform's lossy scale, whatever the sprite is. Unity sizes the
        /// bounds from the sprite's own extent times the scale.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class SpriteMask : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];
        public bool useWorldSpace = true;
        public float widthMultiplier = 1;
        public Color startColor = Color.white, endColor = Color.white;

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) { return _positions[index]; }

        public void SetPositions(Vector3[] positions)
        {
            for (var i = 0; i < Math.Min(positions.Length, _positions.Length); i++) _positions[i] = positions[i];
        }

        public int GetPositions(Vector3[] positions)
        {
            var n = Math.Min(positions.Length, _positions.Length);
            Array.Copy(_positions, positions, n);
            return n;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        /// <summary>Orthographic: pixels to world units around the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var unitsPerPixel = orthographicSize * 2 / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
        }
    }

    public enum AudioDataLoadState
    {
        Unloaded,
        Loading,
        Loaded,
        Failed
    }

    public class AudioClip : Object
    {
        public AudioDataLoadState loadState = AudioDataLoadState.Unloaded;
        public bool LoadAudioData() { loadState = AudioDataLoadState.Loaded; return true; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Not Unity API: the host hears of every clip played.</summary>
        public static event Action<AudioClip> Played;

        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool playOnAwake;
        public bool isPlaying { get; private set; }

        private void Awake()
        {
            if (playOnAwake) Play();
        }

        /// <summary>
        /// Nothing sounds here, and isPlaying stays true until Stop. In Unity it turns false on its
        /// own when a non-looping clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = clip != null;
            if (clip != null) Played?.Invoke(clip);
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip c)
        {
            if (c != null) Played?.Invoke(c);
        }

        public static void PlayClipAtPoint(AudioClip c, Vector3 position)
        {
            if (c != null) Played?.Invoke(c);
        }
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }
}
