/*
 * Code-behind for the folder-selection control; a mouse-down on its border raises Select, and the
 * view model answers by opening the folder picker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorvaRia.UI.FolderSelection
{
    /// <summary>
    /// Interaction logic for FolderSelectionControlView.xaml
    /// </summary>
    public partial class FolderSelectionControlView : UserControl
    {
        public event Action Select;

        public FolderSelectionControlView()
        {
            InitializeComponent();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Select();
        }
    }
}
