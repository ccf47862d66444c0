namespace Lanrovel.Motion.Contracts.Presenter.Presenters
{
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Commands;

    /// <summary>
    /// Represents a parent graph presenter.
    /// </summary>
    public interface IParentGraphPresenter : IPresenter
    {
        /// <summary>
        /// Gets a command matching the specified name.
        /// </summary>
        /// <param name="commandName">The command name.</param>
        /// <param name="viewName">The view name.</param>
        /// <returns>A command instance.</returns>
        IUndoableCommand GetCommand(string commandName, string viewName);

        /// <summary>
        /// Gets the specific presenter matching a type.
        /// </summary>
        /// <typeparam name="T">The adapter type.</typeparam>
        /// <returns>The presenter, if found, otherwise null.</returns>
        T GetAdapter<T>() where T : IAdapterBase;
    }
}
