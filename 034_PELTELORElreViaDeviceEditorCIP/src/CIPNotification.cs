/*
 * Watches object, project-structure, project-load and compile events for CIP devices and keeps
 * three device buffers that each pick devices by the role and module type of their connectors. A
 * project load of the primary project, or a structure change touching task objects or CIP-typed
 * devices, runs CheckData, which checks EtherNet/IP and DeviceNet settings and shows the errors.
 * Before a compile only the devices of the compiled application are checked: DeviceNet output is
 * kept in _stErrors and published as a language model that GetLanguageModel renders, while
 * EtherNet/IP errors become compile messages. A newly added, non-pasted, uninitialized device of
 * type 49 gets the lowest free address from 0 to 63 and default connections.
 * OnAllSystemInstancesAvailable must run first, since every handler reads the buffers it creates.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.DeviceEditorCIP.Gateways;
using System.Collections.Generic;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// The class is also its own language model provider, so PutLanguageModel(this, ...) in
    /// OnCompile leads back to GetLanguageModel on this same instance, which reads _stErrors and
    /// _applicationGuid.
    /// </summary>
    [TypeGuid("{6772297F-C570-442c-8730-CECD44EB3819}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorCIP.ICIPNotification")]
    public class CIPNotification : ICIPNotification, ILanguageModelProvider, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Stays -1 until a compile runs while a primary project exists, and keeps its last value
        /// when a later compile has none.
        /// </summary>
        int _iProjectHandle = -1;
        /// <summary>
        /// DeviceNet check output of the last compile that found DeviceNet masters; it becomes the
        /// body or global interface text in GetLanguageModel.
        /// </summary>
        string _stErrors = String.Empty;
        /// <summary>
        /// Set only when DeviceNet errors exist, just before PutLanguageModel, and written as the
        /// application-id attribute.
        /// </summary>
        Guid _applicationGuid = Guid.Empty;
        /// <summary>
        /// Fixed id of the error language model; the same value is used for removal in OnCompile
        /// and as the pou or global-interface id, so removal hits what PutLanguageModel produced.
        /// </summary>
        Guid _CIPErrorGuid = new Guid("{57AF691D-B616-470c-90DE-9382E813941A}");

        // <ISystemInstanceRequiresInitialization>
        public void OnAllSystemInstancesAvailable()
        {
            // No matching unsubscription appears here; the structure-change subscription is
            // handled separately per primary project in OnPrimaryProjectSwitched.
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            APEnvironment.LanguageModelMgrEvents.BeforeCompile += new CompileEventHandler(OnCompile);

            APEnvironment.ObjectMgr.ProjectLoadFinished += ObjectMgr_ProjectLoadFinished;
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;

            // Each buffer tracks the guids of devices that satisfy its predicate; the handlers use
            // the counts to skip work when no CIP device is present.
            DeviceNetMasterBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsDeviceNetMaster);
            ScannerBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsScanner);
            RemoteAdapterBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsRemoteAdapter);

            GatewayManager.Initialize();
        }
        /// <summary>
        /// Structure of the primary project whose Changed event is currently subscribed; at most
        /// one is held at a time.
        /// </summary>
        private IProjectStructure _projectStructure;

        /// <summary>
        /// Detaches only when the old project is the one whose structure is held, compared by
        /// handle, then attaches to the new project; a null new project leaves nothing subscribed.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (oldProject != null && _projectStructure != null && oldProject.Handle == _projectStructure.ProjectHandle)
            {
                _projectStructure.Changed -= OnProjectStructureChanged;
                _projectStructure = null;
            }

            if (newProject != null)
            {
                _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
                _projectStructure.Changed += OnProjectStructureChanged;
            }
        }

        /// <summary>
        /// Re-entry guard: a structure change raised while this handler runs, for example by the
        /// work CheckData does, is dropped, not queued.
        /// </summary>
        private bool _inProjectStructureChanged = false;
        private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            // Nothing to check when none of the three buffers, including the local adapter buffer
            // of the adapter notification, holds a device.
            if (!(ScannerBuffer.DeviceGuids.Count > 0 || DeviceNetMasterBuffer.DeviceGuids.Count > 0 || APEnvironment.ENIPAdapterNotification.LocalAdapterBuffer.DeviceGuids.Count > 0)) { return; }
            if (_inProjectStructureChanged) { return; }

            // Only PSChangedEventArgs3 carries a transaction context; cleanup and rollback changes
            // are ignored, and older argument types are always processed.
            PSChangedEventArgs3 e3 = e as PSChangedEventArgs3;
            if (e3 != null && e3.TransactionContext == TransactionContext.Cleanup) { return; }
            if (e3 != null && e3.TransactionContext == TransactionContext.RollBack) { return; }

            try
            {
                _inProjectStructureChanged = true;
                bool gatewayCheckRequired = false;
                foreach (IPSChange change in e.Changes)
                {

                    // Adding, setting or removing a task object requires a check, but only once
                    // the project has finished loading, because the load-finished handler runs
                    // CheckData once for the whole project.
                    if ((change.Action == PSChangeAction.Add || change.Action == PSChangeAction.ObjectSet || change.Action == PSChangeAction.Remove) && typeof(ITaskObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                    {
                        if (!CIPHelper.ProjectLoadFinished) { continue; }
                        gatewayCheckRequired = true;
                        continue;
                    }
                    // Only added or replaced devices are examined; removing a device does not by
                    // itself trigger a check.
                    if (change.Action == PSChangeAction.Add || change.Action == PSChangeAction.ObjectSet)
                    {
                        if (typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                        {
                            int iProjektHandle = change.AffectedNode.ProjectHandle;
                            Guid guiDevice = change.AffectedNode.ObjectGuid;
                            IMetaObjectStub IDeviceMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjektHandle, guiDevice);
                            // A device counts when CIPHelper reports any CIP device type other
                            // than NONE for its meta object stub.
                            CipDeviceType gatewayType = CIPHelper.GetCipDeviceType(IDeviceMetaObject);
                            if (gatewayType != CipDeviceType.NONE)
                            {
                                gatewayCheckRequired = true;
                            }
                        }
                    }
                }
                // CheckData runs at most once per event, however many changes qualified.
                if (gatewayCheckRequired)
                {
                    CheckData();
                }
            }
            finally
            {
                // Reset in finally so an exception in CheckData does not leave the handler blocked
                // for good.
                _inProjectStructureChanged = false;
            }
        }

        public IDeviceManagerBuffer DeviceNetMasterBuffer { get; private set; }
        public IDeviceManagerBuffer ScannerBuffer { get; private set; }
        public IDeviceManagerBuffer RemoteAdapterBuffer { get; private set; }
        /// <summary>
        /// Buffer predicates: a device matches when it has at least one connector of the given
        /// module type in the given role; masters and scanners look for provider connectors, remote
        /// adapters for a client connector.
        /// </summary>
        static bool IsDeviceNetMaster(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors(48, ConnectorRole.provider).Count > 0;
        }

        static bool IsScanner(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors(100, ConnectorRole.provider).Count > 0;
        }

        static bool IsRemoteAdapter(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors(101, ConnectorRole.client).Count > 0;
        }

        /// <summary>
        /// Only device objects are handled; for a device of type 49 the first connector of module
        /// type 49 is searched, and parameter 16 on it, which SetDNDefaults adds as INITIALIZED,
        /// marks a device that was already set up.
        /// </summary>
        void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub objS = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Non-device objects return here, before the object is read.
            if (!typeof(IDeviceObject).IsAssignableFrom(objS.ObjectType)) { return; }

            IDeviceObject device = CIPHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid));

            IConnector FirstConnector = null;
            bool bInitialized = false;
            if (device == null) { return; }
            foreach (IConnector connector in device.Connectors)
            {
                if (device.DeviceIdentification.Type == 49 &&
                    connector.ModuleType == 49)
                {
                    FirstConnector = connector;
                    break;
                }
            }
            if ((FirstConnector != null) && (FirstConnector.HostParameterSet != null) && (FirstConnector.HostParameterSet.Contains(16)))
            {
                bInitialized = true;
            }
            // Pasted objects keep their copied settings; otherwise the address is assigned first
            // and the defaults second, each opening and saving the object on its own.
            if (device.DeviceIdentification.Type == 49 &&
                e as ObjectAddedEventArgs != null && (e as ObjectAddedEventArgs).PastedObject == null && !bInitialized)
            {
                CalcNewDeviceNetAddress(device);
                SetDNDefaults(e.ProjectHandle, e.ObjectGuid);
            }
        }

        /// <summary>
        /// Loads of projects other than the primary one are ignored.
        /// </summary>
        void ObjectMgr_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            if ((APEnvironment.Engine.Projects.PrimaryProject == null) ||
                (e.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle))
            {
                return;
            }
            CheckData();
        }

        /// <summary>
        /// Checks every device in each non-empty buffer, not only those of one application, with a
        /// fresh checker per buffer that is cleared after its errors are shown.
        /// </summary>
        private void CheckData()
        {
            if (ScannerBuffer.DeviceGuids.Count > 0)
            {
                CheckEnipSettings check = new CheckEnipSettings();
                check.CheckAndShowErrors(ScannerBuffer.DeviceGuids);
                check.Clear();
            }
            if (APEnvironment.ENIPAdapterNotification.LocalAdapterBuffer.DeviceGuids.Count > 0)
            {
                CheckEnipSettings check = new CheckEnipSettings();
                check.CheckAndShowErrors(APEnvironment.ENIPAdapterNotification.LocalAdapterBuffer.DeviceGuids);
                check.Clear();
            }
            if (DeviceNetMasterBuffer.DeviceGuids.Count > 0)
            {
                CheckDeviceNetSettings check = new CheckDeviceNetSettings();
                check.CheckAndShowErrors(DeviceNetMasterBuffer.DeviceGuids);
                check.Clear();
            }
        }

        /// <summary>
        /// Runs before each compile; the three lists hold only the devices that belong to the
        /// application being compiled.
        /// </summary>
        void OnCompile(object sender, CompileEventArgs e)
        {
            BeforeCompileEventArgs beforeCompileArgs = e as BeforeCompileEventArgs;

            // get all CIP relevant devices contained in the current application
            List<Guid> ldevGuidsDnMaster = CIPHelper.GetDevicesByApplication(DeviceNetMasterBuffer, e.ApplicationGuid);
            List<Guid> ldevGuidsScanner = CIPHelper.GetDevicesByApplication(ScannerBuffer, e.ApplicationGuid);
            List<Guid> ldevGuidsAdapter = CIPHelper.GetDevicesByApplication(APEnvironment.ENIPAdapterNotification.LocalAdapterBuffer, e.ApplicationGuid);

            // Needed so the removal call below targets the current primary project.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                _iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }

            // run corresponding check routines
            if (ldevGuidsDnMaster.Count > 0)
            {
                // _stErrors is reset only in this branch, so a compile of an application without
                // DeviceNet masters leaves the earlier text and language model in place.
                _stErrors = string.Empty;
                StringBuilder stbErrorList = new StringBuilder();
                CheckDeviceNetSettings check = new CheckDeviceNetSettings();
                check.CheckErrors(ldevGuidsDnMaster);
                stbErrorList.Append(check.GetLanguageModel());
                check.Clear();
                _stErrors = stbErrorList.ToString();
                // Empty output removes the error model; otherwise the application id is stored
                // first because GetLanguageModel reads it when PutLanguageModel calls back.
                if (_stErrors == String.Empty)
                {
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_iProjectHandle, _CIPErrorGuid);
                }
                else
                {
                    _applicationGuid = e.ApplicationGuid;
                    APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
                }
            }
            // EtherNet/IP scanner and adapter errors are passed straight to the compile as
            // messages, not through the language model.
            if (ldevGuidsScanner.Count > 0)
            {
                CheckEnipSettings check = new CheckEnipSettings();
                check.CheckErrors(ldevGuidsScanner);
                check.Errors.ForEach(msg => beforeCompileArgs.AddMessage(msg));
                check.Clear();
            }
            if (ldevGuidsAdapter.Count > 0)
            {
                CheckEnipSettings check = new CheckEnipSettings();
                check.CheckErrors(ldevGuidsAdapter);
                check.Errors.ForEach(msg => beforeCompileArgs.AddMessage(msg));
                check.Clear();
            }
        }


        /// <summary>
        /// Returns the parameter 256 value of the first connector that has it with a non-empty
        /// value; "12" gives 12, while "abc" or "70000" gives 0 because TryParse fails and sets the
        /// output to 0, and a device with no such value also gives 0.
        /// </summary>
        UInt16 GetDeviceNetAddress(Int32 nProjectHande, Guid guidDevice)
        {
            IMetaObjectStub objS = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHande, guidDevice);
            if (typeof(IDeviceObject).IsAssignableFrom(objS.ObjectType))
            {
                IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHande, guidDevice);
                if (obj?.Object is IDeviceObject)
                {
                    IDeviceObject device = CIPHelper.GetDeviceObject(obj);
                    if (device != null)
                    {
                        foreach (IConnector connector in (device as IDeviceObject).Connectors)
                        {
                            string stValue;
                            UInt16 usValue = 0;
                            if (connector.HostParameterSet.Contains(256))
                            {
                                stValue = ((IParameter)connector.HostParameterSet.GetParameter(256)).Value;
                                // A connector whose parameter 256 is null or empty is skipped and
                                // the next connector is tried.
                                if (stValue != null && stValue != String.Empty)
                                {
                                    UInt16.TryParse(stValue, out usValue);
                                    return usValue;
                                }
                            }
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Marks as used the scanner's address and those of its sub-objects listed before the new
        /// device, then assigns the lowest free address from 0 to 63; with scanner 0 and earlier
        /// siblings 1 and 3 it picks 2, and if all 64 are taken nothing is written.
        /// </summary>
        void CalcNewDeviceNetAddress(IDeviceObject device)
        {
            IDeviceObject dncp = DeviceNetHelper.GetScannerDevice(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
            UInt16 usAddress = 0;
            Hashtable hashUsedAddresses = new Hashtable();

            if (dncp != null)
            {
                usAddress = GetDeviceNetAddress(dncp.MetaObject.ProjectHandle, dncp.MetaObject.ObjectGuid);
                // Devices without a readable address report 0, so 0 is often already marked as
                // used.
                hashUsedAddresses.Add(usAddress, usAddress);

                foreach (Guid objDeviceId in dncp.MetaObject.SubObjectGuids)
                {
                    // The loop stops at the new device, so siblings listed after it are not
                    // counted.
                    if (objDeviceId == device.MetaObject.ObjectGuid) { break; }
                    UInt16 usTempAddress = GetDeviceNetAddress(dncp.MetaObject.ProjectHandle, objDeviceId);

                    // Hashtable.Add throws on a duplicate key, hence the Contains test; keys are
                    // boxed UInt16, so the test address must also be a UInt16 for Contains to
                    // match.
                    if (!hashUsedAddresses.Contains(usTempAddress))
                    {
                        hashUsedAddresses.Add(usTempAddress, usTempAddress);
                    }
                }
            }
            UInt16 usFreeAddress = 0;
            for (UInt16 usTestAddress = 0; usTestAddress <= 63; usTestAddress++)
            {
                usFreeAddress = usTestAddress;
                if (!hashUsedAddresses.Contains(usFreeAddress))
                {
                    SetNewDeviceNetAddress(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid, usFreeAddress);
                    return;
                }
            }
        }

        /// <summary>
        /// Writes the address as a decimal string into every connector that has parameter 256,
        /// while reading takes only the first; the finally block saves the object whenever it is
        /// still open for modify, also after the early return.
        /// </summary>
        void SetNewDeviceNetAddress(Int32 nProjectHandle, Guid deviceGuid, UInt16 usNewAddress)
        {
            IMetaObject obj = null;
            try
            {
                obj = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, deviceGuid);
                if (obj?.Object is IDeviceObject)
                {
                    IDeviceObject device = CIPHelper.GetDeviceObject(obj);
                    if (device != null)
                    {
                        foreach (IConnector connector in (device as IDeviceObject).Connectors)
                        {
                            if (connector.HostParameterSet.Contains(256))
                            {
                                ((IParameter)connector.HostParameterSet.GetParameter(256)).Value = usNewAddress.ToString();
                            }
                        }
                        return;
                    }
                }
            }
            finally
            {
                if (obj != null)
                {
                    if (obj.IsToModify)
                    {
                        APEnvironment.ObjectMgr.SetObject(obj, true);
                    }
                }
            }
        }

        /// <summary>
        /// Fills DeviceNet defaults for a new device: it uses the last connector carrying parameter
        /// 256 (the loop does not stop at the first), copies the EDS default connections, saves
        /// configuration and mapping, then adds the INITIALIZED marker that OnObjectAdded tests.
        /// </summary>
        void SetDNDefaults(Int32 nProjectHandle, Guid deviceGuid)
        {
            IMetaObject obj = null;
            try
            {
                obj = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, deviceGuid);
                if (obj?.Object is IDeviceObject)
                {
                    IDeviceObject device = CIPHelper.GetDeviceObject(obj);
                    if (device != null && device.Connectors != null && device.Connectors.Count > 0)
                    {
                        IConnector FirstConnector = null;
                        foreach (IConnector connector in device.Connectors)
                        {
                            if (connector.HostParameterSet.Contains(256))
                            {
                                FirstConnector = connector;
                            }
                        }
                        if (FirstConnector != null)
                        {
                            DeviceNetDevice DNdevice = new DeviceNetDevice(FirstConnector);
                            // Without EDS default connections, only SetDNDefaults' own config save
                            // and marker step still run.
                            if (DNdevice.EDSFile != null && DNdevice.EDSFile.IOInfo != null && DNdevice.EDSFile.IOInfo.aDefaultConnections != null && DNdevice.EDSFile.IOInfo.aDefaultConnections.Count > 0)
                            {
                                uint BusCycleTime = CIPHelper.GetBusTaskCycleTimeInMs((IDeviceObject2)device);
                                ArrayList arrConns = new ArrayList();
                                foreach (DeviceNetConnection connection in DNdevice.EDSFile.IOInfo.aDefaultConnections)
                                {
                                    // A known bus cycle sets the RPI to twice its value with a
                                    // minimum of 1, so 10 ms gives 20; a cycle time of 0 keeps the
                                    // RPI from the EDS file.
                                    if (BusCycleTime != 0)
                                    {
                                        connection.uiRPI = (uint)Math.Max(2 * BusCycleTime, 1);
                                    }
                                    arrConns.Add(connection);
                                }

                                // Connections are saved first and the mapping is built from the
                                // same list.
                                DNdevice.SaveAllConnectionsToConfig(FirstConnector, arrConns);
                                DNdevice.CreateConnectionMapping(FirstConnector, arrConns);
                            }
                            DNdevice.SaveConfigData(FirstConnector);

                            // add INITIALIZED parameter
                            if (!FirstConnector.HostParameterSet.Contains(16))
                            {
                                // Parameter 16 with no access and download switched off, value
                                // TRUE; its presence alone keeps OnObjectAdded from setting the
                                // device up again.
                                IParameter4 param = FirstConnector.HostParameterSet.AddParameter(16, "INITIALIZED", AccessRight.NoAccess, AccessRight.NoAccess, ChannelType.Configuration, "std:BOOL") as IParameter4;
                                if (param != null)
                                {
                                    param.SetDownload(false);
                                    param.Value = "TRUE";
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (obj != null)
                {
                    if (obj.IsToModify)
                    {
                        APEnvironment.ObjectMgr.SetObject(obj, true);
                    }
                }
            }
        }


        #region ILanguageModelProvider
        public string GetLanguageModel()
        {
            // set encoding to UTF-16 to avoid compiler warning for ELREVIA >= V2.3.7.0
            StringWriter sw = new StringWriter();
            using (XmlTextWriter errWriter = new XmlTextWriter(sw))
            {
                errWriter.WriteStartElement("language-model");
                errWriter.WriteAttributeString("application-id", XmlConvert.ToString(_applicationGuid));
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 5))
                {
                    errWriter.WriteStartElement("pou");
                    errWriter.WriteAttributeString("id", XmlConvert.ToString(_CIPErrorGuid));
                    string stPOUName = "CIP_Errors";
                    errWriter.WriteAttributeString("name", stPOUName);
                    string stInterFaceTemplate;
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                    {
                        stInterFaceTemplate = "\r\n                    {{attribute 'signature_flag' := '1073742080'}}\r\n                    {{attribute 'pou_flag' := '32'}}\r\n                    {{attribute 'force_precompile_checks'}}\r\n                    {{implicit}}\r\n                    PROGRAM {0}\r\n                    VAR\r\n                    END_VAR\r\n                    ";
                    }
                    else
                    {
                        stInterFaceTemplate = "\r\n                    {{attribute 'signature_flag' := '1073742080'}}\r\n                    {{attribute 'pou_flag' := '32'}}\r\n                    {{implicit}}\r\n                    PROGRAM {0}\r\n                    VAR\r\n                    END_VAR\r\n                    ";
                    }
                    string stBodyTemplate = "\r\n{0}\r\n";

                    string stXmlInterface = string.Format(stInterFaceTemplate, stPOUName);
                    string stXmlBody = string.Format(stBodyTemplate, _stErrors);

                    errWriter.WriteElementString("interface", stXmlInterface);
                    errWriter.WriteElementString("body", stXmlBody);
                    // The first end closes the pou element, the second closes language-model.
                    errWriter.WriteEndElement();
                    errWriter.WriteEndElement();
                    errWriter.Close();
                }
                else
                {

                    errWriter.WriteStartElement("global-interface");
                    errWriter.WriteAttributeString("id", XmlConvert.ToString(_CIPErrorGuid));
                    errWriter.WriteAttributeString("name", "CIP_Errors");
                    // The older format puts the error text into a global variable block and
                    // replaces show_compile with show_precompile in it.
                    string stInterface = "VAR_GLOBAL\r\n" + "   " + _stErrors.Replace("show_compile","show_precompile") + "\r\n" + "  END_VAR";
                    errWriter.WriteElementString("interface", stInterface);
                    errWriter.WriteEndElement();
                    errWriter.WriteEndElement();
                    errWriter.Close();
                }
                // The writer is already closed here; the text stays readable from the
                // StringWriter.
                return sw.ToString();
            }
        }
        #endregion
    }
}
