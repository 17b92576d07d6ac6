/*
 * Code-behind for SideMenuView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class SideMenuView : UserControl
    {
        public SideMenuView()
        {
            InitializeComponent();
        }
    }
}
