/*
 * Creates presenters by class type and has a settable BaseFactory.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Presenter
{
    public interface IPresenterFactory
    {
        IPresenterFactory BaseFactory { get; set; }
        T CreatePresenter<T>() where T : class, IPresenter;
    }
}
