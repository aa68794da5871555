/*
 * Code-behind for the project list screen. A mouse-down on the logout text raises Logout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorvaRia.UI.Projects
{
    /// <summary>
    /// Interaction logic for ProjectsView.xaml
    /// </summary>
    public partial class ProjectsView : UserControl
    {
        public event Action Logout;

        public ProjectsView()
        {
            InitializeComponent();
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Logout();
        }
    }
}
