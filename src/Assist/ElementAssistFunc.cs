/*
 * Helpers for Revit element geometry: face lookup is passed on to a utility, and Intersect finds
 * points where edges of one element's solids meet edges of another's. Intersect first gathers the
 * solids from each element's default geometry, including solids one level inside GeometryInstance
 * objects. It then tests every edge of every solid of the first element against every edge of
 * every solid of the second, and keeps the first intersection point of each pair that touches.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using WelviVio.Revit;

namespace Assist
{
    public class ElementAssistFunc
    {
        /////////////////////////////////////////////////////////////////////////////////
        /// 获取Element表面
        /////////////////////////////////////////////////////////////////////////////////
        public static FaceArray GetElementFaces(UIApplication uiApp, Document doc, Element e)
        {
            return HYRevitCode.ElementAssistUtility.ElementAssistMethod.GetElementFaces(uiApp, doc, e);
        }

        /// <summary>
        /// The cost grows with the product of the edge counts: two boxes with 12 edges each make
        /// 144 Curve.Intersect calls. Results are not de-duplicated, so a corner where several edge
        /// pairs touch appears once per pair. Elements without solids give an empty list.
        /// </summary>
        public static IList<XYZ> Intersect(Element thisElem, Element otherElem)
        {
            IList<XYZ> pts = new List<XYZ>();
            GeometryElement geomElement = thisElem.get_Geometry(new Options());
            List<Solid> thisSolids = new List<Solid>();
            foreach (GeometryObject obj in RevitVersionFuncs.GetGeometryObjectArray(geomElement))
            {
                if (obj is Solid)
                {
                    Solid item = obj as Solid;
                    thisSolids.Add(item);
                }
                else if (obj is GeometryInstance)//很多族会变成这种instance类型，需要特殊判断
                {
                    foreach (GeometryObject obj1 in RevitVersionFuncs.GetGeometryObjectArray((obj as GeometryInstance).GetInstanceGeometry()))
                    {
                        if (obj1 is Solid)
                        {
                            Solid item = obj1 as Solid;
                            thisSolids.Add(item);
                        }
                    }
                }
            }

            GeometryElement geomElement1 = otherElem.get_Geometry(new Options());
            List<Solid> otherSolids = new List<Solid>();
            foreach (GeometryObject obj in RevitVersionFuncs.GetGeometryObjectArray(geomElement1))
            {
                if (obj is Solid)
                {
                    Solid item = obj as Solid;
                    otherSolids.Add(item);
                }
                else if (obj is GeometryInstance)
                {
                    foreach (GeometryObject obj1 in RevitVersionFuncs.GetGeometryObjectArray((obj as GeometryInstance).GetInstanceGeometry()))
                    {
                        if (obj1 is Solid)
                        {
                            Solid item = obj1 as Solid;
                            otherSolids.Add(item);
                        }
                    }
                }
            }
            foreach (Solid s in thisSolids)
            {
                if (s == null)
                {
                    break;
                }

                EdgeArray edgeArray = s.Edges;
                foreach (Solid s1 in otherSolids)
                {
                    if (s1 == null)
                    {
                        continue;
                    }
                    EdgeArray edgeArray1 = s1.Edges;

                    foreach (object obj in edgeArray)
                    {
                        Autodesk.Revit.DB.Curve edgeCurve = (obj as Autodesk.Revit.DB.Edge).AsCurve();


                        foreach (object obj1 in edgeArray1)
                        {
                            Autodesk.Revit.DB.Curve otherEdgeCurve = (obj1 as Autodesk.Revit.DB.Edge).AsCurve();

                            IntersectionResultArray intersectResults = new IntersectionResultArray();
                            // The null check skips pairs for which Intersect returns no result
                            // array. Only item 0 is kept, so an edge pair that crosses twice adds
                            // one point.
                            edgeCurve.Intersect(otherEdgeCurve, out intersectResults);

                            if (intersectResults != null)
                            {
                                XYZ pt = intersectResults.get_Item(0).XYZPoint;
                                pts.Add(pt);
                            }


                        }

                    }
                }
            }
            return pts;
        }





    }

}
