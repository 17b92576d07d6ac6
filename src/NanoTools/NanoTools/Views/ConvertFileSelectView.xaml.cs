/*
 * Constructs the control from its XAML and adds no behavior of its own.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class ConvertFileSelectView : UserControl
    {
        public ConvertFileSelectView()
        {
            InitializeComponent();
        }
    }
}
