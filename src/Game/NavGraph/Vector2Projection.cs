using UnityEngine;

namespace Belmera.Game.NavGraph
{
    /// <summary>
    /// The Vector2 extension for the same class for the vector 3
    /// </summary>
    public static class Vector2Projection
    {
        /// <summary>
        /// Projects Vector2 on line segment
        /// </summary>
        /// <param name="point">point to be projected</param>
        /// <param name="linePoint1">first point of line</param>
        /// <param name="linePoint2">second point of line</param>
        /// <returns>projected by point line</returns>
        public static Vector2 ProjectOnLineSegment(this Vector2 point, Vector2 linePoint1, Vector2 linePoint2)
        {
            var segment = linePoint2 - linePoint1;
            var toPoint = point - linePoint1;
            var direction = segment.normalized;
            // Projection of the point onto the infinite line through both points. A zero-length
            // segment gives a zero direction and returns linePoint1.
            var projection = linePoint1 + direction * Vector2.Dot(toPoint, direction);
            var alongSegment = Vector2.Dot(toPoint, segment);
            // If the point lies behind linePoint1, clamp to it. Example: segment (0,0)-(2,0) with
            // point (-1,3) gives (0,0).
            if (alongSegment <= 0f)
			{
				return linePoint1;
			}
            // Within the segment length the projection is kept, e.g. point (1,3) gives (1,0).
            // Point (5,1) gives 25 > 4, so it clamps to linePoint2.
            if ((projection - linePoint1).sqrMagnitude <= segment.sqrMagnitude)
			{
                return projection;
			}
			return linePoint2;
		}
    }
}
