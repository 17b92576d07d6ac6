/*
 * Code-behind for the SnpEffDownloadView window; its constructor only loads the XAML layout.
 */
using System.Windows;

namespace NanoTools.Views
{
    public partial class SnpEffDownloadView : Window
    {
        public SnpEffDownloadView()
        {
            InitializeComponent();
        }
    }
}
