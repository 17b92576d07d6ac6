// Stand-in for Prism.Commands.DelegateCommand (Prism.Core), which no package registry here serves.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            this.executeMethod = executeMethod;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        /// <summary>
        /// This stub's CanExecute is fixed at true, whereas Prism's DelegateCommand asks its
        /// optional canExecute delegate.
        /// </summary>
        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => executeMethod();
    }
}
