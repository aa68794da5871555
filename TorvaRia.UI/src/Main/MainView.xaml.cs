/*
 * Code-behind for the main screen. Four mouse handlers raise four events: logout, change project,
 * IFC upload and view plans. The view model or its owner subscribes to each one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorvaRia.UI.Main
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        public event Action ChangeProject;
        public event Action Logout;
        public event Action Ifc;
        public event Action ViewPlans;

        public MainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The markup hooks these handlers up by name, so renaming one means changing the XAML to
        /// match.
        /// </summary>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Logout();
        }

        private void TextBlock_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            ChangeProject();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Ifc();
        }

        private void Border_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            ViewPlans();
        }
    }
}
