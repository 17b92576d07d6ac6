/*
 * Code-behind for the WslInstallView window; its constructor only loads the XAML layout.
 */
using System.Windows;

namespace NanoTools.Views
{
    public partial class WslInstallView : Window
    {
        public WslInstallView()
        {
            InitializeComponent();
        }
    }
}
