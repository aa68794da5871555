namespace TorvaRia.Revit
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using TorvaRia.UI.App;

    /// <summary>
    /// The Revit command that TorvaRia.addin registers: opens the add-in's window on the active
    /// document.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class Command : IExternalCommand
    {
        /// <summary>
        /// The window is modal, so its exports run while Revit's API is still in this command.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var revit = new RevitService(commandData.Application.ActiveUIDocument.Document);
            new AppViewModel(revit).ShowDialog();
            return Result.Succeeded;
        }
    }
}
