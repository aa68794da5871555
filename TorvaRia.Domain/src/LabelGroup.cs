/*
 * Named group that refers to labels by their ids rather than holding label objects, with all
 * values set only through the constructor.
 */
using System.Collections.Generic;

namespace TorvaRia.Domain
{
    public class LabelGroup
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public IEnumerable<int> LabelIds { get; private set; }

        public LabelGroup(int id, string name, IEnumerable<int> labelIds)
        {
            Id = id;
            Name = name;
            // The sequence is stored by reference, not copied.
            LabelIds = labelIds;
        }
    }
}
