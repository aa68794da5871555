/*
 * Publishes one Revit view plan as a PDF document. The plan is exported to an image, placed on a
 * single PDF page of the same size, and uploaded through UploadDocumentWorker with the plan's
 * level and type as Floors and Types labels. ExportViewPlan must precede TransformToPdf, which
 * reads _imagePath and sets _pdfPath for the upload.
 */
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using TorvaRia.Domain;
using TorvaRia.Revit.Common;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TorvaRia.Services
{
    /// <summary>
    /// Tells UploadDocumentWorker how to resolve a label. ImportAndCreate also creates a missing
    /// group or label, JustImport uses only existing ones, and DoNothing skips the label.
    /// </summary>
    public enum LabelOption
    {
        ImportAndCreate,
        JustImport,
        DoNothing
    }

    public class ViewPlanWorker
    {
        private string _imagePath;
        private string _pdfPath;

        private IRevitService _revit;
        private ViewPlanInfo _viewPlan;
        private ProjectMWClient _client;
        private Folder _folder;
        private LabelOption _typeOption;
        private Action<string> _onProgressText;
        private Action<int> _onProgressPercentage;
        private LabelOption _levelOption;

        public ViewPlanWorker(ViewPlanInfo viewPlan, IRevitService revit, ProjectMWClient client, Folder folder, Action<string> onProgressText, Action<int> onProgressPercentage, LabelOption typeOption, LabelOption levelOption)
        {
            _viewPlan = viewPlan;
            _revit = revit;
            _client = client;
            _folder = folder;
            _onProgressText = onProgressText;
            _onProgressPercentage = onProgressPercentage;
            _typeOption = typeOption;
            _levelOption = levelOption;
        }

        public async void Run(Action onDone)
        {
            _onProgressText("Exporting viewplan...");
            await Task.Delay(500);
            await ExportViewPlan();

            if(_imagePath == null)
            {
                onDone();
                return;
            }

            _onProgressText("Transforming to PDF...");
            TransformToPdf();

            _onProgressText("Uploading new document...");
            var worker = new UploadDocumentWorker(_pdfPath, _client, _folder, _onProgressText, _onProgressPercentage, _viewPlan.Level, _viewPlan.Type, _levelOption, _typeOption);
            // On failure onDone is called as well, and the PDF stays in the temp folder.
            worker.Run((id) => 
            {
                // Delete temp file
                File.Delete(_pdfPath);

                _onProgressText("Done!");
                onDone();
            }, onDone);
        }

        public async Task<bool> ExportViewPlan()
        {
            System.Threading.Thread.Sleep(500);
            _imagePath = _revit.ExportViewPlan(_viewPlan);
            return true;
        }

        public void TransformToPdf()
        {
            // Transform PNG to PDF
            using var document = new PdfDocument();
            var page = document.AddPage();
            
            var dirInfo = new DirectoryInfo(Path.GetDirectoryName(_imagePath));
            var files = dirInfo.GetFiles();

            // The export id is the file name cut at the first '-' and then at the first '.', so
            // "123-Plan.png" and "123.png" both give "123". The first file in that folder whose
            // name starts with it is used, and if none matches, First throws.
            var id = Path.GetFileName(_imagePath).Split('-').First().Split('.').First();

            var exportedFile = files.Where(x => Path.GetFileNameWithoutExtension(x.FullName).StartsWith(id)).First();
            using var image = XImage.FromFile(exportedFile.FullName);
            // The page takes the image's pixel counts as its size in points, so the image fills it
            // exactly.
            page.Height = image.PixelHeight;
            page.Width = image.PixelWidth;
            
            using var graphics = XGraphics.FromPdfPage(page);

            graphics.DrawImage(image, 0, 0, image.PixelWidth, image.PixelHeight);
            _pdfPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(exportedFile.FullName) + ".pdf");
            var pathToSave = Path.Combine(Path.GetTempPath(), _viewPlan.Name + ".pdf");

            // File.Move throws when the target exists, so an older PDF with this view name is
            // removed first. The view name becomes the uploaded file name, which decides whether a
            // revision is made.
            if (File.Exists(pathToSave))
                File.Delete(pathToSave);

            document.Save(_pdfPath);

            File.Move(_pdfPath, pathToSave);
            _pdfPath = pathToSave;
        }
    }
}
