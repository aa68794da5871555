/*
 * Presents folders from a flat list as a tree for the selector. Each node keeps the whole source
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using TorvaRia.Domain;

namespace TorvaRia.UI.Upload
{
    public class FolderViewModel
    {
        private IList<Folder> _source;

        public Folder Folder { get; private set; }

        public FolderViewModel(IList<Folder> source, Folder folder)
        {
            _source = source;
            Folder = folder;
        }

        public string Description { get { return Folder.Name; } }

        public IList<FolderViewModel> Children
        {
            get
            {
                // Children are worked out on every read by scanning the whole source for folders
                // whose Parent is == this one. Each read builds new wrapper objects.
                return _source.Where(x => x.Parent != null && x.Parent == this.Folder).Select(x => new FolderViewModel(_source, x)).ToList();
            }
        }
    }
}
