/*
 * Does nothing beyond loading the control's layout from its XAML.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class AssemblyFileSelectView : UserControl
    {
        public AssemblyFileSelectView()
        {
            InitializeComponent();
        }
    }
}
