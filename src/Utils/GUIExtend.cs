using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>
    /// GUI drawing helpers.
    /// </summary>
    public static class GUIExtend
    {
        /// <summary>
        /// Draws the label with a one-pixel outline (black unless a colour is given), in the
        /// given style or the default one.
        /// </summary>
        public static void LabelOutlined(Rect rect, string text, GUIStyle style, Color? outlineColor)
        {
            Color textColor = GUI.color;
            GUI.color = outlineColor ?? Color.black;
            Label(new Rect(rect.x - 1, rect.y, rect.width, rect.height), text, style);
            Label(new Rect(rect.x + 1, rect.y, rect.width, rect.height), text, style);
            Label(new Rect(rect.x, rect.y - 1, rect.width, rect.height), text, style);
            Label(new Rect(rect.x, rect.y + 1, rect.width, rect.height), text, style);
            GUI.color = textColor;
            Label(rect, text, style);
        }

        private static void Label(Rect rect, string text, GUIStyle style)
        {
            if (style == null)
            {
                GUI.Label(rect, text);
            }
            else
            {
                GUI.Label(rect, text, style);
            }
        }
    }
}
