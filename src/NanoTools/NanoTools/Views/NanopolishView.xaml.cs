/*
 * Code-behind for NanopolishView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class NanopolishView : UserControl
    {
        public NanopolishView()
        {
            InitializeComponent();
        }
    }
}
