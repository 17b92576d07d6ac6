/*
 * Sets up navigation at startup. One Unity container holds a single region manager and every
 * switchable view, each registered under its class name. The shell window then gets a view model
 * built by the container, has its regions bound, and is shown.
 */
using NanoTools.ViewModels;
using NanoTools.Views;
using Prism.Regions;
using System;
using System.Windows;
using Unity;

namespace NanoTools
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var container = new UnityContainer();
            var regionManager = new RegionManager(container);
            container.RegisterInstance<IRegionManager>(regionManager);

            //画面遷移できる view をクラス名で登録する
            foreach (var view in new Type[] {
                typeof(MenuView), typeof(SideMenuView), typeof(SelectView), typeof(ProcessView),
                typeof(ConvertFileSelectView), typeof(AssemblyFileSelectView), typeof(MappingFileSelectView),
                typeof(DetectFileSelectView), typeof(AnnotationFileSelectView),
                typeof(PoretoolsView), typeof(NanopolishView), typeof(CanuView), typeof(BwaView), typeof(GraphMapView),
                typeof(SnifflesView), typeof(NanoSVView), typeof(PlatypusView), typeof(SNVSnifferView), typeof(SnpEffView) })
            {
                // Each view is keyed by its type name, so a plain string such as "BwaView" can
                // later resolve that view from the container.
                container.RegisterType(typeof(object), view, view.Name);
            }

            //Shell を先に作る (ShellViewModel が WSL とツールの確認画面を出しても、プログラムは終わらない)
            var shell = new Shell();
            shell.DataContext = container.Resolve<ShellViewModel>();
            // Binds the shell's named regions to this manager before the window is shown, so
            // navigation requests can find them.
            RegionManager.SetRegionManager(shell, regionManager);
            shell.Show();
        }
    }
}
