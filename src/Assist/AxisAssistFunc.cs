/*
 * Collects the grids of the active Revit document and finds the ones whose curve passes through a
 * given point, treating a multi-segment grid as the chain of its member grids' curves.
 * GetAxisByPoint starts from GetAllAxis. For multi-segment grids it calls GetLocationCurves, which
 * walks consecutive segment curves and flips any that run against the chain through
 * CalculateReverseCurve. GetConCurvesLoop applies the same chaining to a caller's curve list but
 * appends into a CurveLoop. Reversing an arc needs a point on it, which CalculatMidPoint derives
 * by turning a radius vector with RotateTo and TransformPoint.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelviVio.Revit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Assist
{
    public class AxisAssistFunc
    {
        /// <summary>
        /// Returns plain grids first, then multi-segment grids, each found by its own collector.
        /// The list is empty when the document has neither.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Element> GetAllAxis(UIApplication uiApp)
        {
            List<Element> listElement = new List<Element>();
            FilteredElementCollector coll = new FilteredElementCollector(uiApp.ActiveUIDocument.Document);
            foreach (Element elem in coll.OfClass(typeof(Grid)).ToElements())
            {
                Grid grid = elem as Grid;
                if (grid != null)
                {
                    listElement.Add(grid);
                }
            }
            // A fresh collector is needed because OfClass narrows the collector it is called on.
            // Reusing coll would combine the Grid and MultiSegmentGrid class filters and match
            // nothing.
            foreach (Element elem in new FilteredElementCollector(uiApp.ActiveUIDocument.Document).OfClass(typeof(MultiSegmentGrid)).ToElements())
            {
                MultiSegmentGrid grid = elem as MultiSegmentGrid;
                if (grid != null)
                {
                    listElement.Add(grid);
                }
            }

            return listElement;
        }

        /// <summary>
        /// A grid matches when the closest point of its curve to ptLoc lies less than 0.000001
        /// internal units (feet) away. A point 0.001 ft off the curve therefore fails. Returns an
        /// empty list when no grid qualifies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Element> GetAxisByPoint(UIApplication uiApp, XYZ ptLoc)
        {
            List<Element> listElement = new List<Element>();
            List<Element> listGrid = GetAllAxis(uiApp);
            foreach (Element elem in listGrid)
            {
                Grid grid = elem as Grid;
                if (grid != null)
                {
                    Curve curve = grid.Curve;
                    XYZ pointLoc = CurveAssistFunc.GetClosestPointTo(uiApp, curve, ptLoc, false);

                    // A curve for which CurveAssistFunc gives no closest point is skipped, not
                    // treated as a match.
                    if (pointLoc == null)
                    {
                        continue;
                    }

                    if (pointLoc.DistanceTo(ptLoc) < (0.000001))
                    {
                        listElement.Add(grid);
                    }
                }

                // Each element is cast both ways. A Grid fails this cast and falls through, so
                // only multi-segment grids enter the block below.
                MultiSegmentGrid multiSegmentGrid = elem as MultiSegmentGrid;
                if(multiSegmentGrid != null)
                {
                    // Each segment curve, already oriented into one chain by GetLocationCurves, is
                    // tested in turn against the same tolerance.
                    List<Curve> listCurves = GetLocationCurves(uiApp, uiApp.ActiveUIDocument.Document, multiSegmentGrid);
                    XYZ pointLoc = null;
                    foreach (Curve curve in listCurves)
                    {
                        pointLoc = CurveAssistFunc.GetClosestPointTo(uiApp, curve, ptLoc, false);
                        if (pointLoc != null && pointLoc.DistanceTo(ptLoc) < (0.000001))
                        {
                            listElement.Add(multiSegmentGrid);
                        }
                    }
                }
            }
            return listElement;
        }

        /// <summary>
        /// Orients a list of end-to-end curves into one continuous chain and appends them to a
        /// CurveLoop. breakPoint holds the free end of the chain built so far. Each later curve is
        /// appended as is if its start meets breakPoint, reversed if its end meets it, and left out
        /// if neither does. With fewer than two curves the loop never runs and the CurveLoop comes
        /// back empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CurveLoop GetConCurvesLoop(UIApplication uiApp, List<Curve> arCurves)
        {
            CurveLoop curvesLoop = new CurveLoop();
            XYZ breakPoint = null;
            int i = 1;
            for (i = 1; i < arCurves.Count; i++)
            {
                Curve curve1 = arCurves.ElementAt(i - 1);
                XYZ endPoint1_1 = curve1.GetHYEndPoint(0);
                XYZ endPoint1_2 = curve1.GetHYEndPoint(1);

                Curve curve2 = arCurves.ElementAt(i);
                XYZ endPoint2_1 = curve2.GetHYEndPoint(0);
                XYZ endPoint2_2 = curve2.GetHYEndPoint(1);
                if (i == 1) //第一次，找到相连的点
                {
                    // curve1 keeps its direction only if its end touches either end of curve2.
                    // Otherwise it is reversed, and its original start becomes the free end.
                    if (GeoUtil.IsPointEqual(endPoint1_2, endPoint2_1) || GeoUtil.IsPointEqual(endPoint1_2, endPoint2_2))
                    {
                        curvesLoop.Append(curve1);
                        breakPoint = endPoint1_2;
                    }
                    else
                    {
                        Curve newCurves1 = CalculateReverseCurve(uiApp, curve1);
                        curvesLoop.Append(newCurves1);
                        breakPoint = endPoint1_1;
                    }
                }

                // 因为梁轴线的方向都有可能，因此需要进行方向标准化处理
                if (GeoUtil.IsPointEqual(breakPoint, endPoint2_1))
                {
                    curvesLoop.Append(curve2);
                    breakPoint = endPoint2_2;
                }
                else if (GeoUtil.IsPointEqual(breakPoint, endPoint2_2))
                {
                    Curve newCurves2 = CalculateReverseCurve(uiApp, curve2);
                    curvesLoop.Append(newCurves2);
                    breakPoint = endPoint2_1;
                }
            }

           return curvesLoop;
        }

        /// <summary>
        /// Same chaining rule as GetConCurvesLoop, applied to the member grids in GetGridIds order
        /// and returned as a list. Each id is expected to resolve to a Grid. A grid with a single
        /// member yields an empty list, since the loop starts at i = 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Curve> GetLocationCurves(UIApplication uiApp, Document doc, MultiSegmentGrid grid)
        {
            List<Curve> listCurves = new List<Curve>();
            ICollection<ElementId> gridIds = grid.GetGridIds();
            XYZ breakPoint = null;
            int i = 1;
            for (i = 1; i < gridIds.Count; i++)
            {
                Curve curve1 = (RevitVersionFuncs.GetElement(doc, gridIds.ElementAt(i - 1)) as Grid).Curve;
                XYZ endPoint1_1 = curve1.GetHYEndPoint(0);
                XYZ endPoint1_2 = curve1.GetHYEndPoint(1);
                Curve curve2 = (RevitVersionFuncs.GetElement(doc, gridIds.ElementAt(i)) as Grid).Curve;
                XYZ endPoint2_1 = curve2.GetHYEndPoint(0);
                XYZ endPoint2_2 = curve2.GetHYEndPoint(1);
                if (i == 1) //第一次，找到相连的点
                {
                    if (GeoUtil.IsPointEqual(endPoint1_2, endPoint2_1) || GeoUtil.IsPointEqual(endPoint1_2, endPoint2_2))
                    {
                        listCurves.Add(curve1);
                        breakPoint = endPoint1_2;
                    }
                    else
                    {
                        Curve newCurves1 = CalculateReverseCurve(uiApp, curve1);
                        listCurves.Add(newCurves1);
                        breakPoint = endPoint1_1;
                    }
                }

                // 因为梁轴线的方向都有可能，因此需要进行方向标准化处理
                if (GeoUtil.IsPointEqual(breakPoint, endPoint2_1))
                {
                    listCurves.Add(curve2);
                    breakPoint = endPoint2_2;
                }
                else if (GeoUtil.IsPointEqual(breakPoint, endPoint2_2))
                {
                    Curve newCurves2 = CalculateReverseCurve(uiApp, curve2);
                    listCurves.Add(newCurves2);
                    breakPoint = endPoint2_1;
                }
            }

            return listCurves;
        }

        /// <summary>
        /// Matches the exact runtime type, so only Line and Arc are handled and any other curve
        /// returns null. A line is rebuilt from its end to its start through HYGetBound.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve CalculateReverseCurve(UIApplication uiApp, Curve curve)
        {
            Curve newCurve = null;
            if (curve.GetType() == typeof(Line))
            {
                Line line = curve as Line;
                newCurve = RevitExtension.HYLineEx.HYGetBound(line.GetHYEndPoint(1), line.GetHYEndPoint(0));
            }
            else if (curve.GetType() == typeof(Arc))
            {
                Arc arc = curve as Arc;
                XYZ ptCenter = arc.Center;
                XYZ ptStart = arc.GetHYEndPoint(0);
                XYZ ptEnd = arc.GetHYEndPoint(1);
                XYZ normal = arc.Normal;
                // An arc through two endpoints is ambiguous, so a point on the original arc is
                // computed to make the rebuilt arc, running end to start, follow the same path.
                XYZ ptMid = CalculatMidPoint(ptStart, ptEnd, ptCenter, normal);
                newCurve = RevitDocumentExtension.CreatHYArc(uiApp.Application, ptEnd, ptStart, ptMid);
            }

            return newCurve;
        }

        /// <summary>
        /// Angles are measured in the XY plane from +X about +Z, so the arc is taken to lie
        /// parallel to that plane. A normal with negative Z means the arc runs clockwise seen from
        /// above. Swapping the ends makes start-to-end counterclockwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ CalculatMidPoint(XYZ ptStart, XYZ ptEnd, XYZ ptCenter, XYZ normal)
        {
            if (normal.Z < 0)
            {
                XYZ ptTemp = ptStart;
                ptStart = ptEnd;
                ptEnd = ptTemp;
            }

            XYZ v = ptStart - ptCenter;
            double r = v.GetLength();
            XYZ vn = v.Normalize();
            double startA = XYZ.BasisX.AngleOnPlaneTo(ptStart - ptCenter, XYZ.BasisZ);
            double endA = XYZ.BasisX.AngleOnPlaneTo(ptEnd - ptCenter, XYZ.BasisZ);

            // Keeps the sweep positive across the 0 angle. For example, start 350° and end 10°
            // become start −10°, so the sweep is 20° and midA is 10°.
            if (startA > endA)
            {
                startA -= (Math.PI * 2.0);
            }
            double midA = (endA - startA) / 2.0;

            // The unit vector toward the start point is turned by half the sweep. Scaling it by
            // the radius and adding the centre gives the point halfway along the arc.
            XYZ vnn = RotateTo(vn, midA, XYZ.BasisZ).Normalize();

            return ptCenter + vnn * r;
        }

        /// <summary>
        /// Computes X·basis0 + Y·basis1 + Z·basis2 + origin, so a nonzero transform origin also
        /// moves the point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ TransformPoint(XYZ point, Transform transform)
        {
            double a = point.X;
            double b = point.Y;
            double c = point.Z;
            XYZ b0 = transform.get_Basis(0);
            XYZ b1 = transform.get_Basis(1);
            XYZ b2 = transform.get_Basis(2);
            XYZ orig = transform.Origin;
            double tx = a * b0.X + b * b1.X + c * b2.X + orig.X;
            double ty = a * b0.Y + b * b1.Y + c * b2.Y + orig.Y;
            double tz = a * b0.Z + b * b1.Z + c * b2.Z + orig.Z;
            return new XYZ(tx, ty, tz);
        }

        /// <summary>
        /// Passes axis, angle and the point (0,0,0) to RevitVersionFuncs.CreateRotationAtPoint,
        /// then applies the resulting transform through TransformPoint. CalculatMidPoint uses the
        /// result as a direction vector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ RotateTo(XYZ vector, double angle, XYZ axis)
        {
            Transform rt = RevitVersionFuncs.CreateRotationAtPoint(axis, angle, new XYZ(0, 0, 0));
            return TransformPoint(vector, rt);
        }
    }
}
