// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The host's side of the GUI, gizmos and the other leaf parts of the engine.</summary>
    public static partial class Host
    {
        /// <summary>One Gizmos call: Kind "Line" (Points: from, to) or "WireSphere" (Points: centre; Radius).</summary>
        public sealed class GizmoRecord
        {
            internal GizmoRecord(string kind, Color color, Vector3[] points, float radius)
            {
                Kind = kind;
                Color = color;
                Points = points;
                Radius = radius;
            }

            public string Kind { get; }
            public Color Color { get; }
            public IReadOnlyList<Vector3> Points { get; }
            public float Radius { get; }

            public override string ToString()
            {
                return Kind + " " + string.Join(" ", Points) + (Kind == "WireSphere" ? " r=" + Radius : "");
            }
        }

        static readonly List<string> s_guiText = new List<string>();
        static readonly List<string> s_pendingClicks = new List<string>();
        static readonly Queue<int> s_pendingSelections = new Queue<int>();
        static readonly List<GizmoRecord> s_gizmos = new List<GizmoRecord>();

        /// <summary>The texts that labels, buttons, selection grids and window titles drew in the last frame's OnGUI.</summary>
        public static IReadOnlyList<string> GuiText { get { return s_guiText; } }

        /// <summary>The Gizmos calls of the last DrawGizmos.</summary>
        public static IReadOnlyList<GizmoRecord> Gizmos { get { return s_gizmos; } }

        /// <summary>The next GUILayout.Button with this text returns true.</summary>
        public static void ClickButton(string text)
        {
            s_pendingClicks.Add(text);
        }

        /// <summary>The next GUILayout.SelectionGrid returns this index.</summary>
        public static void ChooseSelection(int index)
        {
            s_pendingSelections.Enqueue(index);
        }

        /// <summary>What the editor does when it draws the scene view: OnDrawGizmos on every enabled behaviour of an active object; the calls go to Gizmos.</summary>
        public static void DrawGizmos()
        {
            s_gizmos.Clear();
            foreach (Behaviour behaviour in SceneBehaviours())
            {
                if (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy) continue;
                UnityEngine.Gizmos.color = Color.white;
                CallMessage(behaviour, "OnDrawGizmos");
            }
            UnityEngine.Gizmos.color = Color.white;
        }

        internal static void RecordGuiText(string text)
        {
            s_guiText.Add(text ?? "");
        }

        // GUI.Label calls of this frame: the same text within two pixels of an earlier one (an outline, a shadow) is the same text on the screen.
        static readonly List<(Rect Rect, string Text)> s_labels = new List<(Rect, string)>();

        internal static void RecordGuiLabel(Rect rect, string text)
        {
            text = text ?? "";
            foreach ((Rect Rect, string Text) label in s_labels)
            {
                if (label.Text == text && System.Math.Abs(label.Rect.x - rect.x) <= 2f && System.Math.Abs(label.Rect.y - rect.y) <= 2f)
                    return;
            }
            s_labels.Add((rect, text));
            RecordGuiText(text);
        }

        internal static bool TakeClick(string text)
        {
            return s_pendingClicks.Remove(text ?? "");
        }

        internal static int TakeSelection(int selected)
        {
            return s_pendingSelections.Count > 0 ? s_pendingSelections.Dequeue() : selected;
        }

        internal static void RecordGizmo(string kind, Vector3[] points, float radius)
        {
            s_gizmos.Add(new GizmoRecord(kind, UnityEngine.Gizmos.color, points, radius));
        }

        static partial void BeginGuiFrame()
        {
            s_guiText.Clear();
            s_labels.Clear();
        }

        static partial void ResetEngineParts()
        {
            s_guiText.Clear();
            s_labels.Clear();
            s_pendingClicks.Clear();
            s_pendingSelections.Clear();
            s_gizmos.Clear();
            UnityEngine.Gizmos.color = Color.white;
            GUI.color = Color.white;
            AudioListener.pause = false;
            Screen.width = 1920;
            Screen.height = 1080;
            Random.ResetState();
        }
    }
}
