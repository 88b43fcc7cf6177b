/*
 * Classifies how two straight lines overlap, trims a line to new end points, and gives a line's
 * direction, its angle to the X axis and its midpoint. The overlap test first rejects non-parallel
 * lines through GeoUtil.IsParallel. It then asks CurveAssistFunc.GetClosestPointTo whether each
 * end point of one line coincides, within precision, with the closest point found on the other
 * line, and maps the four resulting flags to an OverlapType. ResetLine changes the given line in
 * place through MakeBound.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using WelviVio;
using WelviVio.Revit;

namespace Assist
{
    public class LineAssistFunc
    {

        /// <summary>
        /// Distance tolerance of 1e-6, used to decide that an end point lies on the other line and
        /// that a given point matches an existing end point.
        /// </summary>
        protected static double precision = 0.000001;

        public static XYZ GetVector(Line line)
        {
            // The vector is not normalized: its length equals the distance between the two end
            // points, and the parallel test and AngleToXAxis use it as is.
            return line.GetHYEndPoint(1) - line.GetHYEndPoint(0);
        }

        /// <summary>
        /// 获取2条直线重叠的关系
        /// </summary>
        /// <param name="uiApp"></param>
        /// <param name="line1"></param>
        /// <param name="line2"></param>
        /// <returns></returns>
        public static OverlapType GetOverlapType(UIApplication uiApp, Line line1, Line line2)
        {
         
            XYZ vector1 = GetVector(line1);
            XYZ vector2 = GetVector(line2);

            if (!GeoUtil.IsParallel(vector1, vector2))
            {
                return OverlapType.eNotOverlap;
            }

            // b1 and b2 record whether line1's end points lie on line2, and b3 and b4 whether
            // line2's lie on line1; a null closest point counts as not lying on the line.
            XYZ pt1 = line1.GetHYEndPoint(0);
            XYZ ptClosest1 = CurveAssistFunc.GetClosestPointTo(uiApp, line2, pt1, false);

            bool b1 = ptClosest1 != null && ptClosest1.DistanceTo(line1.GetHYEndPoint(0)) < precision;

            pt1 = line1.GetHYEndPoint(1);
            ptClosest1 = CurveAssistFunc.GetClosestPointTo(uiApp, line2, pt1, false);
            bool b2 = ptClosest1 != null && ptClosest1.DistanceTo(line1.GetHYEndPoint(1)) < precision;

            pt1 = line2.GetHYEndPoint(0);
            ptClosest1 = CurveAssistFunc.GetClosestPointTo(uiApp, line1, pt1, false);
            bool b3 = ptClosest1 != null && ptClosest1.DistanceTo(line2.GetHYEndPoint(0)) < precision;

            pt1 = line2.GetHYEndPoint(1);
            ptClosest1 = CurveAssistFunc.GetClosestPointTo(uiApp, line1, pt1, false);
            bool b4 = ptClosest1 != null && ptClosest1.DistanceTo(line2.GetHYEndPoint(1)) < precision;

            OverlapType iResult = OverlapType.eNotOverlap;
            // Both ends of line1 on line2 means line1 sits inside line2 (e2Cover1), and both ends
            // of line2 on line1 means the reverse (e1Cover2). All four means the lines coincide.
            // One end of each means a partial overlap, which includes two lines that only touch
            // end to end. Any other pattern, such as a single end on the other line, is not
            // treated as overlap.
            if (b1 && b2 && b3 && b4)
            {
                iResult = OverlapType.eOverlap;
            }
            else if (b1 && b2 && b3 && !b4)
            {
                iResult = OverlapType.e2Cover1;
            }
            else if (b1 && b2 && !b3 && b4)
            {
                iResult = OverlapType.e2Cover1;
            }
            else if (b1 && b2 && !b3 && !b4)
            {
                iResult = OverlapType.e2Cover1;
            }
            else if (!b1 && b2 && b3 && b4)
            {
                iResult = OverlapType.e1Cover2;
            }
            else if (b1 && !b2 && b3 && b4)
            {
                iResult = OverlapType.e1Cover2;
            }
            else if (!b1 && !b2 && b3 && b4)
            {
                iResult = OverlapType.e1Cover2;
            }
            else if (b1 && !b2 && b3 && !b4)
            {
                iResult = OverlapType.ePartOverlap;
            }
            else if (b1 && !b2 && !b3 && b4)
            {
                iResult = OverlapType.ePartOverlap;
            }
            else if (!b1 && b2 && b3 && !b4)
            {
                iResult = OverlapType.ePartOverlap;
            }
            else if (!b1 && b2 && !b3 && b4)
            {
                iResult = OverlapType.ePartOverlap;
            }
            else
            {
                iResult = OverlapType.eNotOverlap;
            }

            return iResult;
        }

        /// <summary>
        /// 修改线起止点
        /// </summary>
        /// <param name="lineCurve"></param>
        /// <param name="ptStart"></param>
        /// <param name="ptEnd"></param>
        /// <returns></returns>
        public static bool ResetLine(Line lineCurve, XYZ ptStart, XYZ ptEnd)
        {
            XYZ ptS1 = lineCurve.GetHYEndPoint(0);
            XYZ ptE1 = lineCurve.GetHYEndPoint(1);
            double parameterS1 = lineCurve.GetHYEndParameter(0);
            double parameterE1 = lineCurve.GetHYEndParameter(1);

            // Whichever given point matches an existing end keeps that end, and the opposite end
            // moves inward by the distance from the other given point to it. Parameters are
            // shifted by plain distances, so this relies on the parameter advancing one unit per
            // unit of length. Example: parameters 0 to 10, with ptStart on the start and ptEnd 3
            // from the end, give MakeBound(0, 7).
            if (ptStart.DistanceTo(ptS1) < precision)
            {
                double dis2 = ptEnd.DistanceTo(ptE1);
                parameterE1 -= dis2;
            }
            else if (ptEnd.DistanceTo(ptS1) < precision)
            {
                double dis1 = ptStart.DistanceTo(ptE1);
                parameterE1 -= dis1;
            }
            else if (ptStart.DistanceTo(ptE1) < precision)
            {
                double dis1 = ptEnd.DistanceTo(ptS1);
                parameterS1 += dis1;
            }
            else if (ptEnd.DistanceTo(ptE1) < precision)
            {
                double dis1 = ptStart.DistanceTo(ptS1);
                parameterS1 += dis1;
            }
            // MakeBound reshapes the passed line itself. If neither given point matches an end,
            // the original parameters are applied unchanged, and true is returned in every case.
            lineCurve.MakeBound(parameterS1, parameterE1);

            return true;
        }

        /// <summary>
        /// 直线与X轴夹角【0~2PI】
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static double AngleToXAxis(Line line)
        {
            // The angle is measured about +Z, so the result runs counterclockwise from the X axis
            // in 0..2π; e.g. a line pointing along -Y gives 3π/2.
            return XYZ.BasisX.AngleOnPlaneTo(GetVector(line), XYZ.BasisZ);
        }

        /// <summary>
        /// 获取线的中点
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static XYZ Midpoint(Line line)
        {
            // Averages each coordinate of the two end points.
            return new XYZ((line.GetHYEndPoint(0).X + line.GetHYEndPoint(1).X) / 2, (line.GetHYEndPoint(0).Y + line.GetHYEndPoint(1).Y) / 2, (line.GetHYEndPoint(0).Z + line.GetHYEndPoint(1).Z) / 2);
        }
    }
}
