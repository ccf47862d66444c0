/*
 * Validates EtherCAT master configuration and posts warnings and errors for the device. The static
 * CheckData reads the master's settings from its connectors' host parameters, clears the host's
 * earlier messages, and then checks sync mode, fixed physical addresses, alias and FSoE addresses,
 * bus cycle time against task time, and source MAC settings for one or two adapters. The instance
 * CheckData finds every visible EtherCAT master under the active application's host and runs that
 * check on each. The object-manager handlers re-run module, data and safety checks when objects
 * are about to change or have changed. AddMessage and ClearMessages send messages to
 * device-manager storage keyed by the I/O application that GetIoApplication resolves, or to the
 * global EtherCAT message category otherwise.
 */
using System;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.IEC61131_3;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class ETCNotification : IETCNotification4, ISystemInstanceRequiresInitialization
    {
        public static void CheckData(IDeviceObject masterdevice)
        {
            // Anything other than an EtherCAT master, including null, is ignored without clearing
            // or adding messages.
            if (masterdevice != null && masterdevice.DeviceIdentification.Type == (int)ETCDeviceType.EtherCATMaster)
            {
                //get the EtherCAT master parameters
                uint iFirstHalfMacAddress = 0;
                uint iSecondMacAddHalfMacAddress = 0;
                bool bSourceMacID = false;
                string sNetworkName = string.Empty;
                bool bSourceMacIDSecondAd = false;
                bool bSecondSourceMacIDAd = false;
                bool bAutoconfig = false;
                bool bFixedAddressesSupport = false;
                long iTaskTime = 0;
                string sSecondAdpaterNetworkName = string.Empty;
                MacAddress MacSecondAddress = new MacAddress();
                // Clearing first means the messages left afterwards come only from this run; later
                // steps only add to the list.
                ClearMessages(masterdevice.MetaObject.ObjectGuid);

                // get the values
                foreach (IConnector c in masterdevice.Connectors)
                {
                    // Only connectors with ModuleType 64 that have host parameters supply the
                    // master settings. If several connectors qualify, the last one read wins for
                    // each value.
                    if (c.ModuleType == 64 && c.HostParameterSet.Count > 0)
                    {
                        if (c.HostParameterSet.Contains((long)ETCConstants.ETC_AUTOCONFIG))
                        {
                            string sValue = c.HostParameterSet.GetParameter((long)ETCConstants.ETC_AUTOCONFIG).Value;
                            if (!string.IsNullOrEmpty(sValue))
                            {
                                int i;
                                // A value that does not parse leaves i at 0, so autoconfig counts
                                // as off.
                                int.TryParse(sValue, out i);
                                bAutoconfig = (i != 0);
                            }
                        }
                        if (c.HostParameterSet.Contains((long)ETCConstants.ETC_MASTER_CYCLETIME))
                        {
                            // A missing or non-numeric value leaves iTaskTime at 0. The cycle-time
                            // check below then flags any positive bus cycle time, because it is
                            // greater than 0.
                            long.TryParse(c.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_CYCLETIME).Value, out iTaskTime);
                        }

                        if (c.HostParameterSet.Contains((long)ETCConstants.ETC_MACADR1))
                        {
							string sValue = c.HostParameterSet.GetParameter((long)ETCConstants.ETC_MACADR1).Value; ;
                            if (sValue != null && sValue!="")
                                uint.TryParse(sValue, out iFirstHalfMacAddress);
                        }
                        if (c.HostParameterSet.Contains((long)ETCConstants.ETC_MACADR2))
                        {
							string sValue = c.HostParameterSet.GetParameter((long)ETCConstants.ETC_MACADR2).Value;
                            if (sValue != null && sValue!="")
                                uint.TryParse(sValue, out iSecondMacAddHalfMacAddress);
                        }
                        if (c.HostParameterSet.Contains((long)ETCConstants.ETC_MASTER_NETWORKNAME))
                        {
                            string s = c.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_NETWORKNAME).Value;
                            // Double and single quotes are stripped, so a value such as "eth0" is
                            // stored as eth0.
                            if (!string.IsNullOrEmpty(s))
                                sNetworkName = s.Replace("\"", "").Replace("'", "");
                        }
                        if (c.HostParameterSet.Contains((long)ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME))
                        {
                            string s = c.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME).Value;
                            if (!string.IsNullOrEmpty(s))
                                bool.TryParse(s, out bSourceMacID);
                        }
                        if (c.HostParameterSet.Contains((long)ETCConstants.ETC_MASTER_SYNCMODE))
                        {
                            IParameter parameter = c.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SYNCMODE);
                            if (!string.IsNullOrEmpty(parameter.Value))
                            {
                                uint ui;
                                uint.TryParse(parameter.Value, out ui);
                                // Sync mode value 2 is flagged only when
                                // ETCHelper.CheckExternalSyncMode rejects this connector. The
                                // result is a warning, not an error.
                                if (ui == 2 && !ETCHelper.CheckExternalSyncMode(c as IIoProvider))
                                {
                                    string s = Strings.ErrorNoExternalSync;
                                    s = masterdevice.DeviceInfo.Name + " : " + s;
                                    EtherCATMessage message = new EtherCATMessage(s, Severity.Warning, masterdevice.MetaObject.ObjectGuid, 0);
                                    AddMessage(masterdevice.MetaObject.ObjectGuid, message);
                                }
                            }
                        }
                        IParameter p2 = c.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SUPPORTFIXEDADDRESSES);
                        // When the parameter is absent, p2 is null and TryParse sets false. This
                        // assignment runs for every qualifying connector, so the last one decides.
                        bool.TryParse(p2?.Value, out bFixedAddressesSupport);
                    }
                    // Unlike the block above, the second-adapter parameters are read from any
                    // connector, whatever its ModuleType.
                    if (c.HostParameterSet.Contains((long)ETCConstants.ETC_ENABLESECONDADAPTER))
                    {
                        bool.TryParse(c.HostParameterSet.GetParameter((long)ETCConstants.ETC_ENABLESECONDADAPTER).Value, out bSecondSourceMacIDAd);
                        if (bSecondSourceMacIDAd)
                        {
                            if (c.HostParameterSet.Contains((long)ETCConstants.ETC_SECONDMACADR))
                            {
                                string s = c.HostParameterSet.GetParameter((long)ETCConstants.ETC_SECONDMACADR).Value;
                                if (!string.IsNullOrEmpty(s))
                                    MacSecondAddress.SetMacAddress(PrmDataUtil.ConvertStringToArray(s, 6));
                            }
                            if (c.HostParameterSet.Contains((long)ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME))
                            {
                                string s = c.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME).Value;
                                if (!string.IsNullOrEmpty(s))
                                    bool.TryParse(s, out bSourceMacIDSecondAd);
                            }
                            if (c.HostParameterSet.Contains((long)ETCConstants.ETC_MASTER_SECONDNETWORKNAME))
                            {
                                string s = c.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SECONDNETWORKNAME).Value;
                                if (!string.IsNullOrEmpty(s))
                                    sSecondAdpaterNetworkName = s.Replace("'", "").Replace("\"", "");
                            }
                        }
                    }
                }

                // check the FixedPhysicalAdresses
                FixedPhysicalAddresses.CheckPhysicalAdresses(masterdevice.MetaObject.ProjectHandle,
                    masterdevice.MetaObject.ObjectGuid,bAutoconfig,bFixedAddressesSupport);
                // Both address checks run before the cycle-time and MAC checks, so any messages
                // they produce are added before the ones below.
                CheckAliasFSoEAddress(masterdevice.MetaObject.ProjectHandle, masterdevice.MetaObject.ObjectGuid, bAutoconfig);

                // The cycle-time comparison runs only if EtherCATAdaption.SkipTaskCycleTimeChecks
                // is false and the device provides the GetBusTaskCycleTime function.
                if (!EtherCATAdaption.SkipTaskCycleTimeChecks && masterdevice is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)masterdevice).IsFunctionAvailable("GetBusTaskCycleTime")){
                    // compare the tasktime to the cycletime of the EtherCAT master
                    try
                    {
                        XmlDocument xDoc = new XmlDocument();
                        xDoc.AppendChild(xDoc.CreateElement("Input"));
                        // The function takes an empty Input element and returns a document whose
                        // root text must be an integer. Otherwise XmlConvert throws, and the empty
                        // catch skips the whole comparison.
                        long iCycleTime = XmlConvert.ToInt64(((IGenericInterfaceExtensionProvider)masterdevice).CallFunction("GetBusTaskCycleTime", xDoc).DocumentElement.InnerText);
                        bool bCheckTaskTimeFailed = false;
                        // Example: with bus cycle 4000 and task time 10000, this test passes, but
                        // 10000 % 4000 = 2000, so the test below sets the flag. A task time of
                        // 8000 would pass both tests.
                        if (iCycleTime > iTaskTime)
                        {
                            // EtherCAT bus task cycle time is greater than the configured system task time
                            bCheckTaskTimeFailed = true;
                        }

                        // System task time is not a multiple of the EtherCAT bus task cycle time
                        if (!bCheckTaskTimeFailed && iCycleTime != 0 && iTaskTime != 0 && (iTaskTime % iCycleTime) != 0)
                            bCheckTaskTimeFailed = true;

                        // A mismatch produces only a warning prefixed with the device name. Any
                        // exception in this block, including one from the function call, produces
                        // no message.
                        if (bCheckTaskTimeFailed)
                        {
                            string s = Strings.ErrorTaskCycleTime;
                            s = masterdevice.DeviceInfo.Name + " : " + s;
                            EtherCATMessage message = new EtherCATMessage(s, Severity.Warning, masterdevice.MetaObject.ObjectGuid, 0);
                            AddMessage(masterdevice.MetaObject.ObjectGuid, message);
                        }
                    }
                    catch { }
                }
                // An error is posted in two cases. The first is when both MAC halves are 0 and
                // selection by network name is off. The second is when selection by name is on but
                // the name is empty after quotes are stripped. For example, a name of '' becomes
                // empty and triggers the error.
                if ((iFirstHalfMacAddress == 0 && iSecondMacAddHalfMacAddress == 0 && !bSourceMacID)
                    || (bSourceMacID && string.IsNullOrEmpty(sNetworkName)))
                {
                    string sMessage = Strings.ErrorSetSourceMacID;
                    sMessage = masterdevice.DeviceInfo.Name + " : " + sMessage;
                    EtherCATMessage message = new EtherCATMessage(sMessage, Severity.Error, masterdevice.MetaObject.ObjectGuid, 0);
                    AddMessage(masterdevice.MetaObject.ObjectGuid, message);
                }
                // The second adapter is validated only when ETC_ENABLESECONDADAPTER parsed as true
                // on some connector.
                if (bSecondSourceMacIDAd)
                {
                    // This uses the same rule as the first adapter, but reads the MAC from the two
                    // DWords of MacSecondAddress. The message text is the same as for the first
                    // adapter.
                    if (MacSecondAddress.FirstDWord == 0 && MacSecondAddress.SecondDWord == 0 && !bSourceMacIDSecondAd
                    || (bSourceMacIDSecondAd && string.IsNullOrEmpty(sSecondAdpaterNetworkName)))
                    {
                        string sMessage = Strings.ErrorSetSourceMacID;
                        sMessage = masterdevice.DeviceInfo.Name + " : " + sMessage;
                        EtherCATMessage message = new EtherCATMessage(sMessage, Severity.Error, masterdevice.MetaObject.ObjectGuid, 0);
                        AddMessage(masterdevice.MetaObject.ObjectGuid, message);
                    }
                    
                }
            }

          
        }

        /// <summary>
        /// Resolves the application that device messages for a host are filed under. It starts from
        /// the driver's IoApplication and walks up the parent chain to the nearest ancestor that is
        /// an IDeviceApplication. If there is no such ancestor, or the IoApplication object does
        /// not exist, it returns IoApplication itself. It returns Guid.Empty when there is no
        /// primary project, the host stub is not found, or the host is not an IDeviceObject2 with
        /// IDriverInfo5.
        /// </summary>
        internal static Guid GetIoApplication(Guid hostGuid)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                IMetaObjectStub host = GetHostStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, hostGuid);
                if (host != null)
                {
                    IMetaObject hostMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(host.ProjectHandle, host.ObjectGuid);
                    if (hostMetaObject != null && hostMetaObject.Object is IDeviceObject2 deviceObject)
                    {
                        if (deviceObject.DriverInfo is IDriverInfo5 driverInfo)
                        {
                            Guid ioApplication = driverInfo.IoApplication;
                            if (APEnvironment.ObjectMgr.ExistsObject(host.ProjectHandle, ioApplication))
                            {
                                IMetaObjectStub driverNode = APEnvironment.ObjectMgr.GetMetaObjectStub(host.ProjectHandle, ioApplication);
                                // The loop begins at the parent, so IoApplication itself is never
                                // tested as an IDeviceApplication. It ends at the root, whose
                                // ParentObjectGuid is Guid.Empty.
                                while (driverNode != null && driverNode.ParentObjectGuid != Guid.Empty)
                                {
                                    driverNode = APEnvironment.ObjectMgr.GetMetaObjectStub(host.ProjectHandle, driverNode.ParentObjectGuid);
                                    if (typeof(IDeviceApplication).IsAssignableFrom(driverNode.ObjectType))
                                    {
                                        return driverNode.ObjectGuid;
                                    }
                                }
                            }
                            return ioApplication;
                        }
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// With device-manager storage, the message is filed under the resolved I/O application,
        /// the host and TypeGuid. Without it, the message goes to the global EtherCAT category,
        /// with no link to a host.
        /// </summary>
        internal static void AddMessage(Guid hostGuid, IMessage message)
        {
            if (APEnvironment.DeviceMgr is IDeviceManagerMessageStorage)
                (APEnvironment.DeviceMgr as IDeviceManagerMessageStorage).AddMessage(GetIoApplication(hostGuid), hostGuid, TypeGuid, message);
            else
                APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, message);
        }

        /// <summary>
        /// In the fallback branch, the whole EtherCAT category is cleared, not only this host's
        /// messages.
        /// </summary>
        internal static void ClearMessages(Guid hostGuid)
        {
            if (APEnvironment.DeviceMgr is IDeviceManagerMessageStorage)
                (APEnvironment.DeviceMgr as IDeviceManagerMessageStorage).ClearMessages(GetIoApplication(hostGuid), hostGuid, TypeGuid);
            else
                APEnvironment.MessageStorage.ClearMessages(EtherCATMessageCategory.Instance);
        }
        /// <summary>
        /// Checks every EtherCAT master that shares the host of the primary project's active
        /// application. Without a primary project, or if the active application has no host stub,
        /// it does nothing.
        /// </summary>
        public void CheckData()
        {
            int iProjectHandle = -1;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            #region Check the start address of the slaves
            if (iProjectHandle >= 0)
            {
                IMetaObjectStub hostStub = GetHostStub(iProjectHandle, APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
                if (hostStub == null)
                    return;
                // Each object is tested against the same host stub. Objects with no host, or a
                // different host, are skipped before their stub type is inspected.
                foreach (Guid o in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle))
                {
                    IMetaObjectStub moHost = GetHostStub(iProjectHandle, o);

                    // Objects without a host stub are skipped.
                    if (moHost == null || hostStub.ObjectGuid != moHost.ObjectGuid)
                        continue;

                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, o);
                    // Hidden objects are skipped, whether they implement IHiddenObject or any
                    // registered adorner hides them.
                    if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType)
                        && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType)
                        && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
                    {
                        // The flag starts true and is passed by ref. CheckDeviceProperties decides
                        // whether it stays true for the EtherCAT master type.
                        bool isCorrectMasterType = true;
                        ETCHelper.CheckDeviceProperties(mos, ref isCorrectMasterType, (int)ETCDeviceType.EtherCATMaster);
                        if (isCorrectMasterType)
                        {
                            IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, o);
                            if (typeof(IDeviceObject).IsAssignableFrom(obj.Object.GetType()))
                                CheckData((IDeviceObject)obj.Object);
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Runs before a modification with the flag set to true, while the handler below runs
        /// afterwards with false. This lets module and safety checks see the object both before and
        /// after the change.
        /// </summary>
        private void ObjectMgr_ObjectModificationRequested(object sender, ObjectCancelEventArgs e)
        {
            CheckModuleChange(e.ProjectHandle, e.ObjectGuid, true);
            CheckSafetyChange(e.ProjectHandle, e.ObjectGuid, true);
        }

        /// <summary>
        /// This property and SkipProjectStructureChangedEvents share the same field, so setting
        /// either one suppresses OnObjectModified.
        /// </summary>
        internal static bool SkipModifiedEvent
        {
            get { return _bSkipModifiedEvent; }
            set { _bSkipModifiedEvent = value; }
        }
        public bool SkipProjectStructureChangedEvents
        {
            get { return _bSkipModifiedEvent; }
            set { _bSkipModifiedEvent = value; }
        }
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // While the skip flag is set, modifications trigger no checks of any kind.
            if (_bSkipModifiedEvent) return;
            if (APEnvironment.ObjectMgr.ExistsObject(e.ProjectHandle, e.ObjectGuid))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                // A task change can alter the task cycle time compared in CheckData, so every
                // master under the active host is re-checked.
                if (typeof(ITaskObject).IsAssignableFrom(mos.ObjectType))
                {
                    this.CheckData();
                }
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                {
                    bool isCorrectMasterType = true;
                    bool isCorrectSlaveType = true;

                    ETCHelper.CheckDeviceProperties(mos, ref isCorrectMasterType, (int)ETCDeviceType.EtherCATMaster);
                    ETCHelper.CheckDeviceProperties(mos, ref isCorrectSlaveType, (int)ETCDeviceType.EtherCATSlave);
                    // _bCheckData records whether the modified device is an EtherCAT master or
                    // slave. Both type tests start from true.
                    _bCheckData = isCorrectMasterType || isCorrectSlaveType;
                }

                // Order is module check, then the two-argument CheckData, then safety check. All
                // three run for any existing object, not only EtherCAT devices.
                CheckModuleChange(e.ProjectHandle, e.ObjectGuid, false);
                this.CheckData(e.ProjectHandle, e.ObjectGuid);
                CheckSafetyChange(e.ProjectHandle, e.ObjectGuid, false);
            }
        }
    }
}
