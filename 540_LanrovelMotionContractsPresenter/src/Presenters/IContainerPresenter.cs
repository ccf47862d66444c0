namespace Lanrovel.Motion.Contracts.Presenter.Presenters
{
    using System.Collections.Generic;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Commands;

    /// <summary>
    /// Represents the container presenter.
    /// </summary>    
    public interface IContainerPresenter : IPresenter
    {
        /// <summary>
        /// Gets the specific presenter matching a type.
        /// </summary>
        /// <typeparam name="T">The adapter type.</typeparam>
        /// <returns>The presenter, if found, otherwise null.</returns>
        T GetAdapter<T>() where T : IAdapterBase;

        /// <summary>
        /// Gets the view related to a command.
        /// </summary>
        /// <param name="command">The command instance.</param>
        /// <returns>The requested view.</returns>
        IView GetRelatedView(IPresenterCommand command);

        /// <summary>
        /// Gets a command matching the specified name.
        /// </summary>
        /// <param name="commandName">The command name.</param>
        /// <param name="viewName">The view name.</param>
        /// <returns>A command instance.</returns>
        IUndoableCommand GetCommand(string commandName, string viewName);

        /// <summary>
        /// Gets an indirect command matching the string name.
        /// </summary>
        /// <param name="commandName">The command name.</param>
        /// <param name="viewName">The view name.</param>
        /// <returns>Indirect command retrieved.</returns>
        IPresenterCommand GetIndirectCommand(string commandName, string viewName);

        /// <summary>
        /// Gets the generic commands.
        /// </summary>
        /// <param name="commandName">The command name.</param>
        /// <returns>Indirect commands instance.</returns>
        IEnumerable<IPresenterCommand> GetGenericCommands(string commandName);

        /// <summary>
        /// Executes an indirect command using parameters.
        /// </summary>
        /// <param name="command">The command instance.</param>
        /// <param name="parameters">The custom parameters.</param>
        /// <param name="storeInStack">A value indicating whether the command should be stored in the undo/redo stack.</param>
        /// <returns>The result of the command execution.</returns>
        ICommandResult ExecuteIndirectCommand(IPresenterCommand command, Dictionary<ParameterName, object> parameters, bool storeInStack);

        /// <summary>
        /// Execute particular Indirect Command with provided parameters.
        /// </summary>
        /// <param name="commandName">Name of the Command to be executed.</param>
        /// <param name="viewName">Name of the view.</param>
        /// <param name="parameters">Parameters that needs to be invoked while executing a command.</param>
        /// <param name="storeInStack">True to enable undo-redo, false otherwise.</param>
        /// <returns>The result of the command execution.</returns>
        ICommandResult ExecuteIndirectCommand(string commandName, string viewName, Dictionary<ParameterName, object> parameters, bool storeInStack);

        /// <summary>
        /// Checks whether two command names have same scopename/presenter and executes the custom validate method to enable or disable the commands
        /// when clicking on the controls specific to a view.
        /// </summary>
        void ValidateCommands();

        /// <summary>
        /// This event occurs when a command is registered. For each command one event is fired.
        /// </summary>
        event System.EventHandler<CommandCollectionChangedEventArgs> CommandAdded;
    }
}
