// Stand-in for Prism.Common.MvvmHelpers (Prism.Wpf), which no package registry here serves.
using System.Windows;

namespace Prism.Common
{
    public static class MvvmHelpers
    {
        //view そのもの、または view の DataContext が T ならそれを返す
        public static T GetImplementerFromViewOrViewModel<T>(object view) where T : class
        {
            return view as T ?? (view as FrameworkElement)?.DataContext as T;
        }
    }
}
