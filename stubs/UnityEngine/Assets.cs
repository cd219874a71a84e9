// Stand-in for the Unity engine (UnityEngine), written for this game: assets (textures, sprites,
// materials, meshes, clips), Resources over the Resources folder beside the build and over the
// prefabs the host registers, and PlayerPrefs kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>A blank (transparent) PNG of the texture's size.</summary>
        public byte[] EncodeToPNG()
        {
            // Unity encodes the texture's pixels, but this stub keeps no pixel data, so every row
            // is written as zero bytes and the result is a transparent image of width by height.
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 4]);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, width);
            BigEndian(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, long v)
        {
            for (int i = 0; i < 4; i++) b[at + i] = (byte)(v >> (24 - 8 * i));
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, data.Length);
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xffffffff;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            s.Write(head, 0, 4);
            s.Write(body);
            s.Write(tail);
        }

        /// <summary>Reads the size from a PNG file's header.</summary>
        internal static Texture2D FromFile(string path)
        {
            var b = File.ReadAllBytes(path);
            int Read(int at) => b.Length < at + 4 ? 1 : (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
            return new Texture2D(Read(16), Read(20)) { name = Path.GetFileNameWithoutExtension(path) };
        }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        /// <summary>
        /// Unlike Unity, the sprite keeps neither the texture nor the pivot, only the rect, the
        /// pixels per unit and the texture's name, so its bounds are centred on the origin whatever
        /// pivot is passed.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Unity returns null for a shader name it cannot find, but this stub always returns a new
        /// Shader.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Color color = Color.white;

        /// <summary>
        /// The shader argument is dropped: unlike Unity's Material, this one keeps no shader.
        /// </summary>
        public Material(Shader shader) { }
        public Material(Material source)
        {
            color = source.color;
            name = source.name + " (Instance)";
            foreach (var t in source.textures) textures[t.Key] = t.Value;
        }

        public Texture mainTexture => GetTexture("_MainTex");
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public sealed class Font : Object { }

    public sealed class AnimationClip : Object
    {
        public float length;
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Only the name is kept; the length, channel count and frequency that Unity's AudioClip
        /// reports are ignored.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    public sealed class PhysicsMaterial2D : Object { }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Clear() { prefabs.Clear(); loaded.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (prefabs.TryGetValue(path, out var prefab)) return As(prefab, type);
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : As(FromFile(file), type);
        }

        /// <summary>Everything under the folder, the registered prefabs first.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = prefabs.Where(p => p.Key.StartsWith(path + "/")).OrderBy(p => p.Key).Select(p => (Object)p.Value).ToList();
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                found.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(FromFile));
            return found.Select(o => As(o, typeof(T))).OfType<T>().ToArray();
        }

        static Object As(Object o, Type type)
        {
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (o is Texture2D tex && type == typeof(Sprite))
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            return null;
        }

        static Object FromFile(string file)
        {
            if (loaded.TryGetValue(file, out var o)) return o;
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            if (ext == ".png") o = Texture2D.FromFile(file);
            else if (ext == ".physicsmaterial2d") o = new PhysicsMaterial2D { name = name };
            else o = new TextAsset(File.ReadAllText(file)) { name = name };
            return loaded[file] = o;
        }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> values = new Dictionary<string, string[]>();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string[]>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }

        static void Set(string key, string type, string value)
        {
            values[key] = new[] { type, value };
            // Every set or delete rewrites the whole file at once, whereas Unity keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        static string Get(string key, string type) => values.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString());
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "int") is string s ? int.Parse(s) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            Get(key, "float") is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }
}
