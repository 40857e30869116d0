// Part of the plain stand-in for the Unity engine's API (Unity is not here): art, sound and effects.
// Nothing is drawn or played: each keeps its values and does nothing.
namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object
    {
        /// <summary>A blank placeholder sprite with a name.</summary>
        public static Sprite Blank(string name) => new Sprite { name = name };
    }
    public class AudioClip : Object
    {
        public float length;
        public static AudioClip Blank(string name) => new AudioClip { name = name };
    }
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Material() { }
        /// <summary>
        /// Copies only color and mainTexture and leaves mainTextureOffset at zero, unlike Unity's
        /// copy constructor, which copies every property of the source.
        /// </summary>
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; }
        public void SetTextureOffset(string name, Vector2 value) => mainTextureOffset = value;
    }

    public class Renderer : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material material;
    }
    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play leaves isPlaying true until Stop is called, unlike Unity, where it turns false once
        /// the clip ends. PlayOneShot and PlayClipAtPoint below play nothing.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }
}

namespace UnityEngine.Analytics
{
    using System.Collections.Generic;

    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    /// <summary>Logs each event instead of sending it.</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, new Dictionary<string, object>());
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("[Analytics] " + customEventName + (eventData == null ? "" : " " + string.Join(", ", System.Linq.Enumerable.Select(eventData, e => e.Key + "=" + e.Value))));
            return AnalyticsResult.Ok;
        }
    }
}
