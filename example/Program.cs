// One short example of Assist: a small model on the Revit API stand-in, and what the library computes for it.
using System;
using Assist;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

class Program
{
    static void Main()
    {
        // Each constructor registers its element in doc, which numbers them from 1 in creation
        // order, so the wall gets id 4, the door 6 and the grid 7.
        Document doc = new Document("Example.rvt");
        Level level1 = new Level(doc);
        Level level2 = new Level(doc);
        WallType basic200 = new WallType(doc, WallKind.Basic, AssistFunc.mmToFeet(200));
        // The wall runs 20 ft along the x axis, from level1 up to level2, with a width of 200 /
        // 304.8 ≈ 0.656 ft.
        Wall wall = new Wall(doc, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), basic200, level1, level2);
        FamilySymbol door900 = new FamilySymbol(doc, BuiltInCategory.OST_Doors, AssistFunc.mmToFeet(900));
        // The door is hosted by the wall, 5 ft along it from its start.
        FamilyInstance door = new FamilyInstance(doc, door900, new XYZ(5, 0, 0), wall, level1);
        Grid grid = new Grid(doc, Line.CreateBound(new XYZ(5, -10, 0), new XYZ(5, 10, 0)));
        UIApplication uiApp = new UIApplication(new UIDocument(doc));

        WallDatum datum = WallAssistFunc.GetWallDatum(doc, wall);
        Console.WriteLine("wall: type {0}, {1}, base level {2}, top level {3}, width {4} mm, from {5} to {6}",
            datum.wallType.Id, datum.curveType, datum.level.Id, datum.idTopLevel, datum.width, datum.ptStart, datum.ptEnd);
        Console.WriteLine("door bounds: {0} and {1}",
            DoorWinAssistFunc.GetBoundPt(door, wall, 0), DoorWinAssistFunc.GetBoundPt(door, wall, 1));
        // (5, 3, 0) lies on the grid's line x = 5, 3 ft off the wall.
        foreach (Element axis in AxisAssistFunc.GetAxisByPoint(uiApp, new XYZ(5, 3, 0)))
        {
            Console.WriteLine("grid through (5, 3, 0): {0}", axis.Id);
        }
        // The ends (10, 0, 0) and (0, 10, 0) and the point at 45° between them give a quarter of
        // the radius-10 circle about the origin.
        Arc quarter = Arc.Create(new XYZ(10, 0, 0), new XYZ(0, 10, 0), new XYZ(10 * Math.Cos(Math.PI / 4), 10 * Math.Sin(Math.PI / 4), 0));
        Console.WriteLine("quarter arc midpoint: {0}", ArcAssistFunc.GetArcMidPoint(quarter));
    }
}
