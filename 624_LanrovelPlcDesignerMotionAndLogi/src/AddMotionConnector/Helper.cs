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
