/*
 * Exports the open Revit model to IFC, uploads the export into the given folder through
 * UploadDocumentWorker, and deletes the local file. When a building id was supplied, it then
 * registers the uploaded document as an IFC file of that building and schedules a converter job
 * for it. ExportToIfc must finish first because it sets _filePath. The upload worker copies that
 * path when it is constructed, and DeleteTempFile reads it later.
 */
using TorvaRia.Domain;
using TorvaRia.Revit.Common;
using System;
using System.Threading.Tasks;

namespace TorvaRia.Services
{
    public class IfcWorker
    {
        IRevitService _revit;
        string _filePath;
        ProjectMWClient _client;
        Folder _folder;
        int? _buildingId;
        Action<string> _onProgressText;
        Action<int> _onProgressPercentage;

        public IfcWorker(IRevitService revit, ProjectMWClient client, Folder folder, Action<string> onProgressText, Action<int> onProgressPercentage, int? buildingID)
        {
            _revit = revit;
            _client = client;
            _folder = folder;
            _onProgressText = onProgressText;
            _onProgressPercentage = onProgressPercentage;
            _buildingId = buildingID;
        }

        /// <summary>
        /// async void, so an exception from the export is not observable by the caller; a failed
        /// upload or converter request ends with its message as progress text. Completion, either
        /// way, is signalled only through onDone.
        /// </summary>
        public async void Run(Action onDone)
        {
            _onProgressText("Exporting to IFC...");
            await Task.Delay(500);
            await ExportToIfc();

            var worker = new UploadDocumentWorker(_filePath, _client, _folder, _onProgressText, _onProgressPercentage);
            // The success callback receives the new document or revision id. onDone doubles as the
            // failure callback, so after a failed upload the export stays on disk and no converter
            // job is attempted.
            worker.Run(async (id) => 
            {
                DeleteTempFile();
                
                try
                {
                    if (_buildingId.HasValue)
                    {
                        _onProgressText("Scheduling converter job...");
                        // Registering the document returns a layer string, and the converter job
                        // request needs that string.
                        var layer = await _client.CreateIfcFile(_buildingId.Value, id);
                        await _client.ScheduleConverterJob(_buildingId.Value, layer);
                    }

                    _onProgressText("Done!");
                }
                catch (Exception ex)
                {
                    _onProgressText($"Converter job failed: {ex.Message}");
                }
                onDone();
            }, onDone);
        }

        void DeleteTempFile()
        {
            if (System.IO.File.Exists(_filePath))
                System.IO.File.Delete(_filePath);
        }

        async Task<bool> ExportToIfc()
        {
            System.Threading.Thread.Sleep(1000);
            _filePath = _revit.ExportIfc();
            return true;
        }
    }
}
