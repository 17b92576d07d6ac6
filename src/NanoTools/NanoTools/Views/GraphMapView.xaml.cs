/*
 * Code-behind for GraphMapView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class GraphMapView : UserControl
    {
        public GraphMapView()
        {
            InitializeComponent();
        }
    }
}
