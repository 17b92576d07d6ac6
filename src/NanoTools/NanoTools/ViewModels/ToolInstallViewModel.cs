/*
 * Backs the tool installation window. One command runs the setup batch files and then closes the
 * window. The other commands open a bundled PDF guide or a web page with the system's default
 * handler. Each command is a DelegateCommand bound in the constructor to a private method.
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
    public class ToolInstallViewModel : BindableBase
    {

        public DelegateCommand LibInstallCommand { get; private set; }
        public DelegateCommand MSLinkCommand { get; private set; }
        public DelegateCommand InstallDocOpenCommand { get; private set; }
        public DelegateCommand WfUrlCommand { get; private set; }

        private void LibInstall()
        {
            // Both batch files are resolved from the data folder beside the executable, and
            // init_ubuntu.bat is called before lib_install.bat. The completion message and the
            // window close come after the second call.
            string initPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "init_ubuntu.bat");
            ExecuteProc.CallBatch(initPath);
            string batPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "lib_install.bat");
            ExecuteProc.CallBatch(batPath);
            var title = "tools installed.";
            var message = "ツールのインストールが終了しました。";
            MessageBox.Show(message, title);
            CloseWindow();
        }

        private void DocOpen()
        {
            string docPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "InstallDoc.pdf");
            // Dispose after Start frees only this Process object, not the viewer it opened.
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

        public ToolInstallViewModel()
        {
            LibInstallCommand = new DelegateCommand(LibInstall);
            MSLinkCommand = new DelegateCommand(OpenMsUrl);
            InstallDocOpenCommand = new DelegateCommand(DocOpen);
            WfUrlCommand = new DelegateCommand(OpenWfUrl);
        }

        /// <summary>
        /// Closes each open window whose DataContext is this instance and leaves the application's
        /// other windows open.
        /// </summary>
        private void CloseWindow()
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window.DataContext == this)
                    window.Close();
            }
        }

    }

}
