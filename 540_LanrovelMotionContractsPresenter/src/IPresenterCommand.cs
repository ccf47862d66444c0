/*
 * Minimal command contract: a name, a command type, and an observable CanExecute state.
 */
using System;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public interface IPresenterCommand
    {
        bool CanExecute { get; }

        event EventHandler CanExecuteChanged;

        string Name { get; }

        CommandType CommandType { get; }
    }
}
