// Stand-in for Autodesk Revit's API (RevitAPI.dll): a document of elements with their parameters,
// locations and geometry, the element collector and transactions. Revit itself does not run here:
// elements are made with this stand-in's plain constructors, which register them in their document.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public enum BuiltInParameter
    {
        ELEM_TYPE_PARAM = -1002051,
        ID_PARAM = -1002100,
        WALL_BASE_CONSTRAINT = -1001107,
        WALL_HEIGHT_TYPE = -1001108,
        WALL_ATTR_WIDTH_PARAM = -1001000,
        FAMILY_LEVEL_PARAM = -1001352,
        FAMILY_WIDTH_PARAM = -1001302
    }

    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Windows = -2000014,
        OST_Doors = -2000023
    }

    public enum WallKind
    {
        Basic,
        Curtain
    }

    public class ElementId
    {
        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public int IntegerValue { get; }

        public static ElementId InvalidElementId => new ElementId(-1);

        public override bool Equals(object obj) => obj is ElementId && ((ElementId)obj).IntegerValue == IntegerValue;

        public override int GetHashCode() => IntegerValue;

        public override string ToString() => IntegerValue.ToString();
    }

    public class Parameter
    {
        readonly object value;

        internal Parameter(object value)
        {
            this.value = value;
        }

        public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;

        public double AsDouble() => value is double ? (double)value : 0;
    }

    public class Document
    {
        readonly List<Element> elements = new List<Element>();

        public Document(string title)
        {
            Title = title;
        }

        public string Title { get; }

        internal IList<Element> Elements => elements;

        internal ElementId Register(Element element)
        {
            elements.Add(element);
            // Ids in this stub count up from 1 in creation order; Revit assigns its own ids, which
            // do not follow this numbering.
            return new ElementId(elements.Count);
        }

        public Element GetElement(ElementId id) => elements.FirstOrDefault(e => e.Id.Equals(id));

        public Element GetElement(Reference reference) => GetElement(reference.ElementId);
    }

    public class Element
    {
        readonly Dictionary<BuiltInParameter, Parameter> parameters = new Dictionary<BuiltInParameter, Parameter>();
        readonly Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();
        readonly GeometryElement geometry;

        public Element(Document document, params GeometryObject[] geometry)
        {
            Document = document;
            this.geometry = new GeometryElement(geometry);
            Id = document.Register(this);
            SetParameter(BuiltInParameter.ID_PARAM, Id);
        }

        public ElementId Id { get; }
        public Document Document { get; }
        public Location Location { get; protected set; }
        internal BuiltInCategory Category { get; set; } = BuiltInCategory.INVALID;

        public Parameter get_Parameter(BuiltInParameter parameter)
        {
            Parameter found;
            return parameters.TryGetValue(parameter, out found) ? found : null;
        }

        protected void SetParameter(BuiltInParameter parameter, object value) => parameters[parameter] = new Parameter(value);

        /// <summary>
        /// The options are ignored and the same geometry is always returned; in Revit they choose
        /// the detail level, the view and whether references are computed.
        /// </summary>
        public GeometryElement get_Geometry(Options options) => geometry;

        public void SetEntity(Entity entity) => entities[entity.Schema.GUID] = entity;

        public Entity GetEntity(Schema schema)
        {
            Entity entity;
            return entities.TryGetValue(schema.GUID, out entity) ? entity : null;
        }
    }

    public class Level : Element
    {
        public Level(Document document) : base(document) { }
    }

    public class WallType : Element
    {
        public WallType(Document document, WallKind kind, double widthInFeet)
            : base(document)
        {
            Kind = kind;
            SetParameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM, widthInFeet);
        }

        public WallKind Kind { get; }
    }

    public class Wall : Element
    {
        public Wall(Document document, Curve curve, WallType type, Level baseLevel, Level topLevel)
            : base(document)
        {
            Location = new LocationCurve(curve);
            SetParameter(BuiltInParameter.ELEM_TYPE_PARAM, type.Id);
            SetParameter(BuiltInParameter.WALL_BASE_CONSTRAINT, baseLevel.Id);
            SetParameter(BuiltInParameter.WALL_HEIGHT_TYPE, topLevel == null ? ElementId.InvalidElementId : topLevel.Id);
        }
    }

    public class FamilySymbol : Element
    {
        public FamilySymbol(Document document, BuiltInCategory category, double widthInFeet)
            : base(document)
        {
            Category = category;
            SetParameter(BuiltInParameter.FAMILY_WIDTH_PARAM, widthInFeet);
        }
    }

    public class FamilyInstance : Element
    {
        public FamilyInstance(Document document, FamilySymbol symbol, XYZ point, Element host, Level level)
            : base(document)
        {
            Symbol = symbol;
            Host = host;
            Category = symbol.Category;
            Location = new LocationPoint(point);
            SetParameter(BuiltInParameter.ELEM_TYPE_PARAM, symbol.Id);
            SetParameter(BuiltInParameter.FAMILY_LEVEL_PARAM, level.Id);
        }

        public FamilySymbol Symbol { get; }
        public Element Host { get; }
    }

    public class Grid : Element
    {
        public Grid(Document document, Curve curve)
            : base(document)
        {
            Curve = curve;
        }

        public Curve Curve { get; }
    }

    public class MultiSegmentGrid : Element
    {
        readonly List<ElementId> gridIds;

        public MultiSegmentGrid(Document document, IEnumerable<Grid> segments)
            : base(document)
        {
            gridIds = segments.Select(g => g.Id).ToList();
        }

        public ICollection<ElementId> GetGridIds() => gridIds;
    }

    public class CurveElement : Element
    {
        public CurveElement(Document document, Curve curve)
            : base(document)
        {
            GeometryCurve = curve;
        }

        public Curve GeometryCurve { get; }
    }

    public class ModelCurve : CurveElement
    {
        public ModelCurve(Document document, Curve curve) : base(document, curve) { }
    }

    public class DetailCurve : CurveElement
    {
        public DetailCurve(Document document, Curve curve) : base(document, curve) { }
    }

    public class Location { }

    public class LocationCurve : Location
    {
        internal LocationCurve(Curve curve)
        {
            Curve = curve;
        }

        public Curve Curve { get; set; }
    }

    public class LocationPoint : Location
    {
        internal LocationPoint(XYZ point)
        {
            Point = point;
        }

        public XYZ Point { get; }
    }

    public class Reference
    {
        public Reference(Element element)
        {
            ElementId = element.Id;
        }

        public ElementId ElementId { get; }
    }

    public abstract class ElementFilter
    {
        internal abstract bool PassesElement(Element element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        readonly BuiltInCategory category;

        public ElementCategoryFilter(BuiltInCategory category)
        {
            this.category = category;
        }

        internal override bool PassesElement(Element element) => element.Category == category;
    }

    /// <summary>As on the host, each filter narrows this same collector and returns it.</summary>
    public class FilteredElementCollector
    {
        IEnumerable<Element> elements;

        public FilteredElementCollector(Document document)
        {
            elements = document.Elements;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            elements = elements.Where(type.IsInstanceOfType).ToList();
            return this;
        }

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            elements = elements.Where(filter.PassesElement).ToList();
            return this;
        }

        /// <summary>
        /// With no filter applied this returns every element of the document; Revit throws instead,
        /// requiring at least one filter before the collector is read.
        /// </summary>
        public IList<Element> ToElements() => elements.ToList();
    }

    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        RolledBack,
        Committed
    }

    public class Transaction
    {
        TransactionStatus status = TransactionStatus.Uninitialized;

        /// <summary>
        /// The document and name are ignored, and Start, Commit and RollBack only set the status:
        /// nothing is undone on RollBack, and calls out of order do not throw as they do in Revit.
        /// </summary>
        public Transaction(Document document, string name) { }

        public TransactionStatus Start() => status = TransactionStatus.Started;

        public TransactionStatus Commit() => status = TransactionStatus.Committed;

        public TransactionStatus RollBack() => status = TransactionStatus.RolledBack;

        public TransactionStatus GetStatus() => status;
    }

    public class Options { }

    public abstract class GeometryObject { }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        readonly List<GeometryObject> objects;

        public GeometryElement(IEnumerable<GeometryObject> objects)
        {
            this.objects = objects.ToList();
        }

        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => objects.GetEnumerator();
    }

    /// <summary>An instance whose geometry is given already placed in the model.</summary>
    public class GeometryInstance : GeometryObject
    {
        readonly GeometryElement geometry;

        public GeometryInstance(params GeometryObject[] geometry)
        {
            this.geometry = new GeometryElement(geometry);
        }

        public GeometryElement GetInstanceGeometry() => geometry;
    }

    public class Edge : GeometryObject
    {
        readonly Curve curve;

        public Edge(Curve curve)
        {
            this.curve = curve;
        }

        public Curve AsCurve() => curve;
    }

    public class Face : GeometryObject { }

    public class EdgeArray : ObjectArray<Edge> { }

    public class FaceArray : ObjectArray<Face> { }

    /// <summary>An axis-aligned box between two corners: its 6 faces and 12 edges.</summary>
    public class Solid : GeometryObject
    {
        public Solid(XYZ min, XYZ max)
        {
            Edges = new EdgeArray();
            Faces = new FaceArray();
            Func<int, XYZ> corner = i => new XYZ((i & 1) == 0 ? min.X : max.X, (i & 2) == 0 ? min.Y : max.Y, (i & 4) == 0 ? min.Z : max.Z);
            for (int i = 0; i < 8; i++)
            {
                for (int bit = 1; bit < 8; bit <<= 1)
                {
                    if ((i & bit) == 0)
                    {
                        Edges.Append(new Edge(Line.CreateBound(corner(i), corner(i | bit))));
                    }
                }
            }
            for (int i = 0; i < 6; i++)
            {
                // Faces are empty placeholders in this stub; Revit's faces carry their surface,
                // area and edge loops.
                Faces.Append(new Face());
            }
        }

        public EdgeArray Edges { get; }
        public FaceArray Faces { get; }
    }
}
