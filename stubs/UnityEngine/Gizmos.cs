// Plain stand-in for the Unity engine, so that the game's scripts can run here.
namespace UnityEngine
{
    /// <summary>Editor drawing: the calls are kept in Host.Gizmos while Host.DrawGizmos runs.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            Host.RecordGizmo("Line", new[] { from, to }, 0f);
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
            Host.RecordGizmo("WireSphere", new[] { center }, radius);
        }
    }
}
