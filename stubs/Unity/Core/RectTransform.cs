// Stand-in for Unity's UnityEngine.RectTransform, written for this project: not Unity's code.
namespace UnityEngine
{
    // anchoredPosition is the pivot's offset from the anchor reference point inside the parent's rect;
    // it is kept in localPosition (x, y), so both views stay consistent. A parent that is not a
    // RectTransform counts as a rect of size zero.
    public sealed class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

        // Anchors and pivot keep anchoredPosition, as in Unity.
        public Vector2 anchorMin { get => m_AnchorMin; set { Vector2 p = anchoredPosition; m_AnchorMin = value; anchoredPosition = p; } }
        public Vector2 anchorMax { get => m_AnchorMax; set { Vector2 p = anchoredPosition; m_AnchorMax = value; anchoredPosition = p; } }
        public Vector2 pivot { get => m_Pivot; set { Vector2 p = anchoredPosition; m_Pivot = value; anchoredPosition = p; } }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector2(m_LocalPosition.x - reference.x, m_LocalPosition.y - reference.y);
            }
            set
            {
                Vector2 reference = AnchorReference();
                m_LocalPosition = new Vector3(value.x + reference.x, value.y + reference.y, m_LocalPosition.z);
            }
        }

        public Vector2 offsetMin
        {
            set
            {
                Vector2 current = anchoredPosition - Mul(m_SizeDelta, m_Pivot);
                Vector2 offset = value - current;
                m_SizeDelta -= offset;
                anchoredPosition += Mul(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            set
            {
                Vector2 current = anchoredPosition + Mul(m_SizeDelta, Vector2.one - m_Pivot);
                Vector2 offset = value - current;
                m_SizeDelta += offset;
                anchoredPosition += Mul(offset, m_Pivot);
            }
        }

        // In local space around the pivot: size = sizeDelta + the anchors' share of the parent's size.
        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta + Mul(ParentSize(), m_AnchorMax - m_AnchorMin);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        private Vector2 ParentSize() => m_Parent is RectTransform p ? p.rect.size : Vector2.zero;

        // Where anchoredPosition (0, 0) puts the pivot, in the parent's local space.
        private Vector2 AnchorReference()
        {
            if (!(m_Parent is RectTransform p)) return Vector2.zero;
            Rect parentRect = p.rect;
            Vector2 anchor = m_AnchorMin + Mul(m_AnchorMax - m_AnchorMin, m_Pivot);
            return parentRect.min + Mul(parentRect.size, anchor);
        }

        private static Vector2 Mul(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);

        internal void CopyRectFrom(RectTransform other)
        {
            m_AnchorMin = other.m_AnchorMin;
            m_AnchorMax = other.m_AnchorMax;
            m_Pivot = other.m_Pivot;
            m_SizeDelta = other.m_SizeDelta;
        }
    }
}
