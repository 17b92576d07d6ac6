/*
 * Code-behind for the ToolInstallView window; its constructor only loads the XAML layout.
 */
using System.Windows;

namespace NanoTools.Views
{
    public partial class ToolInstallView : Window
    {
        public ToolInstallView()
        {
            InitializeComponent();
        }
    }
}
