// Stand-in for UnityEngine (Unity engine): kept values of sprites, textures, renderers, audio, animators, particles, Screen, Cursor.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the size from a PNG (IHDR) or JPEG (SOFn) header; nothing is decoded.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 4)
            {
                return false;
            }
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = Be(data, 16, 4);
                height = Be(data, 20, 4);
                return true;
            }
            for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length;)
            {
                int marker = data[i + 1];
                if (data[i] != 0xFF || marker == 0xFF)
                {
                    i++;
                }
                else if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = Be(data, i + 5, 2);
                    width = Be(data, i + 7, 2);
                    return true;
                }
                else
                {
                    i += marker == 0x01 || marker >= 0xD0 && marker <= 0xD8 ? 2 : 2 + Be(data, i + 2, 2);
                }
            }
            return false;
        }

        static int Be(byte[] d, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++)
            {
                v = v << 8 | d[at + i];
            }
            return v;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        /// <summary>
        /// Keeps only the rect: the texture, pivot and pixelsPerUnit are dropped, unlike Unity's
        /// sprite, which keeps them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { rect = rect };
        }
    }

    public class TextAsset : Object
    {
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => _floats[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class AudioClip : Object
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop is called; in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        /// <summary>
        /// Plays nothing, unlike Unity, which plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }

    // Triggers and bools are kept; no state machine runs.
    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> _params = new Dictionary<string, object>();

        public void SetTrigger(string name) => _params[name] = true;
        public void SetBool(string name, bool value) => _params[name] = value;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true) => isPlaying = true;
        public void Stop(bool withChildren = true) => isPlaying = false;
        /// <summary>
        /// Follows isPlaying; in Unity it stays true after Stop while emitted particles are still
        /// alive.
        /// </summary>
        public bool IsAlive(bool withChildren = true) => isPlaying;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 }
        };

        /// <summary>
        /// The new values apply at once, while Unity applies a new resolution only when the current
        /// frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        internal static void Reset() => SetResolution(1920, 1080, true);
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        internal static Texture2D _texture;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) => _texture = texture;
    }
}
