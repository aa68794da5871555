/*
 * Wraps one project for the list. A click on its view calls onSelected with that project.
 */
using System;
using TorvaRia.Domain;

namespace TorvaRia.UI.Projects
{
    public class ProjectViewModel : ViewModel<ProjectView>
    {
        public Project Project { get; private set; }

        public ProjectViewModel(Project project, Action<Project> onSelected)
        {
            Project = project;

            View.Select += () => onSelected(project);
        }
    }
}
