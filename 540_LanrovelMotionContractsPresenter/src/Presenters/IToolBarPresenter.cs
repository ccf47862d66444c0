namespace Lanrovel.Motion.Contracts.Presenter.Presenters
{
    using System.Collections.Generic;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Commands;

    /// <summary>
    /// Represents the toolbar presenter.
    /// </summary>
    public interface IToolBarPresenter : IPresenter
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
        /// Executes an indirect command using parameters.
        /// </summary>
        /// <param name="command">The command instance.</param>
        /// <param name="parameters">The custom parameters.</param>
        /// <param name="storeInStack">A value indicating whether the command should be stored in the undo/redo stack.</param>
        /// <returns>The result of the command execution.</returns>
        ICommandResult ExecuteIndirectCommand(IPresenterCommand command, Dictionary<ParameterName, object> parameters, bool storeInStack);

        /// <summary>
        /// This event occurs when a command is registered. For each command one event is fired.
        /// </summary>
        event System.EventHandler<CommandCollectionChangedEventArgs> CommandAdded;
    }
}
