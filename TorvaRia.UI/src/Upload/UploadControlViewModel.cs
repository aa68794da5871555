/*
 * Runs an IFC upload and shows its progress. Buildings load in the background when the object is
 * built. The first building becomes SelectedBuilding, and that selection is what
 * ProcessAfterUpload reports. An upload hands the folder, the building id and two progress
 * callbacks to an IfcWorker. The panel stays disabled until the worker's completion callback runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using TorvaRia.Domain;
using TorvaRia.Revit.Common;
using TorvaRia.Services;

namespace TorvaRia.UI.Upload
{
    public class UploadControlViewModel : ViewModel<UploadControlView>
    {
        private IRevitService _revit;
        private ProjectMWClient _client;
        private Action _onDone;

        public string ProgressText { get; private set; } = string.Empty;
        public int Progress { get; private set; }
        public Visibility ProgressBarVisibility { get; private set; } = Visibility.Collapsed;
        public bool UploadEnabled { get; private set; } = true;
        /// <summary>
        /// Set from outside by the folder selector. It is null until a folder is picked.
        /// </summary>
        public Folder Folder { get; set; }
        public Building SelectedBuilding { get; set; }
        public ObservableCollection<Building> Buildings { get; private set; } = new ObservableCollection<Building>();

        /// <summary>
        /// ProcessCheckVisibility defaults to Visible, which is the zero value of the enum. Only
        /// when isFirstProject is true is it collapsed.
        /// </summary>
        public UploadControlViewModel(IRevitService revit, ProjectMWClient client, Action onDone = null, bool isFirstProject = false)
        {
            _revit = revit;
            _client = client;
            _onDone = onDone;
            LoadBuildings();

            View.Upload += () => DoUpload();

            if (isFirstProject)
            {
                this.ProcessCheckVisibility = Visibility.Collapsed;
                Notify(() => this.ProcessCheckVisibility);
            }
        }

        private async void LoadBuildings()
        {
            var buildings = await _client.GetAllBuildings();
            Buildings = new ObservableCollection<Building>(buildings);

            // Picking the first building makes ProcessAfterUpload true. With no buildings it stays
            // false. Either way, every dependent property is notified.
            SelectedBuilding = Buildings.FirstOrDefault();
            Notify(() => this.ProcessAfterUpload);
            Notify(() => this.BuildingsVisibility);
            Notify(() => this.Buildings);
            Notify(() => this.SelectedBuilding);
        }

        /// <summary>
        /// The button is disabled before the worker starts, so a second click cannot start another
        /// run.
        /// </summary>
        private void DoUpload()
        {
            // Set upload in progress
            UploadEnabled = false;
            ProgressBarVisibility = Visibility.Visible;
            Notify(() => ProgressBarVisibility);
            Notify(() => UploadEnabled);

            // Do the work
            var worker = new IfcWorker(_revit, _client, this.Folder,
                t => View.Dispatcher.Invoke(new Action(() => { ProgressText = t; Notify(() => ProgressText); }), System.Windows.Threading.DispatcherPriority.Send),
                p => View.Dispatcher.Invoke(new Action(() => {
                    this.Progress = p;
                    Notify(() => Progress);
                })),
                this.SelectedBuilding?.Id
            );
            // The completion callback undoes the in-progress state, resets progress to 0 and then
            // tells the owner, if there is one.
            worker.Run(() =>
            {
                // Reset progress bar and state
                UploadEnabled = true;
                ProgressBarVisibility = Visibility.Collapsed;
                Notify(() => ProgressBarVisibility);
                this.Progress = 0;
                Notify(() => Progress);
                Notify(() => UploadEnabled);

                _onDone?.Invoke();
            });
        }

        public Visibility ProcessCheckVisibility { get; private set; }

        public Visibility BuildingsVisibility
        {
            get
            {
                // Shown only when a building is selected and more than one exists. For example,
                // with one building loaded it stays collapsed even though that building is
                // selected.
                if (this.SelectedBuilding == null || this.Buildings.Count() <= 1)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        public bool ProcessAfterUpload
        {
            get { return SelectedBuilding != null; }
            set
            {
                // Turning the option on selects the first building again and turning it off clears
                // the selection. Any earlier choice of building is lost either way.
                this.SelectedBuilding = value ? Buildings.FirstOrDefault() : null;
                Notify(() => this.SelectedBuilding);
                Notify(() => BuildingsVisibility);
            }
        }
        
    }
}
