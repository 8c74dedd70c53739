// Stand-in for the Revit host API: XYZ, real vector arithmetic (internal units are feet and radians).
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    /// <summary>An immutable point or vector. Like Revit, no ==/!= overloads: compare with IsAlmostEqualTo.</summary>
    public class XYZ
    {
        private const double DefaultTolerance = 1.0e-9;

        public XYZ() : this(0, 0, 0)
        {
        }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static XYZ Zero => new XYZ(0, 0, 0);

        public static XYZ BasisX => new XYZ(1, 0, 0);

        public static XYZ BasisY => new XYZ(0, 1, 0);

        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return X;
                    case 1: return Y;
                    case 2: return Z;
                    default: throw new Exceptions.ArgumentOutOfRangeException("index");
                }
            }
        }

        public XYZ Add(XYZ source) => new XYZ(X + source.X, Y + source.Y, Z + source.Z);

        public XYZ Subtract(XYZ source) => new XYZ(X - source.X, Y - source.Y, Z - source.Z);

        public XYZ Multiply(double value) => new XYZ(X * value, Y * value, Z * value);

        public XYZ Divide(double value)
        {
            if (Math.Abs(value) < double.Epsilon)
            {
                throw new Exceptions.ArgumentException("The value is zero.");
            }
            return new XYZ(X / value, Y / value, Z / value);
        }

        public XYZ Negate() => new XYZ(-X, -Y, -Z);

        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;

        public XYZ CrossProduct(XYZ source) =>
            new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);

        public double TripleProduct(XYZ middle, XYZ right) => DotProduct(middle.CrossProduct(right));

        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);

        public bool IsZeroLength() => GetLength() < DefaultTolerance;

        /// <summary>The unit vector; a zero-length vector gives the zero vector, as in Revit.</summary>
        public XYZ Normalize()
        {
            var length = GetLength();
            return length < double.Epsilon ? Zero : new XYZ(X / length, Y / length, Z / length);
        }

        public double DistanceTo(XYZ source) => Subtract(source).GetLength();

        public bool IsAlmostEqualTo(XYZ source) => IsAlmostEqualTo(source, DefaultTolerance);

        public bool IsAlmostEqualTo(XYZ source, double tolerance) =>
            Math.Abs(X - source.X) <= tolerance && Math.Abs(Y - source.Y) <= tolerance && Math.Abs(Z - source.Z) <= tolerance;

        /// <summary>The angle to another vector, in [0, pi].</summary>
        public double AngleTo(XYZ source)
        {
            var lengths = GetLength() * source.GetLength();
            if (lengths < double.Epsilon)
            {
                return 0;
            }
            return Math.Atan2(CrossProduct(source).GetLength(), DotProduct(source));
        }

        /// <summary>The angle from this vector to another, both projected to the plane of the normal, in [0, 2pi).</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            var unitNormal = normal.Normalize();
            var angle = Math.Atan2(unitNormal.DotProduct(CrossProduct(right)), DotProduct(right) - DotProduct(unitNormal) * right.DotProduct(unitNormal));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public static XYZ operator +(XYZ left, XYZ right) => left.Add(right);

        public static XYZ operator -(XYZ left, XYZ right) => left.Subtract(right);

        public static XYZ operator -(XYZ source) => source.Negate();

        public static XYZ operator *(XYZ left, double value) => left.Multiply(value);

        public static XYZ operator *(double value, XYZ right) => right.Multiply(value);

        public static XYZ operator /(XYZ left, double value) => left.Divide(value);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9}, {2:F9})", X, Y, Z);
    }
}
