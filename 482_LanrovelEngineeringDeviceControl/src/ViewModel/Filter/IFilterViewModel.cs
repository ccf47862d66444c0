using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel.Filter
{
    /// <summary>
    /// A filter of the logbook view: decides which merged entries stay visible.
    /// </summary>
    public interface IFilterViewModel
    {
        bool IsVisible(IMergedLogbookItem mergedLogbookItem);

        void Reset();
    }
}
