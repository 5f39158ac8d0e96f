// Stands in for Unity's rendering and audio components, which only hold their values here:
// Renderer, SpriteRenderer, LineRenderer, Material, Sprite, AudioSource, AudioClip.
namespace UnityEngine
{
    public class Material : Object
    {
        public Vector2 mainTextureOffset;
        public void SetTextureOffset(string name, Vector2 value)
        {
            if (name == "_MainTex") mainTextureOffset = value;
        }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        Material mat;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    // Nothing is heard: a source counts as playing for its clip's length (for ever while looping).
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        double until = -1;
        public bool isPlaying => Time.ut < until;
        public void Play() { until = clip == null ? -1 : loop ? double.MaxValue : Time.ut + clip.length; }
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) until = System.Math.Max(until, Time.ut + oneShot.length);
        }
    }
}
