// Written for the build: the ixxx diagnosis page that the i400 add-in (008) opens for its Diagnosis tab is in no part.
// Written from its callers and the dialogs it opens: its Fieldbus button opens the diagnosis dialog of the device's
// fieldbus (CANopen, PROFIBUS, EtherCAT, IO-Link), for a device with one of them; its I/O terminal button the I/O page
// of an i510 or i550 (the i550's with application I/O where the device has DO2's state, I4017:5, which only the
// application board's terminals show). The i500 add-in (307) opens it too.
using System.Windows.Forms;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
using Lanrovel.Gui.DiagnosisControl;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.DiagnosticDialogs
{
    /// <summary>
    /// Diagnosis page of the ixxx devices.
    /// </summary>
    public class DiagnosisControl : DiagnosisMainControl
    {
        private IDevice Device { get; set; }

        public void Initialize(IAddInControlDescription controlDescription, IDevice device)
        {
            this.AddInControlDescription = controlDescription;
            this.Device = device;
            this.LogbookVisible = false;
            this.IOTerminalVisible = Defines.Isi510(device) || Defines.Isi550(device);
            this.DeviceIdentificationVisible = false;
            this.TimersAndCountersVisible = false;
            this.TechnologyApplicationVisible = false;
            this.SafetyDiagnosisVisible = false;
            this.FieldBusDiagnosisVisible = HasFieldbusDiagnosis(Defines.GetFieldBusType(device));
        }

        protected override void OnDiagnosisOptionButtonClick(DiagnosisOption option)
        {
            if (option == DiagnosisOption.FieldBus)
            {
                OnFieldBusClicked();
            }
            else if (option == DiagnosisOption.IOTerminal)
            {
                OnIOTerminalClicked();
            }
        }

        private void OnIOTerminalClicked()
        {
            if (Defines.Isi510(this.Device))
            {
                using (var dialog = new Devicei510IoForm())
                {
                    dialog.Initialize(this.Device);
                    dialog.ShowDialog(this);
                }
            }
            else if (Defines.Isi550(this.Device))
            {
                using (var dialog = new Devicei550IoForm())
                {
                    dialog.Initialize(this.Device, Defines.ExistsParameter(this.Device, new IndexId(0x4017, 5)));
                    dialog.ShowDialog(this);
                }
            }
        }

        private static bool HasFieldbusDiagnosis(FieldbusTypes fieldbus)
        {
            return fieldbus == FieldbusTypes.CanOpen || fieldbus == FieldbusTypes.Profibus || fieldbus == FieldbusTypes.EtherCat || fieldbus == FieldbusTypes.IoLink;
        }

        private void OnFieldBusClicked()
        {
            switch (Defines.GetFieldBusType(this.Device))
            {
                case FieldbusTypes.CanOpen:
                    using (var dialog = new FieldBusCanForm())
                    {
                        dialog.Initialize(this.Device);
                        dialog.ShowDialog(this);
                    }
                    break;
                case FieldbusTypes.Profibus:
                    using (var dialog = new FieldBusProfibusForm())
                    {
                        dialog.Initialize(this.Device);
                        dialog.ShowDialog(this);
                    }
                    break;
                case FieldbusTypes.EtherCat:
                    using (var dialog = new FieldbusEtherCatForm())
                    {
                        dialog.Initialize(this.Device);
                        dialog.ShowDialog(this);
                    }
                    break;
                case FieldbusTypes.IoLink:
                    using (var dialog = new FieldbusIoLinkForm())
                    {
                        dialog.Initialize(this.Device);
                        dialog.ShowDialog(this);
                    }
                    break;
            }
        }
    }
}
