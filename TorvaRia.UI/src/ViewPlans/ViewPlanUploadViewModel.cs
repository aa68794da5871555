/*
 * Uploads a list of Revit view plans to the chosen folder through the client, one plan at a time.
 * Each plan gets its own worker. The worker's text and percentage callbacks are marshalled onto
 * the view's dispatcher and exposed as bindable properties. When a worker completes, its callback
 * resets the progress and starts the next plan, so uploads run as a chain rather than side by
 * side. The progress bar is visible while the chain runs and collapses after the last plan.
 */
using TorvaRia.Revit.Common;
using TorvaRia.Services;
using TorvaRia.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TorvaRia.UI.ViewPlans
{
    public class ViewPlanUploadViewModel : ViewModel<ViewPlanUploadView>
    {
        IRevitService _revit;
        ProjectMWClient _client;

        public int Progress { get; private set; }
        public string ProgressText { get; private set; } = string.Empty;
        public Visibility ProgressBarVisibility { get; private set; } = Visibility.Collapsed;

        public LabelOption TypeLabelOption { get; set; }
        public LabelOption LevelLabelOption { get; set; }

        public Folder Folder { get; set; }

        public IList<ViewPlanInfo> ViewPlans { get; set; } = new List<ViewPlanInfo>();

        public ViewPlanUploadViewModel(IRevitService revit, ProjectMWClient client) : base(null)
        {
            View.Upload += View_Upload;
            _revit = revit;
            _client = client;
        }

        private void View_Upload()
        {
            // An empty list starts no worker, so the progress bar stays collapsed.
            if (ViewPlans.Any())
                DoUpload(ViewPlans.First(), ViewPlans);
        }

        private void DoUpload(ViewPlanInfo viewPlan, IList<ViewPlanInfo> plans)
        {
            ProgressBarVisibility = Visibility.Visible;
            this.Notify(() => ProgressBarVisibility);
            // Folder and both label options are read each time a worker is made, so a change made
            // during the chain applies from the next plan onward.
            var worker = new Services.ViewPlanWorker(viewPlan, _revit, _client, Folder, (t) =>
            {
                View.Dispatcher.Invoke(() =>
                {
                    ProgressText = t;
                    this.Notify(() => ProgressText);
                });
            }, (p) =>
            {
                View.Dispatcher.Invoke(() =>
                {
                    Progress = p;
                    this.Notify(() => Progress);
                });
            }, TypeLabelOption, LevelLabelOption);
            // The completion callback moves on to the next plan by its position in the list the
            // upload started with, so a selection change during the upload leaves the chain as is.
            worker.Run(() =>
            {
                Progress = 0;
                this.Notify(() => Progress);
                // For a three-plan list, the completion of plan two finds index 1 and starts index
                // 2; plan three is the last and collapses the bar.
                if (viewPlan != plans.Last())
                {
                    var nextPlan = plans[plans.IndexOf(viewPlan) + 1];
                    DoUpload(nextPlan, plans);
                }
                else
                {
                    ProgressBarVisibility = Visibility.Collapsed;
                    this.Notify(() => ProgressBarVisibility);
                }
            });
        }
    }
}
