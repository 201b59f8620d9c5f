// Stand-in for the Unity engine (not Unity): maths, time, input, physics, rendering, audio,
// application, storage, resources and the WWW requests, only the members the scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class HideInInspector : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z;
        public static Quaternion identity { get { return new Quaternion(); } }
        /// <summary>
        /// Keeps the three angles as given, with no w and no conversion, unlike Unity's Quaternion,
        /// whose x, y, z and w form a unit quaternion.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { x = x, y = y, z = z }; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = (float)(Math.PI / 180);
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static float Clamp01(float f) { return f < 0 ? 0 : f > 1 ? 1 : f; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = Engine.frameTime;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Random
    {
        /// <summary>
        /// A fixed seed makes every run draw the same numbers, where Unity seeds its generator
        /// differently on each run.
        /// </summary>
        internal static System.Random random = new System.Random(1);
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 480;
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.output(Convert.ToString(message)); }
        public static void LogError(object message) { Engine.output("Error: " + message); }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    /// <summary>An orthographic camera looking along +z; orthographicSize is half the screen's height in world units.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Treats every camera as orthographic and ignores its rotation, while Unity also handles
        /// perspective cameras.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float unit = orthographicSize * 2 / Screen.height;
            Vector3 offset = new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, 0);
            return new Ray { origin = transform.position + offset, direction = new Vector3(0, 0, 1) };
        }
    }

    /// <summary>A box of the given size around its object's position.</summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        /// <summary>
        /// An axis-aligned box that ignores rotation and scale. In Unity, Collider is a base class
        /// and only BoxCollider has a size.
        /// </summary>
        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y
                && Math.Abs(a.z - b.z) * 2 < size.z + other.size.z;
        }
    }

    public static class Physics
    {
        /// <summary>Hits the nearest box that the ray (along z) crosses.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (Collider c in Engine.Objects.SelectMany(o => o.components).OfType<Collider>())
            {
                Vector3 p = c.transform.position;
                float d = p.z - c.size.z / 2 - ray.origin.z;
                // ray.direction is never read, so every ray counts as pointing along +z, where
                // Unity casts along the given direction.
                if (Math.Abs(ray.origin.x - p.x) * 2 <= c.size.x && Math.Abs(ray.origin.y - p.y) * 2 <= c.size.y
                    && d >= 0 && d <= distance && d < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = d };
            }
            return hitInfo.collider != null;
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; }
        internal Material Copy() { return (Material)MemberwiseClone(); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material(null);

        internal override Component Copy()
        {
            Renderer copy = (Renderer)base.Copy();
            copy.material = material.Copy();
            return copy;
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    /// <summary>Keeps the bytes it loads; EncodeToPNG gives them back, or a blank PNG when nothing was loaded.</summary>
    public class Texture2D : Texture
    {
        internal byte[] data;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>
        /// Stores the bytes without decoding them and leaves width and height unchanged, where
        /// Unity decodes the image and resizes the texture to it.
        /// </summary>
        public bool LoadImage(byte[] bytes)
        {
            if (!IsImage(bytes)) return false;
            data = bytes;
            return true;
        }

        internal static bool IsImage(byte[] b)
        {
            return b != null && b.Length > 8 && ((b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G') || (b[0] == 0xFF && b[1] == 0xD8));
        }

        public byte[] EncodeToPNG()
        {
            // A loaded JPEG falls through and gives a blank image of the texture's size, where
            // Unity encodes the pixels.
            if (data != null && data[0] == 0x89) return data;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 4], 0, 1 + width * 4);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            Chunk(png, "IHDR", Be(width).Concat(Be(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] Be(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        static void Chunk(Stream s, string type, byte[] body)
        {
            byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(body).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(Be(body.Length), 0, 4);
            s.Write(typed, 0, typed.Length);
            s.Write(Be((int)~crc), 0, 4);
        }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        internal float playedAt = float.NegativeInfinity;
        public bool isPlaying { get { return clip != null && Time.time < playedAt + clip.length; } }

        public void Play()
        {
            playedAt = Time.time;
            Engine.output("Sound: " + (clip == null ? "none" : clip.name));
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "projector-data");
        public static string dataPath = AppContext.BaseDirectory;
        public static bool isEditor = false;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url) { Engine.output("OpenURL " + url); }

        /// <summary>Loads the level at the end of the frame.</summary>
        public static void LoadLevel(int index) { Engine.pendingLevel = index; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only, so values are gone when the process ends, unlike Unity, which saves
        /// them on the device.
        /// </summary>
        internal static Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void SetInt(string key, int value) { values[key] = value; }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>Reads Resources/PATH.* beside the build output as a TextAsset; null when absent.</summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Any matching file comes back as a TextAsset, whatever its kind, where Unity returns
            // an asset of the file's own type.
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    /// <summary>A real HTTP request, finished before the next frame; it fails while the device is offline.</summary>
    public class WWW
    {
        static HttpClient client = new HttpClient();
        public string text = "", error;
        public byte[] bytes = new byte[0];

        public WWW(string url) : this(url, null) { }

        /// <summary>
        /// Blocks until the answer arrives or two seconds pass, so the result is ready when the
        /// constructor returns. Unity's WWW runs in the background and is polled.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                error = "Could not resolve host: no network";
                return;
            }
            try
            {
                Task<HttpResponseMessage> request = form == null ? client.GetAsync(url) : client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                if (!request.Wait(TimeSpan.FromSeconds(2))) throw new TimeoutException("The request timed out");
                HttpResponseMessage response = request.Result;
                bytes = response.Content.ReadAsByteArrayAsync().Result;
                text = System.Text.Encoding.UTF8.GetString(bytes);
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8);
                if (!t.LoadImage(bytes)) t.name = "blank";
                return t;
            }
        }
    }
}
