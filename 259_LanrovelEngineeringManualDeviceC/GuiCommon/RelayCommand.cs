/*
 * Wraps a delegate, and an optional predicate, as a WPF ICommand so that view models can bind
 * controls to methods.
 */
using System;
using System.Windows.Input;

namespace Lanrovel.Engineering.ManualDeviceControl.Gui.Common
{
    /// <summary>
    /// Command that hands its parameter to the given action; without a predicate it can always run.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            // Rejects a null action at construction so that Execute never has to check for it.
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Forwards subscriptions to CommandManager.RequerySuggested, so WPF re-asks CanExecute on
        /// its own, and the command never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => this.canExecute == null || this.canExecute(parameter);

        public void Execute(object parameter) => this.execute(parameter);
    }
}
