// Stand-in for Unity's rendering holders: textures (with real PNG encoding), sprites, materials, shaders, renderers, lights, cameras.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Pixels are kept as RGBA bytes, row 0 at the bottom like Unity; Apply has nothing to upload.
    public sealed class Texture2D : Texture
    {
        private readonly byte[] _pixels;

        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The mipChain argument is ignored and no mip levels exist, whereas Unity allocates a mip
        /// chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("Texture has out of range width / height");
            }
            this.width = width;
            this.height = height;
            format = textureFormat;
            // Four bytes per pixel are kept whatever the format, so an RGB24 or Alpha8 texture
            // here stores and returns every channel set on it, unlike Unity, where those formats
            // keep fewer channels.
            _pixels = new byte[width * height * 4];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
            {
                return;
            }
            var i = (y * width + x) * 4;
            _pixels[i] = ToByte(color.r);
            _pixels[i + 1] = ToByte(color.g);
            _pixels[i + 2] = ToByte(color.b);
            _pixels[i + 3] = ToByte(color.a);
        }

        // Out-of-range coordinates clamp to the edge, as with Unity's default clamp wrap mode.
        public Color GetPixel(int x, int y)
        {
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            var i = (y * width + x) * 4;
            return new Color(_pixels[i] / 255f, _pixels[i + 1] / 255f, _pixels[i + 2] / 255f, _pixels[i + 3] / 255f);
        }

        public void Apply()
        {
        }

        internal void Fill(Color color)
        {
            for (var i = 0; i < width * height; i++)
            {
                _pixels[i * 4] = ToByte(color.r);
                _pixels[i * 4 + 1] = ToByte(color.g);
                _pixels[i * 4 + 2] = ToByte(color.b);
                _pixels[i * 4 + 3] = ToByte(color.a);
            }
        }

        private static byte ToByte(float value) => (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);

        // An 8-bit RGBA PNG: signature, IHDR, one zlib IDAT (filter 0 on each row, top row first), IEND.
        public byte[] EncodeToPNG()
        {
            var raw = new byte[height * (width * 4 + 1)];
            var offset = 0;
            for (var y = height - 1; y >= 0; y--)
            {
                raw[offset++] = 0;
                Buffer.BlockCopy(_pixels, y * width * 4, raw, offset, width * 4);
                offset += width * 4;
            }
            byte[] compressed;
            using (var zlibBytes = new MemoryStream())
            {
                using (var zlib = new ZLibStream(zlibBytes, CompressionLevel.Optimal, true))
                {
                    zlib.Write(raw, 0, raw.Length);
                }
                compressed = zlibBytes.ToArray();
            }
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
            Buffer.BlockCopy(data, 0, typeAndData, 4, data.Length);
            var number = new byte[4];
            WriteBigEndian(number, 0, (uint)data.Length);
            stream.Write(number, 0, 4);
            stream.Write(typeAndData, 0, typeAndData.Length);
            WriteBigEndian(number, 0, Crc32(typeAndData));
            stream.Write(number, 0, 4);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint[] _crcTable;

        private static uint Crc32(byte[] data)
        {
            if (_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    var c = n;
                    for (var k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                _crcTable = table;
            }
            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// The texture has a public setter in this stub; Unity's Sprite.texture is read-only and
        /// fixed when the sprite is made with Sprite.Create.
        /// </summary>
        public Texture2D texture { get; set; }
    }

    public static class ScreenCapture
    {
        // Nothing is rendered here, so the capture is an opaque black image of the screen's size times superSize.
        public static Texture2D CaptureScreenshotAsTexture(int superSize = 1)
        {
            superSize = Math.Max(1, superSize);
            var texture = new Texture2D(Screen.width * superSize, Screen.height * superSize, TextureFormat.RGBA32, false);
            texture.Fill(Color.black);
            return texture;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Found = new Dictionary<string, Shader>();

        // Every shader name is known here; the same Shader comes back for the same name.
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (!Found.TryGetValue(name, out var shader) || shader == null)
            {
                shader = new Shader { name = name };
                Found[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var pair in source._colors)
            {
                _colors[pair.Key] = pair.Value;
            }
        }

        // The main colour is the "_Color" property, as in Unity.
        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        /// <summary>
        /// True only for colours set on this material or copied from another, unlike Unity, where
        /// HasProperty reports the properties the shader declares.
        /// </summary>
        public bool HasProperty(string propertyName) => _colors.ContainsKey(propertyName);

        public Color GetColor(string propertyName)
        {
            return _colors.TryGetValue(propertyName, out var value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string propertyName, Color value)
        {
            _colors[propertyName] = value;
        }

        // Every colour either material has becomes start's colour blended toward end's by t (clamped to 0..1).
        public void Lerp(Material start, Material end, float t)
        {
            var names = new HashSet<string>(start._colors.Keys);
            names.UnionWith(end._colors.Keys);
            foreach (var property in names)
            {
                var from = start._colors.TryGetValue(property, out var a) ? a : end._colors[property];
                var to = end._colors.TryGetValue(property, out var b) ? b : from;
                _colors[property] = Color.Lerp(from, to, t);
            }
        }
    }

    // Like Unity, reading material(s) first replaces each shared material with a copy owned by this renderer
    // ("name (Instance)"), so changing it leaves the shared asset alone; later reads return the same array.
    public class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials = new Material[0];

        private readonly HashSet<Material> _instances = new HashSet<Material>();

        public bool enabled { get; set; } = true;

        public Material[] materials
        {
            get
            {
                for (var i = 0; i < m_Materials.Length; i++)
                {
                    var shared = m_Materials[i];
                    if (shared != null && !_instances.Contains(shared))
                    {
                        m_Materials[i] = new Material(shared) { name = shared.name + " (Instance)" };
                        _instances.Add(m_Materials[i]);
                    }
                }
                return m_Materials;
            }
            set => sharedMaterials = value;
        }

        public Material[] sharedMaterials
        {
            get => m_Materials;
            set => m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
        }

        public Material material
        {
            get => m_Materials.Length > 0 ? materials[0] : null;
            set => sharedMaterial = value;
        }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10f;
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        // The first enabled camera, on an active object, tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }
}
