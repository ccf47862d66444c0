using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Gui.DiagnosisControl;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI700
{
    /// <summary>
    /// The diagnosis tab of an i700 device, declared by no part: the common diagnosis page with the
    /// device's help. Its I/O-terminal and fieldbus pages need controls no part holds, so the page offers
    /// none; the logbook has its own tab.
    /// </summary>
    public class DiagnosisControl : DiagnosisMainControl
    {
        public IDevice Device { get; private set; }

        /// <summary>True for the two-axis models, whose second axis the page also covers.</summary>
        public bool IsDoubleAxis { get; private set; }

        public void Initialize(IAddInControlDescription addInControlDescription, IDevice device, bool isDoubleAxis)
        {
            var helpProviderFactory = SystemManager.GetService<IHelpProviderFactory>();
            if (helpProviderFactory != null)
            {
                this.HelpProvider = helpProviderFactory.GetDeviceHelpProvider(device);
            }

            this.AddInControlDescription = addInControlDescription;
            this.Device = device;
            this.IsDoubleAxis = isDoubleAxis;
            this.LogbookVisible = false;
            this.IOTerminalVisible = false;
            this.FieldBusDiagnosisVisible = false;
            this.DeviceIdentificationVisible = false;
        }
    }
}
