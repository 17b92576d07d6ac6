/*
 * Code-behind for DetectFileSelectView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class DetectFileSelectView : UserControl
    {
        public DetectFileSelectView()
        {
            InitializeComponent();
        }
    }
}
