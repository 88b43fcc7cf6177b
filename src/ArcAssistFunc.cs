/*
 * Provides planar geometry helpers for Revit arcs: locating points from fractional parameters and
 * back, radial and tangent directions, and a classification of how two arcs overlap. Point lookups
 * rotate the point from GetHYEndPoint(0) about the arc's center, and they treat differences of
 * GetHYEndParameter values as angles in radians. The overlap test reduces each arc to the polar
 * angles of its end points around the center. These angles are measured in the XY plane from the X
 * axis and normalized to 0..2π by formatAngle, then compared as counterclockwise sweeps through
 * between and BetweenTheAngles. IsEqual and LessThan supply the 1e-9 tolerance that those
 * comparisons share.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using WelviVio;
using WelviVio.Revit;

namespace Assist
{
    public class ArcAssistFunc
    {
        /// <summary>
        /// Tolerance for treating an angle within 1e-6 of 2π as zero, so a point sitting on the
        /// start of the arc maps to parameter 0 instead of the full circle.
        /// </summary>
        protected static double precision = 0.000001;

        /// <summary>
        /// 获取弧线中点
        /// </summary>
        /// <param name="arc"></param>
        /// <returns></returns>
        public static XYZ GetArcMidPoint(Arc arc)
        {
            // The parameter span is used directly as the swept angle, so rotating the first end
            // point by half of it about the normal through the center gives the midpoint; e.g. a
            // span of π turns the start by π/2.
            double paramTotal = arc.GetHYEndParameter(1) - arc.GetHYEndParameter(0);
            Transform rotation = RevitVersionFuncs.CreateRotationAtPoint(arc.Normal, paramTotal / 2, arc.Center);

            return rotation.OfPoint(arc.GetHYEndPoint(0));
        }

        /// <summary>
        /// 获取弧线中参数对应的位置点
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static XYZ GetPointAtParam(Arc arc, double param)
        {
            double paramTotal = arc.GetHYEndParameter(1) - arc.GetHYEndParameter(0);
            // param is a fraction of the span, not a raw curve parameter: 0 yields the first end
            // point, 1 rotates by the full span, and 0.25 on a span of π rotates the start by π/4.
            Transform rotation = RevitVersionFuncs.CreateRotationAtPoint(arc.Normal, paramTotal * param, arc.Center);

            return rotation.OfPoint(arc.GetHYEndPoint(0));
        }

        /// <summary>
        /// 获取位置点对应的弧线中的参数
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="ptOnArc"></param>
        /// <returns></returns>
        public static double GetParamAtPoint(Arc arc, XYZ ptOnArc)
        {
            double param = 0;
            // Returns a fraction of the span, the inverse of GetPointAtParam; points matching
            // either end point return exactly 0 or 1 at once, so rounding in the angle math cannot
            // push them off the ends.
            if(ptOnArc.IsAlmostEqualTo(arc.GetHYEndPoint(0)))
            {
                param = 0;
            }
            else if(ptOnArc.IsAlmostEqualTo(arc.GetHYEndPoint(1)))
            {
                param = 1;
            }
            else
            {
                double paramAgree1 = 0;
                double dRange = arc.GetHYEndParameter(1) - arc.GetHYEndParameter(0);
                XYZ vector1 = ptOnArc - arc.Center;
                XYZ vector2 = arc.GetHYEndPoint(0) - arc.Center;
                // The angle from the start direction to the point is measured about -Z when
                // IsClockwise reports true and about +Z otherwise, so it grows along the arc's
                // sweep direction.
                if (ArcAssistFunc.IsClockwise(arc))
                {
                    paramAgree1 = vector2.AngleOnPlaneTo(vector1, -XYZ.BasisZ);
                }
                else
                {
                    paramAgree1 = vector2.AngleOnPlaneTo(vector1, XYZ.BasisZ);
                }

                // A point just before the start in sweep order measures nearly 2π; values within
                // precision of 2π collapse to 0.
                if (Math.Abs(paramAgree1 - 2 * Math.PI) < precision)
                    paramAgree1 = 0;

                // Example: a span of π/2 with the point at π/4 from the start gives 0.5.
                param = paramAgree1 / dRange;
            }

            return param;
        }

        /// <summary>
        /// 获取位置点对应的弧线中的参数
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="ptOnArc"></param>
        /// <returns></returns>
        public static double GetParamAtPoint1(Arc arc, XYZ ptOnArc)
        {
            double param = 0;
            // Unlike GetParamAtPoint, this returns a value in the curve's own parameter range, so
            // end points map to their GetHYEndParameter values rather than to 0 and 1.
            if (ptOnArc.IsAlmostEqualTo(arc.GetHYEndPoint(0)))
            {
                param = arc.GetHYEndParameter(0);
            }
            else if (ptOnArc.IsAlmostEqualTo(arc.GetHYEndPoint(1)))
            {
                param = arc.GetHYEndParameter(1);
            }
            else
            {
                double paramAgree1 = 0;
                double paramAgree2 = 0;
                XYZ vector1 = ptOnArc - arc.Center;
                XYZ vector2 = arc.GetHYEndPoint(0) - arc.Center;
                XYZ vector3 = arc.GetHYEndPoint(1) - arc.Center;
                if (ArcAssistFunc.IsClockwise(arc))
                {
                    paramAgree1 = vector2.AngleOnPlaneTo(vector1, -XYZ.BasisZ);
                    // The angle to the second end point is measured about the same normal, so the
                    // ratio of the two angles is the fraction of the sweep that the point has
                    // reached.
                    paramAgree2 = vector2.AngleOnPlaneTo(vector3, -XYZ.BasisZ);
                }
                else
                {
                    paramAgree1 = vector2.AngleOnPlaneTo(vector1, XYZ.BasisZ);
                    paramAgree2 = vector2.AngleOnPlaneTo(vector3, XYZ.BasisZ);
                }

                if (Math.Abs(paramAgree1 - 2 * Math.PI) < precision)
                {
                    paramAgree1 = 0;
                }
                // Interpolates between the end parameters by that ratio; e.g. parameters 0 and π,
                // with the point at π/3 of a sweep of π, give π/3.
                param = arc.GetHYEndParameter(0) + paramAgree1 / paramAgree2 * (arc.GetHYEndParameter(1) - arc.GetHYEndParameter(0));
            }

            return param;
        }


        /// <summary>
        /// 判断一个弧线的旋转方向
        /// </summary>
        /// <param name="arc"></param>
        /// <returns></returns>
        public static bool IsClockwise(Arc arc)
        {
            // Reports true whenever the normalized normal differs from +Z, which includes tilted
            // normals as well as -Z; only an arc whose normal is +Z counts as counterclockwise.
            if (!(arc.Normal.Normalize() - XYZ.BasisZ).IsZeroLength())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取弧线上任一点的法线向量
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="ptOnArc"></param>
        /// <returns></returns>
        public static XYZ GetArcNormalVector(Arc arc, XYZ ptOnArc)
        {
            // The radial unit direction from the center through the given point; the point is not
            // checked to lie on the arc.
            return (ptOnArc - arc.Center).Normalize();
        }


        /// <summary>
        /// 获取弧线上任一点的切线向量
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="ptOnArc"></param>
        /// <returns></returns>
        public static XYZ GetArcTangentVector(Arc arc, XYZ ptOnArc)
        {
            XYZ transVectorN = (ptOnArc - arc.Center).Normalize();
            // Rotating the radial direction by -π/2 about Z turns it clockwise; e.g. radial
            // (1,0,0) becomes (0,-1,0). OfVector ignores the translation part of the rotation
            // about the point.
            transVectorN = RevitVersionFuncs.CreateRotationAtPoint(XYZ.BasisZ, -Math.PI / 2, ptOnArc).OfVector(transVectorN);

            return transVectorN;
        }



        #region 圆弧相重叠

        /// <summary>
        /// 获取2条圆弧重叠的关系
        /// </summary>
        /// <param name="a1"></param>
        /// <param name="a2"></param>
        /// <returns></returns>
        public static OverlapType GetOverlapType(UIApplication uiApp, Arc a1, Arc a2)
        {
            // The overlap end points computed by IsOverlapOfTwoArc are discarded here, and only
            // the classification is returned.
            XYZ s = XYZ.Zero;
            XYZ e = XYZ.Zero;
            return IsOverlapOfTwoArc(a1.GetHYEndPoint(0), a1.GetHYEndPoint(1), a1.Center, a2.GetHYEndPoint(0), a2.GetHYEndPoint(1), a2.Center, ref s, ref e);
        }

        /// <summary>
        /// 获取弧的起始角度
        /// </summary>
        /// <param name="arc"></param>
        /// <returns></returns>
        public static double GetStartAngle(Arc arc)
        {
            // Polar angle of the first end point around the center, measured from the X axis in
            // the XY plane and normalized to 0..2π.
            return getAngle(arc.Center, arc.GetHYEndPoint(0));
        }

        /// <summary>
        /// 获取弧的结束角度
        /// </summary>
        /// <param name="arc"></param>
        /// <returns></returns>
        public static double GetEndAngle(Arc arc)
        {
            return getAngle(arc.Center, arc.GetHYEndPoint(1));
        }

        /// <summary>
        /// 获取弧的平面
        /// </summary>
        /// <param name="arc"></param>
        /// <returns></returns>
        public static Plane GetPlane(Arc arc)
        {
            return RevitVersionFuncs.CreatePlanByNormalAndOrigin(arc.Normal, arc.Center);
        }

        /// <summary>
        /// 判断2条圆弧是否重叠
        /// </summary>
        /// <param name="ptS1"></param>
        /// <param name="ptE1"></param>
        /// <param name="ptCenter1"></param>
        /// <param name="ptS2"></param>
        /// <param name="ptE2"></param>
        /// <param name="ptCenter2"></param>
        /// <param name="ptS"></param>
        /// <param name="ptE"></param>
        /// <returns></returns>
        public static OverlapType IsOverlapOfTwoArc(XYZ ptS1, XYZ ptE1, XYZ ptCenter1, XYZ ptS2, XYZ ptE2, XYZ ptCenter2, ref XYZ ptS, ref XYZ ptE)
        {
            // Each arc is treated as the counterclockwise sweep from its start angle to its end
            // angle. Arcs with different centers, or with radii that differ by more than 1e-9 when
            // measured at the start points, return eNotOverlap and leave ptS and ptE unchanged.
            OverlapType iResult = OverlapType.eNotOverlap;

            if (!ptCenter1.IsAlmostEqualTo(ptCenter2))
            {
                return iResult;
            }

            double dDis1 = ptS1.DistanceTo(ptCenter1);
            double dDis2 = ptS2.DistanceTo(ptCenter2);

            if (!IsEqual(dDis1, dDis2))
            {
                return iResult;
            }

            double dSAngele1 = getAngle(ptCenter1, ptS1);
            double dEAngele1 = getAngle(ptCenter1, ptE1);
            double dSAngele2 = getAngle(ptCenter2, ptS2);
            double dEAngele2 = getAngle(ptCenter2, ptE2);

            // Matching end angles in the same order here, or swapped in the next check, mean the
            // arcs coincide; the 2π comparison catches one angle at 0 and the other at nearly 2π.
            if (IsEqual(dSAngele1, dSAngele2) || IsEqual(Math.Abs(dSAngele1 - dSAngele2), 2 * Math.PI))
            {
                if (IsEqual(Math.Abs(dEAngele1 - dEAngele2), 2 * Math.PI) || IsEqual(dEAngele1, dEAngele2))
                {
                    ptS = ptS1;
                    ptE = ptE1;
                    iResult = OverlapType.eOverlap;
                    return iResult;
                }
            }

            if (IsEqual(dSAngele1, dEAngele2) || IsEqual(Math.Abs(dSAngele1 - dEAngele2), 2 * Math.PI))
            {
                if (IsEqual(Math.Abs(dEAngele1 - dSAngele2), 2 * Math.PI) || IsEqual(dEAngele1, dSAngele2))
                {
                    ptS = ptS1;
                    ptE = ptE1;
                    iResult = OverlapType.eOverlap;
                    return iResult;
                }
            }


            // When both ends of arc2 fall within arc1's sweep, arc2 lies inside arc1 and its end
            // points bound the shared part; the mirror test gives the opposite containment.
            if (between(dSAngele1, dEAngele1, dSAngele2) && between(dSAngele1, dEAngele1, dEAngele2))
            {
                ptS = ptS2;
                ptE = ptE2;
                iResult = OverlapType.e2Cover1;
                return iResult;
            }
            else if (between(dSAngele2, dEAngele2, dSAngele1) && between(dSAngele2, dEAngele2, dEAngele1))
            {
                ptS = ptS1;
                ptE = ptE1;
                iResult = OverlapType.e1Cover2;
                return iResult;
            }
            else if (between(dSAngele2, dEAngele2, dSAngele1))
            {
                ptS = ptS1;
                ptE = ptE2;
                iResult = OverlapType.ePartOverlap;
                return iResult;
            }
            else if (between(dSAngele1, dEAngele1, dSAngele2))
            {
                ptS = ptS2;
                ptE = ptE1;
                iResult = OverlapType.ePartOverlap;
                return iResult;
            }

            return iResult;
        }

        /// <summary>
        /// 判断3个角度和的关系
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private static bool between(double a, double b, double c)
        {
            // c is on the counterclockwise sweep from a to b exactly when the sweep a→b equals a→c
            // plus c→b. With a=0, b=π/2 and c=π/4 this gives π/2 = π/4+π/4, while c=π gives
            // π+3π/2, which is not π/2.
            double dAB = BetweenTheAngles(a, b, true);
            double dAC = BetweenTheAngles(a, c, true);
            double dCB = BetweenTheAngles(c, b, true);
            if (IsEqual(dAB, dAC + dCB))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 2个方向之间的夹角
        /// </summary>
        /// <param name="dSAngle">开始角度 单位为弧度</param>
        /// <param name="dEAngle">结束角度 单位为弧度</param>
        /// <param name="range2PI">是否是2PI</param>
        /// <returns></returns>
        public static double BetweenTheAngles(double dSAngle, double dEAngle, bool range2PI)
        {
            // Both angles are normalized first, and a difference under 1e-5 is returned as 0, so
            // nearly equal directions count as no turn.
            dSAngle = formatAngle(dSAngle);
            dEAngle = formatAngle(dEAngle);

            if (Math.Abs(dEAngle - dSAngle) < 0.00001)
                return 0;

            if (range2PI)
            {
                // With range2PI the result is the counterclockwise turn in 0..2π; e.g. from 3π/2
                // to π/2 gives π. Without it, the signed difference of the normalized angles is
                // returned.
                if (dEAngle < dSAngle)//从开始方向角到目标方向角
                {
                    dEAngle += Math.PI * 2.0;
                }
            }
            return dEAngle - dSAngle;
        }

        /// <summary>
        /// 格式化为 从0~2PI的角度
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static double formatAngle(double angle)
        {
            // The cast truncates toward zero, so negative angles stay negative after whole turns
            // are removed and then get one 2π added: -π/2 becomes 3π/2, 5π becomes π, and 2π
            // becomes 0.
            int c = (int)(angle / (Math.PI * 2));//整圆数
            double result = angle - c * (Math.PI * 2);

            if (result < 0)
                result += Math.PI * 2;
            return result;
        }

        /// <summary>
        /// 获取夹角
        /// </summary>
        /// <param name="ptCenter"></param>
        /// <param name="ptOut"></param>
        /// <returns></returns>
        public static double getAngle(XYZ ptCenter, XYZ ptOut)
        {
            XYZ vec = ptOut - ptCenter;
            // The angle from the X axis to the vector about +Z, passed through formatAngle so that
            // a result of 2π becomes 0.
            return formatAngle(XYZ.BasisX.AngleOnPlaneTo(vec, XYZ.BasisZ));
        }

        /// <summary>
        /// 值1=值2浮点数
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        public static bool IsEqual(double val1, double val2)
        {
            // Values count as equal when neither is lower than the other by more than 1e-9.
            return !LessThan(val1, val2) && !LessThan(val2, val1);
        }

        /// <summary>
        /// val1小于val2浮点数
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        public static bool LessThan(double val1, double val2)
        {
            // Lower only when val1 falls short of val2 by more than 1e-9, so differences within
            // that tolerance do not count as less.
            return val1 - val2 < -1.0E-9;
        }

        #endregion
    }
}
