using System;
using System.Windows.Input;

namespace Lanrovel.Engineering.WpfInfrastructure
{
    /// <summary>
    /// Command of the view models: runs the action when the predicate (if any) allows it; the view
    /// asks the predicate again after RaiseCanExecuteChanged.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action execute;

        private readonly Func<bool> canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => this.canExecute == null || this.canExecute();

        public void Execute(object parameter) => this.execute();

        public void RaiseCanExecuteChanged() => this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
