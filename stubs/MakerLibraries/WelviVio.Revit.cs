// Replacement of the maker's WelviVio.Revit and RevitExtension libraries, written from Assist's calls to them.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace WelviVio.Revit
{
    public class RevitVersionFuncs
    {
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            return Transform.CreateRotationAtPoint(axis, angle, origin);
        }

        public static Plane CreatePlanByNormalAndOrigin(XYZ normal, XYZ origin)
        {
            return Plane.CreateByNormalAndOrigin(normal, origin);
        }

        public static Element GetElement(Document doc, ElementId id)
        {
            return doc.GetElement(id);
        }

        public static List<GeometryObject> GetGeometryObjectArray(GeometryElement geometry)
        {
            return geometry.ToList();
        }
    }

    public static class RevitDocumentExtension
    {
        public static Line CreatHYLine(this Application app, XYZ startPoint, XYZ endPoint, bool bound)
        {
            return bound ? Line.CreateBound(startPoint, endPoint) : Line.CreateUnbound(startPoint, endPoint - startPoint);
        }

        public static Arc CreatHYArc(this Application app, XYZ startPoint, XYZ endPoint, XYZ pointOnArc)
        {
            return Arc.Create(startPoint, endPoint, pointOnArc);
        }

        public static XYZ GetHYEndPoint(this Curve curve, int index)
        {
            return curve.GetEndPoint(index);
        }

        public static double GetHYEndParameter(this Curve curve, int index)
        {
            return curve.GetEndParameter(index);
        }
    }
}

namespace RevitExtension
{
    public static class HYLineEx
    {
        public static Line HYGetBound(XYZ startPoint, XYZ endPoint)
        {
            return Line.CreateBound(startPoint, endPoint);
        }
    }
}
