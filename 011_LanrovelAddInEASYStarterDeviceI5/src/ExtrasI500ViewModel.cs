using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Gui.DeviceInsertionControls.Online;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.EASYStarter.DeviceI500.Extras
{
    /// <summary>
    /// Backs the extras tab of an i500 device (in no part, written from its view, which loads and
    /// unloads the device's communication path choice).
    /// </summary>
    public class ExtrasI500ViewModel : BindableObject
    {
        public ExtrasI500ViewModel(IDevice device)
        {
            this.SelectConnectionViewModel = new SelectConnectionViewModel(device);
        }

        public SelectConnectionViewModel SelectConnectionViewModel { get; }
    }
}
