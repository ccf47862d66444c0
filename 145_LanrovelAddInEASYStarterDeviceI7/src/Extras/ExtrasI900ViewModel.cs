using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.EASYStarter.DeviceI900.Extras
{
    /// <summary>
    /// Backs the extras tab of an i900 (and, through 145's add-in, an i750) device while it is
    /// offline; written from its callers, which hand it the device of the tab.
    /// </summary>
    public class ExtrasI900ViewModel
    {
        public ExtrasI900ViewModel(IDevice device)
        {
            this.Device = device;
        }

        public IDevice Device { get; }
    }
}
