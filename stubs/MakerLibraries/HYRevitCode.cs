// Replacement of the maker's HYRevitCode library, written from Assist's calls to it.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace HYRevitCode.XYZUtility
{
    public class XYZUtilityMethod
    {
        public static bool IsPointEqual(XYZ pt1, XYZ pt2, double tolerance)
        {
            return pt1.DistanceTo(pt2) < tolerance;
        }

        public static bool IsSameDirection(XYZ firstVec, XYZ secondVec)
        {
            return firstVec.Normalize().IsAlmostEqualTo(secondVec.Normalize());
        }

        public static bool IsOppositeDirection(XYZ firstVec, XYZ secondVec)
        {
            return IsSameDirection(firstVec, -secondVec);
        }

        /// <summary>Quadrant 1 to 4, counterclockwise from +X, of ptTest in the plan frame at ptStart whose X axis points to ptEnd.</summary>
        public static int GetPointQuadrant(XYZ ptStart, XYZ ptEnd, XYZ ptTest)
        {
            double angle = (ptEnd - ptStart).AngleOnPlaneTo(ptTest - ptStart, XYZ.BasisZ);
            return System.Math.Min(4, (int)(angle / (System.Math.PI / 2)) + 1);
        }

        public static void GetPolyBoundPts(List<XYZ> arPts, ref XYZ ptMin, ref XYZ ptMax)
        {
            ptMin = new XYZ(arPts.Min(p => p.X), arPts.Min(p => p.Y), arPts.Min(p => p.Z));
            ptMax = new XYZ(arPts.Max(p => p.X), arPts.Max(p => p.Y), arPts.Max(p => p.Z));
        }
    }

    public class IntersectionPoint
    {
        public XYZ pt;
        public double param;

        public IntersectionPoint(XYZ pt, double param)
        {
            this.pt = pt;
            this.param = param;
        }
    }
}

namespace HYRevitCode.ElementFilterUtility
{
    public class ModelAndDetailCurveFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            return elem is ModelCurve || elem is DetailCurve;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}

namespace HYRevitCode.ElementAssistUtility
{
    public class ElementAssistMethod
    {
        /// <summary>The faces of the element's solids, those inside geometry instances too.</summary>
        public static FaceArray GetElementFaces(UIApplication uiApp, Document doc, Element e)
        {
            FaceArray faces = new FaceArray();
            AddFaces(e.get_Geometry(new Options()), faces);
            return faces;
        }

        static void AddFaces(GeometryElement geometry, FaceArray faces)
        {
            foreach (GeometryObject obj in geometry)
            {
                if (obj is Solid)
                {
                    foreach (Face face in (obj as Solid).Faces)
                    {
                        faces.Append(face);
                    }
                }
                else if (obj is GeometryInstance)
                {
                    AddFaces((obj as GeometryInstance).GetInstanceGeometry(), faces);
                }
            }
        }
    }

    public class DoorAndWindowAssistMethod
    {
        public static XYZ GetInsertPt(FamilyInstance instance)
        {
            return (instance.Location as LocationPoint).Point;
        }

        /// <summary>The width of the instance's type, in mm.</summary>
        public static double GetDoorWinWidth(FamilyInstance instance)
        {
            return instance.Symbol.get_Parameter(BuiltInParameter.FAMILY_WIDTH_PARAM).AsDouble() * 304.8;
        }
    }
}
