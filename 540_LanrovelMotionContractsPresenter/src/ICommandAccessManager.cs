/*
 * Manager contract that answers whether a given command may be accessed.
 */
using Lanrovel.Motion.Contracts.EditorFacade;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public interface ICommandAccessManager : IManager
    {
        bool ValidateAccess(IPresenterCommand command);
    }
}
