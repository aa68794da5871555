/*
 * Code-behind for a user control that turns a mouse press on its border into a parameterless Ok
 * event for whoever has subscribed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorvaRia.UI.Simplified
{
    /// <summary>
    /// Interaction logic for FirstUploadDoneView.xaml
    /// </summary>
    public partial class FirstUploadDoneView : UserControl
    {
        public FirstUploadDoneView()
        {
            InitializeComponent();
        }
        public event Action Ok;

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Ok.Invoke();
        }
    }
}
