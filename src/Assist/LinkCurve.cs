/*
 * A list of curves that can tell whether it already holds a curve overlapping a given one, using
 * the overlap tests for lines and for arcs.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Assist
{
    /// <summary>
    /// 首尾相连的曲线集合
    /// </summary>
    public class LinkCurve : List<Curve>
    {
        /// <summary>
        /// 集合中是否已有与给定曲线完全重合的同类曲线
        /// </summary>
        public bool IsContains(UIApplication uiApp, Curve curve)
        {
            foreach (Curve curveHave in this)
            {
                // Only a line with a line or an arc with an arc is compared, so mixed pairs never
                // match; the first overlap ends the search, and an empty list gives false.
                if (curveHave is Line && curve is Line && LineAssistFunc.GetOverlapType(uiApp, curveHave as Line, curve as Line) == OverlapType.eOverlap)
                {
                    return true;
                }
                if (curveHave is Arc && curve is Arc && ArcAssistFunc.GetOverlapType(uiApp, curveHave as Arc, curve as Arc) == OverlapType.eOverlap)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
