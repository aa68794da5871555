using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TorvaRia.Services;

namespace TorvaRia.UI.ViewPlans
{
    /// <summary>
    /// Dialog that asks a name for a new plan-view set; an empty name or one that a set already has
    /// is refused and the dialog stays open.
    /// </summary>
    public class CreateViewPlanViewModel : ViewModel<CreateViewPlanView>
    {
        private IList<ViewPlanSet> _existingSets;
        private Action<string> _onCreated;
        private bool _error;

        public string Name { get; set; }

        public CreateViewPlanViewModel(IList<ViewPlanSet> existingSets, Action<string> onCreated) : base(null)
        {
            _existingSets = existingSets ?? new List<ViewPlanSet>();
            _onCreated = onCreated;

            View.Create += View_Create;
            View.Cancel += () => View.Close();
        }

        private void View_Create()
        {
            _error = string.IsNullOrWhiteSpace(Name) || _existingSets.Any(x => x.Name == Name);
            Notify(() => ErrorVisibility);
            if (_error)
                return;

            _onCreated(Name);
            View.Close();
        }

        public Visibility ErrorVisibility
        {
            get
            {
                if (!_error)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        public void ShowDialog()
        {
            View.ShowDialog();
        }
    }
}
