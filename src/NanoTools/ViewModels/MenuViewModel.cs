/*
 * Main menu view model: its command opens SelectView, and loading it runs a license check that can
 * end the program. LoginWindow asks ApprobateFromFile.IsPermit. A result of 0 lets the menu
 * continue; any other value shows the modal activation dialog, and the process exits with code 1
 * unless that dialog left isActivated true.
 */
namespace NanoTools.ViewModels
{
    using System;

    using Prism.Commands;

    using ViewModels.Common;
    using Views;
    using Proc.Approbate;
    using System.Windows;

    internal class MenuViewModel : ViewModelBase
    {
        public DelegateCommand SelectViewCommand { get; }

        public MenuViewModel()
        {
            SelectViewCommand = new DelegateCommand(() =>
            {
                base.NextView(typeof(SelectView).Name);
            });
        }

        public override void ProcExecuteImplement()
        {
            return;
        }

        public override void CheckParameterImplement()
        {

        }

        public override void SetParameterImplement()
        {

        }

        public override void OnloadViewImplement()
        {
            LoginWindow();
        }

        public override string BackViewName() => typeof(MenuView).Name;

        private void LoginWindow()
        {
            var a = new ApprobateFromFile();
            int ret = a.IsPermit();
            if (ret == 0)
                return;

            var model = new InitScreenViewModel();
            // Called directly because the dialog is created here instead of being reached by
            // navigation.
            model.OnloadViewImplement();
            var license_win = new InitScreenView
            {
                DataContext = model
            };
            // ShowDialog blocks until the dialog closes; ActivateCode closes it after a successful
            // activation.
            bool? result = license_win.ShowDialog();

            //License check.
            if (result == null)
            {
                Console.WriteLine("non-Activate end.");
                System.Environment.Exit(1);
            }

            // Closing the dialog without activating leaves isActivated false, which also ends the
            // process.
            if (model.isActivated == false)
            {
                Console.WriteLine("non-Activate end.");
                System.Environment.Exit(1);
            }
        }
    }
}
