// Stand-in for Unity's Material, Shader, Font and TextAsset (UnityEngine), headless: a material is a named bag of
// shader properties; a font gives fixed glyph advances (half the size for narrow characters, the size for wide ones).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        Shader() { }

        internal static Shader Named(string name)
        {
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        /// <summary>Every shader is taken to be in the build: any non-empty name gives a shader of that name.</summary>
        public static Shader Find(string name) { return string.IsNullOrEmpty(name) ? null : Named(name); }
    }

    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        Dictionary<string, object> m_Props = new Dictionary<string, object>();

        Material() { }

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Props = new Dictionary<string, object>(source.m_Props);
            name = source.name;
            renderQueue = source.renderQueue;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public int renderQueue { get; set; } = -1;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public bool HasProperty(string name) { return name != null && m_Props.ContainsKey(name); }

        T Get<T>(string name, T fallback)
        {
            object v;
            return name != null && m_Props.TryGetValue(name, out v) && v is T ? (T)v : fallback;
        }

        void Set(string name, object value)
        {
            if (name != null) m_Props[name] = value;
        }

        public void SetFloat(string name, float value) { Set(name, value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { Set(name, (float)value); }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetColor(string name, Color value) { Set(name, value); }
        public Color GetColor(string name) { return Get(name, new Color(0f, 0f, 0f, 0f)); }
        public void SetVector(string name, Vector4 value) { Set(name, value); }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture value) { Set(name, value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetVectorArray(string name, Vector4[] values) { Set(name, values == null ? null : (Vector4[])values.Clone()); }
        public void SetVectorArray(string name, List<Vector4> values) { Set(name, values == null ? null : values.ToArray()); }
        public Vector4[] GetVectorArray(string name) { return Get<Vector4[]>(name, null); }

        internal override Object CloneAsset()
        {
            var copy = (Material)base.CloneAsset();
            copy.m_Props = new Dictionary<string, object>(m_Props);
            return copy;
        }
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance { get; set; }
        public int glyphWidth { get; set; }
        public int glyphHeight { get; set; }
        public int bearing { get; set; }
        public int minX { get; set; }
        public int maxX { get; set; }
        public int minY { get; set; }
        public int maxY { get; set; }
    }

    public sealed class Font : Object
    {
        public Font() { }

        public Font(string name) { this.name = name; }

        /// <summary>
        /// This stub always returns true; Unity returns false for a font that is not set to
        /// dynamic.
        /// </summary>
        public bool dynamic { get { return true; } }

        public int fontSize { get; set; } = 16;

        public int lineHeight { get { return fontSize + fontSize / 7; } }

        public Material material { get; set; }

        /// <summary>
        /// Here any non-control character counts as present. Unity checks the glyphs the font
        /// actually has.
        /// </summary>
        public bool HasCharacter(char c) { return !char.IsControl(c); }

        /// <summary>
        /// This stub does nothing. GetCharacterInfo below gives metrics for any non-control
        /// character without a request, while in Unity it returns false for characters not yet
        /// requested into the font texture.
        /// </summary>
        public void RequestCharactersInTexture(string characters) { }

        public void RequestCharactersInTexture(string characters, int size) { }

        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

        /// <summary>Advance: the size for wide (CJK, full-width) characters, half of it otherwise; control characters have no glyph.</summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            info = default(CharacterInfo);
            if (char.IsControl(ch)) return false;
            if (size <= 0) size = fontSize;
            int advance = IsWide(ch) ? size : (size + 1) / 2;
            info.index = ch;
            info.size = size;
            info.style = style;
            info.advance = advance;
            info.glyphWidth = ch == ' ' ? 0 : advance;
            info.glyphHeight = size;
            info.minX = 0;
            info.maxX = info.glyphWidth;
            info.minY = -size / 5;
            info.maxY = size - size / 5;
            return true;
        }

        static bool IsWide(char c)
        {
            return c >= 0x1100 && (c <= 0x115F || c >= 0x2E80 && c <= 0xA4CF || c >= 0xAC00 && c <= 0xD7A3 || c >= 0xF900 && c <= 0xFAFF
                || c >= 0xFE30 && c <= 0xFE4F || c >= 0xFF00 && c <= 0xFF60 || c >= 0xFFE0 && c <= 0xFFE6);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        readonly string m_Text;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            m_Text = text ?? "";
            m_Bytes = Encoding.UTF8.GetBytes(m_Text);
        }

        internal TextAsset(byte[] bytes, string name)
        {
            m_Bytes = bytes;
            this.name = name;
        }

        /// <summary>UTF-8 text of the file, without a byte order mark.</summary>
        public string text
        {
            get
            {
                if (m_Text != null) return m_Text;
                var s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

        public long dataSize { get { return m_Bytes.Length; } }

        public override string ToString() { return text; }
    }
}
