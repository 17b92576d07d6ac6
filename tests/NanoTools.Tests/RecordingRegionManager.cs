using NanoTools.Proc.Models;
using NanoTools.ViewModels;
using NanoTools.ViewModels.Common;
using Prism.Regions;
using System;
using System.Collections.Generic;
using Xunit;

namespace NanoTools.Tests
{
    //Prism のナビゲーションの代わり (本物は画面が要る)。RequestNavigate を記録し、
    //view model を名前の規約 (XView -> XViewModel) で作って OnNavigatedTo を呼ぶ。一度作った view model は使い回す。
    //メインの領域 (Regions["MainRegion"]) には view の代わりにその view model を置く
    class RecordingRegionManager : IRegionManager, IRegionCollection, IRegion
    {
        /// <summary>
        /// Keyed by source name, so every later request for the same source gets the same instance,
        /// whichever region it targets.
        /// </summary>
        private readonly Dictionary<string, ViewModelBase> viewModels = new Dictionary<string, ViewModelBase>();

        /// <summary>
        /// Each entry is region and source joined by a slash, such as "SideRegion/SideMenuView",
        /// kept in request order.
        /// </summary>
        public List<string> Requests { get; } = new List<string>();

        public ViewModelBase Current { get; private set; }

        public IRegionCollection Regions => this;

        /// <summary>
        /// Only "MainRegion" resolves; any other name throws NotSupportedException, even though
        /// RequestNavigate accepts other regions.
        /// </summary>
        IRegion IRegionCollection.this[string regionName] => regionName == "MainRegion" ? this : throw new NotSupportedException();

        IEnumerable<object> IRegion.ActiveViews => Current == null ? new object[0] : new object[] { Current };

        void IRegion.Deactivate(object view)
        {
            // Deactivating anything other than the current view model leaves Current as it is.
            if (view == Current) Current = null;
        }

        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters)
        {
            Requests.Add(regionName + "/" + source);
            if (!viewModels.TryGetValue(source, out var viewModel))
            {
                // Passing true makes GetType throw when no such type exists, e.g. SideMenuView
                // looks up NanoTools.ViewModels.SideMenuViewModel.
                var type = typeof(ViewModelBase).Assembly.GetType("NanoTools.ViewModels." + source + "Model", true);
                // Passing true lets Activator use a non-public parameterless constructor.
                viewModel = (ViewModelBase)Activator.CreateInstance(type, true);
                viewModel.RegionManager = this;
                viewModels[source] = viewModel;
            }
            // Other regions leave Current unchanged, but OnNavigatedTo below still runs on every
            // request, repeats included.
            if (regionName == "MainRegion") Current = viewModel;
            viewModel.OnNavigatedTo(new NavigationContext(navigationParameters));
        }

        //メインの領域に今ある画面
        public T At<T>() where T : ViewModelBase
        {
            // Fails when Current is null or not exactly T; otherwise returns it typed as T.
            return Assert.IsType<T>(Current);
        }

        //ShellViewModel.MenuViewCommand のように、新しい CommonDat でサイドメニューを開く
        public SideMenuViewModel OpenSideMenu()
        {
            var parameters = new NavigationParameters();
            parameters.Add("Parameters", new CommonDat());
            RequestNavigate("SideRegion", "SideMenuView", parameters);
            // The lookup cannot miss, because the RequestNavigate just above stores the view model
            // under this key.
            return (SideMenuViewModel)viewModels["SideMenuView"];
        }
    }
}
