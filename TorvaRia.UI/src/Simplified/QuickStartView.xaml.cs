using System.Windows;
using System.Windows.Controls;

namespace TorvaRia.UI.Simplified
{
    /// <summary>
    /// Interaction logic for QuickStartView.xaml
    /// </summary>
    public partial class QuickStartView : UserControl
    {
        /// <summary>
        /// Layout only; all behaviour lives in QuickStartViewModel.
        /// </summary>
        public QuickStartView()
        {
            InitializeComponent();
        }
    }
}
