// Stand-in for the Unity engine: time, screen, touch and axis input, GUI and audio. The GUI records
// what a frame drew and audio records what it played; nothing is shown or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.02f;
    }

    public static class Application
    {
        public static bool isEditor;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>
    /// Touch positions are screen pixels from the bottom left. The host sets touches and axes.
    /// </summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0;
        }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class GUI
    {
        public static readonly List<string> drawn = new List<string>();

        public static void Label(Rect position, string text) { drawn.Add(text); }
        public static void Box(Rect position, string text) { drawn.Add(text); }
    }

    public class GUIStyle
    {
    }

    public class Texture2D : Object
    {
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    /// <summary>
    /// Its bounds are of the size the host gives, centred on the object.
    /// </summary>
    public class Renderer : Component
    {
        public Vector3 size;
        public Material material = new Material();

        public Bounds bounds { get { return new Bounds(transform.position, size); } }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> playedClips = new List<AudioClip>();
        public AudioClip clip;
        public bool loop;
        public float pitch = 1;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip; }
        public void PlayOneShot(AudioClip clip) { playedClips.Add(clip); }
    }
}
