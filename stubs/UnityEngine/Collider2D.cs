// Plain stand-in for the Unity engine, so that the game's scripts can run here.
namespace UnityEngine
{
    /// <summary>A 2D shape that Physics2D raycasts find.</summary>
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool _isTrigger;

        public bool isTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        /// <summary>Whether the world point lies inside the shape.</summary>
        internal abstract bool OverlapPoint(Vector2 point);
    }

    /// <summary>A polygon collider; its points are local to its transform.</summary>
    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] _points =
        {
            new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f),
        };

        internal override bool OverlapPoint(Vector2 point)
        {
            int count = _points.Length;
            if (count < 3) return false;
            var world = new Vector2[count];
            for (int i = 0; i < count; i++) world[i] = transform.TransformPoint(_points[i]);

            // Even-odd rule: count the edges that a ray to the right of the point crosses.
            bool inside = false;
            for (int i = 0, j = count - 1; i < count; j = i++)
            {
                Vector2 a = world[i];
                Vector2 b = world[j];
                if ((a.y > point.y) != (b.y > point.y))
                {
                    float crossX = a.x + (point.y - a.y) * (b.x - a.x) / (b.y - a.y);
                    if (point.x < crossX) inside = !inside;
                }
            }
            return inside;
        }
    }
}
