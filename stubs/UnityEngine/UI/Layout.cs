// Stand-in for Unity's auto layout (UnityEngine.UI) and RectOffset (UnityEngine), headless: layout groups, layout
// elements and content size fitters compute and set child sizes and positions with Unity's algorithms. Rebuilds run
// at once through LayoutRebuilder.ForceRebuildLayoutImmediate, and otherwise in the canvas update at the start of the
// next frame, for layouts marked dirty or whose inputs (children, sizes, settings) changed.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Sizes and places UI rects the way Unity's auto layout does, with RectOffset holding the
    /// padding that layout groups read. Layout groups and content size fitters register with
    /// LayoutRebuilder when enabled. Their setters mark the top of the unbroken chain of layout
    /// groups above them for rebuild, and LayoutRebuilder.Update also hashes each registered
    /// controller's inputs and marks those whose hash changed. A rebuild makes four passes over the
    /// root's subtree: horizontal inputs are calculated children before parents, then horizontal
    /// sizes are set parents before children, with self controllers ahead of groups, and then the
    /// same two passes run for the vertical axis. The order matters: a group's totals come from its
    /// children's calculated sizes, and GridLayoutGroup's vertical input reads the width set in the
    /// horizontal pass.
    /// </summary>
    [Serializable]
    public class RectOffset
    {
        [SerializeField] int m_Left, m_Right, m_Top, m_Bottom;

        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            m_Left = left;
            m_Right = right;
            m_Top = top;
            m_Bottom = bottom;
        }

        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
        public int horizontal { get { return m_Left + m_Right; } }
        public int vertical { get { return m_Top + m_Bottom; } }

        public override string ToString() { return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")"; }
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }

    public interface ILayoutSelfController : ILayoutController { }

    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }

        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }

        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }

        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0); }

        public static float GetPreferredWidth(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0), GetLayoutProperty(rect, e => e.preferredWidth, 0));
        }

        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0); }

        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0); }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0), GetLayoutProperty(rect, e => e.preferredHeight, 0));
        }

        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0); }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            ILayoutElement dummy;
            return GetLayoutProperty(rect, property, defaultValue, out dummy);
        }

        // As Unity: the highest layoutPriority among the enabled layout elements that give a value (>= 0) wins, the
        // largest value among equals.
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue, out ILayoutElement source)
        {
            source = null;
            if (rect == null) return 0;
            float min = defaultValue;
            int maxPriority = int.MinValue;
            var elements = new List<ILayoutElement>();
            UIMath.ComponentsOf(rect, elements);
            foreach (var layoutComp in elements)
            {
                var behaviour = layoutComp as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
                int priority = layoutComp.layoutPriority;
                if (priority < maxPriority) continue;
                float prop = property(layoutComp);
                if (prop < 0) continue;
                if (priority > maxPriority)
                {
                    min = prop;
                    maxPriority = priority;
                    source = layoutComp;
                }
                else if (prop > min)
                {
                    min = prop;
                    source = layoutComp;
                }
            }
            return min;
        }
    }

    /// <summary>
    /// Unlike Unity's LayoutGroup, nothing here reacts when the group's rect size, its children or
    /// their order change. Such changes lead to a rebuild only when LayoutRebuilder.Update finds
    /// the group's signature changed, or when SetDirty or MarkLayoutForRebuild is called.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;

        protected LayoutGroup() { }

        public RectOffset padding
        {
            get { return m_Padding; }
            set
            {
                m_Padding = value;
                SetDirty();
            }
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set
            {
                if (m_ChildAlignment == value) return;
                m_ChildAlignment = value;
                SetDirty();
            }
        }

        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        static readonly List<ILayoutIgnorer> s_Ignorers = new List<ILayoutIgnorer>();

        // The children that take part: active, and not ignoring layout.
        internal static void CollectChildren(RectTransform parent, List<RectTransform> into)
        {
            into.Clear();
            if (parent == null) return;
            for (int i = 0; i < parent.childCount; i++)
            {
                var rect = parent.GetChild(i) as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy) continue;
                bool ignore = false;
                UIMath.ComponentsOf(rect, s_Ignorers);
                foreach (var ignorer in s_Ignorers)
                {
                    var b = ignorer as Behaviour;
                    if ((b == null || b.isActiveAndEnabled) && ignorer.ignoreLayout)
                    {
                        ignore = true;
                        break;
                    }
                }
                if (!ignore) into.Add(rect);
            }
        }

        public virtual void CalculateLayoutInputHorizontal() { CollectChildren(rectTransform, m_RectChildren); }

        public abstract void CalculateLayoutInputVertical();

        public virtual float minWidth { get { return m_TotalMinSize.x; } }
        public virtual float preferredWidth { get { return m_TotalPreferredSize.x; } }
        public virtual float flexibleWidth { get { return m_TotalFlexibleSize.x; } }
        public virtual float minHeight { get { return m_TotalMinSize.y; } }
        public virtual float preferredHeight { get { return m_TotalPreferredSize.y; } }
        public virtual float flexibleHeight { get { return m_TotalFlexibleSize.y; } }
        public virtual int layoutPriority { get { return 0; } }

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        protected float GetTotalMinSize(int axis) { return UIMath.Get(m_TotalMinSize, axis); }

        protected float GetTotalPreferredSize(int axis) { return UIMath.Get(m_TotalPreferredSize, axis); }

        protected float GetTotalFlexibleSize(int axis) { return UIMath.Get(m_TotalFlexibleSize, axis); }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float availableSpace = UIMath.Get(rectTransform.rect.size, axis);
            float surplusSpace = availableSpace - requiredSpace;
            return (axis == 0 ? padding.left : padding.top) + surplusSpace * GetAlignmentOnAxis(axis);
        }

        protected float GetAlignmentOnAxis(int axis)
        {
            return axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize = UIMath.Set(m_TotalMinSize, axis, totalMin);
            m_TotalPreferredSize = UIMath.Set(m_TotalPreferredSize, axis, totalPreferred);
            m_TotalFlexibleSize = UIMath.Set(m_TotalFlexibleSize, axis, totalFlexible);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos) { SetChildAlongAxisWithScale(rect, axis, pos, 1f); }

        protected void SetChildAlongAxisWithScale(RectTransform rect, int axis, float pos, float scaleFactor)
        {
            if (rect == null) return;
            rect.anchorMin = new Vector2(0f, 1f);
            rect.anchorMax = new Vector2(0f, 1f);
            float size = UIMath.Get(rect.sizeDelta, axis), pivot = UIMath.Get(rect.pivot, axis);
            rect.anchoredPosition = UIMath.Set(rect.anchoredPosition, axis, axis == 0 ? pos + size * pivot * scaleFactor : -pos - size * (1f - pivot) * scaleFactor);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size) { SetChildAlongAxisWithScale(rect, axis, pos, size, 1f); }

        protected void SetChildAlongAxisWithScale(RectTransform rect, int axis, float pos, float size, float scaleFactor)
        {
            if (rect == null) return;
            rect.anchorMin = new Vector2(0f, 1f);
            rect.anchorMax = new Vector2(0f, 1f);
            rect.sizeDelta = UIMath.Set(rect.sizeDelta, axis, size);
            float pivot = UIMath.Get(rect.pivot, axis);
            rect.anchoredPosition = UIMath.Set(rect.anchoredPosition, axis, axis == 0 ? pos + size * pivot * scaleFactor : -pos - size * (1f - pivot) * scaleFactor);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            LayoutRebuilder.Register(this);
            SetDirty();
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.Unregister(this);
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue))) return;
            currentValue = newValue;
            SetDirty();
        }

        protected void SetDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        internal virtual void AddSettings(LayoutRebuilder.Signature s)
        {
            s.Add(m_Padding.left).Add(m_Padding.right).Add(m_Padding.top).Add(m_Padding.bottom).Add((int)m_ChildAlignment);
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;
        [SerializeField] protected bool m_ChildScaleWidth;
        [SerializeField] protected bool m_ChildScaleHeight;
        [SerializeField] protected bool m_ReverseArrangement;

        public float spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { SetProperty(ref m_ChildForceExpandWidth, value); } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { SetProperty(ref m_ChildForceExpandHeight, value); } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { SetProperty(ref m_ChildControlWidth, value); } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { SetProperty(ref m_ChildControlHeight, value); } }
        public bool childScaleWidth { get { return m_ChildScaleWidth; } set { SetProperty(ref m_ChildScaleWidth, value); } }
        public bool childScaleHeight { get { return m_ChildScaleHeight; } set { SetProperty(ref m_ChildScaleHeight, value); } }
        public bool reverseArrangement { get { return m_ReverseArrangement; } set { SetProperty(ref m_ReverseArrangement, value); } }

        internal override void AddSettings(LayoutRebuilder.Signature s)
        {
            base.AddSettings(s);
            s.Add(m_Spacing).Add(m_ChildForceExpandWidth).Add(m_ChildForceExpandHeight).Add(m_ChildControlWidth).Add(m_ChildControlHeight)
                .Add(m_ChildScaleWidth).Add(m_ChildScaleHeight).Add(m_ReverseArrangement);
        }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool useScale = axis == 0 ? m_ChildScaleWidth : m_ChildScaleHeight;
            bool childForceExpandSize = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            float totalMin = combinedPadding, totalPreferred = combinedPadding, totalFlexible = 0;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            foreach (var child in rectChildren)
            {
                float min, preferred, flexible;
                GetChildSizes(child, axis, controlSize, childForceExpandSize, out min, out preferred, out flexible);
                if (useScale)
                {
                    float scaleFactor = UIMath.Get(child.localScale, axis);
                    min *= scaleFactor;
                    preferred *= scaleFactor;
                    flexible *= scaleFactor;
                }
                if (alongOtherAxis)
                {
                    totalMin = Mathf.Max(min + combinedPadding, totalMin);
                    totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + spacing;
                    totalPreferred += preferred + spacing;
                    totalFlexible += flexible;
                }
            }
            if (!alongOtherAxis && rectChildren.Count > 0)
            {
                totalMin -= spacing;
                totalPreferred -= spacing;
            }
            totalPreferred = Mathf.Max(totalMin, totalPreferred);
            SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = UIMath.Get(rectTransform.rect.size, axis);
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool useScale = axis == 0 ? m_ChildScaleWidth : m_ChildScaleHeight;
            bool childForceExpandSize = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            float alignmentOnAxis = GetAlignmentOnAxis(axis);
            bool alongOtherAxis = isVertical ^ (axis == 1);
            int count = rectChildren.Count;
            if (alongOtherAxis)
            {
                float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
                for (int n = 0; n < count; n++)
                {
                    var child = rectChildren[m_ReverseArrangement ? count - 1 - n : n];
                    float min, preferred, flexible;
                    GetChildSizes(child, axis, controlSize, childForceExpandSize, out min, out preferred, out flexible);
                    float scaleFactor = useScale ? UIMath.Get(child.localScale, axis) : 1f;
                    float requiredSpace = Mathf.Clamp(innerSize, min, flexible > 0 ? size : preferred);
                    float startOffset = GetStartOffset(axis, requiredSpace * scaleFactor);
                    if (controlSize) SetChildAlongAxisWithScale(child, axis, startOffset, requiredSpace, scaleFactor);
                    else
                    {
                        float offsetInCell = (requiredSpace - UIMath.Get(child.sizeDelta, axis)) * alignmentOnAxis;
                        SetChildAlongAxisWithScale(child, axis, startOffset + offsetInCell, scaleFactor);
                    }
                }
            }
            else
            {
                float pos = axis == 0 ? padding.left : padding.top;
                float itemFlexibleMultiplier = 0;
                float surplusSpace = size - GetTotalPreferredSize(axis);
                if (surplusSpace > 0)
                {
                    if (GetTotalFlexibleSize(axis) == 0) pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));
                    else if (GetTotalFlexibleSize(axis) > 0) itemFlexibleMultiplier = surplusSpace / GetTotalFlexibleSize(axis);
                }
                float minMaxLerp = 0;
                if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
                    minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));
                for (int n = 0; n < count; n++)
                {
                    var child = rectChildren[m_ReverseArrangement ? count - 1 - n : n];
                    float min, preferred, flexible;
                    GetChildSizes(child, axis, controlSize, childForceExpandSize, out min, out preferred, out flexible);
                    float scaleFactor = useScale ? UIMath.Get(child.localScale, axis) : 1f;
                    float childSize = Mathf.Lerp(min, preferred, minMaxLerp) + flexible * itemFlexibleMultiplier;
                    if (controlSize) SetChildAlongAxisWithScale(child, axis, pos, childSize, scaleFactor);
                    else
                    {
                        float offsetInCell = (childSize - UIMath.Get(child.sizeDelta, axis)) * alignmentOnAxis;
                        SetChildAlongAxisWithScale(child, axis, pos + offsetInCell, scaleFactor);
                    }
                    pos += childSize * scaleFactor + spacing;
                }
            }
        }

        void GetChildSizes(RectTransform child, int axis, bool controlSize, bool childForceExpand, out float min, out float preferred, out float flexible)
        {
            if (!controlSize)
            {
                min = UIMath.Get(child.sizeDelta, axis);
                preferred = min;
                flexible = 0;
            }
            else
            {
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);
            }
            if (childForceExpand) flexible = Mathf.Max(flexible, 1);
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected HorizontalLayoutGroup() { }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, false);
        }

        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, false); }

        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }

        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected VerticalLayoutGroup() { }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, true);
        }

        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, true); }

        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }

        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }

        public enum Axis { Horizontal = 0, Vertical = 1 }

        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;
        [SerializeField] protected Axis m_StartAxis = Axis.Horizontal;
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] protected int m_ConstraintCount = 2;

        protected GridLayoutGroup() { }

        public Corner startCorner { get { return m_StartCorner; } set { SetProperty(ref m_StartCorner, value); } }
        public Axis startAxis { get { return m_StartAxis; } set { SetProperty(ref m_StartAxis, value); } }
        public Vector2 cellSize { get { return m_CellSize; } set { SetProperty(ref m_CellSize, value); } }
        public Vector2 spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }
        public Constraint constraint { get { return m_Constraint; } set { SetProperty(ref m_Constraint, value); } }
        public int constraintCount { get { return m_ConstraintCount; } set { SetProperty(ref m_ConstraintCount, Math.Max(1, value)); } }

        internal override void AddSettings(LayoutRebuilder.Signature s)
        {
            base.AddSettings(s);
            s.Add((int)m_StartCorner).Add((int)m_StartAxis).Add(m_CellSize.x).Add(m_CellSize.y).Add(m_Spacing.x).Add(m_Spacing.y)
                .Add((int)m_Constraint).Add(m_ConstraintCount);
        }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            int minColumns, preferredColumns;
            if (m_Constraint == Constraint.FixedColumnCount) minColumns = preferredColumns = m_ConstraintCount;
            else if (m_Constraint == Constraint.FixedRowCount) minColumns = preferredColumns = Mathf.CeilToInt(rectChildren.Count / (float)m_ConstraintCount - 0.001f);
            else
            {
                minColumns = 1;
                preferredColumns = Mathf.CeilToInt(Mathf.Sqrt(rectChildren.Count));
            }
            SetLayoutInputForAxis(
                padding.horizontal + (cellSize.x + spacing.x) * minColumns - spacing.x,
                padding.horizontal + (cellSize.x + spacing.x) * preferredColumns - spacing.x,
                -1, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            int minRows;
            if (m_Constraint == Constraint.FixedColumnCount) minRows = Mathf.CeilToInt(rectChildren.Count / (float)m_ConstraintCount - 0.001f);
            else if (m_Constraint == Constraint.FixedRowCount) minRows = m_ConstraintCount;
            else
            {
                float width = rectTransform.rect.width;
                int cellCountX = Math.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                minRows = Mathf.CeilToInt(rectChildren.Count / (float)cellCountX);
            }
            float minSpace = padding.vertical + (cellSize.y + spacing.y) * minRows - spacing.y;
            SetLayoutInputForAxis(minSpace, minSpace, -1, 1);
        }

        public override void SetLayoutHorizontal() { SetCellsAlongAxis(0); }

        public override void SetLayoutVertical() { SetCellsAlongAxis(1); }

        void SetCellsAlongAxis(int axis)
        {
            int count = rectChildren.Count;
            if (axis == 0)
            {
                foreach (var rect in rectChildren)
                {
                    rect.anchorMin = new Vector2(0f, 1f);
                    rect.anchorMax = new Vector2(0f, 1f);
                    rect.sizeDelta = cellSize;
                }
                return;
            }
            float width = rectTransform.rect.size.x, height = rectTransform.rect.size.y;
            int cellCountX = 1, cellCountY = 1;
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                cellCountX = m_ConstraintCount;
                if (count > cellCountX) cellCountY = count / cellCountX + (count % cellCountX > 0 ? 1 : 0);
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                cellCountY = m_ConstraintCount;
                if (count > cellCountY) cellCountX = count / cellCountY + (count % cellCountY > 0 ? 1 : 0);
            }
            else
            {
                if (cellSize.x + spacing.x <= 0) cellCountX = int.MaxValue;
                else cellCountX = Math.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                if (cellSize.y + spacing.y <= 0) cellCountY = int.MaxValue;
                else cellCountY = Math.Max(1, Mathf.FloorToInt((height - padding.vertical + spacing.y + 0.001f) / (cellSize.y + spacing.y)));
            }
            int cornerX = (int)startCorner % 2, cornerY = (int)startCorner / 2;
            int cellsPerMainAxis, actualCellCountX, actualCellCountY;
            if (startAxis == Axis.Horizontal)
            {
                cellsPerMainAxis = cellCountX;
                actualCellCountX = Mathf.Clamp(cellCountX, 1, count);
                actualCellCountY = Mathf.Clamp(cellCountY, 1, Mathf.CeilToInt(count / (float)cellsPerMainAxis));
            }
            else
            {
                cellsPerMainAxis = cellCountY;
                actualCellCountY = Mathf.Clamp(cellCountY, 1, count);
                actualCellCountX = Mathf.Clamp(cellCountX, 1, Mathf.CeilToInt(count / (float)cellsPerMainAxis));
            }
            var requiredSpace = new Vector2(actualCellCountX * cellSize.x + (actualCellCountX - 1) * spacing.x, actualCellCountY * cellSize.y + (actualCellCountY - 1) * spacing.y);
            var startOffset = new Vector2(GetStartOffset(0, requiredSpace.x), GetStartOffset(1, requiredSpace.y));
            for (int i = 0; i < count; i++)
            {
                int positionX, positionY;
                if (startAxis == Axis.Horizontal)
                {
                    positionX = i % cellsPerMainAxis;
                    positionY = i / cellsPerMainAxis;
                }
                else
                {
                    positionX = i / cellsPerMainAxis;
                    positionY = i % cellsPerMainAxis;
                }
                if (cornerX == 1) positionX = actualCellCountX - 1 - positionX;
                if (cornerY == 1) positionY = actualCellCountY - 1 - positionY;
                SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize.x + spacing.x) * positionX, cellSize.x);
                SetChildAlongAxis(rectChildren[i], 1, startOffset.y + (cellSize.y + spacing.y) * positionY, cellSize.y);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1;
        [SerializeField] float m_MinHeight = -1;
        [SerializeField] float m_PreferredWidth = -1;
        [SerializeField] float m_PreferredHeight = -1;
        [SerializeField] float m_FlexibleWidth = -1;
        [SerializeField] float m_FlexibleHeight = -1;
        [SerializeField] int m_LayoutPriority = 1;

        protected LayoutElement() { }

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { Set(ref m_IgnoreLayout, value); } }
        public virtual float minWidth { get { return m_MinWidth; } set { Set(ref m_MinWidth, value); } }
        public virtual float minHeight { get { return m_MinHeight; } set { Set(ref m_MinHeight, value); } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { Set(ref m_PreferredWidth, value); } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { Set(ref m_PreferredHeight, value); } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { Set(ref m_FlexibleWidth, value); } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { Set(ref m_FlexibleHeight, value); } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { Set(ref m_LayoutPriority, value); } }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        void Set<T>(ref T field, T value)
        {
            if (field.Equals(value)) return;
            field = value;
            SetDirty();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            SetDirty();
            base.OnDisable();
        }

        protected void SetDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        }
    }

    /// <summary>
    /// Unlike Unity's ContentSizeFitter, no callback marks it dirty when its rect changes size; a
    /// change in its own fit modes or layout sizes is caught only by the signature check in
    /// LayoutRebuilder.Update.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        protected ContentSizeFitter() { }

        public FitMode horizontalFit
        {
            get { return m_HorizontalFit; }
            set
            {
                if (m_HorizontalFit == value) return;
                m_HorizontalFit = value;
                SetDirty();
            }
        }

        public FitMode verticalFit
        {
            get { return m_VerticalFit; }
            set
            {
                if (m_VerticalFit == value) return;
                m_VerticalFit = value;
                SetDirty();
            }
        }

        RectTransform rectTransform { get { return transform as RectTransform; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            LayoutRebuilder.Register(this);
            SetDirty();
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.Unregister(this);
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        void HandleSelfFittingAlongAxis(int axis)
        {
            var fitting = axis == 0 ? horizontalFit : verticalFit;
            if (fitting == FitMode.Unconstrained) return;
            var rt = rectTransform;
            float size = fitting == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis);
            rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }

        public virtual void SetLayoutHorizontal() { HandleSelfFittingAlongAxis(0); }

        public virtual void SetLayoutVertical() { HandleSelfFittingAlongAxis(1); }

        protected void SetDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }

    public class LayoutRebuilder
    {
        static readonly List<UIBehaviour> s_Controllers = new List<UIBehaviour>();
        static readonly Dictionary<UIBehaviour, long> s_Signatures = new Dictionary<UIBehaviour, long>();
        static readonly List<RectTransform> s_ToRebuild = new List<RectTransform>();

        internal static void Register(UIBehaviour controller)
        {
            if (!s_Controllers.Contains(controller)) s_Controllers.Add(controller);
            UIPump.Ensure();
        }

        internal static void Unregister(UIBehaviour controller)
        {
            s_Controllers.Remove(controller);
            s_Signatures.Remove(controller);
        }

        static bool ValidController(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return false;
            foreach (var c in layoutRoot.GetComponents<ILayoutController>())
            {
                var b = c as Behaviour;
                if (b == null || b.isActiveAndEnabled) return true;
            }
            return false;
        }

        static bool ValidLayoutGroup(RectTransform parent)
        {
            if (parent == null) return false;
            foreach (var g in parent.GetComponents<ILayoutGroup>())
            {
                var b = g as Behaviour;
                if (b == null || b.isActiveAndEnabled) return true;
            }
            return false;
        }

        // As Unity: the rebuild starts at the topmost of an unbroken chain of layout groups above the rect.
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null || rect.gameObject == null) return;
            var layoutRoot = rect;
            for (var parent = rect.parent as RectTransform; ValidLayoutGroup(parent); parent = parent.parent as RectTransform) layoutRoot = parent;
            if (layoutRoot == rect && !ValidController(layoutRoot)) return;
            if (!s_ToRebuild.Contains(layoutRoot)) s_ToRebuild.Add(layoutRoot);
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            Rebuild(layoutRoot);
        }

        static List<Component> ActiveComponents<T>(RectTransform rect)
        {
            var list = new List<Component>();
            foreach (var c in rect.GetComponents<T>())
            {
                var b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                list.Add((Component)(object)c);
            }
            return list;
        }

        static void PerformLayoutCalculation(RectTransform rect, Action<ILayoutElement> action)
        {
            if (rect == null) return;
            var components = ActiveComponents<ILayoutElement>(rect);
            if (components.Count == 0 && rect.GetComponent<ILayoutGroup>() == null) return;
            for (int i = 0; i < rect.childCount; i++) PerformLayoutCalculation(rect.GetChild(i) as RectTransform, action);
            foreach (var c in components) action((ILayoutElement)c);
        }

        static void PerformLayoutControl(RectTransform rect, Action<ILayoutController> action)
        {
            if (rect == null) return;
            var components = ActiveComponents<ILayoutController>(rect);
            if (components.Count == 0) return;
            foreach (var c in components) if (c is ILayoutSelfController) action((ILayoutController)c);
            foreach (var c in components) if (!(c is ILayoutSelfController)) action((ILayoutController)c);
            for (int i = 0; i < rect.childCount; i++) PerformLayoutControl(rect.GetChild(i) as RectTransform, action);
        }

        static void Rebuild(RectTransform root)
        {
            PerformLayoutCalculation(root, e => e.CalculateLayoutInputHorizontal());
            PerformLayoutControl(root, e => e.SetLayoutHorizontal());
            PerformLayoutCalculation(root, e => e.CalculateLayoutInputVertical());
            PerformLayoutControl(root, e => e.SetLayoutVertical());
        }

        /// <summary>A running hash of what a layout depends on.</summary>
        internal sealed class Signature
        {
            long m_Hash = 1469598103934665603L;

            public long Value { get { return m_Hash; } }

            public Signature Add(long v)
            {
                m_Hash = (m_Hash ^ v) * 1099511628211L;
                return this;
            }

            /// <summary>
            /// Floats are rounded to hundredths before hashing, so a size, scale or pivot that
            /// moves by less than about 0.005 (0.004 gives round(0.4) = 0) can leave the signature
            /// unchanged. Where Unity's dimension callbacks would mark the layout dirty, such a
            /// move brings no rebuild here.
            /// </summary>
            public Signature Add(float v) { return Add((long)Math.Round(v * 100.0)); }

            public Signature Add(bool v) { return Add(v ? 1L : 0L); }
        }

        // The six layout sizes of a rect (as LayoutUtility gives them), from one look at its components.
        static readonly List<ILayoutElement> s_Elements = new List<ILayoutElement>();

        static void AddLayoutInput(Signature s, RectTransform rect)
        {
            var elements = s_Elements;
            UIMath.ComponentsOf(rect, elements);
            if (elements.Count == 0)
            {
                s.Add(0L);
                return;
            }
            for (int axis = 0; axis < 2; axis++)
            {
                float min = Property(elements, axis, 0), preferred = Property(elements, axis, 1), flexible = Property(elements, axis, 2);
                s.Add(min).Add(Mathf.Max(min, preferred)).Add(flexible);
            }
        }

        static float Property(List<ILayoutElement> elements, int axis, int kind)
        {
            float value = 0;
            int maxPriority = int.MinValue;
            foreach (var e in elements)
            {
                var behaviour = e as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
                int priority = e.layoutPriority;
                if (priority < maxPriority) continue;
                float prop = kind == 0 ? (axis == 0 ? e.minWidth : e.minHeight) : kind == 1 ? (axis == 0 ? e.preferredWidth : e.preferredHeight) : (axis == 0 ? e.flexibleWidth : e.flexibleHeight);
                if (prop < 0) continue;
                if (priority > maxPriority)
                {
                    value = prop;
                    maxPriority = priority;
                }
                else if (prop > value) value = prop;
            }
            return value;
        }

        static readonly List<RectTransform> s_Children = new List<RectTransform>();

        /// <summary>
        /// The signature covers the controller's own rect size. For a group it adds the settings
        /// and, for each child that takes part, its instance id, size, scale, pivot and six layout
        /// sizes. For a fitter it adds the fit modes and the rect's own layout sizes. A change to
        /// anything else, such as a child's anchors, triggers no rebuild through this check.
        /// </summary>
        static long SignatureOf(UIBehaviour controller)
        {
            var s = new Signature();
            var rect = controller.transform as RectTransform;
            if (rect == null) return 0;
            var r = rect.rect;
            s.Add(r.width).Add(r.height);
            var group = controller as LayoutGroup;
            if (group != null)
            {
                group.AddSettings(s);
                LayoutGroup.CollectChildren(rect, s_Children);
                foreach (var child in s_Children)
                {
                    s.Add(child.GetInstanceID()).Add(child.sizeDelta.x).Add(child.sizeDelta.y).Add(child.localScale.x).Add(child.localScale.y);
                    s.Add(child.pivot.x).Add(child.pivot.y);
                    AddLayoutInput(s, child);
                }
            }
            var fitter = controller as ContentSizeFitter;
            if (fitter != null)
            {
                s.Add((int)fitter.horizontalFit).Add((int)fitter.verticalFit);
                AddLayoutInput(s, rect);
            }
            return s.Value;
        }

        // The stand-in's canvas update: layouts whose inputs changed since the last look are marked, then every marked
        // layout root is rebuilt, shallowest first.
        internal static void Update()
        {
            foreach (var c in s_Controllers.ToArray())
            {
                if (c == null || !c.isActiveAndEnabled) continue;
                long old;
                // A controller seen for the first time has no stored signature, so it is always
                // marked once.
                if (!s_Signatures.TryGetValue(c, out old) || old != SignatureOf(c)) MarkLayoutForRebuild(c.transform as RectTransform);
            }
            if (s_ToRebuild.Count == 0) return;
            var roots = s_ToRebuild.ToArray();
            s_ToRebuild.Clear();
            Array.Sort(roots, (a, b) => Depth(a).CompareTo(Depth(b)));
            foreach (var root in roots)
                if (root != null && root.gameObject.activeInHierarchy) Rebuild(root);
            // Marks made during the rebuilds above are dropped, whereas Unity's LayoutGroup defers
            // a SetDirty made during layout to a later frame. The signatures recorded next become
            // the baseline, so such changes also go unseen by the following update.
            s_ToRebuild.Clear();
            foreach (var c in s_Controllers.ToArray())
                if (c != null && c.isActiveAndEnabled) s_Signatures[c] = SignatureOf(c);
        }

        static int Depth(Transform t)
        {
            int d = 0;
            for (; t.parent != null; t = t.parent) d++;
            return d;
        }
    }
}
