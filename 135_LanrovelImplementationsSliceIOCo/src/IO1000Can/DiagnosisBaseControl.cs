/*
 * Builds the CAN station's diagnosis page. The constructor hides the logbook and I/O terminal of
 * the inherited diagnosis view and docks a three-column module list over it. Initialize fills that
 * list from the device's modules. The tool bar's option buttons open modal dialogs built from the
 * device that Initialize stored, so Initialize has to run before any option button is clicked.
 */
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.SliceIO.Contracts.Services;
using Lanrovel.Gui.DiagnosisControl;
using Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.DeviceIdentification;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can
{
    /// <summary>
    /// The diagnosis page of the CAN station: its modules below the diagnosis tool bar, whose
    /// fieldbus and device identification options open the station's dialogs. The CAN station keeps
    /// no logbook and has no I/O terminal view.
    /// </summary>
    public class DiagnosisBaseControl : DiagnosisMainControl, ISliceIODiagnosisAddInControl
    {
        /// <summary>
        /// Rebuilt on each Initialize call, with one row per module: slot, display name and product
        /// name.
        /// </summary>
        private readonly ListView moduleList;
        /// <summary>
        /// Null until Initialize sets it; both dialogs are constructed from this value.
        /// </summary>
        private IDevice device;

        public DiagnosisBaseControl()
        {
            this.LogbookVisible = false;
            this.IOTerminalVisible = false;
            this.moduleList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            this.moduleList.Columns.Add("Slot", 60);
            this.moduleList.Columns.Add("Module", 180);
            this.moduleList.Columns.Add("Product", 200);
            this.Controls.Add(this.moduleList);
            // Bringing the list to the front makes it dock after the base view's other docked
            // controls, so its Fill takes only the space they leave.
            this.moduleList.BringToFront();
        }

        public void Initialize(IAddInControlDescription controlDescription, IDevice device)
        {
            this.AddInControlDescription = controlDescription;
            this.device = device;
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
            var deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
            // Clearing first stops a repeated Initialize from appending a second copy of the same
            // modules.
            this.moduleList.Items.Clear();
            foreach (var module in deviceModuleManager.GetDeviceModules(device))
            {
                // Each missing piece shows as an empty cell; a module without a description gets a
                // blank Product column.
                this.moduleList.Items.Add(new ListViewItem(new[]
                {
                    deviceModuleManager.GetSlot(module)?.Id ?? string.Empty,
                    module.DisplayName ?? string.Empty,
                    descriptionManager.GetDescription(module)?.ProductName ?? string.Empty
                }));
            }
        }

        protected override void OnDiagnosisOptionButtonClick(DiagnosisOption option)
        {
            // Options other than these two fall through without any action.
            if (option == DiagnosisOption.FieldBus)
            {
                // The using block disposes the dialog after ShowDialog returns, which for
                // FieldbusControl also detaches its connection-state handler.
                using (var fieldbus = new FieldbusControl(this.device))
                {
                    fieldbus.ShowDialog(this);
                }
            }
            else if (option == DiagnosisOption.DeviceIdentification)
            {
                using (var deviceIdentification = new DeviceIdentificationForm(this.device))
                {
                    deviceIdentification.ShowDialog(this);
                }
            }
        }
    }
}
