/*
 * Code-behind for SnifflesView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class SnifflesView : UserControl
    {
        public SnifflesView()
        {
            InitializeComponent();
        }
    }
}
