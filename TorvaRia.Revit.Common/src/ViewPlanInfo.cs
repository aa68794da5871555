/*
 * Holds one view plan's element id and name, fixed at construction, plus level and type text that
 * callers may set later.
 */
using System;

namespace TorvaRia.Revit.Common
{
    public class ViewPlanInfo
    {
        public int ElementId { get; private set; }

        public string Name { get; private set; }

        public string Level { get; set; }

        public string Type { get; set; }

        public ViewPlanInfo(int elementId, string name)
        {
            ElementId = elementId;
            Name = name;
        }
    }
}
