/*
 * Code-behind for MappingFileSelectView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class MappingFileSelectView : UserControl
    {
        public MappingFileSelectView()
        {
            InitializeComponent();
        }
    }
}
