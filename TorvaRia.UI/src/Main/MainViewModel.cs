/*
 * Hosts the two work areas after a project is chosen and switches between them. The view's
 * change-project and logout events go straight to the owner's callbacks. The IFC and view-plans
 * events switch Current between two child view models built once in the constructor. The tab
 * colour properties are all derived from Current.
 */
using System;
using TorvaRia.UI.ViewPlans;
using TorvaRia.Revit.Common;
using TorvaRia.Services;
using TorvaRia.UI.Upload;

namespace TorvaRia.UI.Main
{
    public class MainViewModel : ViewModel<MainView>
    {
        public UploadViewModel IfcUpload { get; private set; }

        public ViewPlansViewModel ViewPlans { get; private set; }

        public IViewModel Current { get; private set; }

        public string ProjectName { get; private set; }

        public MainViewModel(IRevitService revit, ProjectMWClient client, Action onChangeProject, Action onLogout)
        {
            ProjectName = client.Project.Name;
            View.ChangeProject += onChangeProject;
            View.Logout += onLogout;

            // The delegates read IfcUpload and ViewPlans when they are clicked, not when they are
            // subscribed. That is why assigning those properties below, after this line, still
            // works.
            View.Ifc += delegate
            {
                SwitchContext(IfcUpload);
            };

            View.ViewPlans += delegate
            {
                SwitchContext(ViewPlans);
            };

            IfcUpload = new UploadViewModel(revit, client);
            ViewPlans = new ViewPlansViewModel(revit, client);

            // The upload area is the one shown at start.
            SwitchContext(IfcUpload);
        }

        /// <summary>
        /// Each tab colour property depends on Current, so all four are re-notified with it.
        /// </summary>
        private void SwitchContext(IViewModel viewmodel)
        {
            Current = viewmodel;
            Notify(() => Current);
            Notify(() => IFCUploadForeground);
            Notify(() => IFCUploadBackground);
            Notify(() => ViewPlansForeground);
            Notify(() => ViewPlansBackground);
        }

        /// <summary>
        /// Current is compared by reference. The active tab gets the second pair of values and any
        /// other tab gets the first pair. For example, when Current is IfcUpload this returns
        /// "#f2921c" and ViewPlansForeground returns "White".
        /// </summary>
        public string IFCUploadForeground
        {
            get
            {
                if (Current != IfcUpload)
                    return "White";

                return "#f2921c";
            }
        }

        public string IFCUploadBackground
        {
            get
            {
                if (Current != IfcUpload)
                    return "#3d3d3d";

                return "#2f2f2f";
            }
        }

        public string ViewPlansForeground
        {
            get
            {
                if (Current != ViewPlans)
                    return "White";

                return "#f2921c";
            }
        }

        public string ViewPlansBackground
        {
            get
            {
                if (Current != ViewPlans)
                    return "#3d3d3d";

                return "#2f2f2f";
            }
        }
    }
}
