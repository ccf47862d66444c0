/*
 * Handles the "SetSection" user command by returning a flag read from a constant table, without
 * reading the command context.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    public partial class ParentGraphPresenter : CorePresenter, Lanrovel.Motion.Contracts.Presenter.Presenters.IParentGraphPresenter, Lanrovel.Motion.Contracts.EditorFacade.IPresenter
    {
        /// <summary>
        /// The Command attribute registers this method as the "SetSection" user command of
        /// data-access type.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("SetSection", Lanrovel.Motion.Contracts.Presenter.CommandHandlerType.UserCommand, Lanrovel.Motion.Contracts.Presenter.CommandType.DataAccess)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool HandleSetSection(Lanrovel.Motion.Contracts.Presenter.CommandContext2 context)
        {
            // The result is true only when the table value at index 1 is nonzero.
            return ConstantTable.Get2(1) != 0;
        }
    }
}
