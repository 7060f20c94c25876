// Stands in for the Unity engine (UnityEngine.dll): Resources and the asset types (text, textures,
// sprites, fonts, materials, shaders, audio clips). Only text assets are read; there is no art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Loads text assets from the folder Resources beside the running assembly, and the prefabs the
    /// host gives (SetPrefab). Any other asset (prefab, sprite, texture, font, material) has no file
    /// here and loads as null, as a missing asset does.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> HostPrefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// The host's part, as EngineLoop is (nothing in a Unity build calls it): gives the prefab
        /// that a build holds under Resources at path, a template that the host keeps from waking
        /// (under an inactive object). Load of that path returns it until it is destroyed
        /// (EngineLoop.Reset destroys it with the scene).
        /// </summary>
        public static void SetPrefab(string path, GameObject prefab)
        {
            HostPrefabs[path.Trim('/')] = prefab;
        }

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab;
            if (path != null && HostPrefabs.TryGetValue(path.Trim('/'), out prefab) && prefab != null
                && systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
            {
                return prefab;
            }
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || string.IsNullOrEmpty(path))
            {
                return null;
            }
            string full = Path.Combine(Root, path.Trim('/'));
            string directory = Path.GetDirectoryName(full);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            string name = Path.GetFileName(full);
            foreach (string file in Directory.GetFiles(directory))
            {
                if (Path.GetFileNameWithoutExtension(file) == name)
                {
                    return TextAsset.FromFile(file);
                }
            }
            return null;
        }

        /// <summary>
        /// A path that names a single file gives an empty array here, where Unity returns that
        /// file's assets; only text files under a folder are read.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                string full = Path.Combine(Root, path.Trim('/'));
                if (Directory.Exists(full))
                {
                    var files = new List<string>(Directory.GetFiles(full, "*", SearchOption.AllDirectories));
                    files.Sort(StringComparer.Ordinal);
                    foreach (string file in files)
                    {
                        list.Add((T)(Object)TextAsset.FromFile(file));
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Does nothing, where Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Completed before it is returned, whereas Unity's operation finishes asynchronously.
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }

    /// <summary>A text file asset.</summary>
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        private TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        internal static TextAsset FromFile(string file)
        {
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        /// <summary>The text, without a UTF-8 byte order mark.</summary>
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public enum TextureFormat
    {
        ARGB32 = 5,
        RGB24 = 3
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    /// <summary>A picture; LoadImage reads the size from PNG or JPEG data, no pixels are decoded.</summary>
    public class Texture2D : Texture
    {
        private byte[] _encoded;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        public bool LoadImage(byte[] data)
        {
            return LoadImage(data, false);
        }

        /// <summary>
        /// markNonReadable is ignored, where Unity would make the texture unreadable from scripts.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (!ImageHeader.TryGetSize(data, out int w, out int h))
            {
                return false;
            }
            width = w;
            height = h;
            _encoded = data;
            return true;
        }

        /// <summary>
        /// Returns the loaded bytes only if they were PNG, and an empty array for JPEG or
        /// never-loaded data, where Unity encodes the pixels.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return _encoded != null && ImageHeader.IsPng(_encoded) ? _encoded : new byte[0];
        }

        /// <summary>
        /// Copies nothing, where Unity reads pixels from the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }
    }

    /// <summary>Reads the pixel size from the header of PNG and JPEG files.</summary>
    internal static class ImageHeader
    {
        public static bool IsPng(byte[] d)
        {
            return d != null && d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G';
        }

        public static bool TryGetSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (IsPng(d))
            {
                width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return true;
            }
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
            {
                return false;
            }
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF)
                {
                    i++;
                    continue;
                }
                byte marker = d[i + 1];
                int length = d[i + 2] << 8 | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = d[i + 5] << 8 | d[i + 6];
                    width = d[i + 7] << 8 | d[i + 8];
                    return true;
                }
                i += 2 + length;
            }
            return false;
        }
    }

    public struct RenderTextureDescriptor
    {
        public RenderTextureDescriptor(int width, int height) : this()
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; set; }
        public int height { get; set; }
        public int depthBufferBits { get; set; }
        public int msaaSamples { get; set; }
        public bool sRGB { get; set; }
        public bool useMipMap { get; set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(RenderTextureDescriptor desc)
        {
            width = desc.width;
            height = desc.height;
        }

        public static RenderTexture active { get; set; }

        /// <summary>
        /// Allocates nothing and returns true; Release does nothing either.
        /// </summary>
        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }
    }

    public enum SpriteMeshType
    {
        FullRect = 0
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is not kept, and the overloads below ignore pixelsPerUnit, extrude and mesh
        /// type.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot);
        }
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1
    }

    public class Font : Object
    {
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always a new shader, where Unity returns null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    /// <summary>Holds the values set on it; nothing is drawn.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            _values = new Dictionary<string, object>(source._values);
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value)
        {
            _values[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            _values[name] = value;
        }

        public void EnableKeyword(string keyword)
        {
            _values["keyword:" + keyword] = true;
        }
    }

    public enum AudioType
    {
        OGGVORBIS = 14
    }

    public class AudioClip : Object
    {
    }
}
