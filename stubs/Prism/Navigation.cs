// Stand-in for the navigation types of Prism.Regions (Prism.Wpf), which no package registry here serves.
using System.Collections.Generic;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters);
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }
    }

    public interface IRegion
    {
        IEnumerable<object> ActiveViews { get; }

        void Deactivate(object view);
    }

    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public interface IRegionMemberLifetime
    {
        bool KeepAlive { get; }
    }

    public class NavigationParameters : Dictionary<string, object>
    {
    }

    /// <summary>
    /// Prism's NavigationContext also carries the target Uri and the navigation service; this stub
    /// holds only the parameters.
    /// </summary>
    public class NavigationContext
    {
        public NavigationContext(NavigationParameters parameters)
        {
            Parameters = parameters;
        }

        public NavigationParameters Parameters { get; }
    }
}
