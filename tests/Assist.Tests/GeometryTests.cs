using System;
using System.Collections.Generic;
using System.Linq;
using Assist;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

public class GeometryTests
{
    /// <summary>
    /// √0.5 ≈ 0.7071 is both the cosine and the sine of 45°, so (C45, C45) is the unit-circle point
    /// at 45°.
    /// </summary>
    static readonly double C45 = Math.Sqrt(0.5);
    static readonly UIApplication UiApp = new UIApplication(new UIDocument(new Document("Geometry.rvt")));

    internal static XYZ P(double x, double y, double z = 0) => new XYZ(x, y, z);

    /// <summary>
    /// A tolerance instead of exact equality, because rotations and normalizing leave rounding
    /// errors. The message shows both points through XYZ.ToString.
    /// </summary>
    internal static void AssertPoint(XYZ expected, XYZ actual) =>
        Assert.True(expected.DistanceTo(actual) < 1e-6, $"expected {expected}, got {actual}");

    static void AssertPoints(IEnumerable<XYZ> expected, IEnumerable<XYZ> actual)
    {
        // Counts are compared first because Zip stops at the shorter sequence and would hide an
        // extra or missing point.
        Assert.Equal(expected.Count(), actual.Count());
        foreach (var pair in expected.Zip(actual, (e, a) => new { e, a }))
        {
            AssertPoint(pair.e, pair.a);
        }
    }

    /// <summary>
    /// From (1, 0) to (0, 1) through the 45° point: a counterclockwise quarter of the unit circle
    /// about the origin. QuarterCw is its mirror below the X axis, running clockwise.
    /// </summary>
    static Arc QuarterCcw() => Arc.Create(P(1, 0), P(0, 1), P(C45, C45));

    static Arc QuarterCw() => Arc.Create(P(1, 0), P(0, -1), P(C45, -C45));

    internal static Arc ArcOf(double startDegrees, double endDegrees, double radius = 1, XYZ center = null)
    {
        center = center ?? XYZ.Zero;
        // Angles in degrees, counterclockwise from +X. The third point is the arc's middle angle,
        // so the arc sweeps from start to end by the short way when end > start. For example,
        // ArcOf(90, 180, 2, P(1, 1)) runs from (1, 3) to (−1, 1) through (1 − √2, 1 + √2).
        Func<double, XYZ> at = d => center + P(Math.Cos(d * Math.PI / 180), Math.Sin(d * Math.PI / 180)) * radius;
        return Arc.Create(at(startDegrees), at(endDegrees), at((startDegrees + endDegrees) / 2));
    }

    [Fact]
    public void GeoUtilComparesNumbersPointsAndDirections()
    {
        // A gap of 1e-6 counts as equal by default and 1e-4 does not. The third argument widens
        // the tolerance, here to 0.1.
        Assert.True(GeoUtil.IsEqual(1.0, 1.000001));
        Assert.False(GeoUtil.IsEqual(1.0, 1.0001));
        Assert.True(GeoUtil.IsEqual(1.0, 1.05, 0.1));
        Assert.True(GeoUtil.IsPointEqual(P(1, 2, 3), P(1, 2, 3.000001)));
        Assert.False(GeoUtil.IsPointEqual(P(1, 2, 3), P(1, 2, 3.001)));
        // IsParallel accepts opposite directions, while IsSameDirection does not.
        Assert.True(GeoUtil.IsParallel(P(1, 1), P(3, 3)));
        Assert.True(GeoUtil.IsParallel(P(1, 1), P(-2, -2)));
        Assert.False(GeoUtil.IsParallel(P(1, 1), P(1, 0)));
        Assert.True(GeoUtil.IsSameDirection(P(0, 2), P(0, 5)));
        Assert.False(GeoUtil.IsSameDirection(P(0, 2), P(0, -5)));
        Assert.True(GeoUtil.IsOppositeDirection(P(0, 2), P(0, -5)));
        Assert.False(GeoUtil.IsOppositeDirection(P(0, 2), P(0, 5)));
    }

    [Fact]
    public void GetPointQuadrantIsInTheFrameOfTheLine()
    {
        // The quadrants turn counterclockwise from the line's direction, not from world X. For
        // example, (2, 0.5) lies at about 14°, 31° clockwise of the line at 45°, so at about 329°
        // in the frame: quadrant 4, though it is in the world's first quadrant.
        XYZ start = P(0, 0), end = P(1, 1);
        Assert.Equal(1, GeoUtil.GetPointQuadrant(start, end, P(-0.5, 2)));
        Assert.Equal(2, GeoUtil.GetPointQuadrant(start, end, P(-2, -0.5)));
        Assert.Equal(3, GeoUtil.GetPointQuadrant(start, end, P(0.5, -2)));
        Assert.Equal(4, GeoUtil.GetPointQuadrant(start, end, P(2, 0.5)));
    }

    [Fact]
    public void GetPolyBoundPtsGivesTheCorners()
    {
        XYZ min = null, max = null;
        // Each coordinate's minimum and maximum are taken on its own, so the corners (−3, −1, 0)
        // and (4, 5, 2) are not among the input points.
        GeoUtil.GetPolyBoundPts(new List<XYZ> { P(1, 5, 2), P(-3, 2, 0), P(4, -1, 1) }, ref min, ref max);
        AssertPoint(P(-3, -1, 0), min);
        AssertPoint(P(4, 5, 2), max);
    }

    [Fact]
    public void CompressPtsByDirectKeepsTheEndsOfEachCollinearRun()
    {
        // Two collinear runs: three points along X, then three along Y. The list is edited in
        // place: the inner point of each run, (2, 0) and (0, 3), is removed, and the ends stay in
        // input order.
        var points = new List<XYZ> { P(0, 0), P(4, 0), P(2, 0), P(0, 1), P(0, 5), P(0, 3) };
        GeoUtil.CompressPtsByDirect(UiApp, points);
        AssertPoints(new[] { P(0, 0), P(4, 0), P(0, 1), P(0, 5) }, points);
    }

    [Fact]
    public void SortPointByDirectOrdersAlongTheDirection()
    {
        var points = new List<XYZ> { P(0, 0), P(3, 3), P(1, 1), P(-2.5, -2.5), P(2, 2) };
        // Points are sorted in place by their projection on (1, 1): (−2.5, −2.5) projects to −5,
        // (0, 0) to 0, (3, 3) to 6.
        GeoUtil.SortPointByDirect(UiApp, points, P(1, 1));
        AssertPoints(new[] { P(-2.5, -2.5), P(0, 0), P(1, 1), P(2, 2), P(3, 3) }, points);
    }

    [Fact]
    public void GrahamScanPutsTheLowestFirstThenByPolarAngle()
    {
        // The lowest point (1, 0) comes first, then the others by polar angle about it. (2, 0.5)
        // and (3, 1) share the angle atan(0.5) ≈ 26.6°, and the nearer one comes first. All five
        // points stay in the list.
        var points = new List<XYZ> { P(2, 2), P(0, 1), P(3, 1), P(1, 0), P(2, 0.5) };
        GeoUtil.GrahamScan(points);
        AssertPoints(new[] { P(1, 0), P(2, 0.5), P(3, 1), P(2, 2), P(0, 1) }, points);
    }

    [Fact]
    public void LineOverlapTypes()
    {
        Line line = Line.CreateBound(P(0, 0), P(4, 0));
        // Direction is ignored: the same segment reversed is a full overlap. e2Cover1 means the
        // second line covers the first, and e1Cover2 the reverse.
        Assert.Equal(OverlapType.eOverlap, LineAssistFunc.GetOverlapType(UiApp, line, Line.CreateBound(P(4, 0), P(0, 0))));
        Assert.Equal(OverlapType.e2Cover1, LineAssistFunc.GetOverlapType(UiApp, Line.CreateBound(P(1, 0), P(2, 0)), line));
        Assert.Equal(OverlapType.e1Cover2, LineAssistFunc.GetOverlapType(UiApp, line, Line.CreateBound(P(1, 0), P(2, 0))));
        Assert.Equal(OverlapType.ePartOverlap, LineAssistFunc.GetOverlapType(UiApp, line, Line.CreateBound(P(2, 0), P(6, 0))));
        Assert.Equal(OverlapType.eNotOverlap, LineAssistFunc.GetOverlapType(UiApp, line, Line.CreateBound(P(5, 0), P(6, 0))));
        // Crossing lines meeting at (1, 0) and disjoint collinear lines both count as no overlap;
        // only a shared stretch counts.
        Assert.Equal(OverlapType.eNotOverlap, LineAssistFunc.GetOverlapType(UiApp, line, Line.CreateBound(P(1, 0), P(1, 3))));
    }

    [Fact]
    public void ResetLineTrimsFromEitherEnd()
    {
        Line line = Line.CreateBound(P(0, 0), P(10, 0));
        // The same Line object is read back afterwards, so ResetLine must change the line it is
        // given to the new ends.
        Assert.True(LineAssistFunc.ResetLine(line, P(0, 0), P(6, 0)));
        AssertPoints(new[] { P(0, 0), P(6, 0) }, new[] { line.GetEndPoint(0), line.GetEndPoint(1) });

        line = Line.CreateBound(P(0, 0), P(10, 0));
        LineAssistFunc.ResetLine(line, P(4, 0), P(10, 0));
        AssertPoints(new[] { P(4, 0), P(10, 0) }, new[] { line.GetEndPoint(0), line.GetEndPoint(1) });
    }

    [Fact]
    public void LineVectorAngleAndMidpoint()
    {
        Line line = Line.CreateBound(P(1, 1), P(3, -1));
        // The vector is end minus start: (3, −1) − (1, 1) = (2, −2). Its angle to X is taken
        // counterclockwise in [0, 2π), so −45° becomes 7π/4.
        AssertPoint(P(2, -2), LineAssistFunc.GetVector(line));
        Assert.Equal(7 * Math.PI / 4, LineAssistFunc.AngleToXAxis(line), 9);
        Assert.Equal(Math.PI / 2, LineAssistFunc.AngleToXAxis(Line.CreateBound(P(1, 1), P(1, 3))), 9);
        AssertPoint(P(2, 0), LineAssistFunc.Midpoint(line));
    }

    [Fact]
    public void ArcPointsAndParametersBothWays()
    {
        foreach (Arc arc in new[] { QuarterCcw(), QuarterCw() })
        {
            // side mirrors the expected points below the X axis for the clockwise arc, so one set
            // of checks covers both orientations.
            double side = ArcAssistFunc.IsClockwise(arc) ? -1 : 1;
            XYZ middle = P(C45, side * C45);
            AssertPoint(middle, ArcAssistFunc.GetArcMidPoint(arc));
            // Parameter 0.25 is a quarter of the 90° sweep, i.e. 22.5° = π/8 from the start.
            // GetParamAtPoint gives 0 at the start, 0.5 at the middle and 1 at the end.
            AssertPoint(P(Math.Cos(Math.PI / 8), side * Math.Sin(Math.PI / 8)), ArcAssistFunc.GetPointAtParam(arc, 0.25));
            Assert.Equal(0.5, ArcAssistFunc.GetParamAtPoint(arc, middle), 9);
            Assert.Equal(0, ArcAssistFunc.GetParamAtPoint(arc, P(1, 0)), 9);
            Assert.Equal(1, ArcAssistFunc.GetParamAtPoint(arc, P(0, side)), 9);
            // GetParamAtPoint1 gives the swept angle from the start in radians instead: π/4 at the
            // middle and π/2 at the end.
            Assert.Equal(Math.PI / 4, ArcAssistFunc.GetParamAtPoint1(arc, middle), 9);
            Assert.Equal(Math.PI / 2, ArcAssistFunc.GetParamAtPoint1(arc, P(0, side)), 9);
        }
    }

    [Fact]
    public void ArcOrientationVectorsAnglesAndPlane()
    {
        Arc arc = QuarterCcw();
        Assert.False(ArcAssistFunc.IsClockwise(arc));
        Assert.True(ArcAssistFunc.IsClockwise(QuarterCw()));
        // The point (2·C45, 2·C45) lies off the arc, at 45°. The normal is the unit vector from
        // the center toward it. At the start (1, 0) of the counterclockwise arc the expected
        // tangent is (0, −1).
        AssertPoint(P(C45, C45), ArcAssistFunc.GetArcNormalVector(arc, P(2 * C45, 2 * C45)));
        AssertPoint(P(0, -1), ArcAssistFunc.GetArcTangentVector(arc, P(1, 0)));

        Arc upper = ArcOf(90, 180, 2, P(1, 1));
        // Start and end angles are measured at the center from +X: the arc of radius 2 about (1,
        // 1) runs from π/2 to π.
        Assert.Equal(Math.PI / 2, ArcAssistFunc.GetStartAngle(upper), 9);
        Assert.Equal(Math.PI, ArcAssistFunc.GetEndAngle(upper), 9);
        Plane plane = ArcAssistFunc.GetPlane(upper);
        AssertPoint(P(1, 1), plane.Origin);
        // The plane sits at the arc's center, with +Z as normal for this counterclockwise arc.
        AssertPoint(XYZ.BasisZ, plane.Normal);
    }

    [Fact]
    public void ArcOverlapTypesAndEnds()
    {
        Arc quarter = ArcOf(0, 90), inner = ArcOf(30, 60);
        Assert.Equal(OverlapType.eOverlap, ArcAssistFunc.GetOverlapType(UiApp, quarter, ArcOf(0, 90)));

        XYZ s = null, e = null;
        Assert.Equal(OverlapType.e2Cover1, Overlap(quarter, inner, ref s, ref e));
        // For covering cases s and e come back as the inner arc's ends, whichever arc is passed
        // first.
        AssertPoints(new[] { inner.GetEndPoint(0), inner.GetEndPoint(1) }, new[] { s, e });
        Assert.Equal(OverlapType.e1Cover2, Overlap(inner, quarter, ref s, ref e));
        AssertPoints(new[] { inner.GetEndPoint(0), inner.GetEndPoint(1) }, new[] { s, e });

        Arc first = ArcOf(0, 60), second = ArcOf(30, 90);
        Assert.Equal(OverlapType.ePartOverlap, Overlap(first, second, ref s, ref e));
        // Arcs over 0°–60° and 30°–90° share 30°–60°: the second arc's start and the first arc's
        // end.
        AssertPoints(new[] { second.GetEndPoint(0), first.GetEndPoint(1) }, new[] { s, e });

        // Equal sweeps on different circles do not overlap: a shifted center, then the same center
        // with radius 2.
        Assert.Equal(OverlapType.eNotOverlap, ArcAssistFunc.GetOverlapType(UiApp, quarter, ArcOf(0, 90, 1, P(1, 0))));
        Assert.Equal(OverlapType.eNotOverlap, ArcAssistFunc.GetOverlapType(UiApp, quarter, ArcOf(0, 90, 2)));
    }

    static OverlapType Overlap(Arc a1, Arc a2, ref XYZ s, ref XYZ e) =>
        ArcAssistFunc.IsOverlapOfTwoArc(a1.GetEndPoint(0), a1.GetEndPoint(1), a1.Center, a2.GetEndPoint(0), a2.GetEndPoint(1), a2.Center, ref s, ref e);

    internal static void AssertChain(IEnumerable<Curve> curves, params XYZ[] points)
    {
        // n points describe n − 1 curves, and curve i must run from points[i] to points[i + 1].
        AssertPoints(points.Take(points.Length - 1), curves.Select(c => c.GetEndPoint(0)));
        AssertPoints(points.Skip(1), curves.Select(c => c.GetEndPoint(1)));
    }

    [Fact]
    public void GetConCurvesLoopOrientsEachCurveAlongTheChain()
    {
        // The first and third lines are given against the chain's direction. The loop starts at
        // (0, 0) with each curve flipped as needed, so each end meets the next curve's start.
        var curves = new List<Curve> { Line.CreateBound(P(1, 0), P(0, 0)), Line.CreateBound(P(1, 0), P(1, 1)), Line.CreateBound(P(0, 1), P(1, 1)) };
        AssertChain(AxisAssistFunc.GetConCurvesLoop(UiApp, curves), P(0, 0), P(1, 0), P(1, 1), P(0, 1));
    }

    [Fact]
    public void CalculateReverseCurveSwapsTheEnds()
    {
        Curve line = AxisAssistFunc.CalculateReverseCurve(UiApp, Line.CreateBound(P(0, 0), P(2, 1)));
        AssertChain(new[] { line }, P(2, 1), P(0, 0));

        // The reversed arc keeps center, radius and midpoint, so it is the same quarter traced
        // from (0, 1) back to (1, 0).
        Arc reversed = (Arc)AxisAssistFunc.CalculateReverseCurve(UiApp, QuarterCcw());
        AssertChain(new[] { reversed }, P(0, 1), P(1, 0));
        AssertPoint(XYZ.Zero, reversed.Center);
        Assert.Equal(1, reversed.Radius, 9);
        AssertPoint(P(C45, C45), ArcAssistFunc.GetArcMidPoint(reversed));
    }

    [Fact]
    public void MidPointTransformAndRotation()
    {
        // The normal picks the side: with +Z the midpoint from (1, 0) to (0, 1) is at 45°, and
        // with −Z the one from (1, 0) to (0, −1) is at −45°.
        AssertPoint(P(C45, C45), AxisAssistFunc.CalculatMidPoint(P(1, 0), P(0, 1), XYZ.Zero, XYZ.BasisZ));
        AssertPoint(P(C45, -C45), AxisAssistFunc.CalculatMidPoint(P(1, 0), P(0, -1), XYZ.Zero, -XYZ.BasisZ));
        Transform rotation = Transform.CreateRotationAtPoint(XYZ.BasisZ, Math.PI / 2, P(1, 0));
        // A quarter turn about Z through (1, 0): the offset (1, 0) of (2, 0) turns to (0, 1),
        // giving (1, 1).
        AssertPoint(P(1, 1), AxisAssistFunc.TransformPoint(P(2, 0), rotation));
        // RotateTo turns the vector (1, 0) by π/2 about Z, giving (0, 1).
        AssertPoint(P(0, 1), AxisAssistFunc.RotateTo(P(1, 0), Math.PI / 2, XYZ.BasisZ));
    }
}
