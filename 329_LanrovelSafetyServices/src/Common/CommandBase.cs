using System;
using System.Windows.Input;

namespace Lanrovel.Safety.Common;

/// <summary>
/// A command whose subclass says when it can run and what it does; the parameter is not used.
/// </summary>
public abstract class CommandBase : ICommand
{
	public event EventHandler CanExecuteChanged;

	public bool CanExecute( object parameter ) => CanExecute();

	public void Execute( object parameter ) => Execute();

	public void InvokeCanExecuteChanged() => CanExecuteChanged?.Invoke( this, EventArgs.Empty );

	protected virtual bool CanExecute() => true;

	protected virtual void Execute()
	{
	}
}
