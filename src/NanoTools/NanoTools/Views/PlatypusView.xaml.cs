/*
 * Code-behind for PlatypusView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class PlatypusView : UserControl
    {
        public PlatypusView()
        {
            InitializeComponent();
        }
    }
}
