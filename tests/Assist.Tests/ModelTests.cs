/*
 * Exercises the Assist helper classes for grids, walls, doors and windows, element geometry,
 * extensible storage and curve linking against one in-memory model document built in the
 * constructor. The point, arc and assertion helpers P, ArcOf, AssertPoint and AssertChain come
 * from GeometryTests through the static using. Curve-linking tests choose their input by setting
 * the UI selection through Pick before calling GeoUtil.GetLinkCurve. xUnit creates a new
 * ModelTests instance for each test, so the document, levels and wall type are never shared
 * between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assist;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using static GeometryTests;

public class ModelTests
{
    /// <summary>
    /// Every level, type, wall, grid and curve built in these tests is constructed against this
    /// document.
    /// </summary>
    readonly Document doc = new Document("Model.rvt");
    readonly UIApplication uiApp;
    readonly Level level1, level2;
    readonly WallType basic200;

    public ModelTests()
    {
        // The UI application wraps a UIDocument over the same document, so the selection that Pick
        // changes is the one the helpers read.
        uiApp = new UIApplication(new UIDocument(doc));
        level1 = new Level(doc);
        level2 = new Level(doc);
        // The thickness is stored in feet through mmToFeet, and the wall-datum test expects 200
        // back in millimetres.
        basic200 = new WallType(doc, WallKind.Basic, AssistFunc.mmToFeet(200));
    }

    /// <summary>
    /// Line walls always use the 200 mm basic type with level1 as base and level2 as top, which
    /// GetWallDatum is expected to report.
    /// </summary>
    Wall LineWall(XYZ start, XYZ end) => new Wall(doc, Line.CreateBound(start, end), basic200, level1, level2);

    /// <summary>
    /// Each call makes a fresh family symbol whose width is converted from millimetres to feet,
    /// while GetDoorWinWidth is expected to answer in millimetres.
    /// </summary>
    FamilyInstance Insert(BuiltInCategory category, double widthInMM, XYZ point, Wall host, Level level) =>
        new FamilyInstance(doc, new FamilySymbol(doc, category, AssistFunc.mmToFeet(widthInMM)), point, host, level);

    // Segments in mixed directions: (10,0) -> (10,5) -> (15,10) -> (20,10).
    MultiSegmentGrid MultiGrid() => new MultiSegmentGrid(doc, new[]
    {
        new Grid(doc, Line.CreateBound(P(10, 5), P(10, 0))),
        new Grid(doc, Line.CreateBound(P(15, 10), P(10, 5))),
        new Grid(doc, Line.CreateBound(P(15, 10), P(20, 10)))
    });

    [Fact]
    public void GetAllAxisAndGetAxisByPointFindStraightAndMultiSegmentGrids()
    {
        Grid a = new Grid(doc, Line.CreateBound(P(0, 0), P(0, 10)));
        Grid b = new Grid(doc, Line.CreateBound(P(5, 0), P(5, 10)));
        MultiSegmentGrid multi = MultiGrid();

        List<Element> all = AxisAssistFunc.GetAllAxis(uiApp);
        Assert.Contains(a, all);
        Assert.Contains(b, all);
        Assert.Contains(multi, all);
        // Exact equality means only grid a contains (0,3): grid b lies at x = 5 and the
        // multi-segment grid starts at x = 10.
        Assert.Equal(new Element[] { a }, AxisAssistFunc.GetAxisByPoint(uiApp, P(0, 3)));
        // (12,7) lies on the middle segment, which rises one unit in y per unit in x from (10,5):
        // 5 + (12 − 10) = 7.
        List<Element> throughSegment = AxisAssistFunc.GetAxisByPoint(uiApp, P(12, 7));
        Assert.Contains(multi, throughSegment);
        Assert.DoesNotContain(a, throughSegment);
    }

    [Fact]
    public void GetLocationCurvesChainsTheSegments()
    {
        // The first two segments of MultiGrid are stored end-to-start, so this passes only if
        // GetLocationCurves flips them to form one continuous chain from (10,0).
        AssertChain(AxisAssistFunc.GetLocationCurves(uiApp, doc, MultiGrid()), P(10, 0), P(10, 5), P(15, 10), P(20, 10));
    }

    [Fact]
    public void GetWallDatumOfLineAndArcWalls()
    {
        Wall wall = LineWall(P(0, 0), P(10, 0));
        WallDatum datum = WallAssistFunc.GetWallDatum(doc, wall);
        Assert.Same(basic200, datum.wallType);
        Assert.Equal(WallCurveType.eLineWall, datum.curveType);
        Assert.Same(level1, datum.level);
        Assert.Equal(level2.Id, datum.idTopLevel);
        // The width comes back in millimetres and is compared to six decimal places to absorb the
        // feet round trip.
        Assert.Equal(200, datum.width, 6);
        AssertPoint(P(0, 0), datum.ptStart);
        AssertPoint(P(10, 0), datum.ptEnd);
        Assert.Equal(200, WallAssistFunc.GetWallThick(doc, wall), 6);
        // Same checks object identity, so GetWallCurve must return the location curve itself
        // rather than a copy.
        Assert.Same((wall.Location as LocationCurve).Curve, WallAssistFunc.GetWallCurve(wall));

        // The curtain type is given a width of 1, yet its datum is expected to report a width of
        // 0.
        Wall curtain = new Wall(doc, ArcOf(0, 90, 10), new WallType(doc, WallKind.Curtain, 1), level1, level2);
        datum = WallAssistFunc.GetWallDatum(doc, curtain);
        Assert.Equal(WallCurveType.eArcWall, datum.curveType);
        Assert.Equal(0, datum.width);
    }

    [Fact]
    public void GetWallAssoDoorWinsByCategoryAndLevel()
    {
        Wall wall = LineWall(P(0, 0), P(10, 0)), bare = LineWall(P(0, 5), P(10, 5));
        FamilyInstance door1 = Insert(BuiltInCategory.OST_Doors, 900, P(2, 0), wall, level1);
        FamilyInstance door2 = Insert(BuiltInCategory.OST_Doors, 900, P(5, 0), wall, level2);
        FamilyInstance window = Insert(BuiltInCategory.OST_Windows, 1200, P(8, 0), wall, level1);

        // Without a level both doors come back in creation order; passing level1 drops door2,
        // which sits on level2.
        Assert.Equal(new[] { door1, door2 }, WallAssistFunc.GetWallAssoDoorWins(doc, wall, BuiltInCategory.OST_Doors));
        Assert.Equal(new[] { door1 }, WallAssistFunc.GetWallAssoDoorWins(doc, wall, BuiltInCategory.OST_Doors, level1));
        Assert.Equal(new[] { window }, WallAssistFunc.GetWallAssoDoorWins(doc, wall, BuiltInCategory.OST_Windows));
        // A wall with no inserts yields null rather than an empty list.
        Assert.Null(WallAssistFunc.GetWallAssoDoorWins(doc, bare, BuiltInCategory.OST_Doors));
    }

    [Fact]
    public void ResetLineWallAndSetStartPtMoveTheWall()
    {
        Wall wall = LineWall(P(0, 0), P(10, 0));
        // ResetLineWall replaces both ends, while SetStartPt below moves only the start and leaves
        // the end at (5,1).
        Assert.True(WallAssistFunc.ResetLineWall(uiApp.Application, doc, wall, P(1, 1), P(5, 1)));
        AssertChain(new[] { WallAssistFunc.GetWallCurve(wall) }, P(1, 1), P(5, 1));
        Assert.True(WallAssistFunc.SetStartPt(wall, P(0, 3)));
        AssertChain(new[] { WallAssistFunc.GetWallCurve(wall) }, P(0, 3), P(5, 1));
    }

    [Fact]
    public void DoorWinInsertWidthAndBoundsOnLineAndArcWalls()
    {
        Wall wall = LineWall(P(0, 0), P(10, 0));
        FamilyInstance door = Insert(BuiltInCategory.OST_Doors, 900, P(4, 0), wall, level1);
        // Half of the 900 mm opening; the two bound points lie this far either side of the insert
        // point.
        double half = AssistFunc.mmToFeet(450);
        AssertPoint(P(4, 0), DoorWinAssistFunc.GetInsertPt(door));
        Assert.Equal(900, DoorWinAssistFunc.GetDoorWinWidth(door), 6);
        // Bound index 0 lies toward the wall's end point (+x here) and index 1 toward its start.
        AssertPoint(P(4 + half, 0), DoorWinAssistFunc.GetBoundPt(door, wall, 0));
        AssertPoint(P(4 - half, 0), DoorWinAssistFunc.GetBoundPt(door, wall, 1));

        Wall arcWall = new Wall(doc, ArcOf(0, 90, 10), basic200, level1, level2);
        // On an arc of radius 10, an arc length of half corresponds to half / 10 radians, so each
        // bound point turns that far from π/6.
        double at = Math.PI / 6, turn = half / 10;
        FamilyInstance window = Insert(BuiltInCategory.OST_Windows, 900, P(10 * Math.Cos(at), 10 * Math.Sin(at)), arcWall, level1);
        AssertPoint(P(10 * Math.Cos(at + turn), 10 * Math.Sin(at + turn)), DoorWinAssistFunc.GetBoundPt(window, arcWall, 0));
        AssertPoint(P(10 * Math.Cos(at - turn), 10 * Math.Sin(at - turn)), DoorWinAssistFunc.GetBoundPt(window, arcWall, 1));
    }

    [Fact]
    public void GetElementFacesIncludesThoseInsideInstances()
    {
        Solid own = new Solid(P(0, 0, 0), P(1, 1, 1)), placed = new Solid(P(2, 0, 0), P(3, 1, 1));
        Element element = new Element(doc, own, new GeometryInstance(placed));
        FaceArray faces = ElementAssistFunc.GetElementFaces(uiApp, doc, element);
        // 12 = the 6 faces of the element's own box plus the 6 faces of the box inside the
        // geometry instance.
        Assert.Equal(12, faces.Size);
        Assert.Contains(own.Faces.get_Item(0), faces);
        Assert.Contains(placed.Faces.get_Item(5), faces);
    }

    [Fact]
    public void IntersectGivesWhereTheEdgesMeet()
    {
        Element first = new Element(doc, new Solid(P(0, 0, 0), P(2, 2, 2)));
        Element second = new Element(doc, new GeometryInstance(new Solid(P(1, 1, 0), P(3, 3, 2))));
        // The second box sits inside a geometry instance, so Intersect has to look into instances
        // to find any points.
        IList<XYZ> points = ElementAssistFunc.Intersect(first, second);
        Assert.Equal(4, points.Count);
        // The square outlines cross where y = 2 meets x = 1 and where x = 2 meets y = 1, at both z
        // = 0 and z = 2, giving four points.
        foreach (XYZ expected in new[] { P(1, 2, 0), P(1, 2, 2), P(2, 1, 0), P(2, 1, 2) })
        {
            // Matching within 1e-6 makes the check independent of the order in which points are
            // returned.
            Assert.Contains(points, p => p.DistanceTo(expected) < 1e-6);
        }

        Element apart = new Element(doc, new Solid(P(5, 5, 5), P(6, 6, 6)));
        // Boxes that do not touch give an empty list, not null.
        Assert.Empty(ElementAssistFunc.Intersect(first, apart));
    }

    /// <summary>
    /// One property each of string, int, double and bool, so the round trip covers several field
    /// types.
    /// </summary>
    public class Settings
    {
        public string Name { get; set; }
        public int Count { get; set; }
        public double Width { get; set; }
        public bool Visible { get; set; }
    }

    [Fact]
    public void ExtensibleStorageWritesAndReadsBack()
    {
        Wall wall = LineWall(P(0, 0), P(10, 0));
        Guid guid = Guid.NewGuid();
        ExtensibleStorageManager.WriteToElement(wall, guid, new Settings { Name = "外墙", Count = 3, Width = 0.5, Visible = true });

        Settings back = ExtensibleStorageManager.ReadFromElement<Settings>(wall, guid);
        Assert.Equal("外墙", back.Name);
        Assert.Equal(3, back.Count);
        Assert.Equal(0.5, back.Width);
        Assert.True(back.Visible);

        // Reading under a GUID that was never written returns an object with default values
        // instead of null.
        Settings none = ExtensibleStorageManager.ReadFromElement<Settings>(wall, Guid.NewGuid());
        Assert.Null(none.Name);
        Assert.Equal(0, none.Count);
    }

    UIApplication Pick(params Element[] picked)
    {
        // Replaces the whole selection with the given element ids and returns the shared
        // application.
        uiApp.ActiveUIDocument.Selection.SetElementIds(picked.Select(e => e.Id).ToList());
        return uiApp;
    }

    [Fact]
    public void GetLinkCurveGathersJoinedModelOrDetailCurves()
    {
        var bottom = new ModelCurve(doc, Line.CreateBound(P(0, 0), P(4, 0)));
        var side = new ModelCurve(doc, Line.CreateBound(P(4, 4), P(4, 0)));
        var top = new ModelCurve(doc, ArcOf(0, 180, 2, P(2, 4)));
        LinkCurve link = GeoUtil.GetLinkCurve(Pick(bottom, top, side));
        Assert.Equal(3, link.Count);
        // Three curves come back even though side runs end-to-start and top is picked before the
        // curve that joins it.
        Assert.Contains(top.GeometryCurve, link);

        // Picked out of chain order: the last curve joins only a curve that the first pass adds late.
        var chain = new[] { P(10, 0), P(14, 0), P(14, 4), P(10, 4), P(10, 8) };
        // Pairs each point with the one before it, giving four consecutive lines around the chain.
        var lines = chain.Skip(1).Select((end, i) => Line.CreateBound(chain[i], end)).ToList();
        var model = lines.Select(line => (Element)new ModelCurve(doc, line)).ToArray();
        FormsRunner.Run(() => Assert.Equal(4, GeoUtil.GetLinkCurve(Pick(model[0], model[3], model[2], model[1])).Count));
        var detail = lines.Select(line => (Element)new DetailCurve(doc, line)).ToArray();
        // The same out-of-order pick is repeated with detail curves, which are expected to link
        // the same way.
        FormsRunner.Run(() => Assert.Equal(4, GeoUtil.GetLinkCurve(Pick(detail[0], detail[3], detail[2], detail[1])).Count));
    }

    [Fact]
    public void GetLinkCurveRefusesCurvesApartAndAnEmptyPick()
    {
        var near = new ModelCurve(doc, Line.CreateBound(P(0, 0), P(4, 0)));
        var far = new ModelCurve(doc, Line.CreateBound(P(0, 3), P(4, 3)));
        Exception error = null;
        // The two parallel lines are 3 apart with no shared end, so linking fails and the
        // exception text is checked verbatim.
        Assert.Equal(1, FormsRunner.Run(() => error = Record.Exception(() => GeoUtil.GetLinkCurve(Pick(near, far)))));
        Assert.Equal("您的线条存在不相互关联的情况，请检查", error.Message);

        // A pick that holds only a level contains no curve and is reported with a different
        // message from curves that do not join.
        Assert.Equal(1, FormsRunner.Run(() => error = Record.Exception(() => GeoUtil.GetLinkCurve(Pick(level1)))));
        Assert.Equal("您没有选择任何曲线，请重新选择", error.Message);
    }
}
