using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Firmware.Plugin.Editors
{
    /// <summary>
    /// The combined firmware and parameter-set page for LES field devices: the firmware selection
    /// of <see cref="FirmwareSelectionCtrl"/>, under the combined page title. The mode parameters
    /// are found on the device's EtherCAT or CAN slave connector.
    /// </summary>
    public class FirmwareParSetSelectionCtrl : FirmwareSelectionCtrl, IEditorPage
    {
        public const long ParIdModeParSetSelection = 0x82000000L;

        public FirmwareParSetSelectionCtrl(IConnectorEditor editor)
            : base(editor)
        {
        }

        public new string PageName
        {
            get { return Lanrovel.PlcDesigner.Firmware.Plugin.Properties.Resources.FirmwareParSetTitle; }
        }

        /// <summary>
        /// Searches only EtherCAT slave and CAN slave connectors of the edited device. It returns the
        /// first one whose host parameter set has parId, or null with parameter null.
        /// </summary>
        public static IConnector GetConnectorAndParameter(IConnectorEditor editor, long parId, out IParameter parameter)
        {
            parameter = null;

            IDeviceObject deviceObject = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false).GetDeviceObject();
            foreach (IConnector connector in deviceObject.Connectors)
            {
                if (connector.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave ||
                    connector.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanSlave)
                {
                    parameter = connector.HostParameterSet.GetParameter(parId);
                    if (parameter != null)
                        return connector;
                }
            }

            return null;
        }
    }
}
