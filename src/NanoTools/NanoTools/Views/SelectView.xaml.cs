/*
 * Code-behind for SelectView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class SelectView : UserControl
    {
        public SelectView()
        {
            InitializeComponent();
        }
    }
}
