/*
 * Code-behind for the login form. A click on its border raises Login with the password box's
 * contents, and the view model takes it from there.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorvaRia.UI.Login
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : UserControl
    {
        public event Action<string> Login;

        public LoginView()
        {
            InitializeComponent();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The password is read from the box at click time and passed through the event, not
            // bound; only Username reaches the view model by binding.
            this.Login(password.Password);
        }
    }
}
