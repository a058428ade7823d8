// Stand-in for Unity's Texture, Texture2D and RenderTexture (UnityEngine), headless: sizes and a pixel array; image
// files are not decoded (LoadImage reads the PNG/JPEG/GIF/BMP header for the size), EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12,
        RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20,
        ETC_RGB4 = 34, ETC2_RGBA8 = 47, ASTC_4x4 = 48
    }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        [SerializeField] internal int m_Width, m_Height;
        [SerializeField] FilterMode m_FilterMode = FilterMode.Bilinear;
        [SerializeField] TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;

        protected Texture() { }

        public virtual int width
        {
            get { return m_Width; }
            set { throw new NotImplementedException(); }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { throw new NotImplementedException(); }
        }

        public FilterMode filterMode
        {
            get { return m_FilterMode; }
            set { m_FilterMode = value; }
        }

        public TextureWrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        public int anisoLevel { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        static readonly Color s_Blank = new Color(1f, 1f, 1f, 1f);
        TextureFormat m_Format;
        Color[] m_Pixels;
        byte[] m_Raw;
        string m_RawPath;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

        /// <summary>
        /// The linear and mipChain arguments are ignored in this stub; Unity uses them to choose
        /// the colour space and whether to build mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_Format = textureFormat;
        }

        /// <summary>Stand-in: a texture read from an image file; the file is only read again for EncodeToPNG/JPG.</summary>
        internal static Texture2D FromFile(string path, int width, int height)
        {
            var tex = new Texture2D(width, height) { m_RawPath = path };
            tex.name = Path.GetFileNameWithoutExtension(path);
            return tex;
        }

        public TextureFormat format { get { return m_Format; } }

        /// <summary>
        /// Always 1 in this stub, unlike Unity, where a texture made with a mip chain (the default
        /// of the two-argument constructor) reports every level of that chain.
        /// </summary>
        public int mipmapCount { get { return 1; } }

        /// <summary>
        /// Always true in this stub; in Unity a texture becomes unreadable after Apply with
        /// makeNoLongerReadable set, or after LoadImage with markNonReadable set.
        /// </summary>
        public bool isReadable { get { return true; } }

        Color[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
                {
                    m_Pixels = new Color[m_Width * m_Height];
                    for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = s_Blank;
                }
                return m_Pixels;
            }
        }

        void Touch()
        {
            m_Raw = null;
            m_RawPath = null;
        }

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, m_Width - 1);
                y = Mathf.Clamp(y, 0, m_Height - 1);
            }
            else
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            return y * m_Width + x;
        }

        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return new Color(0f, 0f, 0f, 0f);
            return Pixels[Index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            Pixels[y * m_Width + x] = color;
            Touch();
        }

        public Color GetPixelBilinear(float u, float v)
        {
            if (m_Width == 0 || m_Height == 0) return new Color(0f, 0f, 0f, 0f);
            float fx = u * m_Width - 0.5f, fy = v * m_Height - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            var bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            var top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }

        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Width * m_Height) throw new ArgumentException("Array size must be at least width*height");
            m_Pixels = (Color[])colors.Clone();
            Touch();
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        /// <summary>
        /// Does nothing in this stub, since there is no GPU copy and SetPixel and SetPixels take
        /// effect at once; Unity uploads the pixels to the GPU here.
        /// </summary>
        public void Apply() { }

        public void Apply(bool updateMipmaps) { }

        /// <summary>
        /// makeNoLongerReadable is ignored in this stub, unlike Unity, where it frees the CPU copy
        /// of the pixels.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Resize(int width, int height)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_Pixels = null;
            Touch();
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            m_Format = format;
            return Resize(width, height);
        }

        /// <summary>Headless there is no frame buffer: the region reads as opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var black = new Color(0f, 0f, 0f, 1f);
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, black);
        }

        /// <summary>Keeps the bytes and takes the size from the PNG/JPEG/GIF/BMP header; pixels read as blank.</summary>
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }

        /// <summary>
        /// Unlike Unity, this stub does not decode the image: the format stays as it was, the
        /// pixels read as blank and markNonReadable is ignored. On bad data Unity shows an 8x8
        /// question-mark image; this stub gives blank 8x8 pixels.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w, h;
            if (data == null || !ImageInfo.TryGetSize(data, null, out w, out h))
            {
                m_Width = m_Height = 8;
                m_Pixels = null;
                Touch();
                return false;
            }
            m_Width = w;
            m_Height = h;
            m_Pixels = null;
            m_Raw = (byte[])data.Clone();
            m_RawPath = null;
            return true;
        }

        byte[] Original()
        {
            if (m_Raw != null) return m_Raw;
            if (m_RawPath != null && File.Exists(m_RawPath)) return File.ReadAllBytes(m_RawPath);
            return null;
        }

        /// <summary>The original bytes when they are an untouched PNG, else a real PNG of the pixels.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = Original();
            if (raw != null && ImageInfo.IsPng(raw)) return (byte[])raw.Clone();
            return ImageInfo.EncodePng(m_Width, m_Height, Pixels);
        }

        /// <summary>The original bytes when they are an untouched JPEG, else a JPEG header of the right size (no image data).</summary>
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        /// <summary>
        /// The quality argument is ignored in this stub.
        /// </summary>
        public byte[] EncodeToJPG(int quality)
        {
            var raw = Original();
            if (raw != null && ImageInfo.IsJpeg(raw)) return (byte[])raw.Clone();
            return ImageInfo.JpegHeader(m_Width, m_Height);
        }

        internal override Object CloneAsset()
        {
            var copy = (Texture2D)base.CloneAsset();
            if (m_Pixels != null) copy.m_Pixels = (Color[])m_Pixels.Clone();
            return copy;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
        }

        public override int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public override int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture active { get; set; }
        bool m_Created;

        /// <summary>
        /// Only sets a flag in this stub; Unity allocates the texture on the GPU here.
        /// </summary>
        public bool Create()
        {
            m_Created = true;
            return true;
        }

        public bool IsCreated() { return m_Created; }

        public void Release() { m_Created = false; }
    }

    /// <summary>Stand-in helper: image sizes from file headers, and a small PNG encoder.</summary>
    internal static class ImageInfo
    {
        public static readonly string[] Extensions = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".bmp", ".gif", ".tif", ".tiff", ".exr", ".hdr", ".iff", ".pict" };

        public static bool IsPng(byte[] d) { return d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G'; }

        public static bool IsJpeg(byte[] d) { return d.Length > 3 && d[0] == 0xFF && d[1] == 0xD8; }

        static int BE16(byte[] d, int i) { return d[i] << 8 | d[i + 1]; }

        static int BE32(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }

        static int LE16(byte[] d, int i) { return d[i] | d[i + 1] << 8; }

        static int LE32(byte[] d, int i) { return d[i] | d[i + 1] << 8 | d[i + 2] << 16 | d[i + 3] << 24; }

        /// <summary>Reads the size from a PNG, JPEG, GIF, BMP or PSD header (TGA by extension).</summary>
        public static bool TryGetSize(byte[] d, string ext, out int w, out int h)
        {
            w = h = 0;
            if (IsPng(d))
            {
                w = BE32(d, 16);
                h = BE32(d, 20);
            }
            else if (IsJpeg(d))
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    int marker = d[i + 1];
                    if (marker == 0xFF)
                    {
                        i++;
                        continue;
                    }
                    if (marker == 0xD8 || marker == 0x01 || marker >= 0xD0 && marker <= 0xD7)
                    {
                        i += 2;
                        continue;
                    }
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = BE16(d, i + 5);
                        w = BE16(d, i + 7);
                        break;
                    }
                    if (marker == 0xD9 || marker == 0xDA) break;
                    i += 2 + BE16(d, i + 2);
                }
            }
            else if (d.Length > 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
            {
                w = LE16(d, 6);
                h = LE16(d, 8);
            }
            else if (d.Length > 26 && d[0] == 'B' && d[1] == 'M')
            {
                w = LE32(d, 18);
                h = Math.Abs(LE32(d, 22));
            }
            else if (d.Length > 26 && d[0] == '8' && d[1] == 'B' && d[2] == 'P' && d[3] == 'S')
            {
                h = BE32(d, 14);
                w = BE32(d, 18);
            }
            else if (ext == ".tga" && d.Length > 18)
            {
                w = LE16(d, 12);
                h = LE16(d, 14);
            }
            return w > 0 && h > 0;
        }

        public static byte[] ReadHead(string path, int max = 1 << 18)
        {
            using (var f = File.OpenRead(path))
            {
                var buf = new byte[Math.Min(max, f.Length)];
                int n = 0, r;
                while (n < buf.Length && (r = f.Read(buf, n, buf.Length - n)) > 0) n += r;
                return buf;
            }
        }

        static uint[] s_Crc;

        static uint Crc(byte[] data, int start, int length)
        {
            if (s_Crc == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_Crc = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + length; i++) crc = s_Crc[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        static void WriteBE(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24));
            s.WriteByte((byte)(v >> 16));
            s.WriteByte((byte)(v >> 8));
            s.WriteByte((byte)v);
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteBE(s, (uint)data.Length);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            WriteBE(s, Crc(body, 0, body.Length));
        }

        /// <summary>An RGBA8 PNG, rows from the top as PNG wants (Unity's pixel rows start at the bottom).</summary>
        public static byte[] EncodePng(int w, int h, Color[] pixels)
        {
            var raw = new byte[(w * 4 + 1) * h];
            int o = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[y * w + x];
                    raw[o++] = c.r;
                    raw[o++] = c.g;
                    raw[o++] = c.b;
                    raw[o++] = c.a;
                }
            }
            var z = new MemoryStream();
            z.WriteByte(0x78);
            z.WriteByte(0x9C);
            using (var deflate = new DeflateStream(z, CompressionMode.Compress, true)) deflate.Write(raw, 0, raw.Length);
            uint a = 1, b = 0;
            foreach (var v in raw)
            {
                a = (a + v) % 65521;
                b = (b + a) % 65521;
            }
            WriteBE(z, b << 16 | a);
            var ihdr = new byte[13];
            ihdr[0] = (byte)(w >> 24); ihdr[1] = (byte)(w >> 16); ihdr[2] = (byte)(w >> 8); ihdr[3] = (byte)w;
            ihdr[4] = (byte)(h >> 24); ihdr[5] = (byte)(h >> 16); ihdr[6] = (byte)(h >> 8); ihdr[7] = (byte)h;
            ihdr[8] = 8;
            ihdr[9] = 6;
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>SOI, JFIF APP0, a baseline SOF0 frame header carrying the size, EOI: enough for a size reader.</summary>
        public static byte[] JpegHeader(int w, int h)
        {
            return new byte[]
            {
                0xFF, 0xD8,
                0xFF, 0xE0, 0x00, 0x10, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0x00, 0x01, 0x01, 0x00, 0x00, 0x01, 0x00, 0x01, 0x00, 0x00,
                0xFF, 0xC0, 0x00, 0x11, 0x08, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 0x03,
                0x01, 0x22, 0x00, 0x02, 0x11, 0x01, 0x03, 0x11, 0x01,
                0xFF, 0xD9
            };
        }
    }
}
