/*
 * Code-behind of the UserControl that LabelOptionSelectorViewModel builds as its view; it only
 * loads its XAML.
 */
using System.Windows.Controls;

namespace TorvaRia.UI.ViewPlans
{
    /// <summary>
    /// Interaction logic for LabelOptionSelectorView.xaml
    /// </summary>
    public partial class LabelOptionSelectorView : UserControl
    {
        /// <summary>
        /// ViewModel&lt;T&gt; makes the view with new T(), so this parameterless constructor must
        /// stay.
        /// </summary>
        public LabelOptionSelectorView()
        {
            InitializeComponent();
        }
    }
}
