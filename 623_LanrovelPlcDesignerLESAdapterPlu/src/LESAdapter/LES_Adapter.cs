using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using ICommunication = Lanrovel.Engineering.Communication.Contracts.Services.ICommunication;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    /// <summary>
    /// The LES adapter's singleton: it holds the LES devices of the primary project, the device
    /// objects opened for modification while their parameters are written, and the change stamps
    /// of the parameter and firmware configuration files.
    /// </summary>
    internal class LES_Adapter
    {
        private static LES_Adapter instance;

        private readonly Dictionary<Guid, LesDevice> lesDevices = new Dictionary<Guid, LesDevice>();

        private readonly Dictionary<Guid, IMetaObject> objectsToModify = new Dictionary<Guid, IMetaObject>();

        /// <summary>The clients of each connection the adapter opened.</summary>
        private readonly Dictionary<IConnection, HashSet<object>> connectionClients = new Dictionary<IConnection, HashSet<object>>();

        /// <summary>The category of the LES adapter's messages in the message view.</summary>
        internal static readonly IMessageCategory LesMesgCategory = new LesMessageCategory();

        /// <summary>Raised when a new project is loaded.</summary>
        internal static event EventHandler NewProjectLoaded;

        internal static LES_Adapter Instance
        {
            get { return instance; }
        }

        internal static void CreateSingletonInstance()
        {
            if (instance == null)
                instance = new LES_Adapter();
        }

        internal static void OnNewProjectLoaded()
        {
            NewProjectLoaded?.Invoke(instance, EventArgs.Empty);
        }

        /// <summary>While set, parameter value changes do not mark the LES devices dirty.</summary>
        internal bool IgnoreParameterValueChanges { get; set; }

        /// <summary>False until the soft motion devices of a new project have been restored.</summary>
        internal bool RestoreSoftMotionDevicesAfterNewProjectDone { get; set; }

        internal long ParameterConfigurationFileChangeTimeStamp { get; set; }

        internal long FirmwareConfigurationFileChangeTimeStamp { get; set; }

        internal void SetParameterConfigFileHasChanged()
        {
            ParameterConfigurationFileChangeTimeStamp = NextTimeStamp(ParameterConfigurationFileChangeTimeStamp);
        }

        internal void SetFirmwareConfigFileHasChanged()
        {
            FirmwareConfigurationFileChangeTimeStamp = NextTimeStamp(FirmwareConfigurationFileChangeTimeStamp);
        }

        private static long NextTimeStamp(long last)
        {
            return Math.Max(DateTime.UtcNow.Ticks, last + 1);
        }

        /// <summary>The LES devices of the primary project.</summary>
        internal ICollection<LesDevice> LesDevices
        {
            get { return lesDevices.Values; }
        }

        internal void AddLesDevice(LesDevice lesDevice)
        {
            lesDevices[lesDevice.DeviceObjectGuid] = lesDevice;
        }

        /// <summary>The LES communication adapter of the controllers' online monitoring channels.</summary>
        internal readonly CommunicationAdapter.LesCommunicationAdapter lesComAdaptOnline = new CommunicationAdapter.LesCommunicationAdapter();

        /// <summary>The LES data of the devices last copied or cut, by their device object guids.</summary>
        internal Dictionary<Guid, LesDevice.CopiedLesDeviceData> CopiedLesDevices { get; } = new Dictionary<Guid, LesDevice.CopiedLesDeviceData>();

        /// <summary>
        /// Called by the copy and cut commands before the standard command runs: keeps the LES data
        /// (the parameter values) of each selected LES device, in place of those of an earlier copy.
        /// </summary>
        internal void CopyEvent(ISVNode[] selectedNodes)
        {
            CopiedLesDevices.Clear();
            foreach (ISVNode node in selectedNodes ?? new ISVNode[0])
            {
                LesDevice lesDevice = GetLesDevice(node.ObjectGuid);
                if (lesDevice != null)
                    CopiedLesDevices[lesDevice.DeviceObjectGuid] = lesDevice.CopyLesDeviceData_oldParSetModel();
            }
        }

        internal LesDevice GetLesDevice(Guid deviceGuid)
        {
            LesDevice lesDevice;
            return lesDevices.TryGetValue(deviceGuid, out lesDevice) ? lesDevice : null;
        }

        internal List<ILesDevice> GetAllLesDevices()
        {
            return lesDevices.Values.Cast<ILesDevice>().ToList();
        }

        internal List<ILesControllerDevice> GetAllLesControllerDevices()
        {
            return lesDevices.Values.OfType<ILesControllerDevice>().ToList();
        }

        /// <summary>The LES device one of whose inserted device modules is the device object.</summary>
        internal ILesDevice GetLesDeviceFromDeviceModule(Guid guidDeviceModule)
        {
            return lesDevices.Values.FirstOrDefault(lesDevice => lesDevice.GetLesDeviceModule(guidDeviceModule) != null);
        }

        /// <summary>
        /// The LES connector of the device the module's connector is plugged into.
        /// </summary>
        internal IConnector GetParentLesConnectorFromDeviceModule(IConnector moduleConnector)
        {
            var host = ((IConnector5)moduleConnector).GetHost() as IDeviceObject;
            return host == null ? null : APEnvironment.LanrovelLesAdapter.GetConnectorWithLesParameterList(host);
        }

        /// <summary>Whether the device object is already open for modification.</summary>
        internal bool IsObjectToModify(Guid objectGuid)
        {
            return objectsToModify.ContainsKey(objectGuid);
        }

        /// <summary>
        /// Opens the object for modification once; later calls hand out the same meta object until
        /// SetObject stores it.
        /// </summary>
        internal IMetaObject GetObjectToModify(int projectHandle, Guid objectGuid)
        {
            IMetaObject metaObject;
            if (!objectsToModify.TryGetValue(objectGuid, out metaObject))
            {
                metaObject = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
                objectsToModify[objectGuid] = metaObject;
            }
            return metaObject;
        }

        /// <summary>Stores the object opened by GetObjectToModify (committed when bCommit).</summary>
        internal void SetObject(Guid objectGuid, bool bCommit)
        {
            IMetaObject metaObject;
            if (objectsToModify.TryGetValue(objectGuid, out metaObject))
            {
                objectsToModify.Remove(objectGuid);
                SystemInstances.ObjectMgr.SetObject(metaObject, bCommit, null);
            }
        }
        /// <summary>
        /// Creates the LES device of the device object from its parameter description (for a
        /// controller the LDP file of its tab pages, the merged one first) with its device modules;
        /// a device that is open already, or has no description here, stays as it is.
        /// </summary>
        internal LesDevice OpenDeviceWithDeviceModules(Guid deviceObjectGuid)
        {
            LesDevice lesDevice;
            if (!lesDevices.TryGetValue(deviceObjectGuid, out lesDevice) || lesDevice.Device != null)
                return lesDevice;
            var controller = lesDevice as LesControllerDevice;
            if (controller == null)
                return lesDevice;
            string ldpFileName = APEnvironment.LanrovelParameter.GetMergedLdpFileNameForDisplayTabPages(deviceObjectGuid, controller.TimeStampSoftPlcParamDescription);
            if (string.IsNullOrEmpty(ldpFileName) || !File.Exists(ldpFileName))
                ldpFileName = APEnvironment.LanrovelParameter.GetLdpFileNameForDisplayTabPages(deviceObjectGuid, controller.TimeStampSoftPlcParamDescription);
            if (string.IsNullOrEmpty(ldpFileName) || !File.Exists(ldpFileName))
                return lesDevice;
            var ldp = new LDP();
            ldp.Open(ldpFileName, FileAccess.Read);
            var description = APEnvironment.EngineeringSystemProvider.LxdDescriptionManager.CreateDeviceDescription(ldp);
            lesDevice.SetDevice(APEnvironment.EngineeringSystemProvider.DeviceManager.CreateDevice(description));
            lesDevice.CreateNewDeviceModuleList();
            return lesDevice;
        }

        /// <summary>
        /// The same for the device object of the connector.
        /// </summary>
        internal LesDevice OpenDeviceWithDeviceModules(IConnector connector)
        {
            return OpenDeviceWithDeviceModules(connector.GetDeviceObject().MetaObject.ObjectGuid);
        }

        /// <summary>The LES tab pages whose add-in controls are built, the oldest dropped first.</summary>
        internal AddInControlCache AddInControlCache { get; } = new AddInControlCache(10);

        private int lesSystemProjectHandle = -1;

        /// <summary>
        /// Reads the LES devices of the primary project from its LES configuration once per
        /// project, before an LES editor is built.
        /// </summary>
        internal void InitLesSystem()
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || project.Handle == lesSystemProjectHandle)
                return;
            lesSystemProjectHandle = project.Handle;
            if (lesDevices.Count == 0)
                Storage.LesDeviceConfigurationStorage.LoadLesDeviceConfiguration(project, lesDevices);
        }

        /// <summary>
        /// The device module of the module connector's device object in the device of its LES
        /// device (found through the module's slot); null where the module is not inserted.
        /// </summary>
        internal IDeviceModule GetDeviceModule(IConnector moduleConnector, out ILesDevice lesDevice)
        {
            Guid moduleGuid = moduleConnector.GetDeviceObject().MetaObject.ObjectGuid;
            lesDevice = GetLesDeviceFromDeviceModule(moduleGuid);
            var owner = lesDevice as LesDevice;
            if (owner == null)
                return null;
            OpenDeviceWithDeviceModules(owner.DeviceObjectGuid);
            IInsertedDeviceModule inserted = owner.GetLesDeviceModule(moduleGuid);
            if (owner.Device == null || inserted == null)
                return null;
            var moduleManager = APEnvironment.EngineeringSystemProvider.DeviceModuleManager;
            ISlot slot = moduleManager.GetSlot(owner.Device, inserted.SlotId);
            return slot == null ? null : moduleManager.GetDeviceModule(slot);
        }

        /// <summary>
        /// The tool controls that the add-ins offer for the device or device module, in their
        /// display order: one LES tab page each.
        /// </summary>
        internal List<IAddInControlDescription> CreateDeviceToolControls(ILesDevice lesDevice, object device)
        {
            IAddInManager addInManager = APEnvironment.EngineeringSystemProvider?.AddInManager;
            if (addInManager == null || device == null)
                return new List<IAddInControlDescription>();
            return addInManager.GetAddInControlDescriptions(device).OrderBy(description => description.DisplayOrder).ToList();
        }

        /// <summary>The help topic of an add-in dialog: its system name in the root help file.</summary>
        internal string GetOnlineHelpUrl(string systemName)
        {
            return string.IsNullOrEmpty(systemName) ? null : OnlineHelp.OnlineHelpCommon.OnlineHelpRootChm + "::/" + systemName + ".htm";
        }

        /// <summary>
        /// The same for the device object; the LES device of it, where it has one.
        /// </summary>
        internal LesDevice OpenDeviceWithDeviceModules(IDeviceObject deviceObject)
        {
            return OpenDeviceWithDeviceModules(deviceObject.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// The connection of the device (the engineering system's connection manager knows it),
        /// opened for the client; it stays open until its last client removes it.
        /// </summary>
        internal IConnection AddConnection(object client, IConnector connector, IDevice device)
        {
            if (device == null)
                return null;
            IConnection connection = APEnvironment.EngineeringSystemProvider.ConnectionManager.GetConnection(device);
            if (connection == null)
                return null;
            HashSet<object> clients;
            if (!connectionClients.TryGetValue(connection, out clients))
            {
                if (!connection.IsOpen)
                    Communication.Open(connection);
                connectionClients[connection] = clients = new HashSet<object>();
            }
            clients.Add(client);
            return connection;
        }

        internal void RemoveConnection(IConnection connection, object client)
        {
            HashSet<object> clients;
            if (connection == null || !connectionClients.TryGetValue(connection, out clients))
                return;
            clients.Remove(client);
            if (clients.Count == 0)
            {
                connectionClients.Remove(connection);
                Communication.Close(connection);
            }
        }

        /// <summary>
        /// The controller's logout ended its connections: those no client holds any more are
        /// forgotten.
        /// </summary>
        internal void RemoveAllChannelsFromController(PELTELOR.ElreVia.Core.Online.IOnlineDevice onlineDevice)
        {
            foreach (IConnection connection in connectionClients.Where(entry => entry.Value.Count == 0).Select(entry => entry.Key).ToList())
                connectionClients.Remove(connection);
        }

        internal IResult<IItemDefinition, object> ReadItem(IConnection connection, IItemDefinition itemDefinition)
        {
            return Communication.Read(connection.Channel, itemDefinition);
        }

        internal IItemDefinition CreateItemDefinitionFromCode(IConnection connection, int code, int subCode, ItemDataType dataType)
        {
            return Communication.CreateItemDefinitionByCode(connection, code, subCode, dataType).ResultObject;
        }

        internal IItemDefinition CreateItemDefinitionFromIndex(IConnection connection, int index, int subIndex, ItemDataType dataType)
        {
            return Communication.CreateItemDefinitionByIndex(connection, index, subIndex, dataType).ResultObject;
        }

        private static ICommunication Communication
        {
            get { return APEnvironment.EngineeringSystemProvider.Communication; }
        }
    }
}
