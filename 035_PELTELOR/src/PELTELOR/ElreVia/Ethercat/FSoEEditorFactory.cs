/*
 * Factory that assigns FSoEConnectorEditor to safety connectors. GetMatch returns 1000 when the
 * device id contains "twinsafe" or "fsoe", ignoring case, and the connector's module type is 150;
 * otherwise it returns -1. Create builds a new editor each time and does not use its arguments.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{08B707CA-9525-4a82-B9AA-AB030F3A4CA7}")]
    public class FSoEEditorFactory : IConnectorEditorFactory
    {
        int IConnectorEditorFactory.GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (deviceObject != null && deviceObject.DeviceIdentification != null)
            {
                if(deviceObject.DeviceIdentification.Id.ToLowerInvariant().Contains("twinsafe")
                    || deviceObject.DeviceIdentification.Id.ToLowerInvariant().Contains("fsoe"))
                {
                    if (connector.ModuleType == 150)
                        return 1000;
                }
            }
            return -1;
        }

        IConnectorEditor IConnectorEditorFactory.Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new FSoEConnectorEditor();
        }
    }
}
