/*
 * Combines the folder selector and the upload panel over one client. The folder picked in the
 * selector is written into the upload panel.
 */
using System.Windows;
using System.Windows.Controls;
using TorvaRia.Domain;
using TorvaRia.Revit.Common;
using TorvaRia.Services;
using TorvaRia.UI.FolderSelection;

namespace TorvaRia.UI.Upload
{
    public class UploadViewModel : ViewModel<UploadView>
    {
        private ProjectMWClient _client;

        public UploadControlViewModel Upload { get; private set; }
        public FolderSelectionControlViewModel FolderSelection { get; private set; }

        public UploadViewModel(IRevitService revit, ProjectMWClient client)
        {
            _client = client;

            Upload = new UploadControlViewModel(revit, _client);
            FolderSelection = new FolderSelectionControlViewModel(_client, f =>
            {
                // The next upload goes to this folder. Before any pick, Upload.Folder stays null.
                Upload.Folder = f;
            });
        }
    }
}
