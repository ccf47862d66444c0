/*
 * Holds the in-memory configuration for a Profinet IO controller and its devices, modules and
 * submodules. It also reads and writes the controller settings through a connector's host
 * parameter set, using numeric parameter ids. MasterData.LoadMasterConfig fills a MasterConfig in
 * a fixed order: identification and addresses, watchdog, limited update times, IOxS and controller
 * options gated by a struct version, required library, slave function block and bus cycle task. It
 * then walks up the parent connectors and takes the network settings from an adapter connector
 * when it finds one. UpdateMasterConfig writes the editable values back under the same ids.
 * ModuleData reads module identity and subslots, and the Copy methods build copies that share no
 * arrays with their source.
 */
using System;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditor.Interface;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Parameters;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
	
namespace PELTELOR.ElreVia.ProfinetIO.Data
{	
	/// <summary>
	/// Per-device state: identification, bus cycle task, driver options, Ethernet adapter, the
	/// module tree rooted at module, IOxS options and online diagnostic and status data.
	/// </summary>
	internal class DeviceConfig : IPNIODeviceIdentificationBase
	{
		public string StationName { get; set; }
		public byte[]	IPAddress { get; set; }
		public byte[]	SubnetMask { get; set; }
		public byte[]	DefaultGateway { get; set; }

		internal Guid           busCycleTaskGuid            = Guid.Empty;
		internal long						busCycleTime;
		internal KindOfTask			busCycleType;
		internal uint						driverOptions;
		internal bool						hasDriverOptions;
		internal Guid           ethernetAdpaterGUID         = Guid.Empty;
		internal bool           ethernetAdapterChangeIP;
		internal string         interfaceName               = String.Empty;
		internal DeviceModule   module;
		internal ConfigOptions  configOptions               = new ConfigOptions();
		internal IOxSSettings		ioxs												= new IOxSSettings();
		internal DiagManager  diagManager;
		internal DeviceStatusData   onlineStatus;
		internal ushort					onlineStatusError;
	}

	/// <summary>
	/// One module of a device: identity, slot and connector id. Submodules are kept in two lists:
	/// internalSubmodules holds DeviceSubmodule data directly, and submoduleDevices holds entries
	/// that wrap a DeviceSubmodule together with their own object identity.
	/// </summary>
	internal class DeviceModule
	{
		internal int      projectHandle;
		internal Guid          guid;
		internal string    deviceName;
		internal int      deviceIndex;
		internal uint      identNr;
		internal ushort    slotNumber;
		internal int      connectorID;
		internal bool          mappingPossible;
		internal List<DeviceSubmodule> internalSubmodules = new List<DeviceSubmodule>();
		internal List<DeviceSubmoduleConfig> submoduleDevices = new List<DeviceSubmoduleConfig>();
		internal List<Guid>			mappedDevices = new List<Guid>();
	}

	/// <summary>
	/// A submodule that has its own project object (handle, guid, name, index), wrapping the plain
	/// DeviceSubmodule data in submodule.
	/// </summary>
	internal class DeviceSubmoduleConfig
	{
		internal int      projectHandle;
		internal Guid          guid;
		internal string    deviceName;
		internal int      deviceIndex;
		internal DeviceSubmodule submodule;
		internal int        connectorID;
		internal bool            mappingPossible;
		internal List<Guid>		mappedDevices = new List<Guid>();
	}

	/// <summary>
	/// Submodule identity, API number and data lengths, plus channel info for the PS and CS entries
	/// of each direction and the per-channel input and output lists.
	/// </summary>
	internal class DeviceSubmodule
	{
		internal uint								identNr;
		internal ushort							subslotNumber;
		internal uint								api;
		internal uint								providedDataLen;
		internal uint								consumedDataLen;
		internal int								submoduleNr;
		internal ParamChannelInfo	inputPS;
		internal ParamChannelInfo	inputCS;
		internal ParamChannelInfo	outputPS;
		internal ParamChannelInfo	outputCS;
		internal List<ParamChannelInfo> inputInfos		= new List<ParamChannelInfo>();
		internal List<ParamChannelInfo> outputInfos		= new List<ParamChannelInfo>();
	}

	/// <summary>
	/// Stores the identification interface in plain backing fields. The byte arrays are stored by
	/// reference, so two objects given the same array see each other's changes;
	/// SlaveIdentification.Copy clones the arrays for that reason.
	/// </summary>
	internal class PNIODeviceIdentificationBase : IPNIODeviceIdentificationBase
	{
		private string stationName;
		public string StationName 
		{
			get { return stationName; }
			set { stationName = value; }
		}

		private byte[]	ipAddress;
		public byte[]	IPAddress
		{
			get { return ipAddress; }
			set { ipAddress = value; }
		}

		private byte[]	subnetMask;
		public byte[]	SubnetMask
		{
			get { return subnetMask; }
			set { subnetMask = value; }
		}

		private byte[]	defaultGateway;
		public byte[]	DefaultGateway
		{
			get { return defaultGateway; }
			set { defaultGateway = value; }
		}
	}

	/// <summary>
	/// Controller configuration produced by MasterData.LoadMasterConfig and partly written back by
	/// UpdateMasterConfig; the fields suffixed R are only filled from an adapter connector found
	/// above the controller.
	/// </summary>
	internal class MasterConfig : PNIODeviceIdentificationBase, IMasterConfig
	{
		private byte[]  byFirstIPAddress;
		public byte[]  FirstIPAddress
		{
			get { return byFirstIPAddress; }
			set { byFirstIPAddress = value; }
		}

		private byte[]  byLastIPAddress;
		public byte[]  LastIPAddress
		{
			get { return byLastIPAddress; }
			set { byLastIPAddress = value; }
		}

		private byte[]  byDefaultSlaveSubnetMask;
		public byte[]  DefaultSlaveSubnetMask
		{
			get { return byDefaultSlaveSubnetMask; }
			set { byDefaultSlaveSubnetMask = value; }
		}

		private byte[]  byDefaultSlaveGateway;
		public byte[]  DefaultSlaveGateway
		{
			get { return byDefaultSlaveGateway; }
			set { byDefaultSlaveGateway = value; }
		}

    /// <summary>
    /// LoadMasterConfig fills the three watchdog properties from one parameter: the interval from
    /// its numeric value, WatchdogEnabled from whether it exists, and WatchdogActive from whether
    /// it is valid.
    /// </summary>
    private ushort _watchdogInterval;
		public ushort WatchdogInterval
		{
			get { return _watchdogInterval; }
			set { _watchdogInterval = value; }
		}

		private bool _watchdogEnabled;
		public bool WatchdogEnabled
		{
			get { return _watchdogEnabled; }
			set { _watchdogEnabled = value; }
		}

		private bool _watchdogActive;
		public bool WatchdogActive
		{
			get { return _watchdogActive; }
			set { _watchdogActive = value; }
		}


		private bool bScanModuleIdentNrSupported;
		public bool ScanModuleIdentNrSupported
		{
			get { return bScanModuleIdentNrSupported; }
			set { bScanModuleIdentNrSupported = value; }
		}

		internal Guid  busCycleTaskGuid  = Guid.Empty;
		internal long  busCycleTime;
		internal KindOfTask  busCycleType;
		internal bool  externalEventCIFX;
		internal bool  createSwappingInfo;
		internal uint  onlineServiceVersion;
		/// <summary>
		/// Defaults apply when the parameter is absent or out of range. After loading,
		/// DefaultUpdateTime is never below MinDeviceInterval.
		/// </summary>
		internal ushort	DefaultUpdateTime = 128;
		internal ushort	MinDeviceInterval = 4;
		/// <summary>
		/// Number of 32-bit words in the device status indicator parameter; it stays 0 when that
		/// parameter is missing.
		/// </summary>
		internal int numDeviceStates;
		internal IOxSSettings ioxs = new IOxSSettings();
		internal Guid  ethernetAdpaterGUID  = Guid.Empty;
		internal string	interfaceName		= String.Empty;
		internal string interfaceNameR		= String.Empty;
		internal IRequiredLib4 requiredLib;
		internal Config.FBInstance slaveFB;
		internal string		StationNameR	= String.Empty;
		/// <summary>
		/// Start as four zero bytes and are replaced only when LoadMasterConfig finds the adapter
		/// connector.
		/// </summary>
		internal byte[]		IPAddressR		= new byte[4];
		internal byte[]		SubnetMaskR		= new byte[4];
		internal byte[]		DefaultGatewayR	= new byte[4];
		internal bool showTopologyEditor;
		internal bool onlineChangeSupported;
	}

	/// <summary>
	/// The four Supported flags come from a bitmask parameter. The remaining fields come from the
	/// ControllerOptions struct, depending on its version. A structVersion of 0 means the struct
	/// was absent or reported version 0, and the struct-based fields keep their defaults.
	/// </summary>
	internal class IOxSSettings
	{
		internal uint		structVersion;
		internal byte		IOPSInStop;
		internal bool		PSInputAlways;
		internal bool		PSOutputAlways;
		internal bool		CSInputAlways;
		internal bool		CSOutputAlways;
		internal ushort 	SubstitutionMode;
		internal bool		PSInputSupported;
		internal bool		PSOutputSupported;
		internal bool		CSInputSupported;
		internal bool		CSOutputSupported;
	}

	internal static class MasterData
	{
		/// <summary>
		/// Reads every value on each call and returns a new MasterConfig. Later steps can overwrite
		/// earlier ones: the adapter walk at the end replaces the address values read from the
		/// controller's own parameters.
		/// </summary>
		internal static MasterConfig LoadMasterConfig(IConnector con)
		{
			MasterConfig result = new MasterConfig();
			
			ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
			result.StationName     = (string)ps.ReadString(ProfinetMasterConstants.PARAMETERSTATIONNAME);
			result.IPAddress       = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERIPADDRESS, 4);
			result.SubnetMask      = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERNETMASK, 4);
			result.DefaultGateway  = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERGATEWAY, 4);
			result.FirstIPAddress  = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERFIRSTIPADDRESS, 4);
			result.LastIPAddress   = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERLASTIPADDRESS, 4);
			result.DefaultSlaveSubnetMask = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERDEFAULTNETMASK, 4);
			result.DefaultSlaveGateway    = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERDEFAULTGATEWAY, 4);
			result.StationNameR					  = (string)ps.ReadString(ProfinetMasterConstants.StationNameR);

			NumberParameter<ushort> u16WatchdogActive  = ps.ReadNumber<ushort>(ProfinetMasterConstants.PARAMETERWATCHDOG);
			// The second watchdog parameter is read by raw id. When it does not exist, the
			// PARAMETERWATCHDOG value is used instead, so the three watchdog properties below come
			// from whichever parameter is present.
			NumberParameter<ushort> u16WatchdogEnabled = ps.ReadNumber<ushort>(1879048193L);

			if (!u16WatchdogEnabled.Exists)
				u16WatchdogEnabled = u16WatchdogActive;

			result.WatchdogInterval = u16WatchdogEnabled.NumericValue;
			result.WatchdogEnabled  = u16WatchdogEnabled.Exists;
			result.WatchdogActive   = u16WatchdogEnabled.Valid;

			result.ScanModuleIdentNrSupported = (bool)ps.ReadBool(ProfinetMasterConstants.ScanModuleIdentNrSupported);
			result.createSwappingInfo = (bool)ps.ReadBool(ProfinetMasterConstants.CreateSwappingInfo);

			result.onlineServiceVersion  = (uint)ps.ReadNumber<uint>(ProfinetMasterConstants.OnlineServiceVersion);
			
			// The value is taken only within 32..1024. For example, 64 is used, while 2000 or 16
			// leaves the default 128.
			if(ps.ReadNumber<uint>(ProfinetMasterConstants.DefaultUpdateTime).Exists)
			{
				uint temp = (uint)ps.ReadNumber<uint>(ProfinetMasterConstants.DefaultUpdateTime);
				if(temp >= 32 && temp <= 1024)
				{
					result.DefaultUpdateTime = (ushort)temp;
				}
			}

			// Zero is rejected so the default of 4 remains; any non-zero value replaces it.
			if(ps.ReadNumber<ushort>(ProfinetMasterConstants.MinDeviceInterval).Exists)
			{
				ushort temp = (ushort)ps.ReadNumber<ushort>(ProfinetMasterConstants.MinDeviceInterval);
				if(temp > 0)
				{
					result.MinDeviceInterval = temp;
				}
			}

			// Raises the update time to the minimum interval. For example, an update time of 32
			// with a minimum of 64 yields 64.
			if(result.DefaultUpdateTime < result.MinDeviceInterval)
			{
				result.DefaultUpdateTime = result.MinDeviceInterval;
			}

			// The device count is derived from the parameter's bit size. For example, 96 bits
			// gives 96 / 32 = 3 device states.
			IParameter param = con.HostParameterSet.GetParameter((long)ProfinetMasterConstants.DeviceStatusIndicator);
			if (param != null)
				result.numDeviceStates = (int)param.GetBitSize() / 32;

			// The topology editor flag is set only when the connector supports IConnector6 and
			// lists that page name; otherwise it stays false.
			IConnector6 con6 = con as IConnector6;
			if (con6 != null && con6.AllowedPages != null && con6.AllowedPages.Length > 0)
				result.showTopologyEditor = new List<string>(con6.AllowedPages).Contains("PNIOTopologyConfig");

			// An exception anywhere in this block is swallowed. Reading then stops at that point,
			// and the fields already set keep their values while the rest stay at their defaults.
			try
			{
				result.ioxs = new IOxSSettings();
				// Bits 0 to 3 map to PS input, PS output, CS input and CS output. For example,
				// flags = 5 (binary 0101) marks PS input and CS input as supported.
				uint flags = (uint)ps.ReadNumber<uint>(ProfinetMasterConstants.SupportedIOXS);
				result.ioxs.PSInputSupported = (flags & 1) == 1;
				result.ioxs.PSOutputSupported = ((flags >> 1) & 1) == 1;
				result.ioxs.CSInputSupported = ((flags >> 2) & 1) == 1;
				result.ioxs.CSOutputSupported = ((flags >> 3) & 1) == 1;

				StructParameter structregion = ps.ReadStruct(ProfinetMasterConstants.ControllerOptions);
				// Reset to 0 first, so structVersion records the version only when the nested IOxS
				// struct was actually read.
				result.ioxs.structVersion = 0;
				if (structregion.Exists)
				{
					uint version = (uint)structregion.ReadNumber<uint>("structVersion");
					// The version checks are cumulative: 1 adds the IOxS sub-struct, 3 adds
					// SubstitutionMode and 4 adds online change. Version 2 therefore reads the
					// same as 1.
					if (version >= 1)
					{
						StructParameter ioxssub = structregion.ReadStruct("IOxSSettings");
						result.ioxs.structVersion = version;
						result.ioxs.IOPSInStop = (byte)ioxssub.ReadNumber<byte>("IOPSInStop");
						result.ioxs.PSInputAlways = (bool)ioxssub.ReadBool("PSInputDataMapped");
						result.ioxs.CSOutputAlways  = (bool)ioxssub.ReadBool("CSOutputDataMapped");
					}
					if (version >= 3)
					{
						result.ioxs.SubstitutionMode = (ushort)structregion.ReadNumber<ushort>("SubstitutionMode");
					}
					if (version >= 4)
					{
						bool supported = ConfigManager.CheckOnlineChangeSupported(con);
						bool enabled = (bool)structregion.ReadBool("OnlineChangeParametersSupported");
						// Online change counts as supported only when the device parameter enables
						// it and the connector check also passes.
						result.onlineChangeSupported = enabled && supported;
					}
				}
			}
			catch
			{
			}

			// Only the first required library is looked at. The as-cast leaves requiredLib null
			// when that library is not an IRequiredLib4.
			if (((IConnector2)con).DriverInfo is IDriverInfo8)
			{
				foreach (IRequiredLib lib in ((IDriverInfo8)((IConnector2)con).DriverInfo).RequiredLibs)
				{
					result.requiredLib = lib as IRequiredLib4;
					break;
				}
			}

			// slaveFB is null when the device description has no slave function block struct;
			// otherwise it carries the type, diagnostic type and init method names.
			StructParameter slavefb = ps.ReadStruct(ProfinetMasterConstants.SLAVE_FB);
			if (slavefb.Exists)
			{
				result.slaveFB = new Config.FBInstance();
				result.slaveFB.instanceType = (string)slavefb.ReadString("FBType");
				result.slaveFB.instanceTypeDiag = (string)slavefb.ReadString("FBDiagType");
				result.slaveFB.initMethodName = (string)slavefb.ReadString("InitMethodName");
			}
			else
				result.slaveFB = null;

			// bus cycle task
			result.busCycleTaskGuid = TaskUtil.GetBusTask(con.GetDeviceObject() as IDeviceObject2);
			// If the task's cycle time cannot be read, the guid is cleared. An empty guid then
			// means no usable bus cycle task, although the out values may already have been
			// written.
			if (!(TaskUtil.GetTaskCycleTime(result.busCycleTaskGuid, out result.busCycleType, out result.busCycleTime )))
				result.busCycleTaskGuid = Guid.Empty;

			// True whenever this string parameter has any non-empty value.
			result.externalEventCIFX = !String.IsNullOrEmpty((string)ps.ReadString(1879048198L));

			// check parent connector (for ProfiNET IO-Controller thare are intermediate connectors)
			IConnector2 parentConnector = ConfigManager.GetParentConnector(con) as IConnector2;
			// Looks at only one real parent: connectors of type 80 or 85 are stepped over, and the
			// first connector of any other type ends the loop through the break. If that connector
			// is not type 111, the controller's own address values stay.
			while (parentConnector != null)
			{
				// goto parent if ModuleType is 80 or 85
				if (parentConnector.ModuleType == 80 || parentConnector.ModuleType == 85)
				{
					parentConnector = ConfigManager.GetParentConnector(parentConnector) as IConnector2;
					continue;
				}
				
				// check for module type that tells about ethernet adapter settings
				if (parentConnector.ModuleType == 111)
				{
					result.ethernetAdpaterGUID = parentConnector.GetDeviceObject().MetaObject.ObjectGuid;
					ParameterSetAdapter psEa = new ParameterSetAdapter(parentConnector.HostParameterSet as IParameterSet2);
					// Overwrites the IP address, mask and gateway read from the controller's own
					// parameters at the start of this method.
					result.IPAddress         = (byte[])psEa.ReadArray<byte>(0L);
					result.SubnetMask        = (byte[])psEa.ReadArray<byte>(1L);
					result.DefaultGateway    = (byte[])psEa.ReadArray<byte>(2L);
					result.interfaceName     = (string)psEa.ReadString (10L);
					result.interfaceNameR		 = (string)psEa.ReadString (200L);
					result.IPAddressR				 = (byte[])psEa.ReadArray<byte>(201L);
					result.SubnetMaskR			 = (byte[])psEa.ReadArray<byte>(202L);
					result.DefaultGatewayR	 = (byte[])psEa.ReadArray<byte>(203L);
				}
				break;
			}

			return result;
		}
		
		/// <summary>
		/// Writes the identification and address values back under the ids LoadMasterConfig reads.
		/// The R fields, update times and IOxS settings are not written.
		/// </summary>
		internal static void UpdateMasterConfig(IConnector con, IMasterConfig config)
		{
			ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
			ps.Write(ProfinetMasterConstants.PARAMETERSTATIONNAME, config.StationName);
			ps.Write(ProfinetMasterConstants.PARAMETERIPADDRESS, config.IPAddress);
			ps.Write(ProfinetMasterConstants.PARAMETERNETMASK, config.SubnetMask);
			ps.Write(ProfinetMasterConstants.PARAMETERGATEWAY, config.DefaultGateway);
			ps.Write(ProfinetMasterConstants.PARAMETERFIRSTIPADDRESS, config.FirstIPAddress);
			ps.Write(ProfinetMasterConstants.PARAMETERLASTIPADDRESS, config.LastIPAddress);
			ps.Write(ProfinetMasterConstants.PARAMETERDEFAULTNETMASK, config.DefaultSlaveSubnetMask);
			ps.Write(ProfinetMasterConstants.PARAMETERDEFAULTGATEWAY, config.DefaultSlaveGateway);

			// Each watchdog parameter is written only if it already exists. When WatchdogActive is
			// false, an empty string is written in place of the interval.
			NumberParameter<ushort> watchdogActive = ps.ReadNumber<ushort>(ProfinetMasterConstants.PARAMETERWATCHDOG);
			if (watchdogActive.Exists)
			{
				if (config.WatchdogActive)
				{
					ps.Write(ProfinetMasterConstants.PARAMETERWATCHDOG, config.WatchdogInterval);
				}
				else
				{
					ps.Write(ProfinetMasterConstants.PARAMETERWATCHDOG, string.Empty);
				}
			}

			// This second watchdog parameter receives the same interval, or the same empty string,
			// as the first.
			NumberParameter<ushort> watchdogEnabled = ps.ReadNumber<ushort>(1879048193L);
			if (watchdogEnabled.Exists)
			{
				if (config.WatchdogActive)
				{
					ps.Write(1879048193L, config.WatchdogInterval);
				}
				else
				{
					ps.Write(1879048193L, string.Empty);
				}
			}
		}
	}

	/// <summary>
	/// Ids of the controller's parameters in the host parameter set, as used by MasterData.
	/// </summary>
	public static class ProfinetMasterConstants
	{
		public static readonly int SupportedIOXS				= 17;
		public static readonly int ControllerOptions		= 18;
		public static readonly int DeviceStatusIndicator		= 30;
		public static readonly int DeviceStatusVersion			= 31;
		public static readonly int DefaultUpdateTime			= 32;
		public static readonly int MinDeviceInterval			= 33;
		public static readonly int PARAMETERSYSTEMFLAGS	        = 64;
		public static readonly int PARAMETERIPFLAGS				= 65;
		public static readonly int ScanModuleIdentNrSupported	= 66;


		public static readonly int OnlineServiceVersion			= 67;
		public static readonly int CreateSwappingInfo			= 68;
		public static readonly int	PARAMETERVENDORID		    = 128;
		public static readonly int	PARAMETERDEVICEID		    = 129;
		public static readonly int  PARAMETERSTATIONNAME	    = 130;
		public static readonly int  PARAMETERIPADDRESS		    = 256;
		public static readonly int  PARAMETERNETMASK		    = 257;
		public static readonly int  PARAMETERGATEWAY            = 258;
		public static readonly int  PARAMETERWATCHDOG	        = 512;
		public static readonly int  PARAMETERFIRSTIPADDRESS	    = 384;
		public static readonly int  PARAMETERLASTIPADDRESS	    = 385;
		public static readonly int  PARAMETERDEFAULTNETMASK	    = 386;
		public static readonly int  PARAMETERDEFAULTGATEWAY     = 387;
		public static readonly int SLAVE_FB					= 262145;
		public static readonly int StationNameR		= 20482;
	}

	internal static class ModuleData
	{
		/// <summary>
		/// Returns null for a null connector; otherwise reads the module struct found under
		/// ModuleParameters.Id.
		/// </summary>
		internal static Module LoadModule(IConnector con)
		{
			if (con == null)
				return null;

			ParameterSetAdapter ps   = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
			StructParameter     host = ps.ReadStruct(ModuleParameters.Id);
			Module              module = ReadModuleStruct(host);

			return module;
		}

		/// <summary>
		/// Only the ident number, slot number and submodule count are read; the rest of the Module
		/// keeps its defaults.
		/// </summary>
		internal static Module ReadModuleStruct(StructParameter moduleParameter)
		{
			Module module = new Module();

			module.identNr       = (uint)moduleParameter.ReadNumber<uint>("ModuleIdentNumber");
			module.slotNumber    = (ushort)moduleParameter.ReadNumber<ushort>("SlotNumber");
			module.subModuleCount= (ushort)moduleParameter.ReadNumber<ushort>("NumberOfSubModules");

			return module;
		}

		/// <summary>
		/// Writes directly to the parameter's SlotNumber sub-element, storing the slot as a decimal
		/// string, for example 3 becomes "3".
		/// </summary>
		internal static void UpdateSlotNumber(IConnector moduleCon, int slotNumber)
		{
			IParameter param = moduleCon.HostParameterSet.GetParameter(ModuleParameters.Id);
			param.SubElements["SlotNumber"].Value = slotNumber.ToString();
		}

		/// <summary>
		/// Returns an empty array in place of null, so callers can iterate over the result without
		/// a null check.
		/// </summary>
		internal static ushort[] LoadSubslots(IConnector moduleCon)
		{
			ParameterSetAdapter ps = new ParameterSetAdapter(moduleCon.HostParameterSet as IParameterSet2);
			ushort[] subslots = (ushort[])ps.ReadArray<ushort>(ConfigParamID.subslotsID);
			if (subslots == null)
				subslots = new ushort[0]; // send empty array
			return subslots;
		}
	}

	internal class SlaveIdentification : PNIODeviceIdentificationBase, ISlaveIdentification
	{
		private byte[] mac;
		public byte[] Mac
		{
			get { return mac; }
			set { mac = value; }
		}

		/// <summary>
		/// Clones each array so that the copy and the original share no buffers; the string can be
		/// shared because it is immutable. All four arrays must be non-null, since Clone is called
		/// on each one.
		/// </summary>
		internal SlaveIdentification Copy()
		{
			SlaveIdentification result = new SlaveIdentification();
			result.DefaultGateway = (byte[])this.DefaultGateway.Clone();
			result.IPAddress      = (byte[])this.IPAddress.Clone();
			result.Mac            = (byte[])this.Mac.Clone();
			result.StationName    = this.StationName;
			result.SubnetMask     = (byte[])this.SubnetMask.Clone();

			return result;
		}
	}

	/// <summary>
	/// Communication parameters of a slave: RT class, VLAN, phase, send clock, reduction ratio,
	/// watchdog and various capability limits.
	/// </summary>
	internal class SlaveParamters : ISlaveParamters
	{
		internal ushort deviceID;
		internal ushort vendorID;
		
		public ushort RTClass
		{
			get { return _RTClass; }
			set { _RTClass = value; }
		}
		private ushort _RTClass;

		public ushort VLANID
		{
			get { return _VLANID; }
			set { _VLANID = value; }
		}
		private ushort _VLANID;

		public ushort Phase
		{
			get { return _Phase; }
			set { _Phase = value; }
		}
		private ushort _Phase;

		public ushort SendClock 
		{ 
			get { return _sendClock; } 
			set { _sendClock = value;}
		}
		private ushort _sendClock;

		public ushort ReductionRatio
		{
			get { return _reductionRatio; } 
			set { _reductionRatio = value;}
		}
		private ushort _reductionRatio;

		public ushort WatchdogInterval
		{
			get { return _watchdogInterval; }
			set { _watchdogInterval = value; }
		}
		private ushort _watchdogInterval;

		public bool WatchdogEnabled
		{
			get { return _watchdogEnabled; }
			set { _watchdogEnabled = value; }
		}
		private bool _watchdogEnabled;

		internal bool		FastStartup;
		internal bool		MultipleWriteSupported;
		internal bool			IOXSRequired;
		internal ushort		MaxInputLength;
		internal ushort		MaxOutputLength;
		internal ushort MaxDataLength;
		internal ushort		MinDeviceInterval;
		internal ushort 	ObjectUUID_LocalIndex;
		internal ushort   MaxNumberOfSubmodules;

		/// <summary>
		/// Only the values assigned here carry over to the copy. deviceID, vendorID,
		/// WatchdogEnabled and the remaining capability fields keep their defaults in the copy.
		/// </summary>
		internal SlaveParamters Copy()
		{
			SlaveParamters result = new SlaveParamters();
			result.RTClass = this.RTClass;
			result.SendClock = this.SendClock;
			result.ReductionRatio = this.ReductionRatio;
			result.Phase = this.Phase;
			result.WatchdogInterval = this.WatchdogInterval;
			result.VLANID = this.VLANID;
			result.FastStartup = this.FastStartup;
			result.MaxNumberOfSubmodules = this.MaxNumberOfSubmodules;
			return result;
		}
	}
}
