/*
 * Offers the IO-Link event history page on the status view of IO-Link device connectors and
 * creates the page on request. A connector matches when its module type is one of the two IO-Link
 * device types and a submodule child connector exists under its parent. This is the same lookup
 * the page makes before it registers its controller.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;
using PELTELOR.ElreVia.ProfinetIO;

namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    [TypeGuid("{2F621BCA-A2F4-4071-98AC-E483125EBDC1}")]
    internal class EventHistoryPageFactory : IStatusPageAdditionalControlFactory
    {
        public IStatusPageAdditionalControl GetAddtionalControl(IDeviceObject deviceObject, IConnector connector)
        {
            EventHistoryPage control = new EventHistoryPage(deviceObject, connector);
            return control ;
        }

        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ModuleType == IOLinkConstants.CT_IOLINK_DEVICE_101 ||
                connector.ModuleType == IOLinkConstants.CT_IOLINK_DEVICE_11) 
            {
                IDeviceManagerInfo iOLinkMaster = APEnvironment.DeviceMgr.GetParent(connector);
                ConfigManager configMgr = new ConfigManager();
                IConnector submoduleConnector = configMgr.GetSubmoduleChildConnector(iOLinkMaster);
                return (submoduleConnector != null);
            }

            return false;
        }
    }
}
