/*
 * Checks at startup that WSL Ubuntu and the Linux tools are present, and shows a modal installer
 * for whichever is missing before it creates any commands. If Ubuntu is missing, the whole process
 * ends once its installer dialog closes. If only the tools are missing, their dialog is shown and
 * startup continues. Later, the menu command fills the main and side regions from one shared
 * parameter set, and the log command passes the logs folder beside the executable to
 * Process.Start.
 */
using Unity;
using NanoTools.Proc.Approbate;
using NanoTools.Proc.Models;
using NanoTools.Views;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace NanoTools.ViewModels
{
    class ShellViewModel : BindableBase
    {
        #region common
        private string title = "--- Nano Tools ---";
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// Unity fills this by property injection after the constructor has run. It is therefore
        /// used only inside the command bodies and never during construction.
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }
        #endregion
        
        public ShellViewModel()
        {
            IsToolInstalled();                    
           
            MenuViewCommand = new DelegateCommand(() =>
             {
                 // A new CommonDat is created on each invocation, so every trip to the menu starts
                 // from fresh shared state. The same parameters object goes to both regions, so
                 // the two views share that instance.
                 var commonDat = new CommonDat();
                 var parameters = new NavigationParameters();
                 parameters.Add("Parameters", commonDat);
                 
                 RegionManager.RequestNavigate("MainRegion", "MenuView", parameters);

                 RegionManager.RequestNavigate("SideRegion", "SideMenuView", parameters);
             });
                        
            LogOpenCommand = new DelegateCommand(() => {

                var logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
                Process.Start(logPath);

                });
        }
                

        private void IsToolInstalled()
        {
            // wsl-ubuntu
            if (!ProvideTools.IsUbuntuDownloaded())
            {
                WslInstallViewModel wslViewModel = new WslInstallViewModel();
                WslInstallView view = new WslInstallView()
                {
                    DataContext = wslViewModel
                };
                view.ShowDialog();

                Console.WriteLine("WSL install end.");
                // Exits right after the dialog closes, so the tool check and the command setup
                // never run in this case.
                Environment.Exit(1);
            }

            //linux tools
            if (!ProvideTools.IsToolInstalled())
            {
                ToolInstallViewModel vm = new ToolInstallViewModel();
                ToolInstallView view = new ToolInstallView()
                {
                    DataContext = vm
                };
                view.ShowDialog();
            }
        }

        public DelegateCommand MenuViewCommand { get; }
        public DelegateCommand LogOpenCommand { get; }
    }
}
