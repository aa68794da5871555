/*
 * Code-behind for the upload panel. A mouse-down on its border raises Upload.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorvaRia.UI.Upload
{
    /// <summary>
    /// Interaction logic for UploadControlView.xaml
    /// </summary>
    public partial class UploadControlView : UserControl
    {
        public event Action Upload;

        public UploadControlView()
        {
            InitializeComponent();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Upload();
        }
    }
}
