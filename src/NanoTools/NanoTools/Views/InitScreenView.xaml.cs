/*
 * Code-behind for the InitScreenView window; its constructor only loads the XAML layout.
 */
using System.Windows;

namespace NanoTools.Views
{
    public partial class InitScreenView : Window
    {
        public InitScreenView()
        {
            InitializeComponent();
        }
    }
}
