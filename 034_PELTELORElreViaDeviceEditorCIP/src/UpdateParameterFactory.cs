/*
 * Takes part in device parameter updates for devices of types 100, 101, 48 and 49.
 * StartUpdateParameters records the device type and, for a child connector of module type 101
 * whose stored device differs in type or id, rebuilds the EtherNet/IP connections and mapping.
 * MergeParameter answers per old parameter based on that recorded type, so StartUpdateParameters
 * must run first.
 */
using System;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{9F5DB46E-3E49-467c-9895-4FA2E0FA6B1C}")]
    public class UpdateParameterFactory : IUpdateDeviceParametersFactory
    {
        /// <summary>
        /// Written in StartUpdateParameters and read in MergeParameter; it is 0 until the first
        /// start call.
        /// </summary>
        int _deviceType;

        #region IUpdateDeviceParametersFactory Members

        /// <summary>
        /// Decides by device type only; the connector is not looked at, and a null device gives
        /// false.
        /// </summary>
        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (deviceObject != null)
            {
                if (deviceObject.DeviceIdentification.Type == 100 ||
                    deviceObject.DeviceIdentification.Type == 101 ||
                    deviceObject.DeviceIdentification.Type == 48 || //DeviceIdentificationData.Types.DN_MASTER_CONNECTOR
                    deviceObject.DeviceIdentification.Type == 49)    //DeviceIdentificationData.Types.DN_MODULE)
                {
                    return true;
                }
            }
            return false;
        }

        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            _deviceType = deviceObject.DeviceIdentification.Type;
            // Other connectors only have the device type recorded.
            if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == 101)
            {
                // Any exception during the rebuild is swallowed, so the update goes on without a
                // rebuilt mapping.
                try
                {
                    IMetaObject currentDeviceMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);

                    if ((currentDeviceMetaObject != null) && (currentDeviceMetaObject.Object is IDeviceObject))
                    {
                        IDeviceObject currentDevice = (currentDeviceMetaObject.Object as IDeviceObject);

                        IDeviceIdentification currentDeviceId = deviceObject.DeviceIdentification;
                        IDeviceIdentification newDeviceId = currentDevice.DeviceIdentification;

                        // currentDeviceId comes from the passed device and newDeviceId from the
                        // stored one; an equal type and an id equal ignoring case mean nothing
                        // changed, so nothing is rebuilt.
                        if (currentDevice.DeviceIdentification.Type == deviceObject.DeviceIdentification.Type &&
                            currentDeviceId.Id.Equals(newDeviceId.Id, StringComparison.OrdinalIgnoreCase))
                        { return; }

                        // Adds the first connection, then builds the mapping from the connections
                        // read back from the connector's config.
                        EthernetIPDevice newDevice = new EthernetIPDevice(connector);
                        newDevice.AddFirstEOConnection();
                        newDevice.CreateConnectionMapping(connector, newDevice.ReadAllConnectionsFromConfig(connector));
                    }
                }
                catch
                {
                }
            }
        }

        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
        }

        /// <summary>
        /// Gives true for ids 2007 and 4 when the recorded type is 100, for id 1 on any device, and
        /// otherwise only when GetAccessRight(false) includes Write; a read-only parameter of id 3
        /// gives false.
        /// </summary>
        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            // keep mapping for Enip scanners
            if (_deviceType == 100) // EIP_SCANNER
            {
                if (oldparam.Id == 2007 || //Connection Mapping
                   oldparam.Id == 4)
                {
                    return true;
                }
            }
            if (oldparam.Id == 1)
                return true;

            return (oldparam.GetAccessRight(false) & AccessRight.Write) == AccessRight.Write;
            // update all Setable (and equal) parameters so that e.g. Enums also get updated
        }

        /// <summary>
        /// Every new parameter is accepted.
        /// </summary>
        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            return true;
        }

        #endregion
    }
}
