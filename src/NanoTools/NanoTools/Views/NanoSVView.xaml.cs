/*
 * Code-behind for NanoSVView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class NanoSVView : UserControl
    {
        public NanoSVView()
        {
            InitializeComponent();
        }
    }
}
