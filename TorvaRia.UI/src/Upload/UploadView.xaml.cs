/*
 * Code-behind for the upload screen, which only initialises its markup.
 */
using System.Windows;
using System.Windows.Controls;
using TorvaRia.UI.FolderSelection;

namespace TorvaRia.UI.Upload
{
    /// <summary>
    /// Interaction logic for UploadView.xaml
    /// </summary>
    public partial class UploadView : UserControl
    {
        public UploadView()
        {
            InitializeComponent();
        }
    }
}
