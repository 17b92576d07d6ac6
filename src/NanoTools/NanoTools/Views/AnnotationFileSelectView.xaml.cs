/*
 * Code-behind that only builds this control from its paired XAML markup.
 */
using System.Windows.Controls;

namespace NanoTools.Views
{
    public partial class AnnotationFileSelectView : UserControl
    {
        public AnnotationFileSelectView()
        {
            InitializeComponent();
        }
    }
}
