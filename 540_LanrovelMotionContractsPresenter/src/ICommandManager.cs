/*
 * Contract for a command registry that looks commands up by command and view name, finds generic
 * commands by name, maps a command to its view, and signals collection changes.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Motion.Contracts.EditorFacade;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public interface ICommandManager : IManager
    {
        event EventHandler<CommandCollectionChangedEventArgs> CommandCollectionChanged;

        IPresenterCommand GetCommand(string commandName, string viewName);

        IEnumerable<IPresenterCommand> GetGenericCommands(string commandName);

        IView GetRelatedView(IPresenterCommand command);

        IPresenterCommand RegisterCommand(IPresenterCommand command, IView view);
    }
}
