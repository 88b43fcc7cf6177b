// Stand-in for Autodesk Revit's API (RevitAPI.dll): vectors, transforms and planes,
// doing the real arithmetic. Revit itself does not run here.
using System;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        const double Tolerance = 1.0e-9;

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double d) => new XYZ(a.X * d, a.Y * d, a.Z * d);

        public double DotProduct(XYZ v) => X * v.X + Y * v.Y + Z * v.Z;

        public XYZ CrossProduct(XYZ v) => new XYZ(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);

        public double GetLength() => Math.Sqrt(DotProduct(this));

        public double DistanceTo(XYZ p) => (this - p).GetLength();

        public XYZ Normalize()
        {
            double length = GetLength();
            return length == 0 ? Zero : this * (1 / length);
        }

        public bool IsZeroLength() => IsAlmostEqualTo(Zero);

        public bool IsAlmostEqualTo(XYZ v)
        {
            return Math.Abs(X - v.X) <= Tolerance && Math.Abs(Y - v.Y) <= Tolerance && Math.Abs(Z - v.Z) <= Tolerance;
        }

        /// <summary>The angle in [0, 2PI) turning counterclockwise from this vector to right, both projected on the plane of normal.</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            XYZ n = normal.Normalize();
            XYZ a = this - n * DotProduct(n);
            XYZ b = right - n * right.DotProduct(n);
            double angle = Math.Atan2(n.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public override string ToString() => $"({X:0.######}, {Y:0.######}, {Z:0.######})";
    }

    public class Transform
    {
        readonly XYZ[] basis;

        Transform(XYZ origin, XYZ[] basis)
        {
            Origin = origin;
            this.basis = basis;
        }

        public XYZ Origin { get; }

        public XYZ get_Basis(int index) => basis[index];

        /// <summary>Rotation by angle (counterclockwise seen with axis pointing up) about the line through origin along axis.</summary>
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            XYZ k = axis.Normalize();
            XYZ[] basis = new XYZ[3];
            XYZ[] units = { XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ };
            for (int i = 0; i < 3; i++)
            {
                XYZ v = units[i];
                basis[i] = v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            }
            Transform linear = new Transform(XYZ.Zero, basis);
            return new Transform(origin - linear.OfVector(origin), basis);
        }

        public XYZ OfVector(XYZ v) => basis[0] * v.X + basis[1] * v.Y + basis[2] * v.Z;

        public XYZ OfPoint(XYZ p) => OfVector(p) + Origin;
    }

    public class Plane
    {
        Plane(XYZ normal, XYZ origin)
        {
            // A zero normal gives a plane with a zero Normal in this stub, whereas Revit throws
            // for a zero-length normal.
            Normal = normal.Normalize();
            Origin = origin;
        }

        public XYZ Normal { get; }
        public XYZ Origin { get; }

        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane(normal, origin);
    }
}
