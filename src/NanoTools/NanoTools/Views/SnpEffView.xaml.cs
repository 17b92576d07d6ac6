/*
 * Code-behind for SnpEffView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class SnpEffView : UserControl
    {
        public SnpEffView()
        {
            InitializeComponent();
        }
    }
}
