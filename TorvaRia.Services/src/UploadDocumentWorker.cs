/*
 * Turns a local file into a document in a project folder. It lists the folder's documents, gets an
 * upload ticket with a presigned URL and streams the file there. It then resolves optional floor
 * and type labels and finally creates either a new document or a revision of one with the same
 * file name. The steps share state through fields: the document list, URL and ticket id, collected
 * label ids, and the resulting document id. Each of these is written by one step and read by a
 * later one. Progress goes out as text and percentages through the two callbacks.
 */
using TorvaRia.Domain;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TorvaRia.Services
{
    public class UploadDocumentWorker
    {
        private IList<Document> _existingDocuments;

        private string _filePath;
        private ProjectMWClient _client;
        private Folder _folder;
        private string _floorLabel;
        private string _typeLabel;

        private string _presignedUrl;
        private Guid _uploadTicketId;
        private int _documentId;
        private Action<string> _onProgressText;
        private Action<int> _onProgressPercentage;
        private LabelOption _typeOption;
        private LabelOption _levelOption;

        const string FLOORS_LABELGROUP = "Floors";
        const string TYPES_LABELGROUP = "Types";
        
        /// <summary>
        /// Every label lookup appends here and nothing clears it, so running the same instance
        /// twice would send the first run's ids again.
        /// </summary>
        private List<int> _labelIds = new List<int>();

        public UploadDocumentWorker(
            string filePath,
            ProjectMWClient client,
            Folder folder,
            Action<string> onProgressText,
            Action<int> onProgressPercentage,
            string floorLabel = null, 
            string typeLabel = null,
            LabelOption levelOption = LabelOption.DoNothing,
            LabelOption typeOption = LabelOption.DoNothing)
        {
            _filePath = filePath;
            _client = client;
            _folder = folder;
            _onProgressPercentage = onProgressPercentage;
            _onProgressText = onProgressText;
            _floorLabel = floorLabel;
            _typeLabel = typeLabel;
            _typeOption = typeOption;
            _levelOption = levelOption;
        }

        /// <summary>
        /// Steps run in sequence: the document list and ticket come first, then the upload to the
        /// presigned URL, then labels, which must be collected before CreateDocument uses them.
        /// A failed step ends the run with its message as progress text and onFailed in place of
        /// onDone.
        /// </summary>
        public async void Run(Action<int> onDone, Action onFailed)
        {
            try
            {
                _onProgressText("Getting existing documents...");
                await GetExistingDocuments();

                _onProgressText("Getting upload ticket...");
                await GetUploadTicket();

                _onProgressText("Uploading to S3...");
                await UploadToS3();

                _onProgressText("Setting up labels...");
                await SetupLabels();

                _onProgressText("Creating document...");
                await CreateDocumentOrRevision();
            }
            catch (Exception ex)
            {
                _onProgressText($"Upload failed: {ex.Message}");
                onFailed();
                return;
            }

            _onProgressText("Done!");

            // Reached only when every step succeeded, so onDone and onFailed never both run for
            // one run.
            onDone(_documentId);
        }

        async Task<bool> SetupLabels()
        {
            // A label step runs only when the label text is non-empty and its option is not
            // DoNothing. The floor and type labels are handled independently.
            if(!string.IsNullOrEmpty(_floorLabel) && _levelOption != LabelOption.DoNothing)
                await AddLabelToDocument(FLOORS_LABELGROUP, _floorLabel, _levelOption);

            if(!string.IsNullOrEmpty(_typeLabel) && _typeOption != LabelOption.DoNothing)
                await AddLabelToDocument(TYPES_LABELGROUP, _typeLabel, _typeOption);


            return true;
        }

        async Task<bool> AddLabelToDocument(string labelGroupName, string labelName, LabelOption option)
        {
            // 1) Get label group for "labelGroupName"
            var labelGroups = await _client.GetAllLabelGroups();
            // Groups, and labels below, are matched by exact, case-sensitive name.
            var labelGroup = labelGroups.FirstOrDefault(x => x.Name == labelGroupName);

            if (labelGroup == null)
            {
                // With JustImport a missing group ends the lookup without a label and without
                // error.
                if (option == LabelOption.ImportAndCreate)
                    labelGroup = await _client.CreateLabelGroup(labelGroupName);
                else
                    return true;
            }

            // 2 Get Labels
            var labels = new List<Label>();
            // Each label in the group costs one GET request, made one after another.
            foreach (int labelId in labelGroup.LabelIds)
            {
                labels.Add(await _client.GetLabel(labelId));
            }

            // 3) Get existing label for a floor with the same name, or create it
            Label label = labels.FirstOrDefault(x => x.Name == labelName);
            // Example: floor label "Level 1" with JustImport, and group Floors holding label 4
            // "Level 0" and label 9 "Level 1", adds id 9. If no label were named "Level 1",
            // JustImport would add nothing, while ImportAndCreate would create the label in that
            // group and add its id.
            if (label == null && option == LabelOption.ImportAndCreate)
            {
                label = await _client.CreateLabel(labelName, labelGroup.Id);
            }

            if(label != null)
                _labelIds.Add(label.Id);

            return true;
        }

        async Task<bool> GetExistingDocuments()
        {
            _existingDocuments = await _client.GetAllDocumentsInFolder(_folder);
            return true;
        }

        async Task<bool> GetUploadTicket()
        {
            var ticket = await _client.CreateUploadTicket(_filePath);
            _presignedUrl = ticket.PreSignedURL;
            _uploadTicketId = ticket.Id;

            return true;
        }

        async Task<bool> UploadToS3()
        {
            var uploader = new S3Uploader();
            // This callback runs on the thread-pool thread doing the upload, so the text and
            // percentage callbacks are called from that thread rather than from the caller of Run.
            await uploader.Upload(_presignedUrl, _filePath, (percentage, current, total) =>
            {
                _onProgressText($"Uploading - {percentage}%");
                _onProgressPercentage(percentage);
            });
            return true;
        }

        async Task<bool> CreateDocumentOrRevision()
        {
            // Documents are matched by file name alone among those listed from the target folder.
            // The first match gets a revision, and collected label ids are applied only to new
            // documents.
            if (_existingDocuments.Any(x => x.Filename == Path.GetFileName(_filePath)))
            {
                _documentId = await _client.CreateRevision(_filePath, _uploadTicketId,  _existingDocuments.First(x => x.Filename == Path.GetFileName(_filePath)));
                _onProgressText("Creating new revision...");
            }
            else
            {
                _documentId = await _client.CreateDocument(Path.GetFileName(_filePath), _filePath, _uploadTicketId, _folder, _labelIds);
                _onProgressText("Creating new document...");
            }
            

            return true;
        }
    }
}
