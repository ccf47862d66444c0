using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Gui.DiagnosisControl;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Devicec500.Gui
{
    /// <summary>
    /// The diagnosis tab of a c550 controller, declared by no part: the common diagnosis page with the
    /// device's help. The controller's logbook has a tab of its own, so the page offers none.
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
}
