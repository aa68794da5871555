/*
 * Shows the chosen upload folder and lets the user change it. A click on the view fetches every
 * folder from the client and opens a modal selector. The chosen folder goes first to the owner's
 * callback, then into local state so CurrentFolder can refresh.
 */
using System;
using TorvaRia.Domain;
using TorvaRia.Services;
using TorvaRia.UI.Upload;

namespace TorvaRia.UI.FolderSelection
{
    public class FolderSelectionControlViewModel : ViewModel<FolderSelectionControlView>
    {
        private Folder _folder;
        private ProjectMWClient _client;
        private Action<Folder> _onFolderSelected;

        public FolderSelectionControlViewModel(ProjectMWClient client, Action<Folder> onFolderSelected)
        {
            _client = client;
            _onFolderSelected = onFolderSelected;

            View.Select += View_SelectFolder;
        }

        /// <summary>
        /// Async void, so the folder list is fetched each time the control is clicked. Any
        /// exception from the call escapes to the dispatcher rather than to a caller.
        /// </summary>
        private async void View_SelectFolder()
        {
            var folders = await _client.GetAllFolders();
            new FolderSelectorViewModel(folders, f =>
            {
                // The owner hears about the folder before this view model stores it and raises the
                // change for CurrentFolder.
                _onFolderSelected(f);
                _folder = f;
                Notify(() => CurrentFolder);
            }).ShowDialog();
        }

        public string CurrentFolder
        {
            get
            {
                // Before any folder is picked, the label reads "/".
                if (_folder == null)
                    return "/";

                return _folder.Description;
            }
        }
    }
}
