using System;
using System.Collections.Generic;
using System.Linq;
using TorvaRia.Services;

namespace TorvaRia.UI.ViewPlans
{
    /// <summary>
    /// Offers the three label options and reports each change of choice.
    /// </summary>
    public class LabelOptionSelectorViewModel : ViewModel<LabelOptionSelectorView>
    {
        private Action<LabelOption> _onChanged;
        private LabelOption _selectedOption;

        public IList<LabelOption> Options { get; private set; } = Enum.GetValues(typeof(LabelOption)).Cast<LabelOption>().ToList();

        public LabelOptionSelectorViewModel(Action<LabelOption> onChanged) : base(null)
        {
            _onChanged = onChanged;
        }

        /// <summary>
        /// Starts at the enum's default, ImportAndCreate, as the upload control's options do.
        /// </summary>
        public LabelOption SelectedOption
        {
            get { return _selectedOption; }
            set
            {
                _selectedOption = value;
                _onChanged(value);
            }
        }
    }
}
