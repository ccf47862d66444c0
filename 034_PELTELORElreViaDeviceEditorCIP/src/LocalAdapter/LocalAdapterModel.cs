/*
 * View model for a local EtherNet/IP adapter. It takes its identity, ACD, LLDP and QoS settings
 * from the host parameter set and the chassis EDS, and owns the CommunicationModule that handles
 * the connections. LoadData runs LoadEDSData first, so EDS identity values are in place before the
 * stored struct 2 overwrites them. It also derives from each parameter's access right which fields
 * the editor may change. SaveData writes the values back in the same layout, and GetErrors checks
 * the child modules, found through the connector cached by LoadData, for config version mismatches
 * and for IO sizes per assembly that exceed the fixed limits.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    public class LocalAdapterModel : AbstractViewModel
    {
        /// <summary>The adapter's host parameters by their ids: TargetID is the identity struct (LocalAdapterConstants.PARAMETERID_DEVICEINFO).</summary>
        public enum ParameterOffset
        {
            TargetID = LocalAdapterConstants.PARAMETERID_DEVICEINFO
        }

        /// <summary>
        /// Backing store for the identity properties; the wrappers below notify only when a value
        /// actually changes.
        /// </summary>
        private readonly DeviceInformation _deviceInformation = new DeviceInformation();

        private bool _vendorIDEnabled;
        private bool _productCodeEnabled;
        private bool _majorRevisionEnabled;
        private bool _minorRevisionEnabled;
        private bool _acdActivatedAccess;
        private bool _acdActivatedEnabled;
        private bool _acdSupportedEnabled;
        private bool _lldpActivated;
        private bool _lldpEnabled;
        private bool _qosActivated;
        private bool _qosEnabled;

        /// <summary>
        /// Set by LoadData and LoadEDSData; GetModules and GetErrors return empty results or use
        /// Guid.Empty while it is null.
        /// </summary>
        private IConnector _con; // Cache the parent in order to find the created modules
        private Chassis _chassis;
        public CommunicationModule CommunicationModule { get; private set; }

        /// <summary>
        /// Indicates if data has been changed that requires reload the device editor (connections have changed)
        /// </summary>
        public bool NeedsReload { get; private set; }

        /// <summary>
        /// Any change to a parameter with ChannelType.None outside a save marks the editor for
        /// reload. Because the setter is private and nothing here clears the flag, it stays true
        /// for the rest of this instance's life.
        /// </summary>
        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            if (!IsSaving && e.Parameter != null && e.Parameter.ChannelType == ChannelType.None)
            {
                this.NeedsReload = true;
            }
            return base.CheckReload(sender, e);
        }

        /// <summary>
        /// The identity properties below read and write _deviceInformation directly; LoadData fills
        /// that object without raising events and sends one blanket notification at the end.
        /// </summary>
        public string VendorName
        {
            get { return _deviceInformation.VendorName; }
            set
            {
                if (_deviceInformation.VendorName != value)
                {
                    _deviceInformation.VendorName = value;
                    NotifyPropertyChanged("VendorName");
                }
            }
        }
        public ushort VendorID
        {
            get { return _deviceInformation.VendorId; }
            set
            {
                if (_deviceInformation.VendorId != value)
                {
                    _deviceInformation.VendorId = value;
                    NotifyPropertyChanged("VendorID");
                }
            }
        }
        public ushort DeviceType
        {
            get { return _deviceInformation.DeviceType; }
            set
            {
                if (_deviceInformation.DeviceType != value)
                {
                    _deviceInformation.DeviceType = value;
                    NotifyPropertyChanged("DeviceType");
                }
            }
        }
        public ushort ProductCode
        {
            get { return _deviceInformation.ProductCode; }
            set
            {
                if (_deviceInformation.ProductCode != value)
                {
                    _deviceInformation.ProductCode = value;
                    NotifyPropertyChanged("ProductCode");
                }
            }
        }
        public string ProductName
        {
            get { return _deviceInformation.ProductName; }
            set
            {
                if (_deviceInformation.ProductName != value)
                {
                    _deviceInformation.ProductName = value;
                    NotifyPropertyChanged("ProductName");
                }
            }
        }
        public ushort MajorRevision
        {
            get { return _deviceInformation.MajorRevision; }
            set
            {
                if (_deviceInformation.MajorRevision != value)
                {
                    _deviceInformation.MajorRevision = value;
                    NotifyPropertyChanged("MajorRevision");
                }
            }
        }
        public ushort MinorRevision
        {
            get { return _deviceInformation.MinorRevision; }
            set
            {
                if (_deviceInformation.MinorRevision != value)
                {
                    _deviceInformation.MinorRevision = value;
                    NotifyPropertyChanged("MinorRevision");
                }
            }
        }

        private bool _acdActivated;
        private bool _acdSupported;

        public bool AcdActivated
        {
            get { return _acdActivated; }
            set
            {
                if (_acdActivated != value)
                {
                    _acdActivated = value;
                    NotifyPropertyChanged("AcdActivated");
                }
            }
        }

        /// <summary>
        /// Whenever AcdActivatedAccess is true, AcdActivatedEnabled is set to follow this value,
        /// even if the value itself did not change, so activation can only be edited while ACD is
        /// supported.
        /// </summary>
        public bool AcdSupported
        {
            get { return _acdSupported; }
            set
            {
                if (_acdSupported != value)
                {
                    _acdSupported = value;
                    NotifyPropertyChanged("AcdSupported");
                }

                if (AcdActivatedAccess)
                {
                    AcdActivatedEnabled = AcdSupported;
                }
            }
        }


        /// <summary>
        /// These read-only and enabled flags drive editing in the view; the private-set ones are
        /// assigned only in LoadData, from the access rights of the parameters.
        /// </summary>
        public bool VendorNameReadOnly { get; set; }

        public bool VendorIDEnabled
        {
            get { return _vendorIDEnabled; }
            private set
            {
                if (_vendorIDEnabled != value)
                {
                    _vendorIDEnabled = value;
                    NotifyPropertyChanged("VendorIDEnabled");
                }
            }
        }
        public bool DeviceTypeEnabled { get; set; }
        public bool ProductCodeEnabled
        {
            get { return _productCodeEnabled; }
            private set
            {
                if (_productCodeEnabled != value)
                {
                    _productCodeEnabled = value;
                    NotifyPropertyChanged("ProductCodeEnabled");
                }
            }
        }
        public bool ProductNameReadOnly { get; set; }
        public bool MajorRevisionEnabled
        {
            get { return _majorRevisionEnabled; }
            private set
            {
                if (_majorRevisionEnabled != value)
                {
                    _majorRevisionEnabled = value;
                    NotifyPropertyChanged("MajorRevisionEnabled");
                }
            }
        }
        public bool MinorRevisionEnabled
        {
            get { return _minorRevisionEnabled; }
            private set
            {
                if (_minorRevisionEnabled != value)
                {
                    _minorRevisionEnabled = value;
                    NotifyPropertyChanged("MinorRevisionEnabled");
                }
            }
        }
  
        /// <summary>
        /// True when parameter 4 is writable; it gates whether AcdActivatedEnabled follows
        /// AcdSupported.
        /// </summary>
        public bool AcdActivatedAccess
        {
            get
            {
                return _acdActivatedAccess;
            }

            set
            {
                if(_acdActivatedAccess != value)
                {
                    _acdActivatedAccess = value;
                    NotifyPropertyChanged("AcdActivatedAccess");
                }
            }
        }

        public bool AcdActivatedEnabled
        {
            get { return _acdActivatedEnabled; }
            private set
            {
                if (_acdActivatedEnabled != value)
                {
                    _acdActivatedEnabled = value;
                    NotifyPropertyChanged("AcdActivatedEnabled");
                }
            }
        }

        public bool AcdSupportedEnabled
        {
            get { return _acdSupportedEnabled; }
            private set
            {
                if (_acdSupportedEnabled != value)
                {
                    _acdSupportedEnabled = value;
                    NotifyPropertyChanged("AcdSupportedEnabled");
                }
            }
        }

        public bool LldpActivated
        {
            get { return _lldpActivated; }
            set
            {
                if (_lldpActivated != value)
                {
                    _lldpActivated = value;
                    NotifyPropertyChanged("LldpActivated");
                }
            }
        }

        public bool LldpEnabled
        {
            get { return _lldpEnabled; }
            private set
            {
                if (_lldpEnabled != value)
                {
                    _lldpEnabled = value;
                    NotifyPropertyChanged("LldpEnabled");
                }
            }
        }

        public bool QoSActivated
        {
            get { return _qosActivated; }
            set
            {
                if (_qosActivated != value)
                {
                    _qosActivated = value;
                    NotifyPropertyChanged("QoSActivated");
                }
            }
        }

        public bool QoSEnabled
        {
            get { return _qosEnabled; }
            private set
            {
                if (_qosEnabled != value)
                {
                    _qosEnabled = value;
                    NotifyPropertyChanged("QoSEnabled");
                }
            }
        }

        public Version ConfigVersion { get; private set; }

        /// <summary>
        /// Returns without any change for a null connector; otherwise it caches the connector,
        /// reads the configuration version, loads the EDS defaults, and then overlays the stored
        /// parameter values.
        /// </summary>
        public override void LoadData(IConnector con)
        {
            if (con == null)
                return;

            _con = con;

            ConfigVersion = EnipConfigVersionManager.GetConfigVersion(con.GetDeviceObject());

            LoadEDSData(con);

            #region Adapter
            // Read adapter node settings
            CIPParameterSet adapter = new CIPParameterSet((con.HostParameterSet as IParameterSet2));
            // Struct 2 holds the stored identity; when it exists, its values replace those set
            // from the EDS, except DeviceType, which keeps the EDS value.
            StructParameter adapterDevice = adapter.ReadStruct(2L);
            if (adapterDevice.Exists)
            {
                _deviceInformation.VendorName = adapterDevice.ReadString("VendorName");
                _deviceInformation.VendorId = (ushort)adapterDevice.ReadNumber<ushort>("VendorID");
                _deviceInformation.ProductName = adapterDevice.ReadString("ProductName");
                _deviceInformation.ProductCode = (ushort)adapterDevice.ReadNumber<ushort>("ProductCode");
                _deviceInformation.MajorRevision = (ushort)adapterDevice.ReadNumber<ushort>("MajorRevision");
                _deviceInformation.MinorRevision = (ushort)adapterDevice.ReadNumber<ushort>("MinorRevision");

                // A read-only struct 2 locks all identity fields; any other access right unlocks
                // them all.
                if (con.HostParameterSet.GetParameter(2L).GetAccessRight(false) == AccessRight.Read)
                {
                    VendorNameReadOnly = ProductNameReadOnly = true;
                    MajorRevisionEnabled = MinorRevisionEnabled = VendorIDEnabled = ProductCodeEnabled = false;
                }
                else
                {
                    VendorNameReadOnly = ProductNameReadOnly = false;
                    MajorRevisionEnabled = MinorRevisionEnabled = VendorIDEnabled = ProductCodeEnabled = true;
                }
            }

            // Runs CommunicationModule.LoadData again even if LoadEDSData already ran it; the list
            // is cleared first, so no duplicates appear.
            if (CommunicationModule != null)
                CommunicationModule.LoadData(con);

            #endregion

            #region Config

            // Read ACD settings
            BooleanParameter acdSupported = adapter.ReadBool(7L);
            // ACD supported is read before ACD activated, so that AcdActivatedEnabled below uses
            // the loaded AcdSupported value.
            if (acdSupported.Exists)
            {
                AcdSupportedEnabled = (acdSupported.Parameter as IParameter)?.GetAccessRight(false) != AccessRight.Read;
                AcdSupported = acdSupported.BooleanValue;
            }
            else
            {
                // Without parameter 7, ACD counts as supported but cannot be edited.
                AcdSupportedEnabled = false;
                AcdSupported = true;
            }

            BooleanParameter acdActivated = adapter.ReadBool(4L);
            // Without parameter 4, AcdActivatedAccess, AcdActivatedEnabled and AcdActivated keep
            // their previous values.
            if (acdActivated.Exists)
            {
                AcdActivatedAccess = (acdActivated.Parameter as IParameter)?.GetAccessRight(false) != AccessRight.Read;
                if (AcdActivatedAccess)
                {
                    AcdActivatedEnabled = AcdSupported;
                }
                AcdActivated = acdActivated.BooleanValue;
            }

            // Read LLDP settings
            BooleanParameter lldpActivated = adapter.ReadBool(6L);
            if (lldpActivated.Exists)
            {
                LldpEnabled = (lldpActivated.Parameter as IParameter)?.GetAccessRight(false) != AccessRight.Read;
                LldpActivated = lldpActivated.BooleanValue;
            }
            else
            {
                // A missing LLDP parameter disables the option and turns it off; QoS below follows
                // the same rule.
                LldpEnabled = false;
                LldpActivated = false;
            }

            // Read QoS settings
            BooleanParameter qosActivated = adapter.ReadBool(8L);
            if (qosActivated.Exists)
            {
                QoSEnabled = (qosActivated.Parameter as IParameter)?.GetAccessRight(false) != AccessRight.Read;
                QoSActivated = qosActivated.BooleanValue;
            }
            else
            {
                QoSEnabled = false;
                QoSActivated = false;
            }

            #endregion
            // A null name is the usual INotifyPropertyChanged signal that every property may have
            // changed; it covers the fields set above without their own events.
            base.NotifyPropertyChanged(null);
        }

        /// <summary>
        /// Builds new module models on each call, one per child of the cached connector that is
        /// also an IConnector, choosing the legacy model when LocalAdapterHelper reports a legacy
        /// module. Each model is loaded before it is returned; the list is empty if LoadData has
        /// not run.
        /// </summary>
        public List<LocalModuleModelBase> GetModules()
        {
            var modules = new List<LocalModuleModelBase>();
            if (_con != null)
            {
                modules = new List<LocalModuleModelBase>();
                foreach (IIoProvider child in ((IIoProvider)_con).Children)
                {
                    IConnector connector = child as IConnector;
                    if (connector != null)
                    {
                        LocalModuleModelBase module;
                        if (!LocalAdapterHelper.IsLegacyModule(connector))
                            module = new LocalModuleModel(this);
                        else
                            module = new LegacyLocalModuleModel(this);
                        
                        module.LoadData(connector);
                        modules.Add(module);
                    }
                }
            }
            return modules;
        }

        /// <summary>
        /// Writes identity to struct 2 (DeviceType is not written), then the connections, then
        /// parameters 4, 7, 6 and 8. The identity writes go through ReadStruct without an Exists
        /// check.
        /// </summary>
        public override void SaveData(IConnector con)
        {
            if (con == null)
                return;

            // Save adapter node settings
            CIPParameterSet adapter = new CIPParameterSet((con.HostParameterSet as IParameterSet2));
            StructParameter adapterDevice = adapter.ReadStruct(2L);
            adapterDevice.Write("VendorName", _deviceInformation.VendorName);
            adapterDevice.Write("VendorID", _deviceInformation.VendorId);
            adapterDevice.Write("ProductName", _deviceInformation.ProductName);
            adapterDevice.Write("ProductCode", _deviceInformation.ProductCode);
            adapterDevice.Write("MajorRevision", _deviceInformation.MajorRevision);
            adapterDevice.Write("MinorRevision", _deviceInformation.MinorRevision);

            // Save the connections
            if (CommunicationModule != null)
                CommunicationModule.SaveData(con);

            // Save ACD settings
            adapter.ReadBool(4L).Write(AcdActivated);
            adapter.ReadBool(7L).Write(AcdSupported);
            // Save LLDP settings
            adapter.ReadBool(6L).Write(LldpActivated);
            // Save QoS settings
            adapter.ReadBool(8L).Write(QoSActivated);
        }

        /// <summary>
        /// Creates the chassis and communication module once and then reuses them. It loads
        /// connections only when the module has an EDS file, and copies the chassis EDS identity
        /// through the property setters, which raise change events.
        /// </summary>
        public void LoadEDSData(IConnector con)
        {
            _con = con;

            if (_chassis == null)
            {
                // We need all these objects initiated
                _chassis = new Chassis(con);
            }

            if (CommunicationModule == null)
            {
                CommunicationModule = new CommunicationModule(con);
            }

            if (CommunicationModule.EDSFile.HasEDSFile)
            {
                CommunicationModule.LoadData(con);
            }
            
            if (_chassis.EDSFile.HasEDSFile)
            {
                DeviceType = _chassis.EDSFile.Device.ProductType;
                MajorRevision = _chassis.EDSFile.Device.MajorRevision;
                MinorRevision = _chassis.EDSFile.Device.MinorRevision;
                ProductCode = _chassis.EDSFile.Device.ProductCode;
                ProductName = _chassis.EDSFile.Device.ProductName;
                VendorID = _chassis.EDSFile.Device.VendorCode;
                VendorName = _chassis.EDSFile.Device.VendorName;
            }
        }

        /// <summary>
        /// Collects compile errors: a config version mismatch for each module, and for each IO
        /// assembly id, the summed IO size of every module that uses it, checked against a fixed
        /// limit.
        /// </summary>
        public List<IMessage> GetErrors()
        {
            var modules = GetModules();
            // Keyed by assembly id; modules with IO size 0 do not add an entry.
            var inputAttributeSizes = new Dictionary<uint, uint>(); // collect sum of IO size with same IO Assembly
            var outputAttributeSizes = new Dictionary<uint, uint>(); // collect sum of IO size with same IO Assembly
            var messageList = new List<IMessage>();

            Guid adapterGuid = _con?.GetDeviceObject()?.MetaObject?.ObjectGuid ?? Guid.Empty;

            foreach (var module in modules)
            {
                IConnector moduleConnector = module.Connector;
                Guid moduleGuid = moduleConnector?.GetDeviceObject()?.MetaObject?.ObjectGuid ?? Guid.Empty;

                // Compares each module's version with the adapter's ConfigVersion from the last
                // LoadData; the error is attached to the module's GUID.
                if (ConfigVersion != module.ConfigVersion)
                {
                    messageList.Add(new EtherNetIP.EnipMessage(moduleGuid, Strings.CompileErrorConfigurationVersionMismatch,
                        Severity.Error));
                }

                uint assemblyId;
                uint ioSize = module.GetIoSize(ChannelType.Input, out assemblyId);
                if (ioSize > 0)
                {
                    if (inputAttributeSizes.ContainsKey(assemblyId))
                        inputAttributeSizes[assemblyId] = inputAttributeSizes[assemblyId] + ioSize;
                    else
                        inputAttributeSizes[assemblyId] = ioSize;
                }

                ioSize = module.GetIoSize(ChannelType.Output, out assemblyId);
                if (ioSize > 0)
                {
                    if (outputAttributeSizes.ContainsKey(assemblyId))
                        outputAttributeSizes[assemblyId] = outputAttributeSizes[assemblyId] + ioSize;
                    else
                        outputAttributeSizes[assemblyId] = ioSize;
                }
            }

            foreach (var kvPair in inputAttributeSizes)
            {
                // The limit is inclusive: a sum equal to 65429 passes. For example, two modules
                // with input sizes 40000 and 30000 on assembly 100 sum to 70000 and raise the
                // error with assembly id 100. Key 0 selects the message without an assembly id.
                if (kvPair.Value > 65429)
                {
                    if (kvPair.Key == 0)
                        messageList.Add(new EtherNetIP.EnipMessage(adapterGuid, string.Format(Strings.CompileErrorMaxInputChannelsReached, kvPair.Value, 65429), Severity.Error));
                    else
                        messageList.Add(new EtherNetIP.EnipMessage(adapterGuid, string.Format(Strings.CompileErrorMaxInputChannelsReachedWithAssemID, kvPair.Key, kvPair.Value, 65429), Severity.Error));
                }
            }


            foreach (var kvPair in outputAttributeSizes)
            {
                // Output sums use 65533 as the limit, with the same choice of message for key 0 as
                // for inputs.
                if (kvPair.Value > 65533)
                {
                    if (kvPair.Key == 0)
                        messageList.Add(new EtherNetIP.EnipMessage(adapterGuid, string.Format(Strings.CompileErrorMaxOutputChannelsReached, kvPair.Value, 65533), Severity.Error));
                    else
                        messageList.Add(new EtherNetIP.EnipMessage(adapterGuid, string.Format(Strings.CompileErrorMaxOutputChannelsReachedWithAssemID, kvPair.Key, kvPair.Value, 65533), Severity.Error));
                }
            }

            return messageList;
        }
    }
}
