// Stand-in for Revit's API (not Autodesk's code): what Revit hands an external command. The
// constructors stand for Revit's own making of these objects.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionMode Mode { get; private set; }

        public TransactionAttribute(TransactionMode mode)
        {
            Mode = mode;
        }
    }
}

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Empty in this stub; Revit's ElementSet is a collection of elements with members such as
    /// Insert and Size.
    /// </summary>
    public class ElementSet
    {
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class UIDocument
    {
        public Document Document { get; private set; }

        public UIDocument(Document document)
        {
            Document = document;
        }
    }

    public class UIApplication
    {
        public UIDocument ActiveUIDocument { get; private set; }

        public UIApplication(UIDocument activeUIDocument)
        {
            ActiveUIDocument = activeUIDocument;
        }
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; private set; }

        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }
    }
}
