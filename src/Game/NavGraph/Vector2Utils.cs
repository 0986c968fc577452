/*
 * Vector helpers used for edge fractions and direction rotation.
 */
using UnityEngine;

namespace Belmera.Game.NavGraph
{
    public static class Vector2Utils
    {
        private static float Dot(Vector2 a, Vector2 b)
        {
            return Vector2.Dot(a, b);
        }
        
        /// <summary>
        /// Projects value onto the line a→b and returns the fraction, unclamped: 0 at a, 1 at b.
        /// Example: a (0,0), b (4,0), value (1,3) gives 4/16 = 0.25.
        /// </summary>
        public static float InverseLerp(Vector2 a, Vector2 b, Vector2 value)
        {
            Vector2 ab = b - a;
            Vector2 av = value - a;
            return Dot(av, ab) / Dot(ab, ab);
        }

        /// <summary>
        /// Standard 2D rotation, counter-clockwise with y up. Example: (1,0) rotated by 90 gives
        /// approximately (0,1).
        /// </summary>
        public static Vector2 Rotate(this Vector2 v, float degrees)
        {
            float rad = degrees * Mathf.Deg2Rad;
            float sin = Mathf.Sin(rad);
            float cos = Mathf.Cos(rad);
         
            float tx = v.x; 
            float ty = v.y;
            v.x = (cos * tx) - (sin * ty);
            v.y = (sin * tx) + (cos * ty);
            
            return v;
        }
    }
}
