using System.Windows;

namespace TorvaRia.UI.App
{
    /// <summary>
    /// Interaction logic for AppView.xaml: the add-in's window, showing AppViewModel's current screen.
    /// </summary>
    public partial class AppView : Window
    {
        public AppView()
        {
            InitializeComponent();
        }
    }
}
