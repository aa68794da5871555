/*
 * Drives the view-plan screen. It lists every view plan Revit reports, keeps the user's selection
 * of them, and saves named selections as view-plan sets in a local cache that is loaded once at
 * construction. The folder picker and the two label selectors pass their choices straight into the
 * upload view model through callbacks. A "<None>" set heads the set list and cannot be deleted.
 * The two foreground properties grey out the create and delete actions when those actions would do
 * nothing.
 */
using TorvaRia.Revit.Common;
using TorvaRia.Services;
using TorvaRia.UI.FolderSelection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorvaRia.UI.ViewPlans
{
    public class ViewPlansViewModel : ViewModel<ViewPlansView>
    {
        IRevitService _revit;

        ProjectMWClient _client;

        public IList<ViewPlanRowViewModel> ViewPlans { get; private set; }

        public FolderSelectionControlViewModel FolderSelection { get; private set; }

        public ViewPlanUploadViewModel Upload { get; private set; }

        /// <summary>
        /// Grey when there is nothing selected to save as a set; otherwise the accent colour, given
        /// as a hex string.
        /// </summary>
        public string ViewPlanSetCreateForeground
        {
            get
            {
                if (!SelectedViewPlans.Any())
                    return "Gray";
                else
                    return "#f2921c";
            }
        }

        /// <summary>
        /// Compared by reference with this instance's none set, so only a set taken from the cache
        /// turns the delete action red.
        /// </summary>
        public string ViewPlanSetDeleteForeground
        {
            get
            {
                if (SelectedSet == _noneViewPlanSet)
                    return "Gray";
                else
                    return "Red";
            }
        }

        public LabelOptionSelectorViewModel TypeLabelSelector { get; private set; }

        public LabelOptionSelectorViewModel LevelLabelSelector { get; private set; }

        public ViewPlanSet SelectedSet { get; set; }
        public IList<ViewPlanRowViewModel> SelectedViewPlans { get; private set; } = new List<ViewPlanRowViewModel>();
        /// <summary>
        /// Never written to the cache; it is only prepended to the list that ViewPlanSets builds.
        /// </summary>
        ViewPlanSet _noneViewPlanSet = new ViewPlanSet { Name = "<None>", ViewPlanIds = new List<int>() };

        LocalCacheInfo _cache;
        public ViewPlansViewModel(IRevitService revit, ProjectMWClient client) : base(null)
        {
            _revit = revit;
            _client = client;
            _cache = LocalCache.Load();
            View.Select += View_Select;
            View.Deselect += View_Deselect;
            View.CreateViewPlanSet += View_CreateViewPlanSet;
            View.DeleteViewPlanSet += View_DeleteViewPlanSet;
            View.SetChanged += View_SetChanged;

            var viewPlans = _revit.GetAllViewPlans();
            ViewPlans = viewPlans.Select(x =>
            {
                return new ViewPlanRowViewModel(x);
            }).ToList();
            // The callback reads Upload when it runs, not now, so it relies on the next line
            // having set Upload by then.
            FolderSelection = new FolderSelection.FolderSelectionControlViewModel(client, f =>
            {
                this.Upload.Folder = f;
            });
            this.Upload = new ViewPlanUploadViewModel(_revit, _client);
            SelectedSet = _noneViewPlanSet;

            this.TypeLabelSelector = new LabelOptionSelectorViewModel(x =>
            {
                this.Upload.TypeLabelOption = x;
            });

            this.LevelLabelSelector = new LabelOptionSelectorViewModel(x =>
            {
                this.Upload.LevelLabelOption = x;
            });

            this.Notify(() => this.SelectedSet);
            this.Notify(() => this.ViewPlanSets);
            this.Notify(() => this.ViewPlanSetCreateForeground);
            this.Notify(() => this.ViewPlanSetDeleteForeground);
        }

        private void View_SetChanged(ViewPlanSet set)
        {
            // Plans are matched by ElementId against the set's stored ids, and stored ids with no
            // current plan are dropped. New row objects replace the previous selection.
            var filteredViewPlans = ViewPlans.Where(x=> set.ViewPlanIds.Contains(x.ViewPlan.ElementId)).ToList();
            SelectedViewPlans = filteredViewPlans.Select(x =>
            {
                return new ViewPlanRowViewModel(x.ViewPlan);
            }).ToList();
            this.Upload.ViewPlans = SelectedViewPlans.Select(x => x.ViewPlan).ToList();
            this.Notify(() => this.SelectedViewPlans);
            this.Notify(() => this.ViewPlanSetCreateForeground);
            this.Notify(() => this.ViewPlanSetDeleteForeground);
        }

        private void View_DeleteViewPlanSet()
        {
            // Ignoring the none set keeps the placeholder out of the cache.
            if (SelectedSet == null || SelectedSet == _noneViewPlanSet)
                return;
            // Removal is by name, so every cached set with that name is removed.
            _cache.ViewPlanSets = _cache.ViewPlanSets.Where(x => x.Name != SelectedSet.Name).ToList();
            LocalCache.Save(_cache);
            SelectedSet = _noneViewPlanSet;
            this.Notify(() => this.ViewPlanSets);
            this.Notify(() => this.SelectedSet);
        }

        private void View_CreateViewPlanSet()
        {
            if (!SelectedViewPlans.Any())
                return;
            // The dialog gets the existing sets. Its callback stores the element ids of the
            // current selection under the chosen name, saves the cache, then refreshes the bound
            // list and selects the new set on the UI thread.
            var vmodel = new CreateViewPlanViewModel(_cache.ViewPlanSets, (name) =>
            {
                var entry = new ViewPlanSet
                {
                    Name = name,
                    ViewPlanIds = SelectedViewPlans.Select(x => x.ViewPlan.ElementId).ToList()
                };
                // A cache loaded without any sets gets an empty list before the first add.
                if (_cache.ViewPlanSets == null)
                    _cache.ViewPlanSets = new List<ViewPlanSet>();
                _cache.ViewPlanSets.Add(entry);
                LocalCache.Save(_cache);
                View.Dispatcher.Invoke(() =>
                {
                    this.Notify(() => this.ViewPlanSets);
                    this.SelectedSet = entry;
                    this.Notify(() => this.SelectedSet);
                });
            });
            vmodel.ShowDialog();
        }

        public IList<ViewPlanSet> ViewPlanSets
        {
            get
            {
                // A new list is built on every read, so each change notification hands the binding
                // a fresh instance.
                var none = new List<ViewPlanSet>();
                none.Add(_noneViewPlanSet);
                return none.Concat(_cache?.ViewPlanSets.ToList()).ToList();
            }
        }

        private void View_Deselect(Revit.Common.ViewPlanInfo viewPlan)
        {
            // Rows are matched by reference to the plan info, and the remaining rows keep their
            // order.
            SelectedViewPlans = SelectedViewPlans.Where(x => x.ViewPlan != viewPlan).ToList();
            // The upload control receives a fresh copy of the selection after every change.
            this.Upload.ViewPlans = SelectedViewPlans.Select(x => x.ViewPlan).ToList();
            this.Notify(() => this.SelectedViewPlans);
            this.Notify(() => this.ViewPlanSetCreateForeground);
            this.Notify(() => this.ViewPlanSetDeleteForeground);
        }

        private void View_Select(Revit.Common.ViewPlanInfo viewPlan)
        {
            // Selecting an already selected plan adds no second row. New plans go to the end,
            // which fixes their place in the upload order.
            if (SelectedViewPlans.Any(x => x.ViewPlan == viewPlan))
                return;
            SelectedViewPlans = SelectedViewPlans.Concat(new List<ViewPlanRowViewModel> { new ViewPlanRowViewModel(viewPlan) }).ToList();
            this.Upload.ViewPlans = SelectedViewPlans.Select(x => x.ViewPlan).ToList();
            this.Notify(() => this.SelectedViewPlans);
            this.Notify(() => this.ViewPlanSetCreateForeground);
            this.Notify(() => this.ViewPlanSetDeleteForeground);
        }
    }
}
