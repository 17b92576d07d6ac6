/*
 * Code-behind with no logic: the constructor just loads the XAML layout.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class CanuView : UserControl
    {
        public CanuView()
        {
            InitializeComponent();
        }
    }
}
