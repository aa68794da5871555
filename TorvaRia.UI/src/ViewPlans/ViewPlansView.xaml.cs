using System;
using System.Windows.Controls;
using System.Windows.Input;
using TorvaRia.Revit.Common;
using TorvaRia.Services;

namespace TorvaRia.UI.ViewPlans
{
    /// <summary>
    /// Interaction logic for ViewPlansView.xaml
    /// </summary>
    public partial class ViewPlansView : UserControl
    {
        /// <summary>
        /// Raised without null checks; ViewPlansViewModel subscribes to each in its constructor.
        /// </summary>
        public event Action<ViewPlanInfo> Select;
        public event Action<ViewPlanInfo> Deselect;
        public event Action CreateViewPlanSet;
        public event Action DeleteViewPlanSet;
        public event Action<ViewPlanSet> SetChanged;

        public ViewPlansView()
        {
            InitializeComponent();
        }

        private void ViewPlans_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (viewPlans.SelectedItem is ViewPlanRowViewModel row)
                Select(row.ViewPlan);
        }

        private void SelectedViewPlans_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (selectedViewPlans.SelectedItem is ViewPlanRowViewModel row)
                Deselect(row.ViewPlan);
        }

        /// <summary>
        /// A refreshed set list may pass through no selection; only a chosen set is passed on.
        /// </summary>
        private void ViewPlanSets_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (viewPlanSets.SelectedItem is ViewPlanSet set)
                SetChanged(set);
        }

        private void CreateSet_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CreateViewPlanSet();
        }

        private void DeleteSet_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DeleteViewPlanSet();
        }
    }
}
