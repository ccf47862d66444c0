using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel
{
    /// <summary>
    /// The logbook view model as the filters see it: the optional initial filter settings and the
    /// refresh of the filtered view.
    /// </summary>
    public interface ILogbookViewModel
    {
        FilterSettings InitialSettings { get; }

        void RefreshItems();

        void ResetInitialSettings();
    }
}
