// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System;

namespace UnityEngine
{
    /// <summary>Float maths as the game calls it.</summary>
    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;

        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Sqrt(float f) { return MathF.Sqrt(f); }
        public static float Abs(float f) { return MathF.Abs(f); }
        public static float Sin(float f) { return MathF.Sin(f); }
        public static float Cos(float f) { return MathF.Cos(f); }

        /// <summary>The nearest int; a value halfway between two ints goes to the even one (2.5 gives 2).</summary>
        public static int RoundToInt(float f) { return (int)MathF.Round(f, MidpointRounding.ToEven); }
    }
}
