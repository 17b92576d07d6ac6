/*
 * Backs the WSL installation window. Its install command runs WSLsetup.bat, tells the user a
 * restart is needed, and then ends the whole application instead of closing only the window. The
 * remaining commands open the bundled PDF guide or a web page, with each process object disposed
 * right after it starts.
 */
using NanoTools.Models;
using NanoTools.Proc;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Windows;
using WinApiCodePack = Microsoft.WindowsAPICodePack;

namespace NanoTools.ViewModels
{
    public class WslInstallViewModel : BindableBase
    {

        public DelegateCommand WslInstallCommand { get; private set; }
        public DelegateCommand MSLinkCommand { get; private set; }
        public DelegateCommand InstallDocOpenCommand { get; private set; }
        public DelegateCommand WfUrlCommand { get; private set; }

        private void WslInstall()
        {
            // The batch path is built from the application's base directory, so it does not depend
            // on the current working directory.
            string batPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "WSLsetup.bat");
            ExecuteProc.CallBatch(batPath);
            var title = "tools installed.";
            var message = "Windows Subsystem for Linux のインストールが終了しました。\n有効にするために再起動が必要です。";
            MessageBox.Show(message, title);
            CloseWindow();
        }
        private void DocOpen()
        {
            string docPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "InstallDoc.pdf");
            System.Diagnostics.Process docp = new System.Diagnostics.Process();
            docp.StartInfo = new System.Diagnostics.ProcessStartInfo(docPath);
            docp.Start();
            docp.Dispose();
        }

        private void OpenMsUrl()
        {
            System.Diagnostics.Process MSp = new System.Diagnostics.Process();
            MSp.StartInfo = new System.Diagnostics.ProcessStartInfo("https://docs.microsoft.com/ja-jp/windows/wsl/install-win10/");
            MSp.Start();
            MSp.Dispose();
        }
        private void OpenWfUrl()
        {
            System.Diagnostics.Process Wfp = new System.Diagnostics.Process();
            Wfp.StartInfo = new System.Diagnostics.ProcessStartInfo("http://www.vendor.example/");
            Wfp.Start();
            Wfp.Dispose();
        }
        public WslInstallViewModel()
        {
            WslInstallCommand = new DelegateCommand(WslInstall);
            MSLinkCommand = new DelegateCommand(OpenMsUrl);
            InstallDocOpenCommand = new DelegateCommand(DocOpen);
            WfUrlCommand = new DelegateCommand(OpenWfUrl);
        }

        /// <summary>
        /// Unlike the tool installer's version, this writes a line to the console and calls
        /// Environment.Exit(1). That ends the whole process with exit code 1, so no window stays
        /// open after the install.
        /// </summary>
        private void CloseWindow()
        {
            System.Console.WriteLine("non-Activate end.");
            System.Environment.Exit(1);
        }

    }

}
