namespace Lanrovel.MotorDescriptionEditor.ViewModel
{
	using System;
	using System.Windows.Input;

	/// <summary>
	/// Command that hands its parameter to the given action while the predicate allows it.
	/// </summary>
	internal class RelayCommand : ICommand
	{
		private readonly Action<object> execute;

		private readonly Predicate<object> canExecute;

		public RelayCommand(Action<object> execute, Predicate<object> canExecute)
		{
			this.execute = execute;
			this.canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public bool CanExecute(object parameter)
		{
			return this.canExecute == null || this.canExecute(parameter);
		}

		public void Execute(object parameter)
		{
			this.execute(parameter);
		}
	}
}
