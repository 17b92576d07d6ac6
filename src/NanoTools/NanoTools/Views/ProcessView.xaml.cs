/*
 * Code-behind for ProcessView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class ProcessView : UserControl
    {
        public ProcessView()
        {
            InitializeComponent();
        }
    }
}
