/*
 * Runs the add-in's Revit side against a stub model and a local web service: RevitService lists
 * views, IfcWorker exports and uploads an IFC file, and ViewPlanWorker uploads a view as a PDF
 * with labels. xUnit makes a new instance for each test, so every test gets a fresh WebService
 * built from the seed file. Workers report the end through a callback, which the helpers turn into
 * a TaskCompletionSource awaited with Finished's timeout.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using TorvaRia.Revit;
using TorvaRia.Revit.Common;
using TorvaRia.Services;
using Xunit;

namespace TorvaRia.Tests
{
    public class RevitTests : IDisposable
    {
        readonly WebService _service = new WebService();
        /// <summary>
        /// Each element tests one filter: 102 is a template, 104 cannot be printed, 105 is no view,
        /// and 106 is a plan with no level.
        /// </summary>
        readonly RevitService _revit = new RevitService(new Document("/models/Harbour Tower.rvt", new Element[]
        {
            new ViewPlan(101, "Ground Floor", "Level 0"),
            new ViewPlan(102, "Plan Template", "Level 0") { IsTemplate = true },
            new View(103, "Section A"),
            new View(104, "Browser") { CanBePrinted = false },
            new Element(105, "Wall"),
            new ViewPlan(106, "Site", null)
        }));

        public void Dispose()
        {
            _service.Dispose();
        }

        /// <summary>
        /// A null buildingId uploads only a document; with a value, the tests below also expect IFC
        /// files and converter jobs.
        /// </summary>
        async Task ExportIfc(int? buildingId)
        {
            var client = await _service.Client();
            var folder = (await client.GetAllFolders()).Single(x => x.Name == "Models");
            var done = new TaskCompletionSource<bool>();
            // The text and p callbacks are ignored here; Run's callback completes the task that
            // Finished awaits.
            new IfcWorker(_revit, client, folder, t => { }, p => { }, buildingId).Run(() => done.SetResult(true));
            await WebService.Finished(done);
        }

        async Task UploadPlan(ViewPlanInfo plan)
        {
            var client = await _service.Client();
            var folder = (await client.GetAllFolders()).Single(x => x.Name == "Plans");
            var done = new TaskCompletionSource<bool>();
            // Both label options are ImportAndCreate, so the level and type labels are made on the
            // server if missing.
            new ViewPlanWorker(plan, _revit, client, folder, t => { }, p => { }, LabelOption.ImportAndCreate, LabelOption.ImportAndCreate).Run(() => done.SetResult(true));
            await WebService.Finished(done);
        }

        [Fact]
        public void PlanViewsSkipTemplatesAndUnprintableViews()
        {
            var plans = _revit.GetAllViewPlans();

            // 103 is a plain View and is still expected, so printable non-template views of any
            // kind are listed.
            Assert.Equal(new[] { 101, 103, 106 }, plans.Select(x => x.ElementId));
            Assert.Equal(new[] { "Ground Floor", "Section A", "Site" }, plans.Select(x => x.Name));
            Assert.Equal(new[] { "ViewPlan", "View", "ViewPlan" }, plans.Select(x => x.Type));
            // Section A is no ViewPlan and Site was built with a null level, so both expect null.
            Assert.Equal(new[] { "Level 0", null, null }, plans.Select(x => x.Level));
        }

        [Fact]
        public async Task IfcUploadMakesADocumentThenARevision()
        {
            // The first run makes the document and the second a revision of it, so Documents still
            // holds only one.
            await ExportIfc(null);
            await ExportIfc(null);

            var project = _service.Server.Projects[7];
            var document = project.Documents.Single();
            Assert.Equal("Harbour Tower.ifc", document.Filename);
            // 2 is the Id of the seeded Models folder that ExportIfc picks by name.
            Assert.Equal(2, document.Folder);
            var text = Encoding.UTF8.GetString(document.Ticket.Bytes);
            Assert.StartsWith("ISO-10303-21;", text);
            // The stub writes the model's file name without extension into IFCPROJECT, here from
            // /models/Harbour Tower.rvt.
            Assert.Contains("'Harbour Tower'", text);
            Assert.Same(document, project.Revisions.Single().Document);
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "Harbour Tower.ifc")));
            Assert.Empty(project.ConverterJobs);
        }

        [Fact]
        public async Task IfcUploadForABuildingSchedulesAConverterJob()
        {
            await ExportIfc(2);
            await ExportIfc(2);

            var project = _service.Server.Projects[7];
            Assert.Single(project.Revisions);
            // Each run with building 2 adds one IFC file and one converter job, while the document
            // still gets a single revision.
            Assert.Equal(2, project.IfcFiles.Count);
            Assert.Equal(2, project.ConverterJobs.Count);
            foreach (var (file, job) in project.IfcFiles.Zip(project.ConverterJobs, (f, j) => (f, j)))
            {
                Assert.Equal(2, file.Building);
                Assert.Equal(project.Documents.Single().Id, file.Document);
                Assert.Equal(2, job.Building);
                // Zip pairs files and jobs by position, so each job must name the layer of the
                // file from the same run.
                Assert.Equal(file.Layer, job.Layer);
            }
        }

        [Fact]
        public async Task IfcUploadThatCannotReachTheServiceEndsWithItsError()
        {
            var client = await _service.Client();
            var folder = (await client.GetAllFolders()).Single(x => x.Name == "Models");
            // Stops the server after the client has its token, so the worker's upload has nothing
            // to reach.
            _service.Dispose();
            string text = null;
            var done = new TaskCompletionSource<bool>();

            new IfcWorker(_revit, client, folder, t => text = t, p => { }, 2).Run(() => done.SetResult(true));
            await WebService.Finished(done);

            // The failure comes back through the text callback, and the completion callback still
            // fires; without it, Finished would time out.
            Assert.StartsWith("Upload failed: ", text);
            Assert.Empty(_service.Server.Projects[7].Documents);
        }

        [Fact]
        public async Task PlanUploadIsAPdfNamedAfterTheViewWithLevelAndTypeLabels()
        {
            await UploadPlan(_revit.GetAllViewPlans().First());

            var project = _service.Server.Projects[7];
            var document = project.Documents.Single();
            Assert.Equal("Ground Floor.pdf", document.Filename);
            // 3 is the Id of the seeded Plans folder.
            Assert.Equal(3, document.Folder);
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(document.Ticket.Bytes));
            // Labels are stored as ids; mapped to names they give the level first, then the type.
            Assert.Equal(new[] { "Level 0", "ViewPlan" }, document.Labels.Select(id => project.Labels.Single(x => x.Id == id).Name));
        }

        [Fact]
        public async Task PlanWhoseExportFailsUploadsNothing()
        {
            // 999 is no element of the stub model, so the stub's ExportImage throws on it and the
            // export fails.
            await UploadPlan(new ViewPlanInfo(999, "Gone"));

            Assert.Empty(_service.Server.Projects[7].Documents);
        }
    }
}
