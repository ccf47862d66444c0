using System;
using System.Globalization;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter
{
    /// <summary>
    /// The custom items of the device description of a soft plc parameter device (an axis or an
    /// axis group below the motion controller): its connector carries the item
    /// SoftPlcParameterDevice, e.g. &lt;SoftPlcParameterDevice deviceType="AxisGroup"
    /// defaultBaseIndex="16#5200"/&gt;, and the stored parameter values (LesParameterValues).
    /// </summary>
    internal class DevDescCustomItemsSoftPlcParameterDevice
    {
        internal const string CustomItemSoftPlcParameterDevice = "SoftPlcParameterDevice";

        public SoftPlcParameterDevice.DeviceTypeDef DeviceType { get; private set; } = SoftPlcParameterDevice.DeviceTypeDef.AxisRef;

        /// <summary>
        /// Base index the device description gives; -1 without one (the controller then hands out
        /// the next free one of the device type's range).
        /// </summary>
        public int DefaultBaseIndex { get; private set; } = -1;

        /// <summary>
        /// Reads the item of the device; a device without it keeps the values of an axis.
        /// </summary>
        public void Read(IDeviceObject device)
        {
            IConnector connector = GetSoftPlcParameterConnector(device);
            ICustomItem item = connector == null ? null : FindItem(connector, CustomItemSoftPlcParameterDevice);
            if (item != null && !string.IsNullOrEmpty(item.Data))
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(item.Data)))
                {
                    if (reader.MoveToContent() == XmlNodeType.Element)
                    {
                        SoftPlcParameterDevice.DeviceTypeDef deviceType;
                        if (Enum.TryParse(reader.GetAttribute("deviceType"), true, out deviceType))
                            DeviceType = deviceType;
                        string baseIndex = reader.GetAttribute("defaultBaseIndex");
                        int value;
                        if (baseIndex != null && (baseIndex.StartsWith("16#", StringComparison.Ordinal)
                                ? int.TryParse(baseIndex.Substring(3), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)
                                : int.TryParse(baseIndex, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)))
                            DefaultBaseIndex = value;
                    }
                }
            }
        }

        /// <summary>
        /// Whether the device is a soft plc parameter device (a connector has the item).
        /// </summary>
        public static bool IsSoftPlcParameterDeviceNode(IDeviceObject deviceObject)
        {
            return GetSoftPlcParameterConnector(deviceObject) != null;
        }

        /// <summary>
        /// The first connector of the device with the item; null when none has it.
        /// </summary>
        public static IConnector GetSoftPlcParameterConnector(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
                return null;
            foreach (IConnector connector in deviceObject.Connectors)
            {
                if (FindItem(connector, CustomItemSoftPlcParameterDevice) != null)
                    return connector;
            }
            return null;
        }

        /// <summary>
        /// The stored parameter values of the device; null when none are stored.
        /// </summary>
        public static ICustomItem GetCustomItemParameterSetValues(IDeviceObject deviceObject)
        {
            IConnector connector = GetSoftPlcParameterConnector(deviceObject);
            return connector == null ? null : FindItem(connector, SoftPlcParamHelper.CustomItemLesParameterValueSection);
        }

        private static ICustomItem FindItem(IConnector connector, string name)
        {
            foreach (ICustomItem item in connector.CustomItems)
            {
                if (item.Name == name)
                    return item;
            }
            return null;
        }
    }
}
