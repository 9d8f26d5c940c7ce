using System.Text;
using UnityEngine;

namespace Get
{
    public static class UI
    {
        /// <summary>
        /// TextMesh Pro rich text, one colour tag per part: ("HP: ", white), ("5", red) gives
        /// "&lt;color=#FFFFFF&gt;HP: &lt;/color&gt;&lt;color=#FF0000&gt;5&lt;/color&gt;".
        /// </summary>
        public static string GenerateColoredText(params (string text, Color color)[] parts)
        {
            var sb = new StringBuilder();
            foreach (var part in parts)
            {
                sb.Append("<color=#").Append(Hex(part.color.r)).Append(Hex(part.color.g)).Append(Hex(part.color.b)).Append('>');
                sb.Append(part.text);
                sb.Append("</color>");
            }
            return sb.ToString();
        }

        static string Hex(float channel)
        {
            return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255).ToString("X2");
        }

        public static bool IsMouseOverRect(RectTransform rect)
        {
            return GetRelativePositionInRect(rect, Input.mousePosition, out _);
        }

        /// <summary>
        /// Places child's pivot at relativePos of parent's rect, (0, 0) being parent's lower left and (1, 1) its upper right.
        /// child must be a direct child of parent.
        /// </summary>
        public static void SetTransformPosition(RectTransform child, RectTransform parent, Vector2 relativePos)
        {
            Vector2 parentSize = parent.rect.size;
            // anchoredPosition is measured from the anchor point that the pivot picks inside the anchor box.
            Vector2 anchor = child.anchorMin + new Vector2((child.anchorMax.x - child.anchorMin.x) * child.pivot.x, (child.anchorMax.y - child.anchorMin.y) * child.pivot.y);
            child.anchoredPosition = new Vector2((relativePos.x - anchor.x) * parentSize.x, (relativePos.y - anchor.y) * parentSize.y);
        }

        /// <summary>
        /// screenPos (pixels) relative to rect: (0, 0) lower left, (1, 1) upper right; true when inside.
        /// Screen-space-overlay canvas: a RectTransform's world position is in screen pixels.
        /// </summary>
        public static bool GetRelativePositionInRect(RectTransform rect, Vector2 screenPos, out Vector2 relativePos)
        {
            Vector3 scale = rect.lossyScale;
            Vector2 size = new Vector2(rect.rect.size.x * scale.x, rect.rect.size.y * scale.y);
            Vector3 pivotPos = rect.position;
            Vector2 lowerLeft = new Vector2(pivotPos.x - rect.pivot.x * size.x, pivotPos.y - rect.pivot.y * size.y);

            relativePos = new Vector2((screenPos.x - lowerLeft.x) / size.x, (screenPos.y - lowerLeft.y) / size.y);
            return relativePos.x >= 0 && relativePos.x < 1 && relativePos.y >= 0 && relativePos.y < 1;
        }
    }
}
