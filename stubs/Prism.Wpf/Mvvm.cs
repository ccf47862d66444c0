// Stand-in for Prism's view model base (Prism.Mvvm) and the delegate command with a parameter (Prism.Commands);
// the one without a parameter is in stubs/Prism.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace Prism.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter) => canExecute?.Invoke(parameter) ?? true;

        public void Execute(T parameter) => execute(parameter);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Prism casts the parameter to T and throws on a mismatch; here, in both members, any
        /// other type becomes default(T): an int sent to a DelegateCommand&lt;string&gt; arrives as
        /// null.
        /// </summary>
        bool ICommand.CanExecute(object parameter) => CanExecute(parameter is T t ? t : default(T));

        void ICommand.Execute(object parameter) => Execute(parameter is T t ? t : default(T));
    }
}
