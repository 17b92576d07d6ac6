/*
 * Only calls InitializeComponent to build the control from its XAML.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class BwaView : UserControl
    {
        public BwaView()
        {
            InitializeComponent();
        }
    }
}
