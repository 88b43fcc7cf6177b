/*
 * Finds the point of a curve nearest to a given point, either within the curve's bounds or, with
 * extend set, on its unbounded form.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Assist
{
    public class CurveAssistFunc
    {
        /// <summary>
        /// 获取曲线上离给定点最近的点；extend 为 true 时直线按无限长、弧线按整圆计算
        /// </summary>
        public static XYZ GetClosestPointTo(UIApplication uiApp, Curve curve, XYZ pt, bool extend)
        {
            Curve curveProject = curve;
            if (extend)
            {
                // Only a clone is made unbound, so the caller's curve keeps its bounds.
                curveProject = curve.Clone();
                curveProject.MakeUnbound();
            }
            IntersectionResult result = curveProject.Project(pt);
            return result == null ? null : result.XYZPoint;
        }
    }
}
