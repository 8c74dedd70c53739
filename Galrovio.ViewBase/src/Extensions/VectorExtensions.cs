/*
 * Vector helpers for angles, dot products, unit vectors and rotation, with angles in radians.
 */
using System;
using System.Windows;

namespace Braletor.Galrovio.UI.Extensions
{
    public static class VectorExtensions
    {
        public static double AngelTo(this Vector vector, Vector another)
        {
            // The cosine of the angle is the dot product over both lengths, so (1,0) and (0,1)
            // give Acos(0), about 1.571; a zero-length vector gives NaN.
            return Math.Acos(vector.DotProduct(another) / vector.Length / another.Length);
        }

        public static double DotProduct(this Vector vector, Vector another)
        {
            return vector.X * another.X + vector.Y * another.Y;
        }

        public static Vector Normalize(this Vector vector)
        {
            return vector / vector.Length;
        }

        public static Vector Rotate(this Vector vector, double rad)
        {
            var cos = Math.Cos(rad);
            var sin = Math.Sin(rad);
            // (1,0) rotated by π/2 gives (0,-1): cos is 0, so x becomes 0 and y becomes -1·sin.
            return new Vector(vector.X * cos + vector.Y * sin, -vector.X * sin + vector.Y * cos);
        }
    }
}
