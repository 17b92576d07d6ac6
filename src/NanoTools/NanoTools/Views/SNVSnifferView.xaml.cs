/*
 * WPF user control whose layout and behavior come from its XAML markup.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class SNVSnifferView : UserControl
    {
        public SNVSnifferView()
        {
            // Builds the XAML-declared elements before they can be used.
            InitializeComponent();
        }
    }
}
