/*
 * Wall and door/window helpers for Revit. WallAssistFunc reads a wall's type, levels, thickness
 * and location-curve end points, and packs them into a WallDatum. It also finds the hosted family
 * instances of a category and rewrites a wall's location curve. DoorWinAssistFunc finds the two
 * edge points of a hosted door or window along a straight or arc host wall, using the wall helpers
 * for end points and curve type. Widths pass between Revit's internal feet and millimetres through
 * AssistFunc.feetToMM and mmToFeet.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelviVio.Revit;
using System;
using System.Collections.Generic;

namespace Assist
{
    /// <summary>
    /// Snapshot of a wall's main data; width is in millimetres and stays 0 unless the wall type is
    /// Basic.
    /// </summary>
    public class WallDatum
    {
        public WallType wallType;
        public WallCurveType curveType;
        public Level level;
        /// <summary>
        /// Top constraint level id, read from WALL_HEIGHT_TYPE and kept as an id rather than a
        /// Level.
        /// </summary>
        public ElementId idTopLevel;
        public double width;
        public XYZ ptStart;
        public XYZ ptEnd;
    }
    /// <summary>
    /// 墙辅助函数
    /// </summary>
    public class WallAssistFunc
    {
        /// <summary>
        /// Resolves the wall type through the wall's ELEM_TYPE_PARAM, then fills each field from
        /// the helpers below. Only the Basic kind has its width read, so curtain or stacked walls
        /// leave width at 0.
        /// </summary>
        public static WallDatum GetWallDatum(Document doc, Wall wall)
        {
            WallDatum wallDatum = new WallDatum();
            Parameter wallTypeParameter = wall.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM);
            WallType wallType = RevitVersionFuncs.GetElement(doc, wallTypeParameter.AsElementId()) as WallType;
            wallDatum.wallType = wallType;
            wallDatum.curveType = GetWallCurveType(wall);
            wallDatum.level = GetWallBottomAssoLevel(doc, wall);
            wallDatum.idTopLevel = wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId();
            if (wallType.Kind == WallKind.Basic)
            {
                Parameter param = wallType.get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM);
                double wallWidth = param.AsDouble();
                wallDatum.width = AssistFunc.feetToMM(wallWidth);
            }
            wallDatum.ptStart = GetStartPt(wall);
            wallDatum.ptEnd = GetEndPt(wall);
            return wallDatum;
        }
        /// <summary>
        /// 获取墙体底部的标高
        /// </summary>
        public static Level GetWallBottomAssoLevel(Document doc, Wall wall)
        {
            // WALL_BASE_CONSTRAINT holds the base level's id; if that id does not resolve to a
            // Level, the as-cast gives null.
            Parameter param = wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT);
            ElementId idLevel = param.AsElementId();
            return RevitVersionFuncs.GetElement(doc, idLevel) as Level;
        }
        /// <summary>
        /// A null level means no level filter.
        /// </summary>
        public static IList<FamilyInstance> GetWallAssoDoorWins(Document doc, Wall wall, BuiltInCategory category)
        {
            return GetWallAssoDoorWins(doc, wall, category, null);
        }
        /// <summary>
        /// Scans every FamilyInstance of the category in the document and keeps those whose host
        /// has the wall's id. With a level given, an instance must also have FAMILY_LEVEL_PARAM
        /// equal to that level's id. The list is created only at the first match, so the result is
        /// null, not empty, when nothing qualifies.
        /// </summary>
        public static IList<FamilyInstance> GetWallAssoDoorWins(Document doc, Wall wall, BuiltInCategory category, Level level)
        {
            IList<FamilyInstance> doorWins = null;
            ElementCategoryFilter categoryFilter = new ElementCategoryFilter(category);
            FilteredElementCollector doorCollector = new FilteredElementCollector(doc);
            doorCollector.OfClass(typeof(FamilyInstance));
            doorCollector.WherePasses(categoryFilter);
            foreach (Element fa in doorCollector.ToElements())
            {
                FamilyInstance doorWin = fa as FamilyInstance;
                Element e = doorWin.Host;
                if (e != null)
                {
                    ElementId idWall = e.get_Parameter(BuiltInParameter.ID_PARAM).AsElementId();
                    if (wall.get_Parameter(BuiltInParameter.ID_PARAM).AsElementId().Equals(idWall))
                    {
                        if (doorWins == null)
                        {
                            doorWins = new List<FamilyInstance>();
                        }
                        if (level == null)
                        {
                            doorWins.Add(doorWin);
                        }
                        else
                        {
                            ElementId idLevel1 = doorWin.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM).AsElementId();
                            ElementId idLevel2 = level.get_Parameter(BuiltInParameter.ID_PARAM).AsElementId();
                            if (idLevel1.Equals(idLevel2))
                            {
                                doorWins.Add(doorWin);
                            }
                        }
                    }
                }
            }
            return doorWins;
        }

        /// <summary>
        /// Takes index 0 of the location curve; GetEndPt uses index 1.
        /// </summary>
        public static XYZ GetStartPt(Wall wall)
        {
            LocationCurve locationCurve = wall.Location as LocationCurve;
            Curve wallCurve = locationCurve.Curve;
            return wallCurve.GetHYEndPoint(0);
        }

        public static bool SetStartPt(Wall wall, XYZ pt)
        {
            Location location = wall.Location;
            (location as LocationCurve).Curve = RevitExtension.HYLineEx.HYGetBound(pt, GetEndPt(wall));
            return true;
        }


        public static XYZ GetEndPt(Wall wall)
        {
            LocationCurve locationCurve = wall.Location as LocationCurve;
            Curve wallCurve = locationCurve.Curve;
            return wallCurve.GetHYEndPoint(1);
        }

        public static WallCurveType GetWallCurveType(Wall wall)
        {
            // Stays eError when the location curve is neither a Line nor an Arc.
            WallCurveType type = WallCurveType.eError;
            LocationCurve locationCurve = wall.Location as LocationCurve;
            Line line = locationCurve.Curve as Line;
            if (line != null)
            {
                type = WallCurveType.eLineWall;
            }
            Arc arc = locationCurve.Curve as Arc;
            if (arc != null)
            {
                type = WallCurveType.eArcWall;
            }

            return type;
        }

        public static Curve GetWallCurve(Wall wall)
        {
            LocationCurve locationCurve = wall.Location as LocationCurve;
            Curve wallCurve = locationCurve.Curve;
            return wallCurve;
        }

        /// <summary>
        /// Reads WALL_ATTR_WIDTH_PARAM from the wall's type and returns millimetres; a type without
        /// that parameter gives 0. Example: 0.656168 ft becomes 200 mm.
        /// </summary>
        public static double GetWallThick(Document doc, Wall wall)
        {
            Parameter widthParam = wall.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM);
            WallType wallType = RevitVersionFuncs.GetElement(doc, widthParam.AsElementId()) as WallType;
            widthParam = wallType.get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM);
            if (widthParam == null)
            {
                return 0;
            }
            return AssistFunc.feetToMM(widthParam.AsDouble());
        }


        /// <summary>
        /// Replaces the wall's location curve with a new line between the given points and always
        /// returns true.
        /// </summary>
        public static bool ResetLineWall(Application app, Document doc, Wall wall, XYZ ptStart, XYZ ptEnd)
        {
            Line wallCurve = app.CreatHYLine(ptStart, ptEnd, true);
            LocationCurve locCurv = wall.Location as LocationCurve;
            locCurv.Curve = wallCurve;
            return true;
        }
    }

    public class DoorWinAssistFunc
    {
        public static XYZ GetInsertPt(FamilyInstance instance)
        {
            return HYRevitCode.ElementAssistUtility.DoorAndWindowAssistMethod.GetInsertPt(instance);
        }

        public static double GetDoorWinWidth(FamilyInstance instance)
        {
            return HYRevitCode.ElementAssistUtility.DoorAndWindowAssistMethod.GetDoorWinWidth(instance);

        }

        /// <summary>
        /// Returns one edge point of the opening, half its width from the insert point along the
        /// host. Index 0 or 1 picks the side, and any other index, or a host that is neither line
        /// nor arc, gives null. GetDoorWinWidth is treated as millimetres and converted to feet.
        /// </summary>
        public static XYZ GetBoundPt(FamilyInstance instance, Wall host, int index)
        {
            LocationPoint lp = instance.Location as LocationPoint;
            XYZ insPt = lp.Point;
            XYZ boundPt = null;
            if (WallAssistFunc.GetWallCurveType(host) == WallCurveType.eLineWall)
            {
                XYZ wallSPt = WallAssistFunc.GetStartPt(host);
                // The insert point is moved to the height of the wall start, so the direction from
                // the wall start is horizontal. Index 0 moves away from the wall start and index 1
                // back toward it. Example: a width of 900 mm gives an offset of 450 mm, about
                // 1.476 ft, on each side.
                XYZ wallSPt1 = new XYZ(insPt.X, insPt.Y, wallSPt.Z);
                XYZ v1 = (wallSPt1 - wallSPt).Normalize();
                if (index == 0)
                {
                    boundPt = wallSPt1 + v1 * AssistFunc.mmToFeet(DoorWinAssistFunc.GetDoorWinWidth(instance) / 2);
                }
                else if (index == 1)
                {
                    boundPt = wallSPt1 - v1 * AssistFunc.mmToFeet(DoorWinAssistFunc.GetDoorWinWidth(instance) / 2);
                }
            }
            else if (WallAssistFunc.GetWallCurveType(host) == WallCurveType.eArcWall)
            {
                Arc wallCurve = (host.Location as LocationCurve).Curve as Arc;
                // Half the width divided by the radius is the angle that spans that arc length:
                // 900 mm on a 10 ft radius gives 1.476 / 10 ≈ 0.148 rad. Index 0 rotates by a
                // positive angle about the arc normal through its centre, index 1 by a negative
                // one.
                double angle = AssistFunc.mmToFeet(DoorWinAssistFunc.GetDoorWinWidth(instance) / 2) / wallCurve.Radius;
                angle = index == 0 ? angle : -angle;
                Autodesk.Revit.DB.Transform t1 = RevitVersionFuncs.CreateRotationAtPoint(wallCurve.Normal, angle, wallCurve.Center);
                XYZ wallSPt1 = new XYZ(insPt.X, insPt.Y, WallAssistFunc.GetStartPt(host).Z);
                boundPt = t1.OfPoint(wallSPt1);
            }
            return boundPt;
        }
    }
}
