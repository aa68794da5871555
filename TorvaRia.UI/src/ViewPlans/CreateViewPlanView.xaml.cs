/*
 * Window whose create and cancel elements only pass a mouse-down on as the Create or Cancel event.
 * CreateViewPlanViewModel subscribes to both, and it decides whether the name is accepted and the
 * window closes.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace TorvaRia.UI.ViewPlans
{
    /// <summary>
    /// Interaction logic for CreateViewPlanView.xaml
    /// </summary>
    public partial class CreateViewPlanView : Window
    {
        public event Action Create;
        public event Action Cancel;

        public CreateViewPlanView()
        {
            InitializeComponent();
        }

        private void Create_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Create.Invoke();
        }

        private void Cancel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Cancel.Invoke();
        }
    }
}
