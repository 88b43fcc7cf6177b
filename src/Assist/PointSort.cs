/*
 * Pairs a point with a numeric parameter, with a comparer that orders such pairs by ascending
 * parameter.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Assist
{
    public class PointSort
    {
        public XYZ pt;
        public double param;
    }

    /// <summary>
    /// 按参数从小到大排序
    /// </summary>
    public class PointComparer : IComparer<PointSort>
    {
        public int Compare(PointSort x, PointSort y)
        {
            return x.param.CompareTo(y.param);
        }
    }
}
