/*
 * Presenter lifecycle: Initialize receives a view, UpdateView refreshes it and Cleanup ends the
 * presenter's work.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Presenter
{
    public interface IPresenter
    {
        void Initialize(IView view);
        void Cleanup();
        void UpdateView();
    }
}
