/*
 * Ties the CAN bus configurator editor to connectors and converts baud rates. The factory's
 * GetMatch accepts a connector only when it is a parent connector of the CAN bus module type and
 * its parent device also carries a child connector of the gateway module type. Create then hands
 * back a fresh ESDCANbusConfiguratorBase. Converter maps kbit/s baud rates between int and string,
 * and to a byte code.
 */
using System;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using IxteVo;

namespace IxteVo
{
    [TypeGuid("{F91B2C0E-F7A9-4D10-9132-6339BCFA6004}")]

    public class Factory : IConnectorEditorFactory
    {
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // All three arguments are ignored. Each call returns a new editor whose ConnectorId is
            // still 0.
            return new ESDCANbusConfiguratorBase();
        }

        public int GetMatch(IDeviceObject deviceObject, PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
            int CANbusModuleType = connector.ModuleType;
          
            var deviceManagerInfo = APEnvironment.DeviceMgr.GetParent(connector);

            IMetaObject mtoEthercatMaster = null;
            IDeviceObject2 deviceObject2 = null;
            IConnectorCollection connectorIList = null;

            //// get the parent object of the connector
            if (deviceManagerInfo != null)
            {
                // deviceObject must not be null, because its MetaObject supplies the project
                // handle for the lookup.
                mtoEthercatMaster = APEnvironment.ObjectMgr.GetObjectToRead(deviceObject.MetaObject.ProjectHandle, deviceManagerInfo.ObjectGuid);
            }
            if (mtoEthercatMaster != null)
            {
                deviceObject2 = mtoEthercatMaster.Object as IDeviceObject2;
            }
            if (deviceObject2 != null)
            {
                connectorIList = deviceObject2.Connectors;
            }

            bool foundModuleType = false;

            //// search for possible GateWay device on the same connector

            if (connectorIList != null)
            {
                foreach (IConnector iConnector in connectorIList)
                {
                    if ((iConnector.ModuleType == Constants.ESDGateway_TYPE) && (iConnector.ConnectorRole == ConnectorRole.Child))
                    {
                        foundModuleType = true;
                        break;
                    }
                    else
                    {
                        // Reached only before a match, because a match breaks the loop. The flag
                        // is therefore true exactly when any connector qualifies.
                        foundModuleType = false;
                    }
                }
            }

            //// return value
            if ((CANbusModuleType == Constants.CANbus_TYPE) && (connector.ConnectorRole == ConnectorRole.Parent) && foundModuleType)
            {
                // Returned only when all three conditions hold. For example, a CAN bus parent
                // connector whose parent device has no gateway child gets -1.
                return 100;
            }
            else
            {
                return -1;
            }
        }

    }

    public static class Converter
    {
        public static string ConvertBaudrateIntToString(int BaudrateInt)
        {
            // The nine listed rates map to their decimal text. Any other value, for example 300,
            // yields "500" rather than an error.
            switch (BaudrateInt)
            {
                case 10:
                    return "10";
                case 20:
                    return "20";
                case 50:
                    return "50";
                case 100:
                    return "100";
                case 125:
                    return "125";
                case 250:
                    return "250";
                case 500:
                    return "500";
                case 800:
                    return "800";
                case 1000:
                    return "1000";
                default:
                    return "500";
            }

        }

        public static int ConvertBaudrateStringToInt(String BaudrateString)
        {
            // Inverse of ConvertBaudrateIntToString. Any unlisted string, including null, yields
            // 500, so 300 converted to text and back becomes 500.
            switch (BaudrateString)
            {
                case "10":
                    return 10;
                case "20":
                    return 20;
                case "50":
                    return 50;
                case "100":
                    return 100;
                case "125":
                    return 125;
                case "250":
                    return 250;
                case "500":
                    return 500;
                case "800":
                    return 800;
                case "1000":
                    return 1000;
                default:
                    return 500;
            }

        }

        public static byte GetBaudrateFromKbits(int BaudrateKbits)
        {
            // Codes run from 0 for 1000 down to 8 for 10, in falling rate order. Unlike the two
            // converters above, an unlisted rate throws.
            switch (BaudrateKbits)
            {
                case 10:    return 8 ;
                case 20:    return 7 ;
                case 50:    return 6 ;
                case 100:   return 5 ;
                case 125:   return 4 ;
                case 250:   return 3 ;
                case 500:   return 2 ;
                case 800:   return 1 ;
                case 1000:  return 0 ;
                default: throw new Exception("Unknown Baudrate");
            }

        }

    }

}
