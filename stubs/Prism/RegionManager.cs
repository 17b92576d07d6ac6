// Stand-in for Prism.Regions.RegionManager (Prism.Wpf), which no package registry here serves.
// A region is a ContentControl named with the attached RegionName; views and their view models
// (NanoTools.Views.XView -> NanoTools.ViewModels.XViewModel) come from the Unity container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Prism.Common;
using Unity;

namespace Prism.Regions
{
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager));

        public static string GetRegionName(DependencyObject element) => (string)element.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject element, string value) => element.SetValue(RegionNameProperty, value);

        private readonly IUnityContainer container;
        private readonly RegionCollection regions = new RegionCollection();

        public RegionManager(IUnityContainer container)
        {
            this.container = container;
        }

        public IRegionCollection Regions => regions;

        //shell の中の RegionName 付き ContentControl をこの RegionManager の region にする
        public static void SetRegionManager(DependencyObject shell, RegionManager regionManager)
        {
            foreach (var host in LogicalTreeHelper.GetChildren(shell).OfType<DependencyObject>())
            {
                var name = GetRegionName(host);
                if (name != null) regionManager.regions[name] = new Region((ContentControl)host);
                SetRegionManager(host, regionManager);
            }
        }

        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters)
        {
            var region = regions[regionName];
            var context = new NavigationContext(navigationParameters);

            //同じ名前の view が遷移先になるなら、それをもう一度表示する
            var view = region.Views.FirstOrDefault(v => v.GetType().Name == source
                && (MvvmHelpers.GetImplementerFromViewOrViewModel<INavigationAware>(v)?.IsNavigationTarget(context) ?? true));
            if (view == null)
            {
                view = container.Resolve<object>(source);
                var viewType = view.GetType();
                // This stub derives the view model from the view's name, e.g.
                // NanoTools.Views.BwaView to NanoTools.ViewModels.BwaViewModel, searching only the
                // view's own assembly. Prism does this only through ViewModelLocator, with
                // AutoWireViewModel set.
                var viewModelType = viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "Model");
                ((FrameworkElement)view).DataContext = container.Resolve(viewModelType);
            }

            foreach (var active in region.ActiveViews.ToList())
            {
                MvvmHelpers.GetImplementerFromViewOrViewModel<INavigationAware>(active)?.OnNavigatedFrom(context);
                region.Deactivate(active);
            }
            region.Activate(view);
            MvvmHelpers.GetImplementerFromViewOrViewModel<INavigationAware>(view)?.OnNavigatedTo(context);
        }

        private class RegionCollection : Dictionary<string, Region>, IRegionCollection
        {
            IRegion IRegionCollection.this[string regionName] => this[regionName];
        }

        private class Region : IRegion
        {
            private readonly ContentControl host;

            public Region(ContentControl host)
            {
                this.host = host;
            }

            public List<object> Views { get; } = new List<object>();

            public IEnumerable<object> ActiveViews => host.Content == null ? new object[0] : new[] { host.Content };

            public void Activate(object view)
            {
                if (!Views.Contains(view)) Views.Add(view);
                host.Content = view;
            }

            public void Deactivate(object view)
            {
                if (host.Content == view) host.Content = null;
                if (!(MvvmHelpers.GetImplementerFromViewOrViewModel<IRegionMemberLifetime>(view)?.KeepAlive ?? true)) Views.Remove(view);
            }
        }
    }
}
