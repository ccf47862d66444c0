using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Gui.DiagnosisControl;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device9400
{
    /// <summary>
    /// The diagnosis tab of a 9400 device, declared by no part: the common diagnosis page with the
    /// device's help. Its logbook, fieldbus and I/O pages need pieces no part holds, so the page offers none.
    /// </summary>
    public class DiagnosisControl : DiagnosisMainControl
    {
        public IDevice Device { get; private set; }

        public void Initialize(IAddInControlDescription addInControlDescription, IDevice device)
        {
            var helpProviderFactory = SystemManager.GetService<IHelpProviderFactory>();
            if (helpProviderFactory != null)
            {
                this.HelpProvider = helpProviderFactory.GetDeviceHelpProvider(device);
            }

            this.AddInControlDescription = addInControlDescription;
            this.Device = device;
            this.LogbookVisible = false;
            this.IOTerminalVisible = false;
            this.FieldBusDiagnosisVisible = false;
            this.DeviceIdentificationVisible = false;
        }
    }

    /// <summary>
    /// The diagnosis tab of a 9400 power supply module (E94AFRB), declared by no part: the same plain page.
    /// </summary>
    public class DiagnosisControl9400PowerSupply : DiagnosisControl
    {
    }
}
