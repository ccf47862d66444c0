using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Gui.DiagnosisControl;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device9400
{
    /// <summary>
    /// The diagnosis tab of a 9400 device, declared by no part: the common diagnosis page with the
    /// device's help. Its Fieldbus and I/O terminal buttons open the pages the part's control makers give the device
    /// in a diagnosis dialog, as the 8400 add-in's dialog maker opens them; its Logbook button the logbook window.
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
            this.LogbookVisible = true;
            this.IOTerminalVisible = new EncodedTypeEquator().Is9400(device);
            this.FieldBusDiagnosisVisible = true;
            this.DeviceIdentificationVisible = false;
        }

        /// <summary>The dialog of the option's page for the device, or null where the device has no such page.</summary>
        internal DiagnosisExtensionForm CreateDiagnosisDialog(DiagnosisOption option)
        {
            IControlMaker controlMaker = option == DiagnosisOption.FieldBus ? new Device9400FieldBusControlMaker()
                : option == DiagnosisOption.IOTerminal ? (IControlMaker)new Device9400IOControlMaker() : null;
            IDiagnosisMonitorControl diagnosisControl = controlMaker?.GetControl(this.Device);
            if (diagnosisControl == null)
            {
                return null;
            }

            diagnosisControl.Initialize(this.Device);
            return new DiagnosisExtensionForm(diagnosisControl, controlMaker.Title, System.Windows.Forms.FormBorderStyle.Sizable);
        }

        protected override void OnDiagnosisOptionButtonClick(DiagnosisOption option)
        {
            if (option == DiagnosisOption.Logbook)
            {
                using (var logbook = new Logbook.LogbookControl())
                {
                    logbook.Init(this.Device);
                    logbook.ShowDialog(this);
                }

                return;
            }

            using (var dialog = this.CreateDiagnosisDialog(option))
            {
                dialog?.ShowDialog(this);
            }
        }
    }

    /// <summary>
    /// The diagnosis tab of a 9400 power supply module (E94AFRB), declared by no part: the same plain page.
    /// </summary>
    public class DiagnosisControl9400PowerSupply : DiagnosisControl
    {
    }
}
