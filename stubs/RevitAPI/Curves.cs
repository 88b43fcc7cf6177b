// Stand-in for Autodesk Revit's API (RevitAPI.dll): lines and arcs with their parameters,
// projection and intersection, doing the real geometry. Revit itself does not run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum SetComparisonResult
    {
        Disjoint = 4,
        Overlap = 8
    }

    /// <summary>
    /// Carries only the point in this stub; Revit's IntersectionResult also gives Parameter,
    /// Distance and other members.
    /// </summary>
    public class IntersectionResult
    {
        internal IntersectionResult(XYZ point)
        {
            XYZPoint = point;
        }

        public XYZ XYZPoint { get; }
    }

    /// <summary>The stand-in's common shape of Revit's typed arrays: Size, get_Item, Append and iteration.</summary>
    public class ObjectArray<T> : IEnumerable<T>
    {
        readonly List<T> items = new List<T>();

        public int Size => items.Count;

        public T get_Item(int index) => items[index];

        public void Append(T item) => items.Add(item);

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class IntersectionResultArray : ObjectArray<IntersectionResult> { }

    public class CurveLoop : ObjectArray<Curve> { }

    public abstract class Curve : GeometryObject
    {
        const double MeetTolerance = 1.0e-6;
        double startParameter, endParameter;

        protected Curve(double startParameter, double endParameter, bool bound)
        {
            MakeBound(startParameter, endParameter);
            IsBound = bound;
        }

        public bool IsBound { get; private set; }

        public double GetEndParameter(int index) => index == 0 ? startParameter : endParameter;

        public XYZ GetEndPoint(int index)
        {
            if (!IsBound)
            {
                throw new InvalidOperationException("The curve is unbound.");
            }
            return Evaluate(GetEndParameter(index));
        }

        public void MakeBound(double startParameter, double endParameter)
        {
            this.startParameter = startParameter;
            this.endParameter = endParameter;
            IsBound = true;
        }

        public void MakeUnbound() => IsBound = false;

        public Curve Clone() => (Curve)MemberwiseClone();

        /// <summary>The point of the curve (within its bounds, when bound) closest to the given point.</summary>
        public IntersectionResult Project(XYZ point)
        {
            double parameter = ClosestParameter(point);
            if (IsBound && (parameter < startParameter || parameter > endParameter))
            {
                XYZ start = GetEndPoint(0), end = GetEndPoint(1);
                return new IntersectionResult(start.DistanceTo(point) <= end.DistanceTo(point) ? start : end);
            }
            return new IntersectionResult(Evaluate(parameter));
        }

        /// <summary>The points where the two curves meet; the results stay null when they don't.</summary>
        public SetComparisonResult Intersect(Curve other, out IntersectionResultArray results)
        {
            results = null;
            List<XYZ> candidates = Crossings(this, other).Concat(Ends(this)).Concat(Ends(other)).ToList();
            List<XYZ> points = new List<XYZ>();
            foreach (XYZ candidate in candidates)
            {
                if (IsOn(candidate) && other.IsOn(candidate) && !points.Any(p => p.DistanceTo(candidate) < MeetTolerance))
                {
                    points.Add(candidate);
                }
            }
            if (points.Count == 0)
            {
                return SetComparisonResult.Disjoint;
            }
            IntersectionResultArray found = new IntersectionResultArray();
            points.ForEach(p => found.Append(new IntersectionResult(p)));
            results = found;
            // Every meeting is reported as Overlap in this stub; Revit also returns Subset,
            // Superset or Equal when one curve lies within the other or both coincide, which this
            // stub never does, and for such curves it lists the end points that lie on both.
            return SetComparisonResult.Overlap;
        }

        internal abstract XYZ Evaluate(double parameter);

        internal abstract double ClosestParameter(XYZ point);

        bool IsOn(XYZ point) => Project(point).XYZPoint.DistanceTo(point) < MeetTolerance;

        static IEnumerable<XYZ> Ends(Curve curve) => curve.IsBound ? new[] { curve.GetEndPoint(0), curve.GetEndPoint(1) } : new XYZ[0];

        static IEnumerable<XYZ> Crossings(Curve first, Curve second)
        {
            if (first is Line && second is Line)
            {
                return LineCrossings((Line)first, (Line)second);
            }
            if (first is Arc && second is Arc)
            {
                return CircleCrossings((Arc)first, (Arc)second);
            }
            return first is Line ? LineCircleCrossings((Line)first, (Arc)second) : LineCircleCrossings((Line)second, (Arc)first);
        }

        static IEnumerable<XYZ> LineCrossings(Line first, Line second)
        {
            double cos = first.Direction.DotProduct(second.Direction);
            if (1 - cos * cos < 1.0e-12)
            {
                return new XYZ[0];
            }
            XYZ w = first.Origin - second.Origin;
            double t = (cos * second.Direction.DotProduct(w) - first.Direction.DotProduct(w)) / (1 - cos * cos);
            return new[] { first.Evaluate(t) };
        }

        static IEnumerable<XYZ> LineCircleCrossings(Line line, Arc arc)
        {
            XYZ toCenter = arc.Center - line.Origin;
            double across = line.Direction.DotProduct(arc.Normal);
            if (Math.Abs(across) > 1.0e-12)
            {
                return new[] { line.Evaluate(toCenter.DotProduct(arc.Normal) / across) };
            }
            double half = -line.Direction.DotProduct(toCenter);
            double discriminant = half * half - (toCenter.DotProduct(toCenter) - arc.Radius * arc.Radius);
            if (discriminant < 0)
            {
                return new XYZ[0];
            }
            double root = Math.Sqrt(discriminant);
            return new[] { line.Evaluate(-half - root), line.Evaluate(-half + root) };
        }

        static IEnumerable<XYZ> CircleCrossings(Arc first, Arc second)
        {
            XYZ between = second.Center - first.Center;
            double distance = between.GetLength();
            if (distance < 1.0e-12)
            {
                return new XYZ[0];
            }
            double along = (first.Radius * first.Radius - second.Radius * second.Radius + distance * distance) / (2 * distance);
            double heightSquared = first.Radius * first.Radius - along * along;
            if (heightSquared < 0)
            {
                return new XYZ[0];
            }
            XYZ unit = between.Normalize();
            XYZ foot = first.Center + unit * along;
            XYZ side = first.Normal.CrossProduct(unit) * Math.Sqrt(heightSquared);
            return new[] { foot + side, foot - side };
        }
    }

    public class Line : Curve
    {
        Line(XYZ origin, XYZ direction, double length, bool bound)
            : base(0, length, bound)
        {
            Origin = origin;
            Direction = direction.Normalize();
        }

        public XYZ Origin { get; }
        public XYZ Direction { get; }

        /// <summary>
        /// Revit refuses end points closer than its short-curve tolerance; this stub makes no such
        /// check.
        /// </summary>
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) => new Line(endpoint1, endpoint2 - endpoint1, endpoint1.DistanceTo(endpoint2), true);

        public static Line CreateUnbound(XYZ origin, XYZ direction) => new Line(origin, direction, 0, false);

        internal override XYZ Evaluate(double parameter) => Origin + Direction * parameter;

        internal override double ClosestParameter(XYZ point) => (point - Origin).DotProduct(Direction);
    }

    public class Arc : Curve
    {
        readonly XYZ xDirection, yDirection;

        Arc(XYZ center, XYZ normal, XYZ end0, XYZ end1)
            : base(0, 0, true)
        {
            Center = center;
            Normal = normal;
            Radius = end0.DistanceTo(center);
            xDirection = (end0 - center).Normalize();
            yDirection = normal.CrossProduct(xDirection);
            MakeBound(0, ClosestParameter(end1));
        }

        public XYZ Center { get; }
        public XYZ Normal { get; }
        public double Radius { get; }

        /// <summary>The arc from end0 through pointOnArc to end1; it runs counterclockwise about its Normal.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            // Revit throws when the three points are collinear or coincide; this stub makes no
            // such check.
            XYZ a = end1 - end0, b = pointOnArc - end0;
            XYZ w = a.CrossProduct(b);
            XYZ center = end0 + (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(w) * (1 / (2 * w.DotProduct(w)));
            return new Arc(center, b.CrossProduct(a).Normalize(), end0, end1);
        }

        internal override XYZ Evaluate(double parameter) => Center + (xDirection * Math.Cos(parameter) + yDirection * Math.Sin(parameter)) * Radius;

        internal override double ClosestParameter(XYZ point) => xDirection.AngleOnPlaneTo(point - Center, Normal);
    }
}
