// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Immediate-mode GUI: what is drawn goes to Host.GuiText.</summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        /// <summary>The tint of what is drawn next (white after Host.Reset).</summary>
        public static Color color { get; set; } = Color.white;

        /// <summary>Draws text in position. The same text drawn again within two pixels of it (an outline or shadow) is read once in Host.GuiText.</summary>
        public static void Label(Rect position, string text)
        {
            Host.RecordGuiLabel(position, text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Host.RecordGuiLabel(position, text);
        }
    }

    /// <summary>Automatic-layout GUI: the texts go to Host.GuiText; buttons and grids answer Host.ClickButton and Host.ChooseSelection.</summary>
    public static class GUILayout
    {
        /// <summary>Draws the title, then the content at once (func(id)); returns the given rect.</summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            Host.RecordGuiText(text);
            func?.Invoke(id);
            return screenRect;
        }

        public static void Label(string text)
        {
            Host.RecordGuiText(text);
        }

        /// <summary>True when the host has clicked a button with this text (Host.ClickButton) since the last one.</summary>
        public static bool Button(string text)
        {
            Host.RecordGuiText(text);
            return Host.TakeClick(text);
        }

        /// <summary>The host's chosen index (Host.ChooseSelection) if any, else selected.</summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount)
        {
            if (texts != null)
                foreach (string text in texts) Host.RecordGuiText(text);
            return Host.TakeSelection(selected);
        }

        public static void BeginHorizontal() { }

        public static void EndHorizontal() { }
    }

    /// <summary>Look of GUI text (nothing is drawn here, so it holds no settings yet).</summary>
    public class GUIStyle
    {
        public GUIStyle() { }
    }
}
