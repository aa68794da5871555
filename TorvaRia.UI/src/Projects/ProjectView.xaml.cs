/*
 * Code-behind for one project entry in the list. A mouse-down on its border raises Select, with no
 * payload.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorvaRia.UI.Projects
{
    /// <summary>
    /// Interaction logic for ProjectView.xaml
    /// </summary>
    public partial class ProjectView : UserControl
    {
        public event Action Select;

        public ProjectView()
        {
            InitializeComponent();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Select();
        }
    }
}
