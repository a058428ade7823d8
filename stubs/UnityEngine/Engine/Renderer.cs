// Stand-in for Unity's Renderer, SpriteRenderer, MeshRenderer, SkinnedMeshRenderer, TextMesh and Animator
// (UnityEngine), headless: nothing is drawn or animated; they keep what the scripts set (sprite, colour, sorting,
// materials, animator parameters) so it can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [SerializeField] int m_SortingOrder, m_SortingLayerID;
        [SerializeField] string m_SortingLayerName = "Default";
        bool m_OwnsMaterial;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// This is true whenever the renderer is enabled and active; in Unity it is true only while
        /// some camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value ?? "Default"; }
        }

        /// <summary>
        /// The ID and the name are kept apart here, so setting one leaves the other as it was; in
        /// Unity, setting either updates both.
        /// </summary>
        public int sortingLayerID
        {
            get { return m_SortingLayerID; }
            set { m_SortingLayerID = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                m_OwnsMaterial = false;
            }
        }

        /// <summary>As in Unity, the first read makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnsMaterial)
                {
                    m_Material = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material(Shader.Find(DefaultShader));
                    m_OwnsMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_OwnsMaterial = true;
            }
        }

        public Material[] sharedMaterials
        {
            get { return m_Material != null ? new[] { m_Material } : new Material[0]; }
            // Only the first material is kept and any others are dropped; Unity keeps one material
            // per submesh.
            set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; }
        }

        internal virtual string DefaultShader { get { return "Standard"; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] bool m_FlipX, m_FlipY;
        [SerializeField] SpriteDrawMode m_DrawMode;
        [SerializeField] Vector2 m_Size = new Vector2(1f, 1f);

        internal override string DefaultShader { get { return "Sprites/Default"; } }

        /// <summary>In Simple draw mode the size follows the sprite, as in Unity.</summary>
        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                m_Sprite = value;
                if (m_DrawMode == SpriteDrawMode.Simple && value != null) m_Size = value.WorldSize;
            }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool flipX
        {
            get { return m_FlipX; }
            set { m_FlipX = value; }
        }

        public bool flipY
        {
            get { return m_FlipY; }
            set { m_FlipY = value; }
        }

        public SpriteDrawMode drawMode
        {
            get { return m_DrawMode; }
            set { m_DrawMode = value; }
        }

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] int m_FontSize;
        [SerializeField] float m_CharacterSize = 1f;
        [SerializeField] Font m_Font;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public float characterSize
        {
            get { return m_CharacterSize; }
            set { m_CharacterSize = value; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly Dictionary<int, string> m_Names = new Dictionary<int, string>();
        [SerializeField] float m_Speed = 1f;

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        /// <summary>Stand-in: the state last passed to Play (no state machine runs headless).</summary>
        public string playedState { get; private set; }

        /// <summary>
        /// This uses string.GetHashCode, so ids differ from Unity's and may change between runs
        /// where the runtime randomizes string hashes.
        /// </summary>
        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

        string Name(int id)
        {
            string n;
            return m_Names.TryGetValue(id, out n) ? n : "#" + id;
        }

        string Remember(string name)
        {
            m_Names[StringToHash(name)] = name;
            return name;
        }

        /// <summary>No transition consumes a trigger headless: it stays set until ResetTrigger; GetBool reads it.</summary>
        public void SetTrigger(string name) { m_Bools[Remember(name)] = true; }
        public void SetTrigger(int id) { m_Bools[Name(id)] = true; }
        public void ResetTrigger(string name) { m_Bools[Remember(name)] = false; }
        public void ResetTrigger(int id) { m_Bools[Name(id)] = false; }
        public void SetBool(string name, bool value) { m_Bools[Remember(name)] = value; }
        public void SetBool(int id, bool value) { m_Bools[Name(id)] = value; }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
        public bool GetBool(int id) { return GetBool(Name(id)); }
        public void SetInteger(string name, int value) { m_Ints[Remember(name)] = value; }
        public void SetInteger(int id, int value) { m_Ints[Name(id)] = value; }
        public int GetInteger(string name) { int v; return m_Ints.TryGetValue(name, out v) ? v : 0; }
        public int GetInteger(int id) { return GetInteger(Name(id)); }
        public void SetFloat(string name, float value) { m_Floats[Remember(name)] = value; }
        public void SetFloat(int id, float value) { m_Floats[Name(id)] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public float GetFloat(int id) { return GetFloat(Name(id)); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { playedState = stateName; }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { playedState = Name(stateNameHash); }
    }
}
