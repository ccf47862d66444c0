using System;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.AddMotionConnector
{
    /// <summary>
    /// Adds the motion connectors the plug-in builds to a device. Written from its callers (no part holds it);
    /// only the members they call.
    /// </summary>
    internal static class Helper
    {
        /// <summary>The first connector id of the connectors the plug-in adds (ours: no description names it).</summary>
        internal const int CONNECTORSTARTID = 1000;

        /// <summary>The device type of an EtherCAT slave, the device the generic CiA402 axis is appended to.</summary>
        internal static readonly int ETC_SLAVE_TYPE = Common.DEVICE_TYPE_ETHERCATSLAVE;

        /// <summary>The device of the one node selected in the primary project's navigator; null otherwise.</summary>
        internal static IDeviceObject GetSelectedDevice()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            ISVNode[] selected = project?.SelectedSVNodes;
            if (selected == null || selected.Length != 1)
            {
                return null;
            }
            return APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, selected[0].ObjectGuid).Object as IDeviceObject;
        }

        /// <summary>
        /// Whether the generic CiA402 axis can be appended: the selected device is an EtherCAT slave and, with
        /// bRequireAddConnector, offers the "AddConnector" function.
        /// </summary>
        internal static bool CanAppendGenericCiA402Axis(bool bContextMenu, bool bRequireAddConnector)
        {
            IDeviceObject device = GetSelectedDevice();
            if (device == null || device.DeviceIdentification.Type != ETC_SLAVE_TYPE)
            {
                return false;
            }
            return !bRequireAddConnector || (device is IGenericInterfaceExtensionProvider provider && provider.IsFunctionAvailable("AddConnector"));
        }

        /// <summary>
        /// The XML of a parent connector (the form of MotionNodeUtilities.CreateConnector) whose slot takes the
        /// given child device; the child's default name is numbered by nIndex.
        /// </summary>
        internal static string CreateConnector(int nConnectorId, int nHostPath, string stInterface, int nModuleType, int nDeviceType,
            int nChildDeviceType, Version childVersion, string stChildDeviceId, int nIndex)
        {
            return "<Connector connectorId=\"" + nConnectorId + "\" explicit=\"false\" hostpath=\"" + nHostPath + "\" interface=\"" + stInterface
                + "\" moduleType=\"" + nModuleType + "\" role=\"parent\" initialStatusFlag=\"241\" >\r\n"
                + "  <Slot count=\"1\" allowEmpty=\"false\">\r\n"
                + "    <DeviceType deviceType=\"" + nChildDeviceType + "\" deviceId=\"" + stChildDeviceId + "\" version=\"" + childVersion
                + "\" parentDeviceType=\"" + nDeviceType + "\" name=\"Axis_" + nIndex + "\" />\r\n"
                + "  </Slot>\r\n</Connector>\r\n";
        }

        /// <summary>
        /// Adds the connector (its XML, as MotionNodeUtilities.CreateConnector writes it) through the device's
        /// "AddConnector" function, at the first free connector id from nConnectorId on. False where the
        /// device has no such function or the function gives no answer.
        /// </summary>
        internal static bool AddConnector(IDeviceObject devObj, string stConnectorXml, int nConnectorId)
        {
            var provider = devObj as IGenericInterfaceExtensionProvider;
            if (provider == null || !provider.IsFunctionAvailable("AddConnector"))
            {
                return false;
            }

            var input = new XmlDocument();
            input.LoadXml(string.Format("<doc><value>{0}</value>{1}</doc>", XmlConvert.ToString(nConnectorId), stConnectorXml));
            return provider.CallFunction("AddConnector", input) != null;
        }
    }
}
