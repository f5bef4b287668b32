// Stand-in for the Unity engine's assets, animation, sound, device and debug APIs (see UnityEngine.cs).
// No art ships: the host hands in blank placeholders, and Resources.Load reads JSON files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture2D : Object
    {
        private Color32[] m_pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipmap = false)
        {
            this.width = width;
            this.height = height;
            m_pixels = new Color32[width * height];
        }

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>Copies the screen's pixels inside source to (destX, destY) of this texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, tx = destX + x, ty = destY + y;
                    bool onScreen = sx >= 0 && sy >= 0 && sx < Screen.width && sy < Screen.height;
                    if (onScreen && tx < width && ty < height && Host.ScreenPixels != null)
                    {
                        m_pixels[ty * width + tx] = Host.ScreenPixels[sy * Screen.width + sx];
                    }
                }
            }
        }

        public void Apply()
        {
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])m_pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            m_pixels = (Color32[])colors.Clone();
        }

        /// <summary>An RGBA PNG, rows from the top as the format wants.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_pixels[y * width + x];
                    raw.Write(new[] { c.r, c.g, c.b, c.a });
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBigEndian(head, 0, (uint)data.Length);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(head, 0, 4);
            s.Write(body);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, Crc32(body));
            s.Write(crc);
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/PATH.json beside the program: a ScriptableObject's fields, a TextAsset's
        /// text, or a Texture2D's width and height (a blank placeholder); null where there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            string json = File.ReadAllText(file);
            Object asset;
            if (typeof(T) == typeof(TextAsset))
            {
                asset = new TextAsset { text = json };
            }
            else if (typeof(T) == typeof(Texture2D))
            {
                JsonElement size = JsonDocument.Parse(json).RootElement;
                asset = new Texture2D(size.GetProperty("width").GetInt32(), size.GetProperty("height").GetInt32());
            }
            else
            {
                asset = (Object)JsonSerializer.Deserialize(json, typeof(T), new JsonSerializerOptions { IncludeFields = true });
            }
            asset.name = Path.GetFileName(path);
            return asset as T;
        }
    }

    public class AssetBundle : Object
    {
        private readonly Object[] m_assets;

        /// <summary>The host's way to hand in a bundle's contents.</summary>
        public AssetBundle(params Object[] assets)
        {
            m_assets = assets;
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return m_assets.OfType<T>().ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    /// <summary>
    /// A download from the game's server (not rebuilt): it ends at once, with the bundle the host
    /// serves at its URL while the network is online, else with an error naming why.
    /// </summary>
    public class WWW
    {
        /// <summary>The bundles the server serves, by URL: a setting the host fills.</summary>
        public static readonly Dictionary<string, AssetBundle> Served = new Dictionary<string, AssetBundle>();

        public WWW(string url, AssetBundle bundle)
        {
            this.url = url;
            assetBundle = bundle;
            isDone = true;
            error = bundle == null ? "nothing is served at " + url : null;
        }

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public AssetBundle assetBundle { get; private set; }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            if (MelriLor.Core.NetworkState.CurrentState == MelriLor.Core.NetworkState.Status.Offline)
            {
                return new WWW(url, null) { error = "offline: " + url + " can't be downloaded" };
            }
            AssetBundle bundle;
            Served.TryGetValue(url, out bundle);
            return new WWW(url, bundle);
        }

        /// <summary>Releases the request: its bundle is no longer reachable through it.</summary>
        public void Dispose()
        {
            assetBundle = null;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    /// <summary>Legacy animation: Play records the clip; GetClip finds a clip of Clips by name.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip[] Clips = new AnimationClip[0];
        public string Playing;

        public bool Play(string clipName)
        {
            Playing = clipName;
            return true;
        }

        public AnimationClip GetClip(string clipName)
        {
            return Clips.FirstOrDefault(c => c.name == clipName);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;

        public bool IsName(string name)
        {
            return m_name == name;
        }
    }

    /// <summary>
    /// No controller graph: the current state is the one last played or triggered, and the host
    /// plays the next one as the clip would.
    /// </summary>
    public class Animator : Behaviour
    {
        public string State;
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
        /// <summary>
        /// The clips' animation events, a setting the host fills: the method sent to this object
        /// when a state's clip ends. The clips are blank, so they end on the next frame.
        /// </summary>
        public readonly Dictionary<string, string> EndEvents = new Dictionary<string, string>();
        internal bool m_ended = true;

        public void Play(string stateName)
        {
            State = stateName;
            m_ended = false;
        }

        public void SetTrigger(string name)
        {
            State = name;
            m_ended = false;
        }

        public void SetBool(string name, bool value)
        {
            Parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            Parameters[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_name = State };
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private bool m_playing;
        private float m_startTime;

        public bool isPlaying
        {
            get { return m_playing && clip != null && (loop || Time.time - m_startTime < clip.length); }
        }

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.time;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class Collider : Component
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public int sortingOrder;
    }

    public class Mesh : Object
    {
        public void Clear()
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>No browser here: an opened address is printed.</summary>
    public static class Application
    {
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();

        public static void SetString(string key, string value)
        {
            s_values[key] = value;
        }
    }

    /// <summary>A Button is pressed when the host pressed that label; labels are kept for the host.</summary>
    public static class GUILayout
    {
        public static void BeginVertical()
        {
        }

        public static void EndVertical()
        {
        }

        public static void Label(string text)
        {
            Host.GuiLabels.Add(text);
        }

        public static bool Button(string text)
        {
            Host.GuiLabels.Add("[" + text + "]");
            return Host.PressedButton == text;
        }
    }

    /// <summary>A plain device stand-in: no Android app or plugin answers here.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
