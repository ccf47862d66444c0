/*
 * Factory that builds the slave-selection connector editor and scores how well it fits a device
 * and connector pair. GetMatch returns 100 when the device type is axis-uni or axis-encoder-uni
 * and the connector's module type is the universal connection, and -1 in every other case. Create
 * passes its arguments straight to the editor constructor.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors.EcatSlaveSelection
{
    [TypeGuid("{52DB137F-657E-4565-9A99-0B444E88C1C4}")]
    internal class EditorFactory : IConnectorEditorFactory
    {
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new EcatSlaveSelectionTabPageConnectorEditor(deviceObject, connector, paramFilter);
        }

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // Both checks need the same connector module type; for example, an axis-uni device on
            // any other connector type scores -1.
            bool isAxisUniConnector = deviceObject.DeviceIdentification.Type == Common.DEVICE_TYPE_AXIS_UNI
                && connector.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION;
            bool isAxisEncUniConnector = deviceObject.DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_UNI
                && connector.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION;

            if (isAxisUniConnector || isAxisEncUniConnector)
                return 100;

            return -1;
        }
    }
}
