/*
 * Code-behind for PoretoolsView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class PoretoolsView : UserControl
    {
        public PoretoolsView()
        {
            InitializeComponent();
        }
    }
}
