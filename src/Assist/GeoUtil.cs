/*
 * Holds two groups of static helpers for Revit geometry work: ConfigData keeps fixed lists of
 * names that its static constructor fills once, and GeoUtil offers tolerance comparisons, in-place
 * reshaping of point lists and an interactive pick of connected curves. The comparison and
 * direction helpers forward to HYCodeBase and HYRevitCode utilities, two of them with a fixed
 * 0.00001 tolerance. CompressPtsByDirect, SortPointByDirect and GrahamScan rewrite the caller's
 * list rather than returning a new one. GetLinkCurve drives the Revit selection UI and grows a
 * LinkCurve outward from the first picked curve through shared end points. It reports each failure
 * with a message box and then a thrown Exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using HYRevitCode.ElementFilterUtility;
using HYRevitCode.XYZUtility;
using WelviVio.Revit;
using HYCodeBase.Math;

namespace Assist
{
    /// <summary>
    /// The C# runtime runs the static constructor before the first access to any of these lists.
    /// Entries are appended with Add, so the order of the calls fixes each entry's index, and
    /// inserting or removing a line shifts the index of every later entry in that list.
    /// </summary>
    public class ConfigData
    {
        public static List<string> GlobleData;//参数编辑数据
        public static List<string> DoorWinData;//门窗识别参数
        public static List<string> DictData;//字典文件更新
        public static List<string> DoorWinTagData;//标记对应参数
        public static List<string> WireTagData;//电气图块标注对应参数
        static ConfigData()
        {
            GlobleData = new List<string>();
            DoorWinData = new List<string>();
            DictData = new List<string>();
            DoorWinTagData = new List<string>();
            WireTagData = new List<string>();

            GlobleData.Add("config.xml");

            GlobleData.Add("HostObject\\WallOpening");
            GlobleData.Add("DataEdit");
            GlobleData.Add("Lib");

            GlobleData.Add("TagTemplet");
            GlobleData.Add("WireTagTemplet");
            GlobleData.Add("RebarConfig");
            GlobleData.Add("SpotElevTemplet");

            GlobleData.Add("DictionaryData");

            // roomdata_dat and json also appear in WireTagData; each list holds its own copy, so
            // editing one list does not change the other.
            DoorWinData.Add("result");
            DoorWinData.Add("door_win_result");
            DoorWinData.Add("roomdata_wnd");
            DoorWinData.Add("wnd_special");
            DoorWinData.Add("CH3592x2899");
            DoorWinData.Add("CH3875x2899");
            DoorWinData.Add("CH50001x3000");
            DoorWinData.Add("ChineseWnd2");
            DoorWinData.Add("roomdata_dat");
            DoorWinData.Add("json");
            DoorWinData.Add("DM0617");

            DictData.Add("门");
            DictData.Add("窗");
            DictData.Add("孔洞");
            DictData.Add("指定线或字段");

            // Unlike the DoorWinData entries, these names carry a .txt extension.
            DoorWinTagData.Add("门窗开洞尺寸.txt");
            DoorWinTagData.Add("门窗开洞尺寸2.txt");
            DoorWinTagData.Add("门窗开洞尺寸3.txt");
            DoorWinTagData.Add("门窗开洞尺寸4.txt");
            DoorWinTagData.Add("设备标识与服务楼层数量.txt");

            WireTagData.Add("roomdata_dat");
            WireTagData.Add("json");
            WireTagData.Add("wire-data.txt");
        }

    }

    /// <summary>
    /// Stateless: every method is static and works only on its arguments, and Revit API access goes
    /// through the UIApplication parameters.
    /// </summary>
    public class GeoUtil
    {
        /// <summary>
        /// Fixes the tolerance at 0.00001, the same figure that IsPointEqual and the point-on-line
        /// test in CompressPtsByDirect use, so these checks agree with each other.
        /// </summary>
        public static bool IsEqual(double d1, double d2)
        {
            double dPrecision = 0.00001;
            return MathUtility.IsEqual(d1, d2, dPrecision);
        }
        public static bool IsEqual(double d1, double d2, double dPrecision)
        {
            return MathUtility.IsEqual(d1, d2, dPrecision);
        }
        //两个Point相等
        public static bool IsPointEqual(XYZ pt1, XYZ pt2)
        {
            return XYZUtilityMethod.IsPointEqual(pt1, pt2, 0.00001);
        }

        //判断方向平行
        public static bool IsParallel(XYZ firstVec, XYZ secondVec)
        {
            // Accepts both senses of a line; because || short-circuits, the opposite-direction
            // test runs only when IsSameDirection returns false.
            return IsSameDirection(firstVec, secondVec) || IsOppositeDirection(firstVec, secondVec);
        }

        //是否是同一个方向
        public static bool IsSameDirection(XYZ firstVec, XYZ secondVec)
        {
            return XYZUtilityMethod.IsSameDirection(firstVec, secondVec);
        }

        //是否是相反方向
        public static bool IsOppositeDirection(XYZ firstVec, XYZ secondVec)
        {
            return XYZUtilityMethod.IsOppositeDirection(firstVec, secondVec);
        }

        //判断点在象限位置
        public static int GetPointQuadrant(XYZ ptStart, XYZ ptEnd, XYZ ptTest)
        {
            return XYZUtilityMethod.GetPointQuadrant(ptStart, ptEnd, ptTest);
        }

        /// <summary>
        /// Replaces the list with pairs of extreme points. Each pass takes the first two remaining
        /// points, gathers every remaining point lying within 0.00001 of the line built from them,
        /// keeps only the two outermost points of that group and drops the rest from the input.
        /// Example: (0,0),(5,0),(2,0),(0,3) gives the group (0,0),(5,0),(2,0), whose ends are (0,0)
        /// and (5,0). (0,3) is then alone, the loop stops, and the result is (0,0),(5,0).
        /// </summary>
        public static void CompressPtsByDirect(UIApplication uiApp, List<XYZ> arPts)
        {
            // Two or fewer points come back unchanged, including a single point that the main loop
            // would otherwise discard.
            if (arPts.Count <= 2)
            {
                return;
            }

            //1.根据坐标方向，计算哪两个最远
            List<XYZ> arOutPts = new List<XYZ>();
            // Each pass removes at least the first two points, so the loop ends; a lone leftover
            // point fails the Count > 1 test and is not copied to arOutPts.
            while (arPts.Count > 1)
            {
                List<XYZ> arRemovePts = new List<XYZ>();
                Line mLine = RevitDocumentExtension.CreatHYLine(uiApp.Application, arPts.ElementAt(0), arPts.ElementAt(1), true);
                arRemovePts.Add(arPts.ElementAt(0));	//第一个，第二个
                arRemovePts.Add(arPts.ElementAt(1));
                //找到在直线上的端点集合
                for (int index = 2; index < arPts.Count; index++)
                {
                    XYZ testPt = arPts.ElementAt(index);
                    // The first two points join the group unconditionally because they define
                    // mLine; any other point joins only if it lies within 0.00001 of its closest
                    // point on mLine.
                    double dis = CurveAssistFunc.GetClosestPointTo(uiApp, mLine, testPt, true).DistanceTo(testPt);
                    if (dis < 0.00001)
                    {
                        arRemovePts.Add(testPt);
                    }
                }

                // The first group point sits exactly 10000 from ptFarStart, below the 100000 start
                // value and above 0, so beginPt and endPt are always assigned.
                double dMinDis = 100000.0;
                double dMaxDis = 0.0;
                XYZ beginPt = null;
                XYZ endPt = null;
                // ptFarStart lies 10000 behind the first group point, against the direction from
                // the first to the last group point. For group points no more than 10000 behind
                // the first one, distance from ptFarStart grows steadily along the line, so the
                // nearest and farthest points are the two ends of the group.
                XYZ ptFarStart = arRemovePts.First() - (arRemovePts.Last() - arRemovePts.First()).Normalize() * 10000.0;

                for (int index = 0; index < arRemovePts.Count; index++)
                {
                    XYZ pt = arRemovePts.ElementAt(index);
                    double dis = pt.DistanceTo(ptFarStart);
                    if (dis < dMinDis)
                    {
                        dMinDis = dis;
                        beginPt = arRemovePts.ElementAt(index);
                    }

                    if (dis > dMaxDis)
                    {
                        dMaxDis = dis;
                        endPt = arRemovePts.ElementAt(index);
                    }

                    // The loop walks arRemovePts, so removing from arPts here does not disturb its
                    // index.
                    arPts.Remove(arRemovePts.ElementAt(index));
                }
                // Each pass appends begin and then end, so the output holds pairs at indices 2k
                // and 2k+1, one pair per group of collinear points.
                arOutPts.Add(beginPt);
                arOutPts.Add(endPt);
            }
            // The caller's list object is emptied and refilled rather than replaced, so other
            // references to it see the compressed points.
            arPts.Clear();
            arPts.AddRange(arOutPts);
        }

        /// <summary>
        /// Reorders points by their position along vtDir. Each point is projected onto a line
        /// through the first point parallel to vtDir and scored by the dot product of its
        /// projection's offset from ptBegin with vtDir. The list is then rebuilt from the
        /// PointComparer sort of those scores.
        /// </summary>
        public static void SortPointByDirect(UIApplication uiApp, List<XYZ> arPts, XYZ vtDir)
        {
            if (arPts.Count < 2)
            {
                return;
            }


            // ptBegin and ptEnd straddle the first point by one vtDir each, so vtDir must be
            // non-zero for the line to have length.
            XYZ ptBegin = arPts.First() - vtDir;
            XYZ ptEnd = arPts.First() + vtDir;
            Line mLine = RevitDocumentExtension.CreatHYLine(uiApp.Application, ptBegin, ptEnd, true);

            List<PointSort> arSort = new List<PointSort>();

            for (int index = 0; index < arPts.Count; index++)
            {
                PointSort sort = new PointSort();
                sort.pt = arPts.ElementAt(index);
                XYZ ptClose = CurveAssistFunc.GetClosestPointTo(uiApp, mLine, arPts.ElementAt(index), true);

                // Example with vtDir (1,0,0) and first point (3,0,0): ptBegin is (2,0,0), and a
                // point whose closest point is (5,0,0) scores (3,0,0)·(1,0,0) = 3.
                sort.param = (ptClose - ptBegin).DotProduct(vtDir);
                arSort.Add(sort);
            }
            // PointComparer sets the ordering direction; List.Sort is not stable, so points with
            // equal scores may come back in any relative order.
            PointComparer myComparer = new PointComparer();
            arSort.Sort(myComparer);


            arPts.Clear();
            for (int index = 0; index < arSort.Count; index++)
            {
                arPts.Add(arSort.ElementAt(index).pt);
            }

        }
        public static void GetPolyBoundPts(List<XYZ> arPts, ref XYZ ptMin, ref XYZ ptMax)
        {
            XYZUtilityMethod.GetPolyBoundPts(arPts, ref ptMin, ref ptMax);
        }

        //判断方向,如果P1到P2是顺时针方向，向量积小于0。（第三小于第一，第二；第一小于第二，第三；第二小于第一，第三）
        static double GetDirection(XYZ A, XYZ B, XYZ C)
        {
            // Z component of the cross product (A−C)×(B−C), with Z coordinates ignored. With
            // C=(0,0), A=(1,0) and B=(0,1) it gives 1·1−0·0 = 1: positive when B lies
            // counterclockwise of A as seen from C, negative for clockwise, and 0 when the three
            // points are collinear.
            return (A.X - C.X) * (B.Y - C.Y) - (B.X - C.X) * (A.Y - C.Y);
        }
        //Graham scan
        public static void GrahamScan(List<XYZ> arPts)
        {
            // Performs only the sorting stage of a Graham scan. The lowest point (smallest Y, then
            // smallest X) moves to index 0, and the other points are selection-sorted by polar
            // angle around it, with the nearer point first when angles are equal. No points are
            // removed, so the list keeps its length. An empty list throws at the swap below,
            // because arPts[0] is read unconditionally.
            int i, j;
            int index = 0;
            XYZ temppoint = null;//临时点
            int len = arPts.Count;

            //找到初始起点-高度,低于初始点就对调
            for (i = 1; i < len; i++)
            {
                // Y values are compared with exact ==, so X breaks a tie only when both Y
                // coordinates are identical.
                if (arPts[i].Y < arPts[index].Y || (arPts[i].Y == arPts[index].Y) && (arPts[i].X < arPts[index].X))
                {
                    index = i;
                }
            }
            //切换0,index
            temppoint = arPts[0];
            arPts[0] = arPts[index];
            arPts[index] = temppoint;

            //对剩余的点进行排序
            for (i = 1; i < len - 1; i++)
            {
                // For each slot i, index tracks the smallest-angle candidate among positions
                // i..len-1, and that candidate is then swapped into slot i.
                index = i;
                for (j = i + 1; j < len; j++) //排序，控制边界
                {
                    //1.如果P1到P2是顺时针方向，向量积小于0。
                    //2.p1,p2,p0趋近一线，但距离p0的距离大于p1。
                    if ((GetDirection(arPts[j], arPts[index], arPts[0]) > 0) ||
                        (GetDirection(arPts[j], arPts[index], arPts[0]) == 0 &&
                        arPts[0].DistanceTo(arPts[j]) < arPts[0].DistanceTo(arPts[index])))
                    {
                        // GetDirection(j, index, p0) > 0 means index lies counterclockwise of j
                        // around p0, so j has the smaller angle and becomes the candidate; on an
                        // exact 0, the point closer to p0 wins.
                        index = j;
                    }
                }

                temppoint = arPts[i];
                arPts[i] = arPts[index];
                arPts[index] = temppoint;
            }
        }

        /// <summary>
        /// Asks the user to pick curves, then checks that they form one connected set. Starting
        /// from the first pick, it repeatedly scans every ordered pair of picks. A curve is added
        /// when it meets a curve already in linkCurve at one of that listed curve's end points, and
        /// the scans stop once a full pass adds nothing. Only picks of the same kind as the first
        /// one, ModelCurve or DetailCurve, can join, so a pick of the other kind leaves the count
        /// short and fails the final check.
        /// </summary>
        public static LinkCurve GetLinkCurve(UIApplication uiApp)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            LinkCurve linkCurve = new LinkCurve();


            //1.选择模数线
            ModelOrDetailCurveFilter curveFilter = new ModelOrDetailCurveFilter();
            List<Reference> arPickRefers = new List<Reference>();
            // PickObjects throws when the user cancels with Esc; this catch turns any pick failure
            // into a message box and a new Exception.
            try
            {
                arPickRefers = uiApp.ActiveUIDocument.Selection.PickObjects(
                    Autodesk.Revit.UI.Selection.ObjectType.Element,
                    curveFilter,
                    "选择一个墙面，按“Esc”按钮退出").ToList();
              }
            catch
            {
                string strMsg = "您没有选择任何曲线，请重新选择";
                MessageBox.Show(strMsg);
                throw new Exception(strMsg);
            }
            try
            {            
                // An empty pick list makes ElementAt(0) throw, which the outer catch reports as
                // the disconnected-lines message.
                if (doc.GetElement(arPickRefers.ElementAt(0)) is ModelCurve)
               {
                    ModelCurve curveStart = doc.GetElement(arPickRefers.ElementAt(0).ElementId) as ModelCurve;
                    linkCurve.Add(curveStart.GeometryCurve);

                    int nLinkCount = 0;
                    // nLinkCount records the size before each pass, and the loop repeats only if
                    // that pass grew linkCurve. A chain picked in any order is therefore still
                    // found, and the last pass always adds nothing.
                    while (nLinkCount < linkCurve.Count)//重复直到不再有曲线加入
                    {
                        nLinkCount = linkCurve.Count;
                    foreach (Reference refSelect in arPickRefers)
               {
                         if (doc.GetElement(refSelect) is ModelCurve)
                    {
                             ModelCurve CurveExHost = doc.GetElement(refSelect) as ModelCurve;
                        foreach (Reference refSelect2 in arPickRefers)
                        {
                            if (refSelect != refSelect2)
                        {
                                ModelCurve curveSecond = doc.GetElement(refSelect2) as ModelCurve;
                                if (curveSecond != null)
                                {
                                    IntersectionResultArray ia = new IntersectionResultArray();
                                    // ia is replaced through the out argument, and the null check
                                    // below guards the loop.
                                    CurveExHost.GeometryCurve.Intersect(curveSecond.GeometryCurve, out ia);
                                    if (ia != null)
                                {
                                        foreach (IntersectionResult ri in ia)   
                                    {
                                            try
                                    {
                                                XYZ ptStart = RevitDocumentExtension.GetHYEndPoint(CurveExHost.GeometryCurve, 0);//曲线起始点
                                                XYZ ptEnd = RevitDocumentExtension.GetHYEndPoint(CurveExHost.GeometryCurve, 1);//曲线结束点

                                                // Only contact at an end point of the host curve
                                                // links the two curves, and the link is made only
                                                // when the host is already listed. IsAlmostEqualTo
                                                // uses Revit's default tolerance, not the 0.00001
                                                // used elsewhere in GeoUtil.
                                                if (ri.XYZPoint.IsAlmostEqualTo(ptStart) || ri.XYZPoint.IsAlmostEqualTo(ptEnd))
                                            {
                                                    if (linkCurve.IsContains(uiApp,CurveExHost.GeometryCurve)) //曲线在列表中
                                                 {
                                                        if (!linkCurve.IsContains(uiApp, curveSecond.GeometryCurve))//相邻曲线不在列表中
                                                    {
                                                            linkCurve.Add(curveSecond.GeometryCurve);
                                                    }
                                                }
                        }
                        // This break, like the one in the catch, follows the first
                        // IntersectionResult, so only the first intersection point of each pair is
                        // tested.
                        break;
                                    }
                                    catch
                        {
                                            break;
                    }
                }
                        
                }
                }
                }
                }
                }
                }
                    }

                    }
                    else if (doc.GetElement(arPickRefers.ElementAt(0)) is DetailCurve)
                {
                        // Same procedure as the ModelCurve branch, with DetailCurve in every cast,
                        // so model curves among the picks never join.
                        DetailCurve curveStart = doc.GetElement(arPickRefers.ElementAt(0)) as DetailCurve;
                    linkCurve.Add(curveStart.GeometryCurve);

                    int nLinkCount = 0;
                    while (nLinkCount < linkCurve.Count)//重复直到不再有曲线加入
                    {
                        nLinkCount = linkCurve.Count;
                    foreach (Reference refSelect in arPickRefers)
                {
                        if (doc.GetElement(refSelect) is DetailCurve)
                    {
                            DetailCurve CurveExHost = doc.GetElement(refSelect) as DetailCurve;
                        foreach (Reference refSelect2 in arPickRefers)
                        {
                            if (refSelect != refSelect2)
                        {
                                DetailCurve curveSecond = doc.GetElement(refSelect2) as DetailCurve;
                                if (curveSecond != null)
                                {
                                    IntersectionResultArray ia = new IntersectionResultArray();
                                    CurveExHost.GeometryCurve.Intersect(curveSecond.GeometryCurve, out ia);
                                    if (ia != null)
                                {
                                        foreach (IntersectionResult ri in ia)   
                                    {
                                            try
                                    {
                                                XYZ ptStart = RevitDocumentExtension.GetHYEndPoint(CurveExHost.GeometryCurve, 0);
                                                XYZ ptEnd = RevitDocumentExtension.GetHYEndPoint(CurveExHost.GeometryCurve, 1);

                                                if (ri.XYZPoint.IsAlmostEqualTo(ptStart) || ri.XYZPoint.IsAlmostEqualTo(ptEnd))//交点位于曲线端点
                                            {
                                                    if (linkCurve.IsContains(uiApp, CurveExHost.GeometryCurve)) //曲线在列表中
                                                {
                                                        if (!linkCurve.IsContains(uiApp, curveSecond.GeometryCurve))
                                                    {
                                                            linkCurve.Add(curveSecond.GeometryCurve);
                                                    }
                                                }
                        }
                        break;
                                    }
                                    catch
                        {
                                            break;
                    }
                }
                        
                        }
                        }
                        }
                        }

                    }
                }
                    }
                }
                // Fewer linked curves than picks is treated as a disconnected selection. The
                // Exception thrown here is caught just below and rethrown with the same text after
                // the message box.
                if (linkCurve.Count < arPickRefers.Count)//已连接曲线须不小于选择曲线
                {
                    throw new Exception("您的线条存在不相互关联的情况，请检查");
                }
                return linkCurve;
            }
            catch (Exception)
            {
                // Every exception from the linking stage, including the count check above and any
                // API failure, ends here with the same text, so the caller sees one message for
                // every failure after picking.
                string strMsg = "您的线条存在不相互关联的情况，请检查";
                MessageBox.Show(strMsg);
                throw new Exception(strMsg);
            }
        }
    }

    /// <summary>
    /// Adds no members, so it filters exactly as ModelAndDetailCurveFilter does; GetLinkCurve
    /// passes it to PickObjects as the selection filter.
    /// </summary>
    public class ModelOrDetailCurveFilter : ModelAndDetailCurveFilter
    { }

    /// <summary>
    /// Forwards the point and parameter unchanged to the HYRevitCode base constructor, so the type
    /// can be named within the Assist namespace.
    /// </summary>
    public class IntersectionPoint : HYRevitCode.XYZUtility.IntersectionPoint
    {
        public IntersectionPoint(XYZ pt, double param)
            : base(pt, param)
        { }
    }
}
