/*
 * Lists the projects the user can open. Loading starts in the constructor, and each project
 * becomes a ProjectViewModel that reports a selection through the shared callback. Logout is
 * passed on to the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorvaRia.Domain;
using TorvaRia.Services;
using TorvaRia.UI.Upload;

namespace TorvaRia.UI.Projects
{
    public class ProjectsViewModel : ViewModel<ProjectsView>
    {
        private MGWClient _client;
        private Action<Project> _onProjectSelected;
        private Action _onLogout;
        private string _username;

        public IList<ProjectViewModel> Projects { get; private set; } = new List<ProjectViewModel>();

        public ProjectsViewModel(MGWClient client, string username, Action<Project> onProjectSelected, Action onLogout)
        {
            _client = client;
            _username = username;
            _onProjectSelected = onProjectSelected;
            _onLogout = onLogout;

            View.Logout += View_Logout;

            // Fire-and-forget: the constructor returns before any projects arrive, and Projects
            // stays empty until the call completes.
            LoadProjects();
        }

        private void View_Logout()
        {
            _onLogout();
        }

        public string Username { get { return $"Logged in as: {_username}"; } }
  
        private async void LoadProjects()
        {
            var projects = await _client.GetProjects();

            // With exactly one project, it is chosen at once. The list is still built, in case
            // this screen stays visible.
            if (projects.Count() == 1)
            {
                _onProjectSelected(projects.First());
            }

            // The whole list is replaced rather than filled in place. A plain List raises no
            // change events, so the Notify is what refreshes the binding.
            this.Projects = projects.Select(x => new ProjectViewModel(x, _onProjectSelected)).ToList();
            Notify(() => this.Projects);
        }
    }
}
