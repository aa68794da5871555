/*
 * Shows a folder picker over a flat list of domain folders. The tree is rooted at the first folder
 * that has no parent. Choosing a folder passes its domain Folder to the callback and closes the
 * window, and cancelling only closes it.
 */
using TorvaRia.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorvaRia.UI.Upload
{
    public class FolderSelectorViewModel : ViewModel<FolderSelectorView>
    {
        public IList<FolderViewModel> Root { get; private set; }
        public FolderSelectorViewModel(IList<Domain.Folder> folderSource, Action<Folder> onSelected) : base(null)
        {
            View.Select += x =>
            {
                onSelected(x.Folder);
                View.Close();
            };
            View.Cancel += () =>
            {
                View.Close();
            };
            this.Root = new List<FolderViewModel>
            {
                new FolderViewModel(folderSource, folderSource.FirstOrDefault(x=> x.Parent == null))
            };
            this.Notify(() => Root);
        }
        public void ShowDialog()
        {
            // Blocks the caller until one of the handlers closes the window.
            View.ShowDialog();
        }
    }
}
