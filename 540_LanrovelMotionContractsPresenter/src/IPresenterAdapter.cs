/*
 * Adapter contract with change notification, initialized with the application state manager.
 */
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public interface IPresenterAdapter : INotifyPropertyChanged
    {
        void Initialize(IApplicationStateManager applicationStateManager);
    }
}
