/*
 * Turns a parsed GSDML profile into device descriptions through a device-description builder. It
 * adds child and parent connectors, per-submodule parameter sections, I/O mapping parameters,
 * record data, state parameters and physical slot lists. It also adds the fixed, per-slot and
 * variable adapters that decide where modules and submodules may be plugged. Submodule parameter
 * IDs come from ParamIDFactory and are keyed by a running submodule number, so the order in which
 * submodules are created fixes their IDs. For submodules that converter factories accept, a second
 * DeviceBuilder with its own builder produces a separate logical device carrying F-parameters,
 * safety libraries, a mapping configuration and file references, while FileName and FilePath feed
 * the file references and the iPar lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.DeviceObject.VendorParameterService;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.IOLink;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.Options;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData;
using PELTELOR.ElreVia.Utilities;
// The safety connector's configuration XML classes are the EtherCAT editor's (035).
using SafetyConfig = PELTELOR.ElreVia.Ethercat.SafetyConfig;
using SafetyConfigParameter = PELTELOR.ElreVia.Ethercat.SafetyConfigParameter;
using MappingParameter = PELTELOR.ElreVia.Ethercat.MappingParameter;
using Component = PELTELOR.ElreVia.Ethercat.Component;
using Section = PELTELOR.ElreVia.Ethercat.Section;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	/// <summary>
	/// Holds the builder and the type, value, text and graphics factories that every creation
	/// method writes through. One instance describes one device; logical devices are built by a
	/// fresh instance that CreateLogicalDevice creates with the general constructor.
	/// </summary>
	internal class DeviceBuilder
	{
		#region ******************** Members *******************************

		/// <summary>
		/// Target device for connectors, module lists and module references. The general
		/// constructor leaves it null, so methods that go through Device need the constructor that
		/// receives a device.
		/// </summary>
		private IBuilderDevice2 _device;
		private IBuilder3 _builder;

		/// <summary>
		/// All four factories work on the same builder; TypeFactory is also given the text factory,
		/// so each constructor sets the text factory before creating the type factory.
		/// </summary>
		private TypeFactory _typeFactory;
		private ValueFactory _valueFactory;
		private StringRefFactory _textFactory;
		private GraphicItemFactory _graphicsFactory;
        /// <summary>
        /// Read on every CreateSubmodules call to choose between one parameter per I/O data item
        /// and one structured parameter per direction. Both constructors overwrite the initial
        /// false with ProfinetCustomization.IsStructuredIOEnabled.
        /// </summary>
        private bool _structuredIO = false;  //toggle to change how I/O is layed out in the device description
        private readonly GsdmlDeviceDescriptionConverter _devdescConverter;

        public const int ParentConnectorID = 0;
        public const int LegacyParentConnectorID = 1;
        internal const uint ConfigVersion3510 = 0x03050100;
        internal const uint ConfigVersion3590 = 0x03050900;
        /// <summary>
        /// Prepended to a submodule ID when a module in the same profile already uses that ID, so
        /// the module device and the submodule device get distinct IDs in the builder. The text is
        /// used only as a prefix.
        /// </summary>
        internal const string DUPLICATE_SUBMODULEID_PREFIX = "DPL677C478D-F8A4-4285-964D-86D1CFA50C78  ";
        
        /// <summary>
        /// Namespace set for strings, types and files by the general constructor; the same "local"
        /// text is passed as namespace to every AddFileRef call in this class.
        /// </summary>
        public static readonly string PREFIX_LOCAL = "local";
        public static readonly string PREFIX_COMMON = "Common";

        public static readonly string FILEID_NATIVEDESCRIPTION = "NativeDescription";
        public static readonly string FILEID_SAFETYIPARDESCRIPTION = "SafetyIParDescription";
        public static readonly string FILEID_SAFETYIPARDESCRIPTION_CRC = "SafetyIParDescriptionCRC";
        public static readonly string FILEID_DEVICEIMAGE = "DeviceImage";
		public static readonly string FILEID_DEVICEICON = "DeviceIcon";

		
		/// <summary>
		/// Key prefix for file references on device infos. For example FILEID_SAFETYIPARDESCRIPTION
		/// becomes "Common.File.SafetyIParDescription", and a converter-returned key "X" becomes
		/// "Common.File.X".
		/// </summary>
		public static readonly string FILEKEY_COMMON_FILE = PREFIX_COMMON + ".File.";
		public static readonly string FILEKEY_COMMON_SAFETYIPAR = FILEKEY_COMMON_FILE + FILEID_SAFETYIPARDESCRIPTION;
		public static readonly string FILEKEY_COMMON_SAFETYIPAR_CRC = FILEKEY_COMMON_FILE + FILEID_SAFETYIPARDESCRIPTION_CRC;

        /// <summary>
        /// GSDML file name without path, empty until set. It goes into the native-description file
        /// reference of every global submodule and is the base of the second iPar file name
        /// TryGetIParSDD tries.
        /// </summary>
        private string _fileName = string.Empty;
        /// <summary>
        /// Directory of the GSDML file; TryGetIParSDD looks for an "iParSDD" subfolder here, once
        /// per instance.
        /// </summary>
        private string _filePath = string.Empty;
        #endregion

		#region ******************** Properties ****************************
		#endregion

		#region ******************** Access to internal members ************
		/// <summary>
		/// The setters of these members are private and only the constructors assign them, so
		/// builder, device and factories stay the same for the whole life of an instance.
		/// </summary>
		public IBuilderDevice2 Device
		{
			get { return _device; }
			private set { _device = value; }
		}

		public IBuilder3 Builder
		{
			get { return _builder; }
			private set { _builder = value; }
		}

		internal TypeFactory TypeFactory
		{
			get { return _typeFactory; }
			private set { _typeFactory = value; }
		}
		internal ValueFactory ValueFactory
		{
			get { return _valueFactory; }
			private set { _valueFactory = value; }
		}
		internal StringRefFactory TextFactory
		{
			get { return _textFactory; }
			private set { _textFactory = value; }
		}
		internal GraphicItemFactory GraphicsFactory
		{
			get { return _graphicsFactory; }
			private set { _graphicsFactory = value; }
		}

        /// <summary>
        /// File name of GSDML-File (without path)
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// Path of the GSDML-File
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        #endregion

		#region ******************** Methods *******************************

		#region  factory functions for string references
		/// <summary>
		/// Both helpers pass only identifier and value to the text factory, so the language
		/// argument has no effect; every GetStringRef call in this class passes an empty string for
		/// it.
		/// </summary>
		IBuilderStringRef CreateStringRef(string stLanguage, string stIdentifier, string stValue)
		{
			return _textFactory.CreateStringRef(stIdentifier, stValue);
		}
		IBuilderStringRef GetStringRef(string stLanguage, string stIdentifier, string stValue)
		{
			return _textFactory.GetStringRef(stIdentifier, stValue);
		}
		#endregion


		/// <summary>
		/// Public setter, so a caller can switch the I/O layout after construction; the value is
		/// read again on each CreateSubmodules call, not cached.
		/// </summary>
		public bool StructuredIO
		{
			get { return _structuredIO; }
			set { _structuredIO = value; }
		}

        #endregion
        
        #region ******************** Constructors ***************************
        /// <summary>
        /// Gsd Device Description constructor for static modules
        /// </summary>
        internal DeviceBuilder(IBuilder3 builder, IBuilderDevice2 device, StringRefFactory textFactory, GraphicItemFactory graphicsFactory, GsdmlDeviceDescriptionConverter devdescConverter)
        {
            // Keeps the caller's builder, device and text and graphics factories; only the type
            // and value factories are created here, both over the caller's builder.
            Device = device;
            TextFactory = textFactory;
            GraphicsFactory = graphicsFactory;

            Builder = builder;

            TypeFactory = new TypeFactory(builder, TextFactory);
            ValueFactory = new ValueFactory(builder);
            _devdescConverter = devdescConverter;
            _structuredIO = ProfinetCustomization.IsStructuredIOEnabled;
        }
        /// <summary>
        /// General Gsd Device Description constructor
        /// </summary>
        internal DeviceBuilder(GsdmlDeviceDescriptionConverter devdescConverter)
        {
            // Creates a private builder with strings, types and files in the "local" namespace.
            // Device stays null here, so this form fits building a stand-alone device through
            // Builder.CreateDevice, as the private CreateLogicalDevice does.
            Builder = APEnvironment.CreateDeviceDescriptionBuilder();
            Builder.SetStringsNamespace(PREFIX_LOCAL);
            Builder.SetTypesNamespace(PREFIX_LOCAL);
            Builder.SetFilesNamespace(PREFIX_LOCAL);

            // Text and graphics factories read from the converter's GSD profile, while the
            // converter itself is kept for schema checks, logical devices and the submodule
            // converter list.
            TextFactory = new StringRefFactory(Builder, devdescConverter.GSD);
            GraphicsFactory = new GraphicItemFactory(Builder, devdescConverter.GSD);

            TypeFactory = new TypeFactory(Builder, TextFactory);
            ValueFactory = new ValueFactory(Builder);
            _devdescConverter = devdescConverter;
            _structuredIO = ProfinetCustomization.IsStructuredIOEnabled;
        }
        #endregion


        #region  Create Device Description
        /// <summary>
        /// Connector by which this device plugs into its parent interface: a single-entry slot
        /// adapter, child role, the caller's ID, host path -1 and interface text "PNIO". The
        /// connector type 81 is passed to AddConnector as it is.
        /// </summary>
        internal IBuilderConnector CreateDeviceChildConnector(int connectorID, string interfaceName)
        {
            IBuilderSlotAdapter adapter = Device.CreateSlotAdapter(1, false);
            IBuilderConnector connector = Device.AddConnector(81, interfaceName, adapter);
            connector.SetConnectorRole(ConnectorRole.Child);
            connector.SetConnectorId(connectorID);
            connector.SetHostPath(-1);
            IBuilderStringRef builderStringRef = GetStringRef("", "PNIO", "PNIO");
            connector.SetInterfaceName(builderStringRef);
            return connector;
        }

        /// <summary>
        /// Creates parent-connector for the modules of the device.
        /// </summary>
        /// <param name="hostPath"></param>
        /// <returns>IBuilderConnector</returns>
        internal IBuilderConnector CreateDeviceParentConnector(int connectorID, int hostPath, string interfaceName, IBuilderAdapter adapter)
        {
            // Unlike the child connectors, the caller supplies both the adapter and the host path,
            // so which modules fit and where the connector sits in the host tree are decided
            // outside; the role is Parent and the text "PNIO Module".
            IBuilderConnector connector = Device.AddConnector(82, interfaceName, adapter);
            connector.SetConnectorId(connectorID);
            connector.SetConnectorRole(ConnectorRole.Parent);
            connector.SetHostPath(hostPath);
            IBuilderStringRef builderStringRef = GetStringRef("", "PNIO-Module", "PNIO Module");
            connector.SetInterfaceName(builderStringRef);
            return connector;
        }
        
		/// <summary>
		/// Module-device counterpart of CreateDeviceChildConnector: connector type 82, text "PNIO
		/// Module", a single-entry slot adapter, child role and host path -1.
		/// </summary>
		internal IBuilderConnector CreateModuleChildConnector( IBuilderModuleDevice2 moduleDevice, int connectorID, string moduleInterface )
		{
			IBuilderSlotAdapter adapter = moduleDevice.CreateSlotAdapter(1, false);
			IBuilderConnector connector = moduleDevice.AddConnector(82, moduleInterface, adapter);
			connector.SetConnectorId(connectorID);
			connector.SetConnectorRole(ConnectorRole.Child);
            IBuilderStringRef builderStringRef = GetStringRef("", "PNIO-Module", "PNIO Module");
            connector.SetInterfaceName(builderStringRef);
			connector.SetHostPath(-1);
			return connector;
		}

		/// <summary>
		/// Same as the module form but with connector type 84 and text "PNIO SubModule";
		/// CreateGlobalSubmodules uses it with connector ID 1 for every global submodule device.
		/// </summary>
		internal IBuilderConnector CreateSubmoduleChildConnector( IBuilderModuleDevice2 moduleDevice, int connectorID, string moduleInterface )
		{
			IBuilderSlotAdapter adapter = moduleDevice.CreateSlotAdapter(1, false);
			IBuilderConnector connector = moduleDevice.AddConnector(84, moduleInterface, adapter);
			connector.SetConnectorId(connectorID);
			connector.SetConnectorRole(ConnectorRole.Child);
            IBuilderStringRef builderStringRef = GetStringRef("", "PNIO-SubModule", "PNIO SubModule");
            connector.SetInterfaceName(builderStringRef);
			connector.SetHostPath(-1);
			return connector;
		}

		/// <summary>
		/// Parent connector under which at most one IO-Link device fits: a variable adapter with
		/// maximum 1 on interface "Common.IoLink", with the caller's connector ID and host path.
		/// </summary>
		private IBuilderConnector CreateSubmoduleIOLinkConnector(
			IBuilderModuleDevice2 moduleDevice, 
			int connectorID, 
			int hostPath
		)
		{
			IBuilderVarAdapter adapter = moduleDevice.CreateVarAdapter();
			adapter.SetMax(1);
			IBuilderConnector connector = moduleDevice.AddConnector(160, "Common.IoLink", adapter);
			connector.SetConnectorId(connectorID);
			connector.SetConnectorRole(ConnectorRole.Parent);

			connector.SetHostPath(hostPath);
			IBuilderStringRef builderStringRef = GetStringRef("", "IO-Link", "IO-Link");
			connector.SetInterfaceName(builderStringRef);

			return connector;
		}

		/// <summary>
		/// Adds the parameters of one submodule to its section: read-only info for port and
		/// interface submodules, then the submodule item, its state and its diagnostic indicator.
		/// All IDs derive from CreateSubmoduleConfigID or CreateSubmoduleDiagID of submoduleNr, so
		/// two calls with the same number ask for the same IDs.
		/// </summary>
		private void CreateSubmodule(IBuilderConnector connector, int submoduleNr, GsdSubmodule virtualSubmodule, 
									IBuilderParameterSection section, bool internalSubmodule)
		{
			IBuilderValueType valueSubmodule = null;
			// Internal submodules (DAP and module contents) use the TVirtualSubmodule value type
			// and global submodules TSubmoduleItem; the parameter type further down makes the same
			// choice so value and type agree.
			if (internalSubmodule)
			{
				valueSubmodule = ValueFactory.CreateSubmoduleValue(Types.TVirtualSubmodule, virtualSubmodule);
			}
			else
			{
				valueSubmodule = ValueFactory.CreateSubmoduleValue(Types.TSubmoduleItem, virtualSubmodule);
			}		

            IBuilderStringRef stringRef = null;
            // Name text: a regular submodule uses its ModuleInfo name or, lacking one,
            // "VirtualSubmodule"; port and interface submodules get their own texts below. An
            // entry with none of the three items leaves stringRef null.
            if ( virtualSubmodule.submoduleItem != null )
            {
                if (virtualSubmodule.submoduleItem.ModuleInfo != null)
                {
                    stringRef = TextFactory.CreateStringRef(virtualSubmodule.submoduleItem.ModuleInfo.Name);
                }
                else
                {
                    stringRef = GetStringRef("", "VirtualSubmodule", "VirtualSubmodule");
                }
            }
            else if ( virtualSubmodule.portSubmoduleItem != null )
            {
                // text for special port submodule
                if (virtualSubmodule.portSubmoduleItem is BuiltInPortSubmoduleItemT)
                {
                    // fest gegeben
                    stringRef = TextFactory.CreateStringRef(virtualSubmodule.portSubmoduleItem as BuiltInPortSubmoduleItemT);
                }
                else if (virtualSubmodule.portSubmoduleItem is PortSubmoduleItemT)
                {
                    PortSubmoduleItemT portSubmoduleItemT = virtualSubmodule.portSubmoduleItem as PortSubmoduleItemT;
                    stringRef = _textFactory.CreateStringRef(portSubmoduleItemT.ModuleInfo.Name);
                }

                // special port submodule info
                IBuilderStringRef infoSubPortStringRef = GetStringRef("", "PortSubmoduleInfo", "PortSubmoduleInfo");
                IBuilderValueType valueTypeSubPort = ValueFactory.CreatePortSubmoduleValue(virtualSubmodule.portSubmoduleItem);
                // Port info sits at the base config ID plus 50. Together with the interface info
                // at +49, RT class 3 at +51 and the timing values at +52 and +53, every extra
                // parameter has a fixed distance from the submodule's own config ID, and anything
                // looking them up by ID has to use the same offsets.
                int paramIDBaseForPort = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 50;
                IBuilderParameter paramPort = section.AddParameter(paramIDBaseForPort, Types.TPortSubmodule, infoSubPortStringRef, valueTypeSubPort);
                paramPort.SetAttributeOfflineAccess(AccessRight.ReadOnly);
            }
            else if (virtualSubmodule.interfaceSubmoduleItem != null)
            {
                // text for interface submodule
                stringRef = TextFactory.CreateStringRef(virtualSubmodule.interfaceSubmoduleItem);

				DeviceAccessPointItemT dapItem = virtualSubmodule.dapItem;
                // interface submodule infos
                IBuilderStringRef infoSubInterfaceStringRef = GetStringRef("", "InterfaceSubmoduleInfo", "InterfaceSubmoduleInfo");
                IBuilderValueType valueTypeSubInterface = ValueFactory.CreateInterfaceSubmoduleValue(virtualSubmodule.dapItem, virtualSubmodule.interfaceSubmoduleItem);
                int paramIDbaseForInterface = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 49;
                IBuilderParameter paramInterface = section.AddParameter(paramIDbaseForInterface, Types.TInterfaceSubmodule, infoSubInterfaceStringRef, valueTypeSubInterface);
                paramInterface.SetAttributeOfflineAccess(AccessRight.ReadOnly);

				// rt class 3 timing properties
				// class 3 orange + green
				if (virtualSubmodule.interfaceSubmoduleItem.RT_Class3Properties != null)
				{
					IBuilderStringRef infoRTClass3StringRef = GetStringRef("", Types.RT_Class3Properties, Types.RT_Class3Properties);
					IBuilderValueType valueTypeRTClass3 = ValueFactory.CreateRTClass3Value(virtualSubmodule.interfaceSubmoduleItem.RT_Class3Properties);
					int paramIDbaseForRTClass3 = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 51;
					IBuilderParameter paramRTClass3 = section.AddParameter(paramIDbaseForRTClass3, Types.RT_Class3Properties, infoRTClass3StringRef, valueTypeRTClass3);
					paramRTClass3.SetAttributeOfflineAccess(AccessRight.ReadOnly);
					paramRTClass3.SetAttributeDownload(true);
				}

				// communication model
                CommunicationModel communicationModel = new CommunicationModel();
				communicationModel.Init (dapItem);

				// timing properties
				TimingProperties timing = communicationModel.Timings;
				string typeTiming = TypeFactory.CreateTimingPropertiesType (timing);
				IBuilderValueType valueTiming = ValueFactory.CreateTimingPropertiesValue (timing);
				int paramIDbaseForTiming = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 52;
				IBuilderStringRef infoTimingStringRef = GetStringRef ("", "TimingProperties", "TimingProperties");
				IBuilderParameter paramTiming = section.AddParameter(paramIDbaseForTiming, typeTiming, infoTimingStringRef, valueTiming);
				paramTiming.SetAttributeOfflineAccess(AccessRight.ReadOnly);
				paramTiming.SetAttributeDownload (false);


				// The second timing parameter at base+53 exists only when the DAP's communication
				// model lists RT class 3; otherwise that ID stays free.
				if (communicationModel.SupportedRTClasses.Contains (RT_Class.RT_CLASS_3))
				{
					RT_Class3TimingProperties timing_irt = communicationModel.TimingsIRT;
					string typeTiming_IRT = TypeFactory.CreateTimingPropertiesType (timing_irt);
					IBuilderValueType valueTiming_IRT = ValueFactory.CreateTimingPropertiesValue (timing_irt);
					int paramIDbaseForTiming_IRT = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 53;
					IBuilderStringRef infoTimingStringRef_IRT = GetStringRef ("", "TimingPropertiesRTClass3", "TimingPropertiesRTClass3");
					IBuilderParameter paramTiming_IRT = section.AddParameter(paramIDbaseForTiming_IRT, typeTiming_IRT, infoTimingStringRef_IRT, valueTiming_IRT);
					paramTiming_IRT.SetAttributeOfflineAccess(AccessRight.ReadOnly);
					paramTiming_IRT.SetAttributeDownload (false);
				}
            }

			// The submodule item itself takes the base config ID, after the info parameters at the
			// higher offsets.
			int paramID = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr);
			String type = internalSubmodule? Types.TVirtualSubmodule : Types.TSubmoduleItem;
			IBuilderParameter parameterSubmodule = section.AddParameter(paramID, type, stringRef, valueSubmodule);

			int paramIDdiag = ParamIDFactory.CreateSubmoduleDiagID(submoduleNr);
			// Offline the state can only be read, online it can be written, and it is downloaded;
			// the indicator below gets the same attributes.
			IBuilderValueType valueSubmoduleState = _builder.CreateValueType(StdTypes.UInt); // 0x7FFF == unknown
			valueSubmoduleState.SetDefaultValue("16#7FFF");
			IBuilderParameter3 parameterSubmoduleState = section.AddParameter(paramIDdiag, StdTypes.UInt, GetStringRef("", "SubmoduleState", "SubmoduleState") ,valueSubmoduleState)  as IBuilderParameter3; 
			parameterSubmoduleState.SetAttributeDownload (true);
			parameterSubmoduleState.SetAttributeOfflineAccess (AccessRight.ReadOnly);
			parameterSubmoduleState.SetAttributeOnlineAccess (AccessRight.ReadWrite);

			// The diagnostic indicator takes the ID right after the state (diag ID + 1) and,
			// unlike the state, gets no explicit default value.
			IBuilderParameter3 parameterDiagIndicator = section.AddParameter(paramIDdiag + 1, StdTypes.UInt, 
																			GetStringRef("", "DiagIndicator", "DiagIndicator") ,
																			_builder.CreateValueType(StdTypes.UInt)) as IBuilderParameter3; 
			parameterDiagIndicator.SetAttributeDownload (true);
			parameterDiagIndicator.SetAttributeOfflineAccess (AccessRight.ReadOnly);
			parameterDiagIndicator.SetAttributeOnlineAccess (AccessRight.ReadWrite);
		}

		/// <summary>
		/// Fills the DAP connector: submodule sections first, then the module parameter with ident
		/// number, first fixed slot and submodule count, module state, physical slot and subslot
		/// lists, DAP info and, when present, system redundancy info.
		/// </summary>
		internal void CreateDAPData(IBuilderConnector connector, DeviceAccessPointItemT dapItem, ISO15745Profile gsd)
		{
			// The DAP's own submodules are created first with internalSubmodule true, so they
			// receive submodule numbers 1 to n and their count goes into the module parameter.
			List<GsdSubmodule> modules = RecordDataFactory.GetDAPConfig(gsd, dapItem, false);
			CreateSubmodules(connector, modules, true /* internalSubmodule */);

			uint moduleIdentNr = Primitives.ReadIdentNr (dapItem.ModuleIdentNumber);
            ushort[] fixedInSlots = Primitives.ReadValueList(dapItem.FixedInSlots);
			// The slot number is the first entry of FixedInSlots, or 0 when that list is empty.
			ushort slotNr = 0;
			if (fixedInSlots.Length > 0)
			{
				slotNr = fixedInSlots [0];
			}

			IBuilderValueType valueTypeModPara = ValueFactory.CreateModuleValue (Types.TModuleParameter, moduleIdentNr, slotNr, modules.Count);
			IBuilderStringRef moduleParaTextRef = GetStringRef("", "ModuleParameters", "Module parameters");  
			connector.AddParameter(Parameters.ModuleParameters.Id, Types.TModuleParameter, moduleParaTextRef, valueTypeModPara);

			CreateModuleStateParameter (connector);
			CreatePhysicalSlotParameter (connector, gsd, dapItem);
			CreatePhysicalSubslotParameter (connector, dapItem.PhysicalSubslots);

			IBuilderStringRef infoDAPStringRef = GetStringRef("", "DAPInfo", "DAPInfo");
			IBuilderValueType valueTypeDAP = ValueFactory.CreateDapValue (dapItem);
			// DAP info and system redundancy info sit at connector IDs 1024 and 1536 on the
			// connector itself, not in a submodule section, and are read-only offline.
			IBuilderParameter paramDAP = connector.AddParameter(1024, Types.TDeviceAccessPointInfo, infoDAPStringRef, valueTypeDAP);
			paramDAP.SetAttributeOfflineAccess(AccessRight.ReadOnly);

			if (dapItem.SystemRedundancy != null)
			{
				IBuilderStringRef infoSRStringRef = GetStringRef("", "SystemRedundancyInfo", "SystemRedundancyInfo");
				IBuilderValueType valueTypeSR = ValueFactory.CreateSRValue (dapItem.SystemRedundancy);
				IBuilderParameter paramSR = connector.AddParameter(1536, Types.TSystemRedundancyInfo, infoSRStringRef, valueTypeSR);
				paramSR.SetAttributeOfflineAccess(AccessRight.ReadOnly);
			}
			// The port-name length parameter is added only if at least one usable module has a
			// non-empty SystemDefinedSubmoduleList; the loop visits all modules, but the flag
			// never goes back to false.
			bool portSubmoduleInUse = false;
			if (dapItem.UseableModules != null)
			{
				foreach (UseableModulesTModuleItemRef ref1 in dapItem.UseableModules)
				{
					ModuleItemT moduleItem = gsd.GetModuleItem(ref1.ModuleItemTarget);
					if (moduleItem.SystemDefinedSubmoduleList != null)
					{
						if (moduleItem.SystemDefinedSubmoduleList.Length > 0)
						{
							portSubmoduleInUse = true;
						}
					}
				}
			}
			if (portSubmoduleInUse)
			{
				// Default length 14, read-only offline and online and not downloaded, at connector
				// ID 528.
				IBuilderValueType valueTypePortNameLen = _builder.CreateValueType(StdTypes.UDInt);
				valueTypePortNameLen.SetDefaultValue("14");

				IBuilderStringRef infoPortNameLenStringRef = _textFactory.GetStringRef("PortNameLen", "PortNameLen");
				IBuilderParameter paramPortNameLen = connector.AddParameter(528, StdTypes.UDInt, infoPortNameLenStringRef, valueTypePortNameLen);
				paramPortNameLen.SetAttributeDownload(false);
				paramPortNameLen.SetAttributeOfflineAccess(AccessRight.ReadOnly);
				paramPortNameLen.SetAttributeOnlineAccess(AccessRight.ReadOnly);
				paramPortNameLen.SetAttributeChannel(ChannelType.OtherChannels);
			}
		}

		/// <summary>
		/// Adds the config version parameter once per connector, then one section per submodule.
		/// virtualSubmoduleNr grows for every entry, while the port and interface counters only
		/// number section names: [submodule, interface, port, port] gives VirtualSubmodule1,
		/// InterfaceSubmodule1, PortSubmodule1 and PortSubmodule2 with submodule numbers 1 to 4.
		/// </summary>
		private void CreateSubmodules(IBuilderConnector connector, List<GsdSubmodule> gsdSubmodules, bool internalSubmodule)
		{
			CreateConfigVersion(connector);

			int virtualSubmoduleNr = 1;
			int virtualPortSubmoduleNr = 1;
			int virtualInterfaceSubmoduleNr = 1;

			foreach (GsdSubmodule virtualSubmodule in gsdSubmodules)
			{
				SubmoduleItemBaseT submoduleItem = virtualSubmodule.submoduleItem;
				int subslotNumber = virtualSubmodule.subslotNumber;

				// Only regular submodules get I/O mapping and F-parameters; port and interface
				// entries get just their section, their descriptive parameters and record data.
				if (virtualSubmodule.submoduleItem != null)
				{
					string nameSection = "VirtualSubmodule" + virtualSubmoduleNr;
					IBuilderParameterSection section = connector.AddParameterSection(GetStringRef("", nameSection, nameSection));
					CreateSubmodule(connector, virtualSubmoduleNr, (virtualSubmodule), section, internalSubmodule);
					if (StructuredIO)
					{
						CreateSubModuleIOMapping2(connector, virtualSubmoduleNr, submoduleItem);
					}
					else
					{
						CreateSubModuleIOMapping(connector, virtualSubmoduleNr, submoduleItem);
					}
					CreateRecordData(connector, virtualSubmoduleNr, virtualSubmodule.recordData, section);

                    // Record data goes into the same section as the submodule, and the F-parameter
                    // record follows only when the submodule carries one.
                    if (virtualSubmodule.fRecordData != null)
                    {
                        // create F_ParameterRecordData
                        CreateFParameter(connector, virtualSubmoduleNr, virtualSubmodule.fRecordData, section);
                    }
				}
				else
				{
					// An entry that is neither an interface nor a port submodule ends up in a
					// section with an empty name.
					string nameSection = string.Empty;

					if (virtualSubmodule.interfaceSubmoduleItem != null)
					{
					    nameSection = "InterfaceSubmodule" + virtualInterfaceSubmoduleNr++;
					}
					else if (virtualSubmodule.portSubmoduleItem != null)
					{
					    nameSection = "PortSubmodule" + virtualPortSubmoduleNr++;
					}

					IBuilderParameterSection section = connector.AddParameterSection(GetStringRef("", nameSection, nameSection));
					CreateSubmodule(connector, virtualSubmoduleNr, (virtualSubmodule), section, internalSubmodule);
					CreateRecordData(connector, virtualSubmoduleNr, virtualSubmodule.recordData, section);
				}

				virtualSubmoduleNr ++;
			}
		}

        /// <summary>
        /// Registers the F-parameter record type with the builder before the parameter that uses
        /// it, then adds the record at CreateFParamRecordDataID(submoduleNr) as downloaded and
        /// read-only offline and online. It is returned so the logical-device path can set its map
        /// size and offset.
        /// </summary>
        IBuilderParameter CreateFParameter(IBuilderConnector connector, int submoduleNr, GsdFRecordData fRecordData,
                                    IBuilderParameterSection section)
        {
            Types.AddF_ParameterRecordDataType(Builder);

            IBuilderValueType valueFPar = _valueFactory.CreateFParameter(fRecordData);

            int fParamID = ParamIDFactory.CreateFParamRecordDataID(submoduleNr);
            IBuilderStringRef strRef = GetStringRef("", "F_ParameterRecordData", "F_ParameterRecordData");
            IBuilderParameter fParam = section.AddParameter(fParamID, Types.TF_ParameterRecordData, strRef, valueFPar);
            fParam.SetAttributeDownload(true);
            fParam.SetAttributeOfflineAccess(AccessRight.ReadOnly);
            fParam.SetAttributeOnlineAccess(AccessRight.ReadOnly);
            fParam.SetAttributeChannel(ChannelType.OtherChannels);

            return fParam;
        }

		/// <summary>
		/// Connector-level UDInt at the fixed ID 0x70001000 with the default shown, read-only and
		/// not downloaded. CreateSubmodules calls it once per connector before any submodule is
		/// added.
		/// </summary>
		private void CreateConfigVersion(IBuilderConnector connector)
		{
		    string sConfigVersionDefault = "16#04070000";  //different versions of V4.7 (patch level) need to be taken into account, esp. for PROFISAFE Online Menu in device editor 
		    IBuilderValueType configVersionTypeValue = _builder.CreateValueType(StdTypes.UDInt);
			configVersionTypeValue.SetDefaultValue(sConfigVersionDefault);
		    int configVersionParamID = 0x70001000;
		    IBuilderStringRef versionDescription = _textFactory.GetStringRef("ConfigVersion", "ConfigVersion");
			IBuilderParameter configVersionParam = connector.AddParameter(configVersionParamID, StdTypes.UDInt, versionDescription, configVersionTypeValue);
			configVersionParam.SetAttributeDownload(false);
			configVersionParam.SetAttributeOfflineAccess(AccessRight.ReadOnly);
			configVersionParam.SetAttributeOnlineAccess(AccessRight.ReadOnly);
			configVersionParam.SetAttributeChannel(ChannelType.OtherChannels);
		}

		/// <summary>
		/// Flat layout: one parameter per data item, numbered 0, 1, 2 and so on per direction, so a
		/// submodule with three inputs uses CreateInputID(n, 0) to CreateInputID(n, 2). A missing
		/// Input or Output block, or a null item array, adds nothing for that direction.
		/// </summary>
		private void CreateSubModuleIOMapping(IBuilderConnector connector, int submoduleNr, SubmoduleItemBaseT submodule)
		{
			SubmoduleItemBaseTIOData iodata = submodule.IOData;

			if (iodata.Input != null)
			{
				if (iodata.Input.DataItem != null)
				{
					int inputNr = 0;
					foreach (IODataTDataItem dataItem in iodata.Input.DataItem)
					{
						int inputParamID = ParamIDFactory.CreateInputID(submoduleNr, inputNr++);
						IBuilderParameter param = CreateIOParameter(connector, inputParamID, dataItem, false);
						param.SetAttributeChannel(ChannelType.ApplInputs);
					}
				}
			}

			if (iodata.Output != null)
			{
				if (iodata.Output.DataItem != null)
				{
					int outputNr = 0;
					foreach (IODataTDataItem dataItem in iodata.Output.DataItem)
					{
						int outputParamID = ParamIDFactory.CreateOutputID(submoduleNr, outputNr++);
						IBuilderParameter param = CreateIOParameter(connector, outputParamID, dataItem, true);
						param.SetAttributeChannel(ChannelType.ApplOutputs);
					}
				}
			}
		}

		/// <summary>
		/// Structured layout: one parameter per direction whose struct type is built from all data
		/// items, always at index 0. The text is "Inputs" or "Outputs" for several items and the
		/// item's own name for a single one; a unit is set only for a single item.
		/// </summary>
		private void CreateSubModuleIOMapping2(IBuilderConnector connector, int submoduleNr, SubmoduleItemBaseT submodule)
		{
			SubmoduleItemBaseTIOData iodata = submodule.IOData;

			if (iodata.Input != null)
			{
				if (iodata.Input.DataItem != null)
				{
					string inputTypeName = TypeFactory.CreateIOStructType(iodata.Input.DataItem, false);
					int inputNr = 0;
					int inputParamID = ParamIDFactory.CreateInputID(submoduleNr, inputNr++);
					IBuilderStringRef stringRef = null;

					// Dynamisches Übersetzen der Strukturbeschreibung
					if (iodata.Input.DataItem.Length > 1)
					{
						stringRef = _textFactory.GetStringRef("Inputs", "Inputs");
					}
					else
					{
						stringRef = _textFactory.CreateStringRef(iodata.Input.DataItem[0]);
					}

					IBuilderParameter param = connector.AddParameter(inputParamID, inputTypeName, stringRef, null);
					param.SetAttributeChannel(ChannelType.ApplInputs);

					// set unit type for primitive datatype
					IODataTDataItem[] inputDataItems = iodata.Input.DataItem;
					if (inputDataItems.Length == 1)
					{
						// The unit is looked up from the GSDML data type through PNDataType; an
						// empty or null unit leaves the parameter without one.
						PNDataType pnDataType = PNDataTypeConverter.GetDataType(inputDataItems[0].DataType);
						string unit = PNDataTypeConverter.GetIOTypeUnit(pnDataType);
						if (!string.IsNullOrEmpty(unit))
						{
							IBuilderStringRef builderStringRef = _textFactory.GetStringRef(unit, unit);
							param.SetUnit(builderStringRef);
						}
					}
				}
			}

			if (iodata.Output != null)
			{
				if (iodata.Output.DataItem != null)
				{
					string outputTypeName = TypeFactory.CreateIOStructType(iodata.Output.DataItem, true);
					int outputNr = 0;
					int outputParamID = ParamIDFactory.CreateOutputID(submoduleNr, outputNr++);
					IBuilderStringRef stringRef = null;

					if (iodata.Output.DataItem.Length > 1)
					{
						stringRef = _textFactory.GetStringRef("Outputs", "Outputs");
					}
					else
					{
						stringRef = _textFactory.CreateStringRef(iodata.Output.DataItem[0]);
					}

					IBuilderParameter param = connector.AddParameter(outputParamID, outputTypeName, stringRef, null);
					param.SetAttributeChannel(ChannelType.ApplOutputs);

					// set unit type for primitive datatype
					IODataTDataItem[] outputDataItems = iodata.Output.DataItem;
					if (outputDataItems.Length == 1)
					{
						PNDataType pnDataType = PNDataTypeConverter.GetDataType(outputDataItems[0].DataType);
						string unit = PNDataTypeConverter.GetIOTypeUnit(pnDataType);
						if (!string.IsNullOrEmpty(unit))
						{
							IBuilderStringRef builderStringRef = _textFactory.GetStringRef(unit, unit);
							param.SetUnit(builderStringRef);
						}
					}
				}
			}
		}
				
		/// <summary>
		/// The type comes from the data item and the direction, and the parameter gets no value
		/// type. Four- and five-byte F-message trailers also get the safe-channel custom type
		/// matching their length.
		/// </summary>
		private IBuilderParameter CreateIOParameter(
			IBuilderConnector connector, 
			int paramID, 
			IODataTDataItem dataItem, 
			bool output
		)
		{
			string ioDataType = TypeFactory.GetIODataType(dataItem, output);
			IBuilderStringRef ioName = _textFactory.CreateStringRef(dataItem);

			IBuilderParameter param = connector.AddParameter(paramID, ioDataType, ioName, null);
			if (dataItem.DataType == DataItemTypeEnumT.F_MessageTrailer4Byte)
			{
				param.AddCustomType("TChannel4ByteSafe");
			}
			if (dataItem.DataType == DataItemTypeEnumT.F_MessageTrailer5Byte)
			{
				param.AddCustomType("TChannel5ByteSafe");
			}

			return param;
		}

		/// <summary>
		/// Same order as CreateDAPData for a plugged module: submodules, module parameter with
		/// ident number and submodule count, module state and subslots. No slot number, physical
		/// slot list, DAP info or redundancy info is written here.
		/// </summary>
		internal void CreateModuleData(IBuilderConnector connector, ModuleItemT moduleItem, ISO15745Profile gsd)
		{
			List<GsdSubmodule> gsdSubmodules = RecordDataFactory.GetModuleConfig(gsd, moduleItem);
			CreateSubmodules(connector, gsdSubmodules, true /* internalSubmodule */);

			uint moduleIdent = Primitives.ReadIdentNr(moduleItem.ModuleIdentNumber); 
			IBuilderValueType valueTypeModPara = ValueFactory.CreateModuleValue(moduleIdent, gsdSubmodules.Count);
			IBuilderStringRef moduleParaTextRef = GetStringRef("", "ModuleParameters", "Module parameters");  
			connector.AddParameter(Parameters.ModuleParameters.Id, Types.TModuleParameter, moduleParaTextRef, valueTypeModPara);

			CreateModuleStateParameter(connector);
			CreatePhysicalSubslotParameter(connector, moduleItem.PhysicalSubslots);
		}

		/// <summary>
		/// Module-level counterpart of the submodule state: fixed ID from ConfigParamID, writable
		/// online, read-only offline and downloaded.
		/// </summary>
		private void CreateModuleStateParameter(IBuilderConnector connector)
		{
			IBuilderValueType valueModuleState = _builder.CreateValueType(StdTypes.UInt); // 0xFFFF == invalid
			valueModuleState.SetDefaultValue("16#FFFF");
			IBuilderParameter3 paramModuleState = connector.AddParameter(ConfigParamID.moduleStateID, StdTypes.UInt, GetStringRef("", "ModuleState", "ModuleState") ,valueModuleState) as IBuilderParameter3; 
			paramModuleState.SetAttributeDownload (true);
			paramModuleState.SetAttributeOfflineAccess (AccessRight.ReadOnly);
			paramModuleState.SetAttributeOnlineAccess (AccessRight.ReadWrite);
		}

		/// <summary>
		/// Container for physical subslot number list, 
		/// which defines the configurable placement of submodule connectors.
		/// </summary>
		/// <param name="connector">
		/// Root connector, where the device's parameters are attached.
		/// </param>
		/// <param name="subslotList">
		/// String containing comma separated physical subslot numbers,
		/// with optional ranges. (PhysicalSubslots attribute)
		/// </param>
		internal void CreatePhysicalSubslotParameter (IBuilderConnector connector, string subslotList) {
			// The list text is parsed as UInt16 values, and GetValues is given a delegate that
			// returns its input plus one. The result is sorted so the IEC array default lists
			// subslots in ascending order.
			ValueList<ushort> valueList = ValueList<ushort>.Create(subslotList, TypeCode.UInt16);
			List<ushort> subslots = new List<ushort>(
				valueList.GetValues(
					delegate (ushort input)
					{
						return (ushort)(input+1); 
					}
				)
			);

			subslots.Sort();

			// When no values come out nothing is added. Otherwise the array length equals the
			// number of subslots, for example three subslots give an array of three UInt, hidden
			// offline and not downloaded.
			if (subslots.Count > 0) {
				string arrayType = StdTypes.BuildArrayType(BaseTypes.UInt, subslots.Count);
				IBuilderValueType valueType = _builder.CreateValueType (arrayType);
				valueType.SetDefaultValue (FormatUtil.CreateIECArray<ushort>(subslots.ToArray()));
				IBuilderParameter param = connector.AddParameter(ConfigParamID.subslotsID, arrayType, GetStringRef("", "Subslots", "Subslots"), valueType);
				param.SetAttributeDownload (false);
				param.SetAttributeOfflineAccess (AccessRight.NoAccess);
			}
		}

		/// <summary>
		/// Container for physical slot number list derived from the 
		/// SlotListT, SubslotListT, SystemDefinedSubmoduleListT elements,
		/// which defines the configurable placement of module connectors.
		/// </summary>
		/// <param name="connector">
		/// Root connector, where the device's parameters are attached.
		/// </param>
		/// <param name="gsd">
		/// GSD content namespace
		/// </param>
		/// <param name="dapItem"></param>
		internal void CreatePhysicalSlotParameter (
			IBuilderConnector connector, 
			ISO15745Profile gsd, 
			DeviceAccessPointItemT dapItem
		) {
			// SlotManager works out the physical slots from the DAP and the profile; the parameter
			// is written only when that list is non-empty, hidden offline and not downloaded.
			SlotManager slotManager = new SlotManager (dapItem, gsd);
			List<ushort> physicalSlots = slotManager.PhysicalSlots;
			if (physicalSlots.Count > 0) {
				string arrayType = StdTypes.BuildArrayType(BaseTypes.UInt, physicalSlots.Count);
				IBuilderValueType valueType = _builder.CreateValueType (arrayType);
				valueType.SetDefaultValue (FormatUtil.CreateIECArray<ushort>(physicalSlots.ToArray()));
				IBuilderParameter param = connector.AddParameter(ConfigParamID.slotsID, arrayType, GetStringRef("", "Slots", "Slots"), valueType);
				param.SetAttributeDownload (false);
				param.SetAttributeOfflineAccess (AccessRight.NoAccess);
			}
		}

		/// <summary>
		/// One parameter per record, with IDs CreateRecordDataID(submoduleNr, 0), then 1 and so on
		/// in list order. The foreach casts every element to GsdRecordData, so the list has to hold
		/// that type.
		/// </summary>
		private void CreateRecordData(IBuilderConnector connector, int submoduleNr, List<RecordData> recordDatas, IBuilderParameterSection section)
		{
			int recordNr = 0;
			foreach (GsdRecordData record in recordDatas)
			{
				// The type name is the record type prefix plus the byte length, for example a
				// 12-byte record uses TParameterRecordData followed by "12"; CreateRecordDataType
				// is called first so a type of that length exists before the parameter refers to
				// it.
				string recordDataType = Types.TParameterRecordData + record.length.ToString();

				// make sure type exists
				TypeFactory.CreateRecordDataType(record.length);

				IBuilderStringRef recordName = TextFactory.CreateStringRef(record.Name);
				IBuilderValueType valueRecordData = ValueFactory.CreateRecordDataValue(record);
				int paramID = ParamIDFactory.CreateRecordDataID(submoduleNr, recordNr++);
				section.AddParameter(paramID, recordDataType, recordName, valueRecordData);
			}
		}


		/// <summary>
		/// Creates one module device per SubmoduleItemT and PortSubmoduleItemT in the profile's
		/// SubmoduleList; other entries are ignored. Each device gets an info with categories, a
		/// reference to the GSDML file, a child connector, its submodule parameters with
		/// internalSubmodule false and, where a converter provides one, a logical device.
		/// </summary>
		internal void CreateGlobalSubmodules (
			DeviceAccessPointItemT dapItem, 
			ISO15745Profile gsd
		) {
			object[] listSubmodile = gsd.ProfileBody.ApplicationProcess.SubmoduleList;
            if (listSubmodile != null)
            {
                foreach (object listItem in listSubmodile)
                {
                    SubmoduleItemT submoduleItem = listItem as SubmoduleItemT;
                    if (submoduleItem != null)
                    {
                        // check version elswhere, because different modules with same ID could appear
                        if (_devdescConverter != null)
                        {
                            if (!_devdescConverter.CheckSchemaVersion(submoduleItem))
                            {
                                continue;
                            }
                        }

                        IBuilderDeviceInfo moduleInfo = CreateSubmoduleInfo(this.Builder, dapItem, submoduleItem);
                        AddSubCategory(Builder, moduleInfo, gsd, submoduleItem.ModuleInfo);
                        string gsdSubmoduleID = submoduleItem.ID;
                        // If a module already uses this ID, the device is registered under
                        // DUPLICATE_SUBMODULEID_PREFIX plus the ID, while the interface name below
                        // still uses the plain ID.
                        ModuleItemT moduleConflictGsdID = gsd.GetModuleItem(submoduleItem.ID);
                        if (moduleConflictGsdID != null)
                        {
                            gsdSubmoduleID = DUPLICATE_SUBMODULEID_PREFIX + submoduleItem.ID;
                        }

                        IBuilderModuleDevice2 gsdSubmoduleDevice = Builder.AddModuleDevice2(gsdSubmoduleID, moduleInfo);


                        // Each submodule gets its own file reference to the same GSDML file name,
                        // keyed by the native-description ID.
                        IBuilderFileRef fileRef = this.Builder.AddFileRef("", "local", GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION, _fileName);
                        moduleInfo.AddFileRef(GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION, fileRef);

                        string interfaceName = SubmoduleConnectorManager.CreateInterfaceName(gsd, dapItem,
                                                                                             submoduleItem.ID);

                        IBuilderConnector bottomModuleConnector = CreateSubmoduleChildConnector(gsdSubmoduleDevice,
                                                                                                1, interfaceName);

                        // The submodule is wrapped in a one-element list so CreateSubmodules gives
                        // it number 1 and its own config version parameter.
                        GsdSubmodule gsdSubmodule = RecordDataFactory.GetSubmodule(gsd, submoduleItem, 0);
                        List<GsdSubmodule> gsdSubmodules = new List<GsdSubmodule>();
                        gsdSubmodules.Add(gsdSubmodule);
                        CreateSubmodules(bottomModuleConnector, gsdSubmodules, false);

                        // Submodules of the IO-Link profile API also get an IO-Link parent
                        // connector whose ID is that API value and whose host path is 1.
                        if (gsdSubmodule.api == IOLinkConstants.IOL_Profile)
                        {
                            CreateSubmoduleIOLinkConnector(gsdSubmoduleDevice, (int)IOLinkConstants.IOL_Profile, 1);
                        }
                        CreatLogicalSubmoduleDevice(dapItem, gsdSubmoduleDevice, gsdSubmodule);
                    }

                    // Port submodules take the same steps, except that no schema check is done,
                    // GetSubmodule needs no profile and no IO-Link connector is added.
                    PortSubmoduleItemT portSubmoduleItem = listItem as PortSubmoduleItemT;
                    if (portSubmoduleItem != null)
                    {
                        IBuilderDeviceInfo moduleInfo = CreatePortSubmoduleInfo(Builder, dapItem, portSubmoduleItem);
                        AddSubCategory(Builder, moduleInfo, gsd, portSubmoduleItem.ModuleInfo);
                        string gsdSubmoduleID = portSubmoduleItem.ID;
                        ModuleItemT moduleConflictGsdID = gsd.GetModuleItem(portSubmoduleItem.ID);
                        if (moduleConflictGsdID != null)
                        {
                            gsdSubmoduleID = DUPLICATE_SUBMODULEID_PREFIX + portSubmoduleItem.ID;
                        }

                        IBuilderModuleDevice2 gsdSubmoduleDevice = Builder.AddModuleDevice2(gsdSubmoduleID, moduleInfo);

                        IBuilderFileRef fileRef = this.Builder.AddFileRef("", "local", GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION, _fileName);
                        moduleInfo.AddFileRef(GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION, fileRef);

                        string interfaceName = SubmoduleConnectorManager.CreateInterfaceName(gsd, dapItem,
                                                                                             portSubmoduleItem.ID);

                        IBuilderConnector bottomModuleConnector = CreateSubmoduleChildConnector(gsdSubmoduleDevice,
                                                                                                1, interfaceName);

                        GsdSubmodule gsdSubmodule = RecordDataFactory.GetSubmodule(portSubmoduleItem, 0);
                        List<GsdSubmodule> gsdSubmodules = new List<GsdSubmodule>();
                        gsdSubmodules.Add(gsdSubmodule);
                        CreateSubmodules(bottomModuleConnector, gsdSubmodules, false);
                        CreatLogicalSubmoduleDevice(dapItem, gsdSubmoduleDevice, gsdSubmodule);
                        continue;
                    }
                }
            }
        }

        
        /// <summary>
        /// Create logical Submodule-Device based on external converter factory
        /// </summary>
        /// <param name="dapItem">the DAP of the module</param>
        /// <param name="moduleDevice">the submodule device</param>
        /// <param name="gsdSubmodule">the submodule, which is converted</param>
        internal void CreatLogicalSubmoduleDevice(DeviceAccessPointItemT dapItem, IBuilderModuleDevice2 moduleDevice, GsdSubmodule gsdSubmodule)
        {
            // #632
            DeviceID logDevID = _devdescConverter.AddLogicalDevice(1, dapItem, null, 1, gsdSubmodule);
            // The converter is asked for a logical device for connector ID 1 and submodule number
            // 1; when it returns no ID nothing is added. Otherwise the module device gets a
            // logical-device entry matching that ID and, if it supports it, the same
            // identification as a dependent device.
            if (logDevID != null)
            {

                // two different cases for creating the logical device
                // 1. safety case -> device id is hidden, no online-scan
                // 2. IO-Data-Device -> availabe in online-scan for cyclic exchange of I/O-data

                // handling IO-Data Device
                IBuilderAddLogicalDevice logicalDevAdd = moduleDevice as IBuilderAddLogicalDevice;
                // Both additions depend on optional builder interfaces; a module device without
                // IBuilderAddLogicalDevice gets neither, even when an ID was returned.
                if (logicalDevAdd != null)
                {
                    IBuilderLogicalDevice logicalDevice = logicalDevAdd.AddLogicalDevice();

                    // #867
                    if (gsdSubmodule.PROFIsafeSupported)
                    {
                        logicalDevice.SetInsertAutoIndex(0);  // one behind the other
                    }

                    logicalDevice.AddMatchingLogicalDevice(logDevID.type, logDevID.id,
                                                                 logDevID.version);

                    IBuilderDependentDevice depDevice = moduleDevice as IBuilderDependentDevice;
                    if (depDevice != null)
                    {
                        IBuilderDeviceIdentification depDevIdent = Builder.CreateDeviceIdentification(
                                logDevID.type, logDevID.id, logDevID.version);

                        depDevice.AddDependentDevice(depDevIdent);
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as CreatLogicalSubmoduleDevice, but connector ID and submodule number come
        /// from the caller and the target is an IBuilderDevice2, for submodules of the access
        /// point.
        /// </summary>
        internal void CreateLogicalDAPSubmoduleDevice(int moduleConnectorID, DeviceAccessPointItemT dapItem, IBuilderDevice2 moduleDevice, int submoduleNr, GsdSubmodule gsdSubmodule)
        {
            // #857
            DeviceID logDevID = _devdescConverter.AddLogicalDevice(moduleConnectorID, dapItem, null, submoduleNr, gsdSubmodule);
            if (logDevID != null)
            {
                // two different cases for creating the logical device
                // 1. safety case -> device id is hidden, no online-scan
                // 2. IO-Data-Device -> availabe in online-scan for cyclic exchange of I/O-data

                // handling IO-Data Device
                IBuilderAddLogicalDevice logicalDevAdd = moduleDevice as IBuilderAddLogicalDevice;
                if (logicalDevAdd != null)
                {
                    IBuilderLogicalDevice logicalDevice = logicalDevAdd.AddLogicalDevice();

                    // #867
                    if (gsdSubmodule.PROFIsafeSupported)
                    {
                        logicalDevice.SetInsertAutoIndex(0);  // one behind the other
                    }

                    logicalDevice.AddMatchingLogicalDevice(logDevID.type, logDevID.id,
                                                                 logDevID.version);

                    IBuilderDependentDevice depDevice = moduleDevice as IBuilderDependentDevice;
                    if (depDevice != null)
                    {
                        IBuilderDeviceIdentification depDevIdent = Builder.CreateDeviceIdentification(
                                logDevID.type, logDevID.id, logDevID.version);

                        depDevice.AddDependentDevice(depDevIdent);
                    }
                }
            }
        }
        /// <summary>
        /// Identification of a logical device as handed to CreateDeviceIdentification and
        /// AddMatchingLogicalDevice: type number, ID text and version text.
        /// </summary>
        internal class DeviceID
        {
            internal string id;
            internal string version;
            internal int type;
        }

        
        /// <summary>
        /// Uses the builder of the converter context to create device description for logical devices
        /// </summary>
        /// <param name="gsd"></param>
        /// <param name="dapItem"></param>
        /// <param name="moduleItem"></param>
        /// <param name="gsdSubmodule"></param>
        /// <param name="moduleConnectorID"></param>
        /// <param name="submoduleNr"></param>
        /// <returns>device builder with the device, null if nothing could be created</returns>
        internal IBuilder4 CreateLogicalDevice(
                ISO15745Profile gsd, 
                DeviceAccessPointItemT dapItem, 
                ModuleItemT moduleItem, 
                GsdSubmodule gsdSubmodule,
                // 648
                int moduleConnectorID,
                int submoduleNr,
                out DeviceID logicalDeviceID
            )
        {
            // Returns null unless converter factories exist and either the logical-device option
            // is on or the submodule supports PROFIsafe. Otherwise every factory is asked for a
            // converter, their file references are merged, an ID is built, and a separate
            // DeviceBuilder creates the device; its builder is returned and the ID goes out
            // through logicalDeviceID.
            SubmoduleItemBaseT submoduleItem = gsdSubmodule.submoduleItem;
            // default case
            // iterate over the  external converter factories
            if (ExternalConverterFactories.Any())
            {        
                // check for GSDFile Option if logical device should be created
                bool profisafeSupport = gsdSubmodule.PROFIsafeSupported;
                // With factories present but neither condition met, both the result and the out ID
                // are null.
                if (!(OptionsHelper.CreateaLogicalDevices || profisafeSupport))
                {
                    logicalDeviceID = null;
                    return null;
                }
                
                string gsdmlFile = this.FileName;
                // real module name
                string moduleName = null;
                // The module name is the submodule's own ModuleInfo name text or, when the
                // submodule has none, the module's, so moduleItem has to be given in that case.
                string submoduleId = submoduleItem.ID;
                if (submoduleItem.ModuleInfo != null)
                {
                    ModuleInfoT info = submoduleItem.ModuleInfo;
                    moduleName = gsd.GetExternalText(info.Name.TextId);
                }
                else
                {
                    ModuleInfoT info = moduleItem.ModuleInfo;
                    moduleName = gsd.GetExternalText(info.Name.TextId);
                }

                // The required schema version comes from the submodule if it is a SubmoduleItemT
                // with a non-empty value, otherwise from the module, and stays empty when neither
                // has one.
                string requiredSchemaVersion = string.Empty;
                if (gsdSubmodule.submoduleItem is SubmoduleItemT && !String.IsNullOrEmpty((gsdSubmodule.submoduleItem as SubmoduleItemT).RequiredSchemaVersion))
                {
                    requiredSchemaVersion = (gsdSubmodule.submoduleItem as SubmoduleItemT).RequiredSchemaVersion;
                }
                else if (moduleItem != null && !String.IsNullOrEmpty(moduleItem.RequiredSchemaVersion))
                {
                    requiredSchemaVersion = moduleItem.RequiredSchemaVersion;
                }
                bool useCrossVersion = false;
                ushort major;
                ushort minor;
                // useCrossVersion is true from schema 2.45 on: parsed as 2 and 45, or 3 and 0, it
                // is true; 2 and 44 give false, and when parsing fails it stays false.
                if (FormatUtil.TryParseVersion(requiredSchemaVersion, out major, out minor))
                {
                    // >= 2.45
                    useCrossVersion = (major > 2 || (major == 2 && minor >= 45));
                }

                // These flags collect what the safe converters report and later set the
                // F-parameter map size and the PROFIsafe block. isFParOffline and hasF_Pars keep
                // the value of the last converter that sets them, while hasWdTime2 stays true once
                // any converter reports it.
                bool isFParOffline = false;
                bool hasWdTime2 = false;
                bool hasF_Pars = false;
                // Merged file references from all converters, key to file path; a key returned by
                // a later factory replaces the earlier path.
                Dictionary<string, string> fileRefs = new Dictionary<string, string>();
                foreach (IConverterFactory confac in ExternalConverterFactories)
                {
                    // get some informations from the section
                    Dictionary<string, string> retValue = null;
                    // For PROFIsafe submodules only the safe converter is used, and a factory
                    // without one contributes nothing.
                    if (profisafeSupport)
                    {
                        // get the safe subcontext
                        ISafeSubmoduleConverter safeSubModConv = confac.GetSafeSubmoduleConverter();
                        if (safeSubModConv != null)
                        {
                            // add some Safety FPar
                            safeSubModConv.FParamRecordData.ParamDescCRC = gsdSubmodule.fRecordData.f_ParamDescCRC;

                            F_ParameterRecordDataT fpar = gsdSubmodule.fRecordData.fRecordDataItem;
                            GSDDataFactory.InitFpar(safeSubModConv.FParamRecordData, fpar);

                            if (safeSubModConv is ISafeSubmoduleConverter2)
                            {
                                // since V2.6
                                hasF_Pars = fpar.F_CRC_Seed != null && fpar.F_Passivation != null;
                            }

                            // is true if F_IParCRC_V0 is present in GSDML (F_IPar_CRC)
                            isFParOffline = safeSubModConv.FParamRecordData.iParCRCSpecified;
                            // F_WD_Time_2 counts only if the converter supports it and its record
                            // data lists it among the supported parameters; each cast is checked
                            // before it is used.
                            if (safeSubModConv is ISafeSubmoduleConverter2 && ((ISafeSubmoduleConverter2) safeSubModConv).WdTime2Supported
                                &&
                                safeSubModConv.FParamRecordData is IFParameterRecordData2 &&
                                ((IFParameterRecordData2) safeSubModConv.FParamRecordData).SupportedParameters.Contains(
                                    "F_WD_Time_2"))
                            {
                                hasWdTime2 = true;
                            }
                            
                            // Set Data for the IO Structure
                            IOConfig.InitIO(_textFactory, gsdSubmodule, safeSubModConv);

                            // add version of the F_IO_Structure if available
                            SubmoduleItemBaseT item = gsdSubmodule.submoduleItem;
                            // The I/O structure CRC and version are copied from the submodule's
                            // IOData.
                            safeSubModConv.IoData.IoStructureDescCRC = item.IOData.F_IO_StructureDescCRC;
                            safeSubModConv.IoData.IoStructureDescVersion = item.IOData.F_IO_StructureDescVersion;
                            if (safeSubModConv is ISafeSubmoduleConverter3)
                            {
                                // #802
                                ((ISafeSubmoduleConverter3) safeSubModConv).CalcV26FParCRC = useCrossVersion;
                            }

                            // the logical IO device is only visible if profisafe is activated                        
                            safeSubModConv.GenerateDevice(gsdmlFile, moduleName, submoduleId, out retValue);

                            // and register for visu preperation (example safe ..., sine ...)
                            _devdescConverter.SubmoduleConverters.Add(safeSubModConv);
                        }
                    }
                    else
                    {
                        // IO only -> even visu preperation 
                        ISubmoduleConverter subModConv = confac.GetSubmoduleConverter();
                        // For I/O-only submodules a factory without a plain submodule converter is
                        // skipped.
                        if (subModConv != null)
                        {
                            // Set Data for the IO Structure
                            IOConfig.InitIO(_textFactory, gsdSubmodule, subModConv);
                            SubmoduleItemBaseT item = gsdSubmodule.submoduleItem;

                            // Generate Device-Description
                            subModConv.GenerateDevice(gsdmlFile, moduleName, submoduleId, out retValue);

                            // register for visu preperation (example safe ..., sine ...)
                            _devdescConverter.SubmoduleConverters.Add(subModConv);
                        }
                    }
                    // retValue stays null when no converter ran for this factory, so such
                    // factories add no file references.
                    if (retValue != null)
                    {
                        foreach (KeyValuePair<string, string> kvp in retValue)
                        {
                            fileRefs[kvp.Key] = kvp.Value;
                        }

                    }
                }

                // generate the logical devices id
                ushort vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
                ushort deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
                // Folder and ID use four-digit uppercase hex of vendor and device ID: vendor
                // 0x0123, device 0x0456 and submodule "SM1" give "0123.0456.SM1".
                string folder = string.Format("{0:X4}.{1:X4}.{2}", vendorID, deviceID, gsdSubmodule.submoduleItem.ID);

                string iParFile = string.Empty;
                uint iParCRC = 0;
                // The iPar description is looked up for every logical device, safe or not, and
                // when found its CRC becomes part of the ID.
                bool canUseIParValue =  TryGetIParSDD(vendorID, deviceID, gsdSubmodule.submoduleItem.ID, out iParFile, out iParCRC);


                // extract use name of first element
                string name = string.Empty;
                // name starts empty and takes the primary-language text of the submodule's name
                // or, lacking ModuleInfo, the module's.
                if (submoduleItem.ModuleInfo != null)
                {
                    name += IOConfig.GetPrimaryLang(gsd, submoduleItem.ModuleInfo.Name.TextId);
                }
                else
                {
                    name += IOConfig.GetPrimaryLang(gsd, moduleItem.ModuleInfo.Name.TextId);
                }

                string technology = profisafeSupport ? "PROFISAFE PN" : "PROFINET";
                string ipar = canUseIParValue ? string.Format(" Ipar {0:X8}", iParCRC) : string.Empty;
                // An I/O-only submodule without an iPar file named "Mod" gets "0000 PROFINET
                // 0123.0456.SM1 - Mod"; a safe one with iPar CRC 0x12AB gets "0000 PROFISAFE PN
                // Ipar 000012AB 0123.0456.SM1 - Mod". A different CRC file thus yields a different
                // device ID.
                string id = string.Format("0000 {0}{1} {2} - {3}", technology, ipar, folder, name);
                string version = "3.5.3.40";
                                                                      
                DeviceID devID = new DeviceID();
                devID.id = id;
                devID.type = 0x97;
                devID.version = version;

                // create a logical device
                DeviceBuilder devBuilder = new DeviceBuilder(_devdescConverter);

                // hasF_Pars selects the V26 PROFIsafe block, isFParOffline adds 32 bits and
                // hasWdTime2 adds 16 bits to the F-parameter map size.
                IBuilderDevice result = devBuilder.CreateLogicalDevice(devID, gsd, dapItem, moduleItem, gsdSubmodule, 
                    moduleConnectorID, submoduleNr /* IO */, profisafeV26: hasF_Pars, hasIParCRC: isFParOffline, hasWdTime2: hasWdTime2,
                    fileRefs: fileRefs, iParFile: iParFile);

                logicalDeviceID = devID;
                // The as-cast yields null if the new builder does not implement IBuilder4, while
                // logicalDeviceID is still set.
                return devBuilder.Builder as IBuilder4;
            }
            logicalDeviceID = null;
            return null;
        }
        /// <summary>
        /// The factories are created on first access and then kept for the life of this instance.
        /// </summary>
        public IEnumerable<IConverterFactory> ExternalConverterFactories
        {
            get
            {
                if (_externalConverterFactories == null)
                {
                    _externalConverterFactories = APEnvironment.CreateConverterFactories();
                }
                return _externalConverterFactories;
            }
        }
        IEnumerable<IConverterFactory> _externalConverterFactories;

        /// <summary>
        /// Builds the logical device in this instance's own builder: identity and info, a parent
        /// connector for logical I/O, the safety or non-safe library, F-parameters and, for safe
        /// devices with an iPar file, record data, then a safety configuration custom type and file
        /// references.
        /// </summary>
        private IBuilderDevice CreateLogicalDevice(DeviceID deviceID, ISO15745Profile gsd, DeviceAccessPointItemT dapItem, ModuleItemT moduleItem,
            GsdSubmodule gsdSubmodule, int moduleConnectorID,
            int submoduleNr, bool profisafeV26, bool hasIParCRC, bool hasWdTime2, Dictionary<string, string> fileRefs,
            string iParFile
             )
        {
            SubmoduleItemBaseT submoduleItem = gsdSubmodule.submoduleItem;

            bool isSafe = gsdSubmodule.PROFIsafeSupported;
            // An iPar file counts only when its path is non-empty; TryGetIParSDD returns an empty
            // path when none is found.
            bool hasIParSDD = !String.IsNullOrEmpty(iParFile);

            IBuilderDeviceIdentification deviceIdentification = Builder.CreateDeviceIdentification(deviceID.type, deviceID.id, deviceID.version);
            IBuilderDeviceInfo moduleInfo = this.CreateLogicalDeviceInfo(gsd, dapItem, moduleItem, submoduleItem);
            if (isSafe)
            {
                moduleInfo.AddCategory(101084);
            }
            IBuilderDevice newDevice = Builder.CreateDevice(deviceIdentification, moduleInfo);

            IBuilderSlotAdapter adapter = (IBuilderSlotAdapter)newDevice.CreateSlotAdapter(1, false);

            // The connector takes its ID from moduleConnectorID, is not explicit and has host path
            // -1.
            IBuilderConnector connector = newDevice.AddConnector(151, "Common.LogicalIO", adapter);
            IBuilderStringRef builderStringRef = Builder.AddStringRef("", "PROFINET", "PROFINET");
            connector.SetInterfaceName(builderStringRef);
            connector.SetConnectorRole(ConnectorRole.Parent);
            connector.SetExplicit(false);
            connector.SetConnectorId(moduleConnectorID);
            connector.SetHostPath(-1);

            // The libraries are attached to the connector before any parameter is added.
            AddSafetyLibs(connector, isSafe, profisafeV26);
            
            UInt32 configSize = 80; // bits 0..79: Control bits, CodenameCRC
            UInt32 configOffset = 48; // Datasize of DummyModule (Byte) + StartMarker (Word) 

            // Map size in bits: 80, plus 32 with an iPar CRC and plus 16 with F_WD_Time_2, so 80,
            // 96, 112 or 128. The same size is the length of the FParameter section in the safety
            // configuration below.
            if (hasIParCRC)
                configSize += 32;
            if (hasWdTime2)
                configSize += 16;

            if (isSafe)
            {
                // The F-parameters get their own section "FParam" and the ID
                // CreateFParamRecordDataID(submoduleNr), which the safety configuration below
                // refers to.
                IBuilderParameterSection fParSection = connector.AddParameterSection(GetStringRef("", "FParam", "FParam"));
                IBuilderParameter fParam = CreateFParameter(connector, submoduleNr, gsdSubmodule.fRecordData, fParSection);

                // Only an IBuilderParameter4 can carry the logical flag and the map window; any
                // other parameter type keeps just the plain F-parameter record.
                if (fParam is IBuilderParameter4)
                {
                    IBuilderParameter4 param = fParam as IBuilderParameter4;
                    param.SetLogicalParameter(true);
                    param.SetMapSize(configSize);
                    param.SetMapOffset(configOffset);
                }


                // Record data parameters go straight onto the connector, not into a section, and
                // only for safe devices with an iPar file; each maps rec.length * 8 bits, so a
                // 10-byte record maps 80 bits.
                if (hasIParSDD)
                {
                    int i = 0;
                    foreach (PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.GsdRecordData rec in gsdSubmodule.recordData)
                    {
                        string recordDataType = Types.TParameterRecordData + rec.length.ToString();

                        // make sure type exists
                        TypeFactory.CreateRecordDataType(rec.length);

                        IBuilderStringRef recordName = TextFactory.CreateStringRef(rec.Name);
                        IBuilderValueType valueRecordData = ValueFactory.CreateRecordDataValue(rec);
                        int paramID = ParamIDFactory.CreateRecordDataID(submoduleNr, i++);

                        IBuilderParameter4 recParam = connector.AddParameter(paramID, recordDataType, recordName, valueRecordData) as IBuilderParameter4;
                        recParam.SetLogicalParameter(true);

                        // #1420
                        recParam.SetMapSize((rec.length * 8));
                        recParam.SetMapOffset(64);

                    }
                }
            }

            // The safety configuration is stored as a custom XML element on the device info, and
            // only if that info implements IBuilderAddCustomType.
            IBuilderAddCustomType customTypeTarget = moduleInfo as IBuilderAddCustomType;
            if (customTypeTarget != null)
            {
                SafetyConfig safetyConfig = new SafetyConfig();
                safetyConfig.ConnectorID = moduleConnectorID;
                int inputStartID = ParamIDFactory.CreateInputID(submoduleNr, 0);
                int outputStartID = ParamIDFactory.CreateOutputID(submoduleNr, 0);
                safetyConfig.MappingParameter = new MappingParameter();
                safetyConfig.MappingParameter.Inputs.StartID = inputStartID;
                // Each direction reserves 2048 IDs, from the submodule's first input or output ID
                // up to that ID plus 2047.
                safetyConfig.MappingParameter.Inputs.EndID = inputStartID + 2047;
                safetyConfig.MappingParameter.Outputs.StartID = outputStartID;
                safetyConfig.MappingParameter.Outputs.EndID = outputStartID + 2047;

                // For safe devices the FParameter component covers configSize bits from offset 0.
                // With an iPar file a record-data component follows for each record, numbered like
                // the record parameters above so their IDs match.
                if (isSafe)
                {
                    SafetyConfigParameter fParConfig = new SafetyConfigParameter();
                    fParConfig.ParamID = ParamIDFactory.CreateFParamRecordDataID(submoduleNr);
                    Component fParComponent = new Component();
                    fParComponent.Path = "FParameter";
                    Section fParMapSection = new Section();
                    fParMapSection.Length = configSize;
                    fParMapSection.Offset = 0;
                    fParComponent.Sections.Add(fParMapSection);
                    fParConfig.Components.Add(fParComponent);
                    safetyConfig.AddProtocolParameter(fParConfig);

                    if (hasIParSDD)
                    {
                        int recordNr = 0;
                        foreach (GsdRecordData rec in gsdSubmodule.recordData)
                        {
                            SafetyConfigParameter recordConfig = new SafetyConfigParameter();
                            recordConfig.ParamID = ParamIDFactory.CreateRecordDataID(submoduleNr, recordNr++);
                            Component recordComponent = new Component();
                            recordComponent.Path = "RecordData";
                            Section recordSection = new Section();
                            recordSection.Length = (uint)(rec.length * 8);
                            recordSection.Offset = 0;
                            recordComponent.Sections.Add(recordSection);
                            recordConfig.Components.Add(recordComponent);
                            safetyConfig.AddDeviceParameter(recordConfig);
                        }
                    }
                }

                // ObjectNode wraps the configuration object and is cast to XmlElement for
                // AddCustomType.
                ObjectNode logicalDevice = new ObjectNode(safetyConfig);
                customTypeTarget.AddCustomType((XmlElement)logicalDevice);
            }

            // Cache keyed by file path: two converter keys naming the same file share one builder
            // file reference, created with the first key as its ID, while each key still gets its
            // own entry prefixed with "Common.File.".
            Dictionary<string, IBuilderFileRef> builderFileRefs = new Dictionary<string, IBuilderFileRef>();
            foreach (KeyValuePair<string, string> oneentry in fileRefs)
            {
                IBuilderFileRef ibfile = null;
                if (!builderFileRefs.TryGetValue(oneentry.Value, out ibfile))
                {
                    ibfile = Builder.AddFileRef("", "local", oneentry.Key, oneentry.Value);
                    builderFileRefs.Add(oneentry.Value, ibfile);
                }
                moduleInfo.AddFileRef(FILEKEY_COMMON_FILE + oneentry.Key, ibfile);
            }

            // The iPar description and the ".crc" file beside it are referenced only for safe
            // devices, under the fixed common keys.
            if (hasIParSDD && isSafe)
            {
                IBuilderFileRef ibfileRef = Builder.AddFileRef("", "local", FILEID_SAFETYIPARDESCRIPTION, iParFile);
                moduleInfo.AddFileRef(FILEKEY_COMMON_SAFETYIPAR, ibfileRef);

                IBuilderFileRef ibfileRefCRC = Builder.AddFileRef("", "local", FILEID_SAFETYIPARDESCRIPTION_CRC, iParFile + ".crc");
                moduleInfo.AddFileRef(FILEKEY_COMMON_SAFETYIPAR_CRC, ibfileRefCRC);
            }

            return newDevice;
        }

        /// <summary>
        /// Standard attribute set for a downloaded configuration parameter: other channels, not
        /// functional, editable offline and read-only online.
        /// </summary>
        internal static void SetDownloadParameter(IBuilderParameter parameter)
        {
            parameter.SetAttributeChannel(ChannelType.OtherChannels);
            parameter.SetAttributeDownload(true);
            parameter.SetAttributeFunctional(false);
            parameter.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            parameter.SetAttributeOnlineAccess(AccessRight.ReadOnly);
        }
        #endregion

        #region Throttle Values (IParSDD)

        /// <summary>
        /// Looks for an external iPar parameter description of the submodule in the folder "iParSDD"
        /// beside the GSDML file, first by vendor, device and submodule ID, then by GSDML file name
        /// and submodule ID. A found description must have a CRC file beside it.
        /// </summary>
        /// <param name="vendorID"></param>
        /// <param name="deviceID"></param>
        /// <param name="submoduleID"></param>
        /// <returns>Return if an ipar was found and its CRC</returns>
        private bool TryGetIParSDD(ushort vendorID, ushort deviceID, string submoduleID, out string iParFile, out uint iParCRC)
        {
            // The directory check runs once per instance; a later change of FilePath does not
            // repeat it.
            if (!checkedIParDir)
            {
                checkedIParDir = true;
                string iParSDDDir = Path.Combine(this.FilePath, "iParSDD");
                hasIParDir = Directory.Exists(iParSDDDir);
            }
            if (hasIParDir)
            {
                string iParSDDDir = Path.Combine(this.FilePath, "iParSDD");
                
                // Try specific module ID first
                string sdd = String.Format("{0:X4}.{1:X4}.{2}", vendorID, deviceID, submoduleID);
                string sddFile = sdd + ".ipar.sdd.xml";
                string sddPath = Path.Combine(iParSDDDir, sddFile);
                if (TryGetIParSDD(sddPath, out iParFile, out iParCRC))
                {
                    return true;
                }
                
                // try module specific ipar file
                string moduleSdd = Path.GetFileNameWithoutExtension(this.FileName) + "." + submoduleID + ".ipar.sdd.xml";
                string moduleSddPath = Path.Combine(iParSDDDir, moduleSdd);
                return TryGetIParSDD(moduleSddPath, out iParFile, out iParCRC);
            }
            iParFile = string.Empty;
            iParCRC = 0;
            return false;
        }
        /// <summary>
        /// A found description needs a ".crc" file beside it; if that file is missing this throws
        /// instead of returning false.
        /// </summary>
        private bool TryGetIParSDD(string sddPath, out string iParFile, out uint iParCRC)
        {
            if( AuthFile.Exists(sddPath) )
            {
                iParFile = sddPath;
                if( !AuthFile.Exists(sddPath+".crc") )
                    throw new Exception(string.Format("CRC File for \"{0}\" not found !",sddPath));

                iParCRC = ReadCRC( sddPath+".crc" );
                return true;
            }
            iParFile = string.Empty;
            iParCRC = 0;
            return false;
        
        }

        // read the first 4 bytes as dword from the file
        uint ReadCRC(string filename)
        {
            // BinaryReader.ReadUInt32 takes the first four bytes as a little-endian number, and a
            // file shorter than four bytes raises EndOfStreamException.
            using( AuthFileStream stream = new AuthFileStream( filename, FileMode.Open, FileAccess.Read ) )
            {
				BinaryReader reader = new BinaryReader(stream);
                uint crc = reader.ReadUInt32();
                reader.Close();
                return crc;
            }
        }
        /// <summary>
        /// Cache for the iParSDD directory check: checkedIParDir marks the first lookup and
        /// hasIParDir keeps its result.
        /// </summary>
        private bool checkedIParDir;
        private bool hasIParDir;

        #endregion

		#region ******************** Device infos and connectors ***********
		// Uses the device description builder to create a description for a single device.
		private IBuilderDeviceInfo CreateLogicalDeviceInfo(ISO15745Profile gsd, DeviceAccessPointItemT dapItem, ModuleItemT moduleItem, SubmoduleItemBaseT submoduleItem)
		{
			// Name, info text and order number come from the submodule's ModuleInfo or, lacking
			// one, the module's; vendor, icon and image are always taken from the submodule.
			ModuleInfoT moduleInfo = submoduleItem.ModuleInfo;
			if (moduleInfo == null)
			{
				moduleInfo = moduleItem.ModuleInfo;
			}

			IBuilderStringRef name = TextFactory.CreateStringRef(moduleInfo.Name);
			IBuilderStringRef info = TextFactory.CreateStringRef(moduleInfo.InfoText);
			IBuilderStringRef vendor = TextFactory.GetVendorName(submoduleItem.ModuleInfo);
			string productNr = string.Empty;
			if (moduleInfo.OrderNumber != null)
			{
				productNr = moduleInfo.OrderNumber.Value;
			}
			IBuilderFileRef icon = GraphicsFactory.GetIcon(submoduleItem);
			IBuilderFileRef image = GraphicsFactory.GetImage(submoduleItem.Graphics);

			IBuilderDeviceInfo result = Builder.CreateDeviceInfo(name, info, vendor, productNr, image, icon);
			return result;
		}

		/// <summary>
		/// Builds the DAP's subslot connector: fixed submodules get fixed adapters, subslots up to
		/// slotRange get single slot adapters, and the remaining top subslots share one variable
		/// adapter. Every usable submodule's interface name and a location text are then added as
		/// extra interfaces. All adapters share one connector with ID 16 and host path 0, created
		/// with the first adapter.
		/// </summary>
		internal void CreateDAPSubmoduleConnector (
			IBuilderDevice2 device,
			IBuilder3 builder,
			DeviceAccessPointItemT dapItem, 
			ISO15745Profile gsd
		) {
			// The physical subslots are parsed and sorted as in CreatePhysicalSubslotParameter, so
			// the walk below sees them in ascending order.
			ValueList<ushort> usedSubslots = ValueList<ushort>.Create(dapItem.PhysicalSubslots, TypeCode.UInt16);
			List<ushort> subslots = new List<ushort>(
				usedSubslots.GetValues(
					delegate (ushort input)
					{
						return (ushort)(input+1); 
					}
				)
			);
			subslots.Sort();

			// One ModuleRef per UseableSubmodules entry, in GSDML order; the Find calls below
			// return the first match, so this order decides which ref fills a subslot.
			List<ModuleRef> moduleRefs = new List<ModuleRef>();
			foreach (UseableSubmodulesTSubmoduleItemRef subRef in dapItem.UseableSubmodules)
			{
				ModuleRef result = new ModuleRef (subRef);
				moduleRefs.Add (result);
			}

			List<ModuleRef> previousModules = null;
			uint slotRange = 0;
			// Walks the sorted subslots from the highest one downward. Trailing subslots that
			// accept the same set of submodule refs are treated as one open range, and slotRange
			// ends up as the subslot number where that set first changes.
			for (int i = subslots.Count-1 ; i >= 0 ; i--)
			{
				// With subslots 1 to 4, where 1 and 2 accept ref A and 3 and 4 ref B: the walk
				// starts with {B} at 4, 3 matches, 2 gives {A} of the same size but an empty
				// intersection, so slotRange becomes 2. If all subslots accept the same set, the
				// loop ends without a break and slotRange stays 0.
				ushort subslotNr = subslots[i];
				if (previousModules == null)
				{
					previousModules = moduleRefs.FindAll (
						delegate (ModuleRef x) 
						{
							return x.MatchSlot (subslotNr); 
						}
					);
				}
				else
				{
					List<ModuleRef> subslotModules = moduleRefs.FindAll (
						delegate (ModuleRef x) 
						{
							return x.MatchSlot (subslotNr); 
						}
					);

					if (previousModules.Count == subslotModules.Count)
					{
						// Both lists are filtered from the same moduleRefs, so equal sets share
						// the same objects and the intersection keeps them all.
						List<ModuleRef> joined =  new List<ModuleRef>( previousModules.Intersect (subslotModules) );
						if (joined.Count == previousModules.Count)
						{
							continue;
						}
						// slotRange takes the subslot number here, since below it is compared
						// with subslot numbers. Keep this in mind before changing either side.
						slotRange = subslots[i];
						break;

					}
					else 
					{
						slotRange = subslots[i];
						break;
					}
				}
			}

			// Only SubslotList entries whose number is a physical subslot are kept, and the
			// highest of them raises slotRange, so no named subslot falls into the variable part.
			List<SubslotListTSubslotItem> additionalSubslots = new List<SubslotListTSubslotItem>();
			ushort maxAdditionalSubslot = 0;
			if (dapItem.SubslotList != null)
			{
				foreach (SubslotListTSubslotItem subslot in dapItem.SubslotList)
				{
					if (subslots.Contains (subslot.SubslotNumber))
					{
						additionalSubslots.Add (subslot);
						if (subslot.SubslotNumber > maxAdditionalSubslot)
						{
							maxAdditionalSubslot = subslot.SubslotNumber;
						}
					}
				}
			}

			if (maxAdditionalSubslot > slotRange)
			{
				slotRange = maxAdditionalSubslot;
			}

			// If exactly one subslot lies at or below slotRange, slotRange becomes the highest
			// subslot and every subslot gets its own adapter. For subslots 1 to 3 where 1 accepts
			// {A} and 2 and 3 accept {B}, slotRange is first 1, only subslot 1 is at or below it,
			// so it becomes 3.
			if (subslots.Count > 1)
			{
				List<ushort> tmpR = subslots.FindAll (
						(s) =>
						{
							return (s > slotRange); 
						}
					);

				if ((subslots.Count - (subslots.FindAll (
						(s) =>
						{
							return (s > slotRange); 
						}
					)).Count ) == 1)
				{
					slotRange =subslots[subslots.Count-1];
				}
			}

			IBuilderConnector3 dapSubmoduleConnector = null;
			int subslotCout = 0;
			// Subslots are visited in ascending order, and subslotCout counts those already
			// handled, fixed ones included, so the variable adapter's maximum equals the subslots
			// still left. In the 1-to-4 example, subslot 3 opens a variable adapter with maximum 4
			// - 2 = 2 and the loop stops.
			foreach (ushort subslotNr in subslots)
			{
				ModuleRef fixedModuleRef = moduleRefs.Find (
					delegate (ModuleRef x) 
					{
						return x.fixedInSlots.Contains (subslotNr); 
					}
				);
				if (fixedModuleRef != null)
				{
					IBuilderModule module = null;
					IBuilderModuleList moduleList = null;

					// The target is looked up both as a submodule and as a port submodule, and
					// whichever cast succeeds supplies the module list.
					SubmoduleItemT submoduleItem = gsd.GetSubmoduleItem(fixedModuleRef.moduleItemTarget) as SubmoduleItemT;
					if (submoduleItem != null)
					{
						module = CreateGlobalSubmodule (submoduleItem);
						moduleList = device.CreateModuleList (module);
					}

					PortSubmoduleItemT portSubmoduleItem = gsd.GetSubmoduleItem(fixedModuleRef.moduleItemTarget) as PortSubmoduleItemT;
					if (portSubmoduleItem != null)
					{
						module = CreateGlobalPortSubmodule (portSubmoduleItem);
						moduleList = device.CreateModuleList (module);
					}

					SubslotListTSubslotItem sslItem = 
						additionalSubslots.Find (
							delegate (SubslotListTSubslotItem x) 
							{
								return x.SubslotNumber == subslotNr; 
							}	
						);
					if (sslItem != null)
					{
						string basename = TextFactory.CreateIOName (sslItem.TextId);	// default is "Submodules"
						if (module is IBuilderModule2)
						{
							(module as IBuilderModule2).SetBasename (basename);
						}
					}

					// will be named "Submodules" by default
					IBuilderFixedAdapter fixedAdapter = device.CreateFixedAdapter (moduleList);

					// The first adapter of any kind creates the connector and later ones are
					// appended, so adapter order follows subslot order.
					if (dapSubmoduleConnector == null)
					{
						dapSubmoduleConnector = device.AddConnector(84, 
							"Profinet.DAP.Submodules", fixedAdapter) as IBuilderConnector3;
						dapSubmoduleConnector.SetInterfaceName(builder.AddStringRef("", 
							"Submodules", "Submodules"));
						dapSubmoduleConnector.SetConnectorRole(ConnectorRole.Parent);
						dapSubmoduleConnector.SetExplicit(true);
						dapSubmoduleConnector.SetConnectorId(16);
						dapSubmoduleConnector.SetHostPath(0);
					}
					else
					{
						dapSubmoduleConnector.AddAdapter(fixedAdapter);
					}
				}
				else
				{
					// A subslot up to slotRange gets a single-entry slot adapter, tied to the
					// subslot number when the device supports IBuilderDeviceModuleElements5, and
					// the first ref used in that subslot becomes its module.
					if (subslotNr <= slotRange)
					{
						IBuilderModule module = null;						

						IBuilderSlotAdapter2 slotAdapter;
						var ext = device as IBuilderDeviceModuleElements5;
						if (ext != null)
						{
							slotAdapter = ext.CreateSlotAdapter(1, true, subslotNr) as IBuilderSlotAdapter2;
						}
						else
						{
							slotAdapter = device.CreateSlotAdapter(1, true) as IBuilderSlotAdapter2;
						}
						ModuleRef multiModuleRef = moduleRefs.Find (
							delegate (ModuleRef x) 
							{
								return x.usedInSlots.Contains (subslotNr); 
							}
						);

						if (multiModuleRef != null)
						{
							SubmoduleItemT submoduleItem = gsd.GetSubmoduleItem(multiModuleRef.moduleItemTarget) as SubmoduleItemT;
							if (submoduleItem != null)
							{
								module = CreateGlobalSubmodule (submoduleItem);
								IBuilderModuleList moduleList = device.CreateModuleList (module);
								slotAdapter.SetModuleList (moduleList);
							}

							PortSubmoduleItemT portSubmoduleItem = gsd.GetSubmoduleItem(multiModuleRef.moduleItemTarget) as PortSubmoduleItemT;
							if (portSubmoduleItem != null)
							{
								module = CreateGlobalPortSubmodule (portSubmoduleItem);
								IBuilderModuleList moduleList = device.CreateModuleList (module);
								slotAdapter.SetModuleList (moduleList);
							}
						}

						SubslotListTSubslotItem sslItem = 
							additionalSubslots.Find (
							delegate (SubslotListTSubslotItem x) 
							{
								return x.SubslotNumber == subslotNr; 
							}	
							);
						if (sslItem != null)
						{
							string slotname = TextFactory.CreateIOName (sslItem.TextId);
							slotAdapter.AddSlotName (slotname);
						}

						if (dapSubmoduleConnector == null)
						{
							dapSubmoduleConnector = device.AddConnector(84, 
								"Profinet.DAP.Submodules", slotAdapter) as IBuilderConnector3;
							dapSubmoduleConnector.SetInterfaceName (builder.AddStringRef ("", 
								"Submodules", "Submodules"));
							dapSubmoduleConnector.SetConnectorRole (ConnectorRole.Parent);
							dapSubmoduleConnector.SetExplicit (true);
							dapSubmoduleConnector.SetConnectorId (16);
							dapSubmoduleConnector.SetHostPath (0);
						}
						else
						{
							dapSubmoduleConnector.AddAdapter (slotAdapter);
						}
					}
					else
					{
						// Past slotRange one variable adapter covers all remaining subslots with
						// placeholder objects enabled; both branches break here, so no later
						// subslot, fixed or not, is visited.
						IBuilderVarAdapter varAdapter = device.CreateVarAdapter();
						varAdapter.SetMax(subslots.Count-subslotCout);

						SetSupportPlaceholderObjects(varAdapter, true);

						if (dapSubmoduleConnector == null)
						{
							dapSubmoduleConnector = device.AddConnector(84, 
								"Profinet.DAP.Submodules", varAdapter) as IBuilderConnector3;
							dapSubmoduleConnector.SetInterfaceName(builder.AddStringRef("", "Submodules",
								                                                        "Submodules"));
							dapSubmoduleConnector.SetConnectorRole(ConnectorRole.Parent);
							dapSubmoduleConnector.SetExplicit (true);
							dapSubmoduleConnector.SetConnectorId (16);
							dapSubmoduleConnector.SetHostPath (0);
							break;
						}
						else
						{
							dapSubmoduleConnector.AddAdapter (varAdapter);
							break;
						}
						
					}	// if (subslotNr <= slotRange)

				}	// if (fixedModuleRef != null)
				subslotCout ++;

			}	// foreach (ushort subslotNr in subslots)


			if (dapSubmoduleConnector != null)
			{
				// Every usable submodule's interface name is added, so the connector lists all of
				// them, not only the ones placed as modules above.
				foreach (ModuleRef moduleRef in moduleRefs)
				{
					string interfaceName = SubmoduleConnectorManager.CreateInterfaceName (gsd, dapItem, moduleRef.moduleItemTarget);
					dapSubmoduleConnector.AddAdditionalInterface (interfaceName);
				}

				foreach (ModuleRef moduleRef in moduleRefs)
				{
					// The location text lists the allowed, used and fixed subslot sets, such as
					// "Profinet-SubmodulRef.0x0123_0x0456 allowed='X' used='Y' submoduleID='SM1'";
					// a ref whose three sets are all empty adds nothing.
					string locationString = String.Empty;
					if (!moduleRef.allowedInSlots.Empty)
					{
						locationString += "allowed='" + moduleRef.allowedInSlots.ToString () + "'";
					}
					if (!moduleRef.usedInSlots.Empty)
					{
						if (!String.IsNullOrEmpty (locationString))
						{
							locationString += " ";
						}
						locationString += "used='" + moduleRef.usedInSlots.ToString () + "'";
					}
					if (!moduleRef.fixedInSlots.Empty)
					{
						if (!String.IsNullOrEmpty (locationString))
						{
							locationString += " ";
						}
						locationString += "fixed='" + moduleRef.fixedInSlots.ToString () + "'";
					}

					if (!String.IsNullOrEmpty (locationString))
					{
						
						ushort vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
						ushort deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
						locationString = "Profinet-SubmodulRef." + string.Format("0x{0:X4}_0x{1:X4}", vendorID, deviceID) + " " +
              locationString + " " + "submoduleID='" + moduleRef.moduleItemTarget + "'";
						dapSubmoduleConnector.AddAdditionalInterface (locationString);
					}
				}
			}


		}

		/// <summary>
		/// Formats sorted slot numbers and collapses runs of consecutive numbers: [1,2,3,5] gives
		/// "[1..3 5]", [1,2,4,5] gives "[1..2 4..5]", [1,3] gives "[1 3]", a single 4 gives "[4]"
		/// and an empty array "[]". Only a step of exactly one counts as a run.
		/// </summary>
		private static string CreateSlotGroupName (ushort[] slots)
		{
			string result = "[";
			bool previousRange = false;
			for (int index = 0 ; index < slots.Length ; index ++)
			{
				bool last = (index == slots.Length-1);
				if (index > 0)
				{
					bool range = (slots[index] == slots[index-1]+1);
					if (range && !previousRange)
					{
						result += "..";
						if (last)
						{
							result += slots[index];
						}
					}
					else if (!range && previousRange)
					{
						result += slots[index-1] + " " + slots[index];
					}
					else if (range && previousRange)
					{
						if (last)
						{
							result += slots[index];
						}
					}
					else
					{
						result += " " + slots[index];
					}
					previousRange = range;
				}
				else
				{
					result += slots[index];
				}
			}
			result += "]";
			return result;
		}
		/// <summary>
		/// Device info of a global submodule: ModuleInfo falls back to the DAP's when missing,
		/// vendor, icon and image come from the submodule, and category 84 is added.
		/// </summary>
		private IBuilderDeviceInfo CreateSubmoduleInfo (IBuilder2 builder, DeviceAccessPointItemT dapItem, SubmoduleItemT submoduleItem)
		{
			ModuleInfoT moduleInfo = submoduleItem.ModuleInfo;
			if (moduleInfo == null)
			{
				moduleInfo = dapItem.ModuleInfo;
			}

			IBuilderStringRef name = TextFactory.CreateStringRef(moduleInfo.Name);
			IBuilderStringRef info = TextFactory.CreateStringRef(moduleInfo.InfoText);
			IBuilderStringRef vendor = TextFactory.GetVendorName(submoduleItem.ModuleInfo);
			string productNr = string.Empty;
			if (moduleInfo.OrderNumber != null)
			{
				productNr = moduleInfo.OrderNumber.Value;
			}
			IBuilderFileRef icon = GraphicsFactory.GetIcon(submoduleItem);
			IBuilderFileRef image = GraphicsFactory.GetImage(submoduleItem.Graphics);

			IBuilderDeviceInfo result = Builder.CreateDeviceInfo(name, info, vendor, productNr, image, icon);
			result.AddCategory(84);
			return result;
		}

        /// <summary>
        /// Port-submodule variant of CreateSubmoduleInfo with the same fallbacks and the same
        /// category.
        /// </summary>
        private IBuilderDeviceInfo CreatePortSubmoduleInfo(IBuilder2 builder, DeviceAccessPointItemT dapItem, PortSubmoduleItemT submoduleItem)
        {
            ModuleInfoT moduleInfo = submoduleItem.ModuleInfo;
            if (moduleInfo == null)
            {
                moduleInfo = dapItem.ModuleInfo;
            }

            IBuilderStringRef name = TextFactory.CreateStringRef(moduleInfo.Name);
            IBuilderStringRef info = TextFactory.CreateStringRef(moduleInfo.InfoText);
            IBuilderStringRef vendor = TextFactory.GetVendorName(submoduleItem.ModuleInfo);
            string productNr = string.Empty;
            if (moduleInfo.OrderNumber != null)
            {
                productNr = moduleInfo.OrderNumber.Value;
            }
            IBuilderFileRef icon = GraphicsFactory.GetIcon(submoduleItem);
            IBuilderFileRef image = GraphicsFactory.GetImage(submoduleItem.Graphics);

            IBuilderDeviceInfo result = Builder.CreateDeviceInfo(name, info, vendor, productNr, image, icon);
            result.AddCategory(84);
            return result;
        }

        /// <summary>
        ///  A category based on the dapItem, which is defined 
        /// in "GSD_ProfinetIO/ModuleInfo/@CategoryRef" (0..1)
        /// </summary>
        internal void AddDAPCategory(IBuilder3 builder, IBuilderDeviceInfo3 info,
            ISO15745Profile gsd, DeviceAccessPointItemT dapItem)
        {
            ushort vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);

            // PROFINET Family
            FamilyT family = gsd.ProfileBody.DeviceFunction.Family;
            // Without a Family element the parent ID stays "PROFINET_" plus the four-digit hex
            // vendor ID, for example "PROFINET_0123", and only the DAP category is attached under
            // it.
            string strProfinet = String.Format("PROFINET_{0:X4}", vendorID);

            if (family != null)
            {
                // With a family the root is "PROFINET_" plus the main family name; a non-blank
                // product family adds a child named root, "_" and its IEC identifier, and the DAP
                // category then hangs below that deepest level.
                string strRoot = "PROFINET_" + family.MainFamily.ToString();

                // is there a text call available
                string text = GetText(family.MainFamily);

                IBuilderStringRef str = builder.AddStringRef("", strRoot, text);
                info.AddSubCategory(str, strRoot);
                strProfinet = strRoot;

                if (!String.IsNullOrEmpty(family.ProductFamily) && !String.IsNullOrWhiteSpace(family.ProductFamily))
                {
                    strProfinet = strRoot + "_" + PNScanInfo.BuildIecIdentifier(family.ProductFamily);
                    IBuilderStringRef strFam = builder.AddStringRef("", strProfinet, family.ProductFamily);
                    info.AddSubCategory(strFam, strProfinet, strRoot);
                }
            }

            // PROFINET Categories
            ModuleInfoT moduleInfo = dapItem.ModuleInfo;
            if (moduleInfo != null && !String.IsNullOrEmpty(moduleInfo.CategoryRef))
            {
                CategoryItemT category = gsd.GetCategoryItem(moduleInfo.CategoryRef);
                if (category != null)
                {
                    IBuilderStringRef str = TextFactory.CreateStringRef(category);
                    // The category ID is its parent ID, "_" and the IO name built from the
                    // category's text ID.
                    string id = strProfinet + "_" + TextFactory.CreateIOName(category.TextId);
                    info.AddSubCategory(str, id, strProfinet);
                }
            }
        }

        /// <summary>
        /// Display text for the main family; a value without its own case falls back to the enum
        /// name.
        /// </summary>
        private string GetText(FamilyEnumT mainFamily)
        {
            switch (mainFamily)
            {
                case FamilyEnumT.SwitchingDevices:
                    return "Switching Devices";
                case FamilyEnumT.IO:
                    return "I/O";
                case FamilyEnumT.NCRC:
                    return "NC/RC";
                case FamilyEnumT.IdentSystems:
                    return "Ident Systems";
                case FamilyEnumT.PAProfiles:
                    return "PA Profiles";
                case FamilyEnumT.NetworkComponents:
                    return "Network Components";
                default:
                    return mainFamily.ToString();
            }
        }

        /// <summary>
        ///  A sub category based on the moduleInfo, which is defined 
        /// in "ModuleInfo/@CategoryRef" and "ModuleInfo/@SubCategory1Ref"
        /// </summary>
        internal void AddSubCategory(IBuilder3 builder, IBuilderDeviceInfo di, ISO15745Profile gsd,
                                     ModuleInfoT moduleInfo)
        {
            // Only an IBuilderDeviceInfo3 can hold sub-categories, so other infos, or a ModuleInfo
            // without CategoryRef or with an unknown one, get none.
            if (moduleInfo != null && !String.IsNullOrEmpty(moduleInfo.CategoryRef) && di is IBuilderDeviceInfo3)
            {
                CategoryItemT category = gsd.GetCategoryItem(moduleInfo.CategoryRef);
                if (category != null)
                {
                    IBuilderStringRef str = TextFactory.CreateStringRef(category);
                    ushort vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
                    ushort deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
                    // The ID joins vendor, device and the category's IEC identifier, for example
                    // "PROFINET_MOD_0123_0456_" followed by that identifier; a SubCategory1Ref is
                    // attached below this category, not at the root.
                    string id = string.Format("PROFINET_MOD_{0:X4}_{1:X4}_{2}", vendorID, deviceID, PNScanInfo.BuildIecIdentifier(category.ID));
                    (di as IBuilderDeviceInfo3).AddSubCategory(str, id);

                    if (moduleInfo.SubCategory1Ref != null)
                    {
                        CategoryItemT subCategory = gsd.GetCategoryItem(moduleInfo.SubCategory1Ref);
                        if (subCategory != null)
                        {
                            IBuilderStringRef strSub = TextFactory.CreateStringRef(subCategory);
                            string idSub = string.Format("PROFINET_MOD_{0:X4}_{1:X4}_{2}", vendorID, deviceID, PNScanInfo.BuildIecIdentifier(subCategory.ID));
                            (di as IBuilderDeviceInfo3).AddSubCategory(strSub, idSub, id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// References a module by its plain GSDML ID through Device.CreateModuleDevice, so Device
        /// must be set and these helpers need the constructor that receives a device.
        /// </summary>
        internal IBuilderModule CreateGlobalSubmodule (SubmoduleItemT defaultItem) {
			IBuilderModule result = null;
			result = Device.CreateModuleDevice(defaultItem.ID);
			return result;
        }

        internal IBuilderModule CreateGlobalPortSubmodule(PortSubmoduleItemT defaultItem)
        {
			IBuilderModule result = Device.CreateModuleDevice(defaultItem.ID);
            return result;
        }

        internal IBuilderModule CreateGlobalModule (ModuleItemT defaultItem) {
			IBuilderModule result = null;
			result = Device.CreateModuleDevice(defaultItem.ID);
			return result;
		}

        /// <summary>
        /// Builds the DAP's module connectors from SlotManager's slot groups. Each group's
        /// interface name is the main interface name plus its slot list, such as the main name
        /// followed by "[1..3 5]", and the group's module IDs are passed with it. Each group gets
        /// one connector with a fixed, per-slot or variable adapter as its type demands.
        /// </summary>
        internal void CreateDAPModuleConnectors(IBuilderDevice2 moduleDevice, IBuilder3 builder,
            DeviceAccessPointItemT dapItem, ISO15745Profile gsd)
        {
            SlotManager slotManager = new SlotManager(dapItem, gsd);
            List<ushort> physicalSlots = slotManager.PhysicalSlots;
            List<ModuleRef> moduleRefs = slotManager.ModuleRefs;

            // SlotList names are kept only for physical slots, and the highest such slot is passed
            // to GroupSlots as maxSlot.
            List<SlotListTSlotItem> additionalSlots = new List<SlotListTSlotItem>();
            ushort maxSlot = 0;
            if (dapItem.SlotList != null)
            {
                foreach (SlotListTSlotItem slot in dapItem.SlotList)
                {
                    if (physicalSlots.Contains(slot.SlotNumber))
                    {
                        additionalSlots.Add(slot);
                        if (slot.SlotNumber > maxSlot)
                        {
                            maxSlot = slot.SlotNumber;
                        }
                    }
                }
            }

            List<ModuleGroup> groups = slotManager.GroupSlots(physicalSlots, moduleRefs, maxSlot);

            ModuleConnectorManager manager = new ModuleConnectorManager(this, gsd);
            foreach (ModuleGroup group in groups)
            {
                // Define name of submodule connecor region 
                string slotGroupName = CreateSlotGroupName(group.Slots.ToArray());
                string interfaceName = manager.CreateMainInterfaceName(dapItem) + slotGroupName;

                List<string> submodules = new List<string>();

                foreach (ModuleRef moduleRef in group.ModuleRefs)
                {
                    submodules.Add(moduleRef.moduleItemTarget);
                }

                // Fixed groups: for each slot the first ref fixed in it becomes a module in one
                // shared list, named from SlotList where present; a group without any resolvable
                // module creates no connector.
                if (group.AdapterType == SlotType.Fixed)
                {
                    IBuilderModuleList moduleList = null;

                    for (int slotNrIndex = 0; slotNrIndex < group.Slots.Count; slotNrIndex++)
                    {
                        ushort slotNr = group.Slots[slotNrIndex];

                        foreach (ModuleRef moduleRef in group.ModuleRefs)
                        {
                            if (moduleRef.fixedInSlots.Contains(slotNr))
                            {
                                ModuleItemT moduleItem = gsd.GetModuleItem(moduleRef.moduleItemTarget);
                                if (moduleItem != null)
                                {
                                    IBuilderModule module = CreateGlobalModule(moduleItem);
                                    if (moduleList == null)
                                    {
                                        moduleList = Device.CreateModuleList(module);
                                    }
                                    else
                                    {
                                        moduleList.AddModule(module);
                                    }

                                    SlotListTSlotItem slotListItem = additionalSlots.Find(delegate(SlotListTSlotItem x)
                                        {
                                            return x.SlotNumber == slotNr;
                                        });

                                    // Without a SlotList entry the module keeps its default base
                                    // name; either way the search stops at the first ref fixed in
                                    // this slot.
                                    if (slotListItem == null)
                                    {
                                        break;
                                    }

                                    string basename = TextFactory.CreateIOName(slotListItem.TextId); // default is "Submodules"
                                    if (module is IBuilderModule2)
                                    {
                                        (module as IBuilderModule2).SetBasename(basename);
                                    }

                                    break;
                                }
                            }
                        }
                    }

                    if (moduleList != null)
                    {
                        IBuilderFixedAdapter fixedAdapter = moduleDevice.CreateFixedAdapter(moduleList);
                        IBuilderConnector3 moduleConnector = manager.CreateConnector(moduleDevice, interfaceName,
                            fixedAdapter, submodules);

                    }
                }
                else if (group.AdapterType == SlotType.Slot)
                {
                    // Slot groups: one slot adapter per slot, with an optional name and the first
                    // ref used in that slot as its only module, all on one connector created with
                    // the first adapter.
                    IBuilderConnector3 moduleConnector = null;

                    for (int slotNrIndex = 0; slotNrIndex < group.Slots.Count; slotNrIndex++)
                    {
                        ushort slotNr = group.Slots[slotNrIndex];

                        IBuilderSlotAdapter2 slotAdapter;
                        var ext = moduleDevice as IBuilderDeviceModuleElements5;
                        if (ext != null)
                        {
                            slotAdapter = ext.CreateSlotAdapter(1, true, slotNr) as IBuilderSlotAdapter2;
                        }
                        else
                        {
                            slotAdapter = moduleDevice.CreateSlotAdapter(1, true) as IBuilderSlotAdapter2;
                        }
                        SlotListTSlotItem slotItem =
                                additionalSlots.Find(delegate(SlotListTSlotItem x)
                                    {
                                        return x.SlotNumber == slotNr;
                                    });

                        if (slotItem != null)
                        {
                            // Slot-Name
                            string slotname = TextFactory.CreateIOName(slotItem.TextId);
                            slotAdapter.AddSlotName(slotname);
                        }

                        foreach (ModuleRef moduleRef in group.ModuleRefs)
                        {
                            if (moduleRef.usedInSlots.Contains(slotNr))
                            {
                                ModuleItemT moduleItem = gsd.GetModuleItem(moduleRef.moduleItemTarget);
                                IBuilderModule module = CreateGlobalModule(moduleItem);
                                IBuilderModuleList moduleList = Device.CreateModuleList(module);
                                slotAdapter.SetModuleList(moduleList);

                                break;
                            }
                        }

                        if (moduleConnector == null)
                        {
                            moduleConnector = manager.CreateConnector(moduleDevice, interfaceName, slotAdapter, submodules);
                        }
                        else
                        {
                            moduleConnector.AddAdapter(slotAdapter);
                        }
                    }
                }
                else if (group.AdapterType == SlotType.Multi)
                {
                    // Multi groups: one variable adapter sized to the slot count with placeholders
                    // enabled; it gets the list of the first used ref per slot only if it supports
                    // IBuilderVarAdapter2.
                    IBuilderModuleList moduleList = null;

                    for (int slotNrIndex = 0; slotNrIndex < group.Slots.Count; slotNrIndex++)
                    {
                        ushort slotNr = group.Slots[slotNrIndex];

                        foreach (ModuleRef moduleRef in group.ModuleRefs)
                        {
                            // Only the first ref per slot is collected; the break leaves the ref
                            // loop, not the slot loop.
                            if (moduleRef.usedInSlots.Contains(slotNr))
                            {
                                IBuilderModule module = null;

                                ModuleItemT moduleItem = gsd.GetModuleItem(moduleRef.moduleItemTarget);
                                module = CreateGlobalModule(moduleItem);

                                if (moduleList == null)
                                {
                                    moduleList = Device.CreateModuleList(module);
                                    break;
                                }
                                else
                                {
                                    moduleList.AddModule(module);
                                    break;
                                }
                            }
                        }
                    }

                    IBuilderVarAdapter varAdapter = moduleDevice.CreateVarAdapter();
                    varAdapter.SetMax(group.Slots.Count);

                    SetSupportPlaceholderObjects(varAdapter, true);

                    if ((varAdapter is IBuilderVarAdapter2) && moduleList != null)
                    {                       
                        (varAdapter as IBuilderVarAdapter2).SetModuleList(moduleList);                        
                    }

                    IBuilderConnector3 moduleConnector = manager.CreateConnector(moduleDevice, interfaceName,
                                                                                 varAdapter, submodules);             
                }

            }
        }

        /// <summary>
        /// Argument for the SetSupportPlaceholderObjects call: an Input element holding a value
        /// element with "true" or "false" as written by XmlConvert.
        /// </summary>
        private System.Xml.XmlDocument CreateXmlDocument(bool bValue)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.AppendChild(doc.CreateElement("Input"));

            doc.DocumentElement.AppendChild(doc.CreateElement("value"));
            doc.DocumentElement["value"].InnerText = System.Xml.XmlConvert.ToString(bValue);
 
            return doc;
        }

        /// <summary>
        /// Calls the extension function only if the adapter exposes the generic extension provider
        /// and reports that function as available; otherwise nothing happens, and with false
        /// nothing is ever sent.
        /// </summary>
        private void SetSupportPlaceholderObjects(IBuilderVarAdapter varAdapter, bool bEnable)
        {
            if (bEnable)
            {
                IGenericInterfaceExtensionProvider extIFProvider = varAdapter as IGenericInterfaceExtensionProvider;
                if (extIFProvider != null)
                {
                    if (extIFProvider.IsFunctionAvailable("SetSupportPlaceholderObjects"))
                    {
                        extIFProvider.CallFunction("SetSupportPlaceholderObjects", CreateXmlDocument(bEnable));
                    }
                }
            }
        }

        /// <summary>
        /// Submodule counterpart of CreateDAPModuleConnectors for a plugged module: groups come
        /// from the module's physical subslots and SubslotList, and connectors are made through
        /// SubmoduleConnectorManager with the caller's host path. Only SubmoduleItemT targets
        /// become modules; refs to other item kinds are passed over in every group type.
        /// </summary>
        internal void CreateModuleSubmoduleConnectors(
                int hostPath, IBuilderModuleDevice2 moduleDevice, 
                ModuleItemT moduleItem, ISO15745Profile gsd
            ) {
			SlotManager slotManager = new SlotManager(moduleItem, gsd);
			List<ushort> physicalSlots = slotManager.PhysicalSlots;
			List<ModuleRef> moduleRefs = slotManager.ModuleRefs;

			List<SubslotListTSubslotItem> additionalSubslots = new List<SubslotListTSubslotItem>();
			ushort maxSubslot = 0;
			if (moduleItem.SubslotList != null) {
				foreach (SubslotListTSubslotItem subslot in moduleItem.SubslotList) {
					if (physicalSlots.Contains(subslot.SubslotNumber)) {
						additionalSubslots.Add(subslot);
						if (subslot.SubslotNumber > maxSubslot) {
							maxSubslot = subslot.SubslotNumber;
						}
					}
				}
			}

			List<ModuleGroup> groups = slotManager.GroupSlots(physicalSlots, moduleRefs, maxSubslot);

			SubmoduleConnectorManager manager = new SubmoduleConnectorManager(this, gsd);
			foreach (ModuleGroup group in groups)
			{
				// Define name of submodule connecor region 
				string slotGroupName = CreateSlotGroupName(group.Slots.ToArray());
				string interfaceName = manager.CreateMainInterfaceName(moduleItem) + slotGroupName;

				List<string> submodules = new List<string>();

				foreach (ModuleRef moduleRef in group.ModuleRefs)
				{
					submodules.Add(moduleRef.moduleItemTarget);
				}

				if (group.AdapterType == SlotType.Fixed)
				{
					IBuilderModuleList moduleList = null;

					for (int subslotNrIndex = 0; subslotNrIndex < group.Slots.Count; subslotNrIndex++)
					{
						ushort subslotNr = group.Slots[subslotNrIndex];

						foreach (ModuleRef moduleRef in group.ModuleRefs)
						{
							if (moduleRef.fixedInSlots.Contains(subslotNr))
							{
								SubmoduleItemT submoduleItem = gsd.GetSubmoduleItem(moduleRef.moduleItemTarget) as SubmoduleItemT;
								if (submoduleItem != null)
								{
									IBuilderModule module = CreateGlobalSubmodule(submoduleItem);
									if (moduleList == null)
									{
										moduleList = Device.CreateModuleList(module);
									}
									else
									{
										moduleList.AddModule(module);
									}

									SubslotListTSubslotItem slotItem = additionalSubslots.Find(delegate(SubslotListTSubslotItem x)
										{
											return x.SubslotNumber == subslotNr;
										});

									if (slotItem == null)
									{
										break;
									}

									string basename = TextFactory.CreateIOName(slotItem.TextId); // default is "Submodules"
									if (module is IBuilderModule2)
									{
										(module as IBuilderModule2).SetBasename(basename);
									}

									break;
								}
							}
						}
					}

					if (moduleList != null)
					{
						IBuilderFixedAdapter fixedAdapter = moduleDevice.CreateFixedAdapter(moduleList);
						IBuilderConnector3 submoduleConnector = manager.CreateConnector(hostPath, moduleDevice, interfaceName,
							fixedAdapter, submodules);

					}
				}
				else if (group.AdapterType == SlotType.Slot)
				{
					IBuilderConnector3 submoduleConnector = null;

					for (int subslotNrIndex = 0; subslotNrIndex < group.Slots.Count; subslotNrIndex++)
					{
						ushort subslotNr = group.Slots[subslotNrIndex];

				        IBuilderSlotAdapter2 slotAdapter2;
				        var ext = moduleDevice as IBuilderDeviceModuleElements5;
				        if (ext != null)
				        {
				            slotAdapter2 = ext.CreateSlotAdapter(1, true, subslotNr) as IBuilderSlotAdapter2;
				        }
				        else
				        {
				            slotAdapter2 = moduleDevice.CreateSlotAdapter(1, true) as IBuilderSlotAdapter2;
				        }
						SubslotListTSubslotItem slotItem =
								additionalSubslots.Find(delegate(SubslotListTSubslotItem x)
									{
										return x.SubslotNumber == subslotNr;
									});

						if (slotItem != null)
						{
							// Slot-Name
							string slotname = TextFactory.CreateIOName(slotItem.TextId);
							slotAdapter2.AddSlotName(slotname);
						}

						foreach (ModuleRef moduleRef in group.ModuleRefs)
						{
							if (moduleRef.usedInSlots.Contains(subslotNr))
							{
								SubmoduleItemT submoduleItem = gsd.GetSubmoduleItem(moduleRef.moduleItemTarget) as SubmoduleItemT;
								if (submoduleItem != null)
								{
									IBuilderModule module = CreateGlobalSubmodule(submoduleItem);
									IBuilderModuleList moduleList = Device.CreateModuleList(module);
									slotAdapter2.SetModuleList(moduleList);

									break;
								}
							}
						}

						if (submoduleConnector == null)
						{
							submoduleConnector = manager.CreateConnector(hostPath, moduleDevice, interfaceName, slotAdapter2, submodules);
						}
						else
						{
							submoduleConnector.AddAdapter(slotAdapter2);
						}
					}
				}
				else if (group.AdapterType == SlotType.Multi)
				{
					IBuilderModuleList moduleList = null;

					for (int subslotNrIndex = 0; subslotNrIndex < group.Slots.Count; subslotNrIndex++)
					{
						ushort subslotNr = group.Slots[subslotNrIndex];

						foreach (ModuleRef moduleRef in group.ModuleRefs)
						{
							if (moduleRef.usedInSlots.Contains(subslotNr))
							{
								IBuilderModule module = null;

								SubmoduleItemT submoduleItem = gsd.GetSubmoduleItem(moduleRef.moduleItemTarget) as SubmoduleItemT;
								if (submoduleItem != null)
								{
									module = CreateGlobalSubmodule(submoduleItem);

									if (moduleList == null)
									{
										moduleList = Device.CreateModuleList(module);
										break;
									}
									else
									{
										moduleList.AddModule(module);
										break;
									}
								}
							}
						}
					}

					IBuilderVarAdapter varAdapter = moduleDevice.CreateVarAdapter();
					varAdapter.SetMax(group.Slots.Count);
					SetSupportPlaceholderObjects(varAdapter, true);

					if ((varAdapter is IBuilderVarAdapter2) && moduleList != null)
					{
						(varAdapter as IBuilderVarAdapter2).SetModuleList(moduleList);
					}

					IBuilderConnector3 submoduleConnector = manager.CreateConnector(hostPath, moduleDevice, interfaceName,
							varAdapter, submodules);
				}
			}
		}
		/// <summary>
		/// Hashes the bytes with MD5 and writes each of the 16 hash bytes as two uppercase hex
		/// digits, so the result is always 32 characters long.
		/// </summary>
		internal static string CreateMD5String(byte[] bytes)
		{
			MD5 md5 = MD5.Create();
			byte[] hashBytes = md5.ComputeHash(bytes);

			// Convert the byte array to hexadecimal string
			StringBuilder sb = new StringBuilder();
			foreach (byte t in hashBytes)
			{
				sb.AppendFormat("{0:X2}", t);
			}
			return sb.ToString();
		}
		#endregion


        /// <summary>
        /// Add Libraries to the connector of a logical device
        /// <param name="connector"></param>
        /// <param name="bSafe"></param>
        /// <param name="profisafeV26"></param>
        /// </summary>
        internal static void AddSafetyLibs(IBuilderConnector connector, bool bSafe, bool profisafeV26)
        {
            // add a Lib which defines the safety connector
            IBuilderConnector2 connector2 = connector as IBuilderConnector2;
            // The connector gets extended driver info with the SafetySystemIO library in version
            // "*". Safe devices add SafetyProfisafeHost, not loaded as a system library where
            // IBuilderLib3 is available, with one host block instance. Non-safe devices get a
            // NonSafeIO instance from SafetySystemIO instead. Instance names use the
            // "$(DeviceName)" text as given.
            IBuilderExtendedDriverInfo3 driverInfo3 = (IBuilderExtendedDriverInfo3)connector2.SetExtendedDriverInfo(false);
            string category = "System";
            string name = "SafetySystemIO";
            IBuilderLib libIO = driverInfo3.AddRequiredLibEx(name, category, "*", "", "", name);

            if (bSafe)
            {
                string safetyHost = "SafetyProfisafeHost";
                IBuilderLib libSafe = driverInfo3.AddRequiredLibEx(safetyHost, category, "*", "", "", safetyHost);
                IBuilderLib3 ext = libSafe as IBuilderLib3;
                if (ext != null)
                {
                    // not true -> logical
                    ext.LoadAsSystemLibrary(false);
                }
                const string codeName = "ProfisafeHost";
                string profisafeBlock = codeName;
                // The V26 block is chosen when the caller reports both F_CRC_Seed and
                // F_Passivation, as computed in the public CreateLogicalDevice.
                if (profisafeV26)
                {
                    profisafeBlock = "ProfisafeHostV26";
                }
                libSafe.AddFBInstance(profisafeBlock, "$(DeviceName)");

            }
            else
            {
                const string codeName = "NonSafeIO";
                IBuilderFB fb = libIO.AddFBInstance(codeName, "$(DeviceName)");
            }
		}
	}
}
