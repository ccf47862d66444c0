/*
 * Presenter contract, resolved through IViewSession.GetPresenter<T>; InitializeCommands receives
 * the view to bind to.
 */
namespace Lanrovel.Motion.Contracts.EditorFacade {
    public interface IPresenter {
        void Initialize(IPresenterSession presenterSession);

        void InitializeCommands(IView view);
    }
}
