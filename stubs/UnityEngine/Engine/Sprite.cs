// Stand-in for Unity's Sprite (UnityEngine), headless: a rectangle of a texture with a pivot and pixels per unit.
using System;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public enum SpriteMeshType { FullRect, Tight }

    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;
        [SerializeField] Vector2 m_Pivot;
        [SerializeField] float m_PixelsPerUnit = 100f;
        [SerializeField] Vector4 m_Border;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            if (rect.xMax > texture.width || rect.yMax > texture.height)
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
            if (pixelsPerUnit <= 0) throw new ArgumentException("pixelsPerUnit must be set to a positive non-zero value.");
            // extrude and meshType are dropped because this stub builds no mesh; Unity uses them
            // to shape the sprite's mesh.
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit, m_Border = border };
        }

        public Texture2D texture { get { return m_Texture; } }

        public Rect rect { get { return m_Rect; } }

        public Rect textureRect { get { return m_Rect; } }

        public Vector2 textureRectOffset { get { return Vector2.zero; } }

        /// <summary>In pixels from the rect's bottom-left corner, as Unity gives it.</summary>
        public Vector2 pivot { get { return new Vector2(m_Pivot.x * m_Rect.width, m_Pivot.y * m_Rect.height); } }

        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

        public Vector4 border { get { return m_Border; } }

        /// <summary>Stand-in helper: the sprite's size in world units (rect size / pixels per unit).</summary>
        internal Vector2 WorldSize { get { return new Vector2(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit); } }
    }
}
