using System.Linq;
using TorvaRia.Domain;
using TorvaRia.Revit.Common;
using TorvaRia.Services;
using TorvaRia.UI.Login;
using TorvaRia.UI.Main;
using TorvaRia.UI.Projects;
using TorvaRia.UI.Simplified;

namespace TorvaRia.UI.App
{
    /// <summary>
    /// The start of the UI: opens the screen that the local cache calls for and moves between the
    /// screens, disposing the one being left.
    /// </summary>
    public class AppViewModel : ViewModel<AppView>
    {
        private IRevitService _revit;
        private LocalCacheInfo _cache;

        public IViewModel Current { get; private set; }

        /// <summary>
        /// No token opens Login; a token but no project opens Projects; else the saved project.
        /// </summary>
        public AppViewModel(IRevitService revit) : base(null)
        {
            _revit = revit;
            _cache = LocalCache.Load();

            if (string.IsNullOrEmpty(_cache.Token))
                ShowLogin();
            else if (_cache.Project == null)
                ShowProjects();
            else
                OpenProject(_cache.Project);
        }

        public void ShowDialog()
        {
            View.ShowDialog();
        }

        private void Show(IViewModel viewModel)
        {
            var left = Current;
            Current = viewModel;
            Notify(() => Current);
            left?.Dispose();
        }

        private void ShowLogin()
        {
            Show(new LoginViewModel(new LoginClient(), (token, username) =>
            {
                // Loaded afresh, so that what another screen saved since is kept.
                _cache = LocalCache.Load();
                _cache.Token = token;
                _cache.Username = username;
                _cache = LocalCache.Save(_cache);
                ShowProjects();
            }));
        }

        private void ShowProjects()
        {
            Show(new ProjectsViewModel(new MGWClient(_cache.Token), _cache.Username, project =>
            {
                _cache = LocalCache.Load();
                _cache.Project = project;
                _cache = LocalCache.Save(_cache);
                OpenProject(project);
            }, Logout));
        }

        /// <summary>
        /// A project with no documents yet starts at QuickStart; its first upload leads through
        /// FirstUploadDone to the main screen.
        /// </summary>
        private async void OpenProject(Project project)
        {
            var client = new ProjectMWClient(_cache.Token, project);
            var documents = await client.GetAllDocuments();

            if (documents.Any())
                ShowMain(client);
            else
                Show(new QuickStartViewModel(_revit, client, () => Show(new FirstUploadDoneViewModel(() => ShowMain(client)))));
        }

        private void ShowMain(ProjectMWClient client)
        {
            Show(new MainViewModel(_revit, client, ShowProjects, Logout));
        }

        private void Logout()
        {
            LocalCache.Clear();
            _cache = LocalCache.Load();
            ShowLogin();
        }
    }
}
