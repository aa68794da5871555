// Stand-in for Revit's API (not Autodesk's code): the element types that the add-in reads.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum BuiltInParameter
    {
        PLAN_VIEW_LEVEL
    }

    public class ElementId
    {
        public int IntegerValue { get; private set; }

        public ElementId(int id)
        {
            IntegerValue = id;
        }
    }

    public class Parameter
    {
        private readonly string _value;

        public Parameter(string value)
        {
            _value = value;
        }

        public string AsString()
        {
            return _value;
        }
    }

    /// <summary>
    /// An element of a model, with an id, a name and its built-in parameters.
    /// </summary>
    public class Element
    {
        protected readonly Dictionary<BuiltInParameter, string> Parameters = new Dictionary<BuiltInParameter, string>();

        public ElementId Id { get; private set; }
        public string Name { get; set; }

        public Element(int id, string name)
        {
            Id = new ElementId(id);
            Name = name;
        }

        /// <summary>
        /// Revit's indexed property Parameter[BuiltInParameter]: null when the element has none.
        /// </summary>
        public Parameter get_Parameter(BuiltInParameter parameter)
        {
            return Parameters.TryGetValue(parameter, out string value) ? new Parameter(value) : null;
        }
    }

    public class View : Element
    {
        public bool IsTemplate { get; set; }
        public bool CanBePrinted { get; set; } = true;

        /// <summary>
        /// The view type as Revit writes it into the names of exported images.
        /// </summary>
        internal virtual string ViewTypeName => "View";

        public View(int id, string name) : base(id, name)
        {
        }
    }

    /// <summary>
    /// A plan view, associated with a level (null for none).
    /// </summary>
    public class ViewPlan : View
    {
        internal override string ViewTypeName => "Floor Plan";

        public ViewPlan(int id, string name, string level) : base(id, name)
        {
            if (level != null)
                Parameters[BuiltInParameter.PLAN_VIEW_LEVEL] = level;
        }
    }
}
