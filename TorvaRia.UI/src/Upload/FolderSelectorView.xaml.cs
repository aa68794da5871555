/*
 * Code-behind for a dialog window. A double-click in the tree or a press on one border raises
 * Select with the tree's selected item cast to FolderViewModel, and a press on the other border
 * raises Cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorvaRia.UI.Upload
{
    /// <summary>
    /// Interaction logic for FolderSelectorView.xaml
    /// </summary>
    public partial class FolderSelectorView : Window
    {
        public FolderSelectorView()
        {
            InitializeComponent();
        }
        public event Action<FolderViewModel> Select;
        public event Action Cancel;

        private void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Nothing is raised while no item is selected, so clicking before choosing a folder
            // does nothing.
            if (treeView.SelectedItem != null)
                Select.Invoke(treeView.SelectedItem as FolderViewModel);
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (treeView.SelectedItem != null)
                Select.Invoke(treeView.SelectedItem as FolderViewModel);
        }

        private void Border_MouseDown1(object sender, MouseButtonEventArgs e)
        {
            Cancel.Invoke();
        }
    }
}
