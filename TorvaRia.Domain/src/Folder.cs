/*
 * Tree node for folders: the constructor sets only id, name and parent id, so Parent and Children
 * stay null until assigned afterwards.
 */
using System.Collections.Generic;

namespace TorvaRia.Domain
{
    public class Folder
    {
        public int Id { get; set; }
        public string Name{ get; set; }        
        public int ParentId { get; set; }
        public IList<Folder> Children { get; set; }
        public Folder Parent { get; set; }

        /// <summary>
        /// Built up recursively from the parent chain, where the root contributes only "/" and not
        /// its own name: folder "b" under "a" under a root yields "/a/b/".
        /// </summary>
        public string Description => Parent == null ? "/" : Parent.Description + Name + "/";

        public Folder(int id, string name, int parentId)
        {
            Id = id;
            Name = name;
            ParentId = parentId;
        }
    }
}
