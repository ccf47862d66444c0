using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditorCIP.Mapping;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    /// <summary>The identity of a device: vendor, product and revision.</summary>
    public class DeviceInformation
    {
        public string VendorName { get; set; } = string.Empty;
        public ushort VendorId { get; set; }
        public string ProductName { get; set; } = string.Empty;
        public ushort ProductCode { get; set; }
        public ushort DeviceType { get; set; }
        public ushort MajorRevision { get; set; }
        public ushort MinorRevision { get; set; }
    }

    /// <summary>
    /// A module of the local adapter (written from its models and pages): its identity as the
    /// module page binds it, the adapter assemblies its I/O data goes to (parameters 10 and 11), its
    /// I/O channels (inputs from 10000, outputs from 20000) and the configuration version of its
    /// device.
    /// </summary>
    public abstract class LocalModuleModelBase : AbstractViewModel
    {
        protected LocalModuleModelBase()
        {
        }

        protected LocalModuleModelBase(LocalAdapterModel adapterModel)
        {
            AdapterModel = adapterModel;
        }

        /// <summary>The adapter the module is plugged into, null for a module loaded on its own.</summary>
        public LocalAdapterModel AdapterModel { get; }

        /// <summary>The module's connector, kept from LoadData.</summary>
        public IConnector Connector { get; private set; }

        public Version ConfigVersion { get; private set; }

        /// <summary>Set when a parameter of the connector that is no I/O channel changed outside a save.</summary>
        public bool NeedsReload { get; private set; }

        public DeviceInformation DeviceInformation { get; } = new DeviceInformation();

        public abstract CIPEDSFile EdsFile { get; internal set; }

        public abstract bool ModuleSelectionVisible { get; }

        /// <summary>Whether the module page lets the module be chosen (a legacy module sets it).</summary>
        public bool ModuleSelectionEnabled { get; set; }

        public string VendorName
        {
            get => DeviceInformation.VendorName;
            set { if (DeviceInformation.VendorName != value) { DeviceInformation.VendorName = value; NotifyPropertyChanged("VendorName"); } }
        }

        public ushort VendorID
        {
            get => DeviceInformation.VendorId;
            set { if (DeviceInformation.VendorId != value) { DeviceInformation.VendorId = value; NotifyPropertyChanged("VendorID"); } }
        }

        public string ProductName
        {
            get => DeviceInformation.ProductName;
            set { if (DeviceInformation.ProductName != value) { DeviceInformation.ProductName = value; NotifyPropertyChanged("ProductName"); } }
        }

        public ushort ProductCode
        {
            get => DeviceInformation.ProductCode;
            set { if (DeviceInformation.ProductCode != value) { DeviceInformation.ProductCode = value; NotifyPropertyChanged("ProductCode"); } }
        }

        public ushort MajorRevision
        {
            get => DeviceInformation.MajorRevision;
            set { if (DeviceInformation.MajorRevision != value) { DeviceInformation.MajorRevision = value; NotifyPropertyChanged("MajorRevision"); } }
        }

        public ushort MinorRevision
        {
            get => DeviceInformation.MinorRevision;
            set { if (DeviceInformation.MinorRevision != value) { DeviceInformation.MinorRevision = value; NotifyPropertyChanged("MinorRevision"); } }
        }

        /// <summary>Whether the device description lets the identity members be changed.</summary>
        public bool VendorNameReadOnly { get; protected set; }
        public bool VendorIdReadonly { get; protected set; }
        public bool ProductNameReadOnly { get; protected set; }
        public bool ProductCodeReadOnly { get; protected set; }
        public bool MajorRevisionReadOnly { get; protected set; }
        public bool MinorRevisionReadOnly { get; protected set; }
        public bool VendorIdWritable => !VendorIdReadonly;
        public bool ProductCodeWritable => !ProductCodeReadOnly;
        public bool MajorRevisionWritable => !MajorRevisionReadOnly;
        public bool MinorRevisionWritable => !MinorRevisionReadOnly;

        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            if (!IsSaving && e.Parameter != null && e.Parameter.ChannelType == ChannelType.None)
                NeedsReload = true;
            return base.CheckReload(sender, e);
        }

        /// <summary>Keeps the connector and reads its device's configuration version.</summary>
        public override void LoadData(IConnector con)
        {
            Connector = con;
            NeedsReload = false;
            ConfigVersion = con?.GetDeviceObject() != null ? EnipConfigVersionManager.GetConfigVersion(con.GetDeviceObject()) : null;
        }

        /// <summary>
        /// Writes the writable identity members (parameter 2) and creates the module's I/O channels
        /// for the adapter's assemblies its EDS file's proxied assemblies resolve to.
        /// </summary>
        public override void SaveData(IConnector con)
        {
            if (con == null)
                return;
            Connector = con;
            StructParameter identity = new CIPParameterSet(con.HostParameterSet as IParameterSet2).ReadStruct(LocalAdapterConstants.PARAMETERID_DEVICEINFO);
            if (identity.Exists)
            {
                if (!VendorNameReadOnly) identity.Write("VendorName", DeviceInformation.VendorName);
                if (!VendorIdReadonly) identity.Write("VendorID", DeviceInformation.VendorId);
                if (!ProductNameReadOnly) identity.Write("ProductName", DeviceInformation.ProductName);
                if (!ProductCodeReadOnly) identity.Write("ProductCode", DeviceInformation.ProductCode);
                if (!MajorRevisionReadOnly) identity.Write("MajorRevision", DeviceInformation.MajorRevision);
                if (!MinorRevisionReadOnly) identity.Write("MinorRevision", DeviceInformation.MinorRevision);
            }
            CIPEDSFile adapterEds = AdapterModel?.CommunicationModule?.EDSFile;
            if (EdsFile != null && adapterEds != null)
                new LocalModuleMappingCreator(con, ConfigVersion ?? new Version()).CreateModuleMapping(EdsFile, adapterEds);
        }

        /// <summary>The adapter assembly the module's inputs (consuming) or outputs (producing) go to, null without one.</summary>
        public uint? ReadAssemblyInstance(ChannelType type)
        {
            long lId = type == ChannelType.Input ? LocalAdapterConstants.PARAMETERID_MODULE_INPUTCHANNEL_ASSEMBLY : LocalAdapterConstants.PARAMETERID_MODULE_OUTPUTCHANNEL_ASSEMBLY;
            if (Connector == null || !Connector.HostParameterSet.Contains(lId))
                return null;
            string stValue = Connector.HostParameterSet.GetParameter(lId).Value ?? string.Empty;
            return ConvertIEC.TryParseNumeric(stValue, out uint uiInstance) ? uiInstance : (uint?)null;
        }

        /// <summary>The members of the module's input or output channels, each with its channel and mapping.</summary>
        public static List<AssemblyParameter> LoadAssemblyParameters(IConnector con, ChannelType type)
        {
            var parameters = new List<AssemblyParameter>();
            long lFirst = type == ChannelType.Input ? LocalAdapterConstants.PARAMETERID_MODULE_FIRSTINPUTCHANNEL : LocalAdapterConstants.PARAMETERID_MODULE_FIRSTOUTPUTCHANNEL;
            for (long lId = lFirst; con != null && lId < lFirst + LocalAdapterConstants.MAX_CHANNELS && con.HostParameterSet.Contains(lId); lId++)
            {
                IParameter channel = con.HostParameterSet.GetParameter(lId);
                string stType = channel.BaseType ?? string.Empty;
                parameters.Add(new AssemblyParameter(channel.VisibleName, stType.Substring(stType.IndexOf(':') + 1).ParseCIPDataType(), (int)channel.GetBitSize())
                {
                    ChannelParamId = lId,
                    IoMapping = channel.IoMapping,
                });
            }
            return parameters;
        }

        /// <summary>The bytes of the module's input or output channels, and the adapter assembly they go to (0 without one).</summary>
        public uint GetIoSize(ChannelType type, out uint assemblyId)
        {
            assemblyId = ReadAssemblyInstance(type) ?? 0;
            int nBits = LoadAssemblyParameters(Connector, type).Sum(param => param.AssemblyBitSize);
            return (uint)((nBits + 7) / 8);
        }
    }

    /// <summary>Finds the local adapter and tells the kinds of its modules (written from their callers).</summary>
    public static class LocalAdapterHelper
    {
        /// <summary>
        /// A module of the earlier kind: its connector chooses the module's description by a key
        /// (parameter 1) and holds no identity (parameter 2).
        /// </summary>
        public static bool IsLegacyModule(IConnector connector) =>
            connector != null && connector.HostParameterSet.Contains(LocalAdapterConstants.PARAMETERID_MODULE_SELECTEDMODULEKEY)
            && !connector.HostParameterSet.Contains(LocalAdapterConstants.PARAMETERID_DEVICEINFO);

        /// <summary>The local adapter connector of the device in the project, null where there is none.</summary>
        public static IConnector GetLocalAdapterConnector(int nProjectHandle, Guid guidDevice) =>
            EtherNetIPHelper.GetLocalAdapterConnector(CIPHelper.GetDeviceObject(nProjectHandle, guidDevice));
    }
}
