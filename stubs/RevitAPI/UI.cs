// Stand-in for Autodesk Revit's API (RevitAPI.dll and RevitAPIUI.dll): the application, the active
// document and its selection. Revit itself does not run here: the stand-in's user picks the elements
// set with Selection.SetElementIds.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode
    {
        Automatic,
        Manual,
        ReadOnly
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public class Application { }
}

namespace Autodesk.Revit.UI
{
    public class UIApplication
    {
        public UIApplication(UIDocument activeUIDocument)
        {
            Application = new Application();
            ActiveUIDocument = activeUIDocument;
        }

        public Application Application { get; }
        public UIDocument ActiveUIDocument { get; }
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection(document);
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType
    {
        Element = 1
    }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection
    {
        readonly Document document;
        List<ElementId> picked = new List<ElementId>();

        internal Selection(Document document)
        {
            this.document = document;
        }

        public void SetElementIds(ICollection<ElementId> elementIds) => picked = elementIds.ToList();

        /// <summary>The user picks the elements set with SetElementIds; none that the filter allows is Esc.</summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            List<Reference> references = picked.Select(document.GetElement).Where(selectionFilter.AllowElement).Select(e => new Reference(e)).ToList();
            if (references.Count == 0)
            {
                throw new OperationCanceledException("The user cancelled the pick.");
            }
            return references;
        }
    }
}
