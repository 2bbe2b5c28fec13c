// Stand-in for UnityEngine's art assets (Texture, Texture2D, Sprite, AudioClip, Material, Shader): they keep
// sizes, pixels, samples and shader values; nothing is drawn or played. Texture2D reads and writes real PNGs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public abstract class Texture : Object
    {
        public virtual int width => 0;
        public virtual int height => 0;
    }

    public class Texture2D : Texture
    {
        [SerializeField] int m_Width = 1;
        [SerializeField] int m_Height = 1;
        byte[] rgba; // RGBA bytes, bottom row first as Unity keeps them; blank until loaded

        Texture2D() { }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public override int width => m_Width;
        public override int height => m_Height;

        byte[] Pixels => rgba != null && rgba.Length == m_Width * m_Height * 4 ? rgba : (rgba = new byte[m_Width * m_Height * 4]);

        // Reads a PNG (8 bits a channel, not interlaced) and takes its size; false if it can't be read.
        public bool LoadImage(byte[] data)
        {
            // JPEG data gives false here, unlike Unity, whose LoadImage also reads JPEG files.
            if (!Png.Decode(data, out int w, out int h, out byte[] topDown))
                return false;
            m_Width = w;
            m_Height = h;
            rgba = Png.FlipRows(topDown, w, h);
            return true;
        }

        public byte[] EncodeToPNG() { return Png.Encode(m_Width, m_Height, Png.FlipRows(Pixels, m_Width, m_Height)); }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f); // normalized, as serialized
        [SerializeField] float m_PixelsToUnits = 100f;

        Sprite() { }

        /// <summary>
        /// Unity uses extrude and meshType to build the sprite's mesh; this stub ignores both and
        /// keeps only the texture, rect, pivot and pixels per unit.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsToUnits = pixelsPerUnit, name = texture ? texture.name : "" };
        }

        // A sprite asset without a texture gets a blank one of its size; one without a rect covers its texture.
        public Texture2D texture => m_Texture ? m_Texture : (m_Texture = new Texture2D((int)rect.width, (int)rect.height) { name = name });
        public Rect rect => m_Rect.width > 0 || !m_Texture ? m_Rect : new Rect(0, 0, m_Texture.width, m_Texture.height);
        /// <summary>
        /// This is always the same rect here; in Unity, textureRect can differ from rect for a
        /// sprite packed tightly or into an atlas.
        /// </summary>
        public Rect textureRect => rect;
        public Vector2 pivot => new Vector2(m_Pivot.x * rect.width, m_Pivot.y * rect.height); // in pixels
        public float pixelsPerUnit => m_PixelsToUnits;

        internal static Sprite Blank(string name, int size)
        {
            return new Sprite { m_Rect = new Rect(0, 0, size, size), name = name };
        }
    }

    // A clip of silence of the serialized length (PCM samples are zero unless set).
    public sealed class AudioClip : Object
    {
        [SerializeField] int m_Samples;
        [SerializeField] int m_Channels = 1;
        [SerializeField] int m_Frequency = 44100;
        float[] data;

        AudioClip() { }

        internal static AudioClip Blank(string name, float seconds)
        {
            var clip = new AudioClip { name = name };
            clip.m_Samples = (int)(seconds * clip.m_Frequency);
            return clip;
        }

        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        /// <summary>
        /// Unity copies the clip's real samples; this stub never sets any sample data, so it always
        /// copies zeros and always returns true.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (this.data == null || this.data.Length != m_Samples * m_Channels)
                this.data = new float[m_Samples * m_Channels];
            int from = offsetSamples * m_Channels, n = Math.Min(data.Length, this.data.Length - from);
            if (n > 0)
                Array.Copy(this.data, from, data, 0, n);
            return true;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        Shader() { }

        // Any name is found: shaders are names only here.
        public static Shader Find(string name)
        {
            // Unity's Shader.Find returns null for a name it doesn't know.
            if (!found.TryGetValue(name, out var shader) || !shader)
                found[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    // Keeps the shader properties set on it.
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value) { floats[name] = value; }
        /// <summary>
        /// A name that was never set gives 0 here, a zero vector below and a scale of (1,1); Unity
        /// gives the default value declared by the material's shader.
        /// </summary>
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) { return vectors.TryGetValue(name, out var v) ? v : default; }
        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
        public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out var v) ? v : new Vector2(1f, 1f); }
    }

    // PNG reading and writing for Texture2D (zlib through System.IO.Compression).
    static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static readonly uint[] CrcTable = new uint[256];

        static Png()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                CrcTable[n] = c;
            }
        }

        internal static byte[] FlipRows(byte[] src, int w, int h)
        {
            var dst = new byte[src.Length];
            for (int y = 0; y < h; y++)
                Buffer.BlockCopy(src, y * w * 4, dst, (h - 1 - y) * w * 4, w * 4);
            return dst;
        }

        internal static byte[] Encode(int w, int h, byte[] rgba)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = 0; y < h; y++)
                {
                    z.WriteByte(0); // filter: none
                    z.Write(rgba, y * w * 4, w * 4);
                }
            var png = new MemoryStream();
            png.Write(Signature, 0, 8);
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)w);
            WriteBE(ihdr, 4, (uint)h);
            ihdr[8] = 8; // bit depth
            ihdr[9] = 6; // RGBA
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
                head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8; i++)
                crc = CrcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (byte b in data)
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            var tail = new byte[4];
            WriteBE(tail, 0, crc ^ 0xFFFFFFFFu);
            s.Write(tail, 0, 4);
        }

        static void WriteBE(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static int ReadBE(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

        // Gray, RGB, palette, gray+alpha and RGBA images of 8 bits a channel, not interlaced; rows top first.
        internal static bool Decode(byte[] data, out int w, out int h, out byte[] rgba)
        {
            w = h = 0;
            rgba = null;
            if (data == null || data.Length < 8 || !new ReadOnlySpan<byte>(data, 0, 8).SequenceEqual(Signature))
                return false;
            int depth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            for (int at = 8; at + 8 <= data.Length;)
            {
                int len = ReadBE(data, at);
                string type = System.Text.Encoding.ASCII.GetString(data, at + 4, 4);
                int body = at + 8;
                if (type == "IHDR")
                {
                    w = ReadBE(data, body); h = ReadBE(data, body + 4);
                    depth = data[body + 8]; colorType = data[body + 9]; interlace = data[body + 12];
                }
                else if (type == "PLTE") palette = data.AsSpan(body, len).ToArray();
                else if (type == "tRNS") trns = data.AsSpan(body, len).ToArray();
                else if (type == "IDAT") idat.Write(data, body, len);
                else if (type == "IEND") break;
                at = body + len + 4;
            }
            int channels = colorType == 0 || colorType == 3 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (w <= 0 || h <= 0 || depth != 8 || interlace != 0 || channels == 0 || (colorType == 3 && palette == null))
                return false;
            int stride = w * channels;
            var raw = new byte[h * stride];
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                var prev = new byte[stride];
                var row = new byte[stride];
                for (int y = 0; y < h; y++)
                {
                    int filter = z.ReadByte();
                    z.ReadExactly(row, 0, stride);
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= channels ? row[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                        int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                        row[i] += (byte)(filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2
                            : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0);
                    }
                    Buffer.BlockCopy(row, 0, raw, y * stride, stride);
                    (prev, row) = (row, prev);
                }
            }
            rgba = new byte[w * h * 4];
            for (int i = 0, n = w * h; i < n; i++)
            {
                int s = i * channels, d = i * 4;
                switch (colorType)
                {
                    case 0: rgba[d] = rgba[d + 1] = rgba[d + 2] = raw[s]; rgba[d + 3] = 255; break;
                    case 4: rgba[d] = rgba[d + 1] = rgba[d + 2] = raw[s]; rgba[d + 3] = raw[s + 1]; break;
                    case 3:
                        int k = raw[s];
                        rgba[d] = palette[k * 3]; rgba[d + 1] = palette[k * 3 + 1]; rgba[d + 2] = palette[k * 3 + 2];
                        rgba[d + 3] = trns != null && k < trns.Length ? trns[k] : (byte)255;
                        break;
                    default:
                        Buffer.BlockCopy(raw, s, rgba, d, channels);
                        if (channels == 3) rgba[d + 3] = 255;
                        break;
                }
            }
            return true;
        }
    }
}
