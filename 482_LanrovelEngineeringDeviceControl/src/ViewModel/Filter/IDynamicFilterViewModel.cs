using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel.Filter
{
    /// <summary>
    /// A filter whose choices are rebuilt from each logbook read.
    /// </summary>
    public interface IDynamicFilterViewModel : IFilterViewModel
    {
        void Update(IDevice device, Logbook logbook);
    }
}
