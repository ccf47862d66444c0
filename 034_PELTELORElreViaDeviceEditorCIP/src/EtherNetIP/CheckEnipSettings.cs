/*
 * Validates EtherNet/IP scanner and local adapter configurations and collects each problem found
 * as an EnipErrors entry in one list that both public entry points share. CheckErrors and
 * CheckAndShowErrors walk the given device guids. For each visible generic scanner they run
 * CheckAllSlaves, which runs CheckAdapter, CheckSubnet and CheckConnections for every used adapter
 * connector, while each local adapter gets the duplicate connection tag check. Errors accumulate
 * across calls until Clear resets both the list and the shown counter. CheckAndShowErrors posts
 * new errors to the message storage after each device through ShowErrors, which uses that counter
 * so no stored error is posted twice.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
using PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// This class checks the parameters of the EtherNetIp Master and slave.
    /// It holds the errors and displays them in the message dialog.
    /// </summary>
	public class CheckEnipSettings
    {
        /// <summary>
        /// Id of the scanner host parameter whose sub element named by ShowCycleTimeConflicts
        /// switches the warning about RPI conflicting with the task cycle time on or off.
        /// </summary>
        private const long ControllerPropertyId = 4;
        private const string ShowCycleTimeConflicts = "ShowCycleTimeConflicts";
        /// <summary>
        /// Compared against DeviceIdentification.Type to pick the check: 100 selects
        /// CheckAllSlaves, 101 marks the adapters checked beneath a scanner, and 120 selects the
        /// local adapter check.
        /// </summary>
        private const int DeviceTypeGenericScanner = 100;
        private const int DeviceTypeAdapter = 101;
        private const int DeviceTypeLocalAdapter = 120;

        /// <summary>
        /// Holds every error found by all checks since the last Clear, in insertion order, so
        /// _shownErrorCount works as an index into this list.
        /// </summary>
        List<EnipErrors> _liGenericErrors = new List<EnipErrors>();

        /// <summary>
        /// Number of stored errors that have already been posted to the message storage.
        /// </summary>
        private int _shownErrorCount = 0;

        /// <summary>
        /// Builds a new list on each get by wrapping every stored error in an EnipMessage, so
        /// changing the returned list leaves the stored errors untouched.
        /// </summary>
        public List<EnipMessage> Errors
        {
            get
            {
                List<EnipMessage> errors = new List<EnipMessage>();
                errors.AddRange(_liGenericErrors.Select(error => new EnipMessage(error)));
                return errors;
            }
        }

        /// <summary>
        /// Resetting the counter matters: if it kept its old value, ShowErrors would skip that many
        /// errors of the next run.
        /// </summary>
        public void Clear()
        {
            _liGenericErrors.Clear();
            _liGenericErrors = new List<EnipErrors>();
            _shownErrorCount = 0;
        }

        /// <summary>
        /// Checks all Slaves beneath the given Scanner device.
        /// </summary>
        /// <param name="scannerDevice"></param>
        private void CheckAllSlaves(IDeviceObject scannerDevice)
        {
            // A negative handle means the scanner belongs to no open project, so nothing is
            // checked and no error is added.
            int iProjectHandle = scannerDevice.MetaObject.ProjectHandle;
            if (iProjectHandle < 0)
            {
                return;
            }

            // Maps each upper-cased adapter IP address to the guids of the adapters using it;
            // CheckAdapter fills it and the loop after the adapter scan evaluates it.
            Dictionary<string, List<Guid>> dtIPs = new Dictionary<string, List<Guid>>();

            // Cycle time warnings stay on unless the scanner connector carries the controller
            // parameter with a ShowCycleTimeConflicts element, whose IEC value is then converted
            // to a bool; a missing converter or a null result also falls back to true.
            bool showCycleTimeWarnings = true;
            IParameter param = EtherNetIPHelper.GetScannerConnector(scannerDevice)?.HostParameterSet.GetParameter(ControllerPropertyId);
            if (param != null && param.SubElements.Contains(ShowCycleTimeConflicts))
            {
                showCycleTimeWarnings = APEnvironment.LanguageModelMgr.GetConverterFromIEC()?.GetBoolean(param.SubElements[ShowCycleTimeConflicts].Value) ?? true;
            }

            // Only direct sub objects whose device type is the adapter type are checked; other
            // children and guids that resolve to no device object are skipped.
            foreach (Guid guid in scannerDevice.MetaObject.SubObjectGuids)
            {
                IDeviceObject slaveDevice = CIPHelper.GetCurrentDeviceObject(iProjectHandle, guid);

                if (slaveDevice != null && slaveDevice.DeviceIdentification.Type == DeviceTypeAdapter)
                {
                    CheckAdapter(scannerDevice, slaveDevice, dtIPs, showCycleTimeWarnings);
                }
            }
            // Each address used by two or more adapters yields one DUPLICATE_IP error per adapter
            // guid, so two adapters sharing an address give two errors, each naming that address.
            foreach (KeyValuePair<string, List<Guid>> pair in dtIPs)
            {
                if (pair.Value.Count > 1)
                {
                    string IP = pair.Key;
                    foreach (Guid guid in pair.Value)
                    {
                        _liGenericErrors.Add(new EnipErrors(EnipErrors.EnipErrorType.DUPLICATE_IP, guid, new string[] { IP }));
                    }
                }
            }
        }

        /// <summary>
        /// The function checks all connections of one adapter
        /// </summary>
        /// <param name="scannerDevice"></param>
        /// <param name="enipDevice"></param>
        /// <param name="connector"></param>
        /// <param name="showCycleTimeWarnings">Defines whether there is shown a warning if a rpi conflicts with the task cycle time</param>
        private void CheckConnections(IDeviceObject scannerDevice, EthernetIPDevice enipDevice, IConnector10 connector, bool showCycleTimeWarnings)
        {
            // Errors from this method are reported against the device that owns the connector, not
            // against the scanner.
            IDeviceObject deviceObject = connector.GetDeviceObject();
            // Holds the string form of every connection path seen on this connector so far, so
            // repeated paths are detected within one connector only.
            HashSet<string> paths = new HashSet<string>();

            foreach (EthernetIpConnection connection in enipDevice.ReadAllConnectionsFromConfig(connector))
            {
                // With warnings enabled, an RPI that Helper.CheckRPI rejects for the scanner
                // yields an RPI error carrying the connection name, the RPI value and the bus task
                // cycle time in milliseconds.
                uint rpi = connection.Rpi;
                if (showCycleTimeWarnings && !Helper.CheckRPI(rpi, scannerDevice as IDeviceObject2))
                {
                    _liGenericErrors.Add(new EnipErrors(EnipErrors.EnipErrorType.RPI, deviceObject.MetaObject.ObjectGuid, new string[] { connection.ConnectionName, rpi.ToString(), CIPHelper.GetBusTaskCycleTimeInMs(scannerDevice as IDeviceObject2).ToString() }));
                }

                RealTimeFormatType toRtf = connection.OtRealTimeFormat;
                RealTimeFormatType otRtf = connection.ToRealTimeFormat;

                // A HEARTBEAT real time format together with a nonzero data size yields a
                // HEARTBEAT error; OtRealTimeFormat is paired with OtSize and ToRealTimeFormat
                // with ToSize.
                if ((toRtf == RealTimeFormatType.HEARTBEAT && connection.OtSize > 0) || (otRtf == RealTimeFormatType.HEARTBEAT && connection.ToSize > 0))
                {
                    _liGenericErrors.Add(new EnipErrors(EnipErrors.EnipErrorType.HEARTBEAT, deviceObject.MetaObject.ObjectGuid, new string[] { connection.ConnectionName }));
                }

                // The error is raised for the second and each later occurrence of a path, so three
                // equal paths on one connector give two errors.
                if (paths.Contains(connection.ConnectionPath.ToString()))
                {
                    _liGenericErrors.Add(new EnipErrors(EnipErrors.EnipErrorType.DUPLICATE_CONNECTION_PATH, deviceObject.MetaObject.ObjectGuid, new string[] { connection.ConnectionPath.ToString() }));
                }
                paths.Add(connection.ConnectionPath.ToString());
            }
        }

        /// <summary>
        /// This method checks the networks of the given EIP device and the Scanner module and add message when the
        /// corresponding IP address are not in the same subnet.
        /// </summary>
        /// <param name="connector"></param>
        private void CheckSubnet(IConnector connector)
        {
            // Any failure while resolving the scanner or building the addresses is swallowed, for
            // example an IP string that cannot be converted, so the subnet check is then skipped
            // for this connector without an error.
            try
            {
                IDeviceObject device = connector.GetDeviceObject();
                IDeviceObject scannerDevice = EtherNetIPHelper.GetScannerDevice(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
                EthernetIPDevice enipDevice = new EthernetIPDevice(connector);
                // The address and mask come from the scanner found for this device, while the
                // adapter address comes from the connector's configuration string.
                System.Net.IPAddress scannerIP = new System.Net.IPAddress(EtherNetIPHelper.GetIpAddress(scannerDevice.MetaObject.ProjectHandle, scannerDevice.MetaObject.ObjectGuid));
                System.Net.IPAddress sMask = new System.Net.IPAddress(EtherNetIPHelper.GetSubnetMask(scannerDevice.MetaObject.ProjectHandle, scannerDevice.MetaObject.ObjectGuid));

                byte[] enipByteArray = CIPHelper.ConvertStringToByteArray(enipDevice.GetIP());
                System.Net.IPAddress eIP = new System.Net.IPAddress(enipByteArray);

                if (!eIP.IsInSameSubnet(scannerIP, sMask))
                {
                    _liGenericErrors.Add(new EnipErrors(EnipErrors.EnipErrorType.DIFFERENT_SUBNET, device.MetaObject.ObjectGuid, new string[] { eIP.ToString(), scannerIP.ToString() }));
                }
            }
            catch { }
        }

        /// <summary>
        /// Checks every used connector of one remote adapter for its subnet and its connections,
        /// and records the connector's IP in dtIPs so CheckAllSlaves can find addresses shared by
        /// several adapters; unused connectors are ignored entirely.
        /// </summary>
        private void CheckAdapter(IDeviceObject scannerDevice, IDeviceObject adapter, Dictionary<string, List<Guid>> dtIPs, bool showCycleTimeWarnings)
        {
            foreach (IConnector10 connector in adapter.Connectors)
            {
                if (EtherNetIPHelper.CheckChildConnectorUsed(connector))
                {
                    EthernetIPDevice enipDevice = new EthernetIPDevice(connector);
                    CheckSubnet(connector);
                    CheckConnections(scannerDevice, enipDevice, connector, showCycleTimeWarnings);
                    // The address is upper-cased before it is used as a key, so strings that
                    // differ only in letter case count as one address.
                    string IP = enipDevice.GetIP().ToUpperInvariant();
                    if (!dtIPs.ContainsKey(IP))
                    {
                        dtIPs[IP] = new List<Guid>();
                    }
                    dtIPs[IP].Add(adapter.MetaObject.ObjectGuid);
                }
            }
        }

        /// <summary>
        /// This method checks the Local adapter configuration for duplicated names.
        /// 
        /// </summary>
        /// <param name="adapterDevice"></param>
        private void CheckAdapter(IDeviceObject adapterDevice)
        {
            int iProjectHandle = adapterDevice.MetaObject.ProjectHandle;
            if (iProjectHandle < 0)
            {
                return;
            }

            // Maps each lower-cased, non-empty connection tag to one guid entry per occurrence;
            // every entry is this adapter's guid, so a count above one means a tag repeated within
            // this adapter.
            Dictionary<string, List<Guid>> dtCNplacenames = new Dictionary<string, List<Guid>>();
            // The device is read again by guid and its type checked, so only a local adapter gets
            // past this point.
            IDeviceObject DevObj = CIPHelper.GetCurrentDeviceObject(iProjectHandle, adapterDevice.MetaObject.ObjectGuid);

            if (DevObj == null || DevObj.DeviceIdentification.Type != DeviceTypeLocalAdapter)
            {
                return;
            }

            IConnector10 connector = EtherNetIPHelper.GetLocalAdapterConnector(DevObj);
            if (connector == null)
            {
                return;
            }

            LocalAdapterModel localAdapterModel = new LocalAdapterModel();
            localAdapterModel.LoadData(connector);
            foreach (var connection in localAdapterModel.CommunicationModule.Connections)
            {
                // Tags are compared without regard to case; for example Out1 and OUT1 both become
                // out1 and count as a duplicate.
                string strConnectionName = connection.ConnectionTag.ToLowerInvariant();
                if (!string.IsNullOrEmpty(strConnectionName))
                {
                    if (!dtCNplacenames.ContainsKey(strConnectionName))
                    {
                        dtCNplacenames[strConnectionName] = new List<Guid>();
                    }
                    dtCNplacenames[strConnectionName].Add(adapterDevice.MetaObject.ObjectGuid);
                }
            }

            // Each repeated tag yields a single DUPLICATE_CONNECTIONTAG error, however often it
            // occurs.
            foreach (var pair in dtCNplacenames)
            {
                if (pair.Value.Count > 1)
                {
                    string strConnectionName = pair.Key;
                    _liGenericErrors.Add(new EnipErrors(EnipErrors.EnipErrorType.DUPLICATE_CONNECTIONTAG, pair.Value[0], new string[] { strConnectionName }));
                }
            }
        }

        /// <summary>
        /// The method checks a list of Devices for EIP devices. If an EIP device is found the settings of
        /// the devices will be checked for conflicting failures. Messages will be shown.
        /// </summary>
        /// <param name="masterGuids"></param>
        public void CheckAndShowErrors(ICollection<Guid> masterGuids)
        {
            // Earlier messages of this category are removed from the storage, but the stored
            // errors are not cleared; errors kept from earlier calls are not posted again because
            // _shownErrorCount already covers them.
            APEnvironment.MessageStorage.ClearMessages(EnipMessageCategory.Instance);
            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (iProjectHandle < 0)
            {
                return;
            }
            foreach (Guid guid in masterGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guid);
                // Only device objects that are not IHiddenObject types and that no registered
                // adorner hides are opened and checked.
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType) && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, guid);
                    if (mo != null)
                    {
                        IDeviceObject deviceObject = CIPHelper.GetDeviceObject(mo);
                        if (deviceObject != null && deviceObject.DeviceIdentification.Type == DeviceTypeGenericScanner)
                        {
                            CheckAllSlaves(deviceObject);
                            // ShowErrors posts only the errors added since the last post.
                            ShowErrors();
                        }
                        else if (deviceObject != null && deviceObject.DeviceIdentification.Type == DeviceTypeLocalAdapter)
                        {
                            CheckAdapter(deviceObject);
                            ShowErrors();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The method checks a list of Devices for EIP devices. If an EIP device is found the settings of
        /// the devices will be checked for conflicting failures without show message.
        /// </summary>
        /// <param name="masterGuids"></param>
        public void CheckErrors(ICollection<Guid> masterGuids)
        {
            // Runs the same selection and checks as CheckAndShowErrors but only fills the error
            // list; messages are neither cleared nor posted and _shownErrorCount stays unchanged,
            // so the next ShowErrors call will also post these errors.
            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (iProjectHandle < 0)
            {
                return;
            }
            foreach (Guid guid in masterGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guid);
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType) && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, guid);
                    if (mo != null)
                    {
                        IDeviceObject deviceObject = CIPHelper.GetDeviceObject(mo);
                        if (deviceObject != null && deviceObject.DeviceIdentification.Type == DeviceTypeGenericScanner)
                        {
                            CheckAllSlaves(deviceObject);
                        }
                        else if (deviceObject != null && deviceObject.DeviceIdentification.Type == DeviceTypeLocalAdapter)
                        {
                            CheckAdapter(deviceObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Posts only the errors past _shownErrorCount and then advances the counter; with 3
        /// already shown and 5 stored, errors 4 and 5 are posted and the counter becomes 5.
        /// </summary>
        private void ShowErrors()
        {
            List<EnipMessage> errors = Errors;
            errors.Skip(_shownErrorCount).ToList().ForEach(error => APEnvironment.MessageStorage.AddMessage(EnipMessageCategory.Instance, error));
            _shownErrorCount = errors.Count;
        }
    }
}
