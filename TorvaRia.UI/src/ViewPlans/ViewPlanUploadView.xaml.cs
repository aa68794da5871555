/*
 * User control code-behind whose border press raises a parameterless Upload event, which the
 * upload view model handles to start uploading.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorvaRia.UI.ViewPlans
{
    /// <summary>
    /// Interaction logic for ViewPlanUploadView.xaml
    /// </summary>
    public partial class ViewPlanUploadView : UserControl
    {
        public ViewPlanUploadView()
        {
            InitializeComponent();
        }
        public event Action Upload;

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Upload.Invoke();
        }
    }
}
