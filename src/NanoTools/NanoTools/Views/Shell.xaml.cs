/*
 * Code-behind for the Shell window; its constructor only loads the XAML layout.
 */
using System.Windows;

namespace NanoTools.Views
{
    public partial class Shell : Window
    {
        public Shell()
        {
            InitializeComponent();
        }
    }
}
