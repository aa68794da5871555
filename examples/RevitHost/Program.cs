// Example host: does Revit's part with the stand-in of stubs/RevitAPI, so the add-in's window can be
// tried outside Revit. It needs Windows, where WPF runs.
using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TorvaRia.Revit;

namespace RevitHost
{
    public static class Program
    {
        [STAThread]
        public static int Main()
        {
            var model = new Document(Path.Combine(Path.GetTempPath(), "Example House.rvt"), new Element[]
            {
                new ViewPlan(101, "Ground Floor", "Level 0"),
                new ViewPlan(102, "First Floor", "Level 1"),
                new ViewPlan(103, "Roof", "Roof"),
                new ViewPlan(104, "Plan Template", "Level 0") { IsTemplate = true },
                new View(105, "Section A")
            });
            var commandData = new ExternalCommandData(new UIApplication(new UIDocument(model)));

            string message = null;
            var result = new Command().Execute(commandData, ref message, new ElementSet());
            Console.WriteLine($"{result} {message}");
            return result == Result.Succeeded ? 0 : 1;
        }
    }
}
