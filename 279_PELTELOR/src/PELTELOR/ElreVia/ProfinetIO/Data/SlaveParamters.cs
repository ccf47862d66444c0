using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.Data {

	/// <summary>
	/// Read/Write slave parameters.
	/// </summary>
	internal static class SlaveData {
		/// <summary>
		/// Loads parameters for slave from configuration.
		/// </summary>
		/// <param name="con">The connector where slave is attached.</param>
		/// <returns>Slave parameters.</returns>
		internal static SlaveParamters LoadSlaveParameters(IConnector con) {
			// Every method here reads from the connector's host parameter set cast to
			// IParameterSet2; a connector whose set is not of that type yields a null inside the
			// adapter.
			ParameterSetAdapter prm = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
			StructParameter _prm = prm.ReadStruct(Parameters.SlaveParameters.Id);

			SlaveParamters sparams = new SlaveParamters();

#region local params
			// Identity and capability values come from the stored configuration; they are read
			// here but never written back by SaveSlaveParamters.
			sparams.deviceID = (ushort)_prm.ReadNumber<ushort>("DeviceId");
			sparams.vendorID = (ushort)_prm.ReadNumber<ushort>("VendorId");
			sparams.RTClass = (ushort)_prm.ReadNumber<ushort>("RTClass");
			sparams.VLANID = (ushort)_prm.ReadNumber<ushort>("VLANID");
			// The "VLANPriority" parameter is held in the Phase field; SaveSlaveParamters writes
			// Phase back under the same name, so both sides must change together.
			sparams.Phase = (ushort)_prm.ReadNumber<ushort>("VLANPriority");
			sparams.SendClock = (ushort)_prm.ReadNumber<ushort>("SendClock");
			sparams.ReductionRatio = (ushort)_prm.ReadNumber<ushort>("ReductionRatio");
			sparams.WatchdogInterval = (ushort)_prm.ReadNumber<ushort>("WatchdogInterval");
			// The enabled flag depends on whether the watchdog value's text is empty, not on the
			// number itself, so a stored interval of zero still counts as enabled.
			sparams.WatchdogEnabled = !string.IsNullOrEmpty(_prm.ReadNumber<ushort>("WatchdogInterval").Value);
			sparams.MultipleWriteSupported = (bool)_prm.ReadBool("MultipleWriteSupported");
			sparams.IOXSRequired = (bool)_prm.ReadBool("IOXSRequired");
			sparams.MaxInputLength = (ushort)_prm.ReadNumber<ushort>("MaxInputLength");
			sparams.MaxOutputLength = (ushort)_prm.ReadNumber<ushort>("MaxOutputLength");
			sparams.MaxDataLength = (ushort)_prm.ReadNumber<ushort>("MaxDataLength");
			sparams.MinDeviceInterval = (ushort)_prm.ReadNumber<ushort>("MinDeviceInterval");
			sparams.ObjectUUID_LocalIndex = (ushort)_prm.ReadNumber<ushort>("ObjectUUID_LocalIndex");

#endregion

			// Struct 1025 holds device settings; when it is absent, FastStartup is left at the
			// default the SlaveParamters constructor gives it.
			StructParameter _prfDeviceSettings = prm.ReadStruct(1025L);
			StructParameter _prfSubModuleSettings;

			if (_prfDeviceSettings.Exists) {
				uint version = (uint)_prfDeviceSettings.ReadNumber<uint>("structVersion");

				// FastStartup was only added in structure version 2, so older structures are
				// treated as not supporting it.
				if (version >= 2u) {
					sparams.FastStartup = (bool)_prfDeviceSettings.ReadBool("FastStartup");
				}
				else {
					sparams.FastStartup = false;
				}
			}

			// Struct 1024 holds submodule settings; NumberOfSubmodules exists only from version 3,
			// and for older or missing structures MaxNumberOfSubmodules keeps its default.
			_prfSubModuleSettings = prm.ReadStruct(1024L);
			if(_prfSubModuleSettings.Exists) {
				uint version = (uint)_prfSubModuleSettings.ReadNumber<uint>("structVersion");

				if(version >= 3u) {
					sparams.MaxNumberOfSubmodules = (ushort)_prfSubModuleSettings.ReadNumber<ushort>("NumberOfSubmodules");
				}
			}

			return sparams;
		}

		/// <summary>
		/// Saves the slave parameters to configuration.
		/// </summary>
		/// <param name="con">The connector.</param>
		/// <param name="slave">The slave.</param>
		internal static void SaveSlaveParamters(IConnector con, ISlaveParamters slave) {
			ParameterSetAdapter prm = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
			StructParameter _prm = prm.ReadStruct(Parameters.SlaveParameters.Id);
			// Only the timing and VLAN values are written; the identity, length and capability
			// values stay as loaded.
			_prm.Write("RTClass", slave.RTClass);
			_prm.Write("VLANID", slave.VLANID);
			_prm.Write("VLANPriority", slave.Phase);
			_prm.Write("SendClock", slave.SendClock);
			_prm.Write("ReductionRatio", slave.ReductionRatio);
			_prm.Write("WatchdogInterval", slave.WatchdogInterval);
		}

		/// <summary>
		/// Loads the slave identification (ip).
		/// </summary>
		/// <param name="slaveCon">The slave connector.</param>
		/// <returns>SlaveIdentification describing ip settings (or null if there is no assignment).</returns>
		internal static SlaveIdentification LoadSlaveIdentification(IConnector slaveCon) {
			ParameterSetAdapter prm = new ParameterSetAdapter(slaveCon.HostParameterSet as IParameterSet2);
			StructParameter _prm = prm.ReadStruct(Parameters.SlaveParameters.Id);
			// Returns null when either the slave struct or its Identification sub-struct is
			// missing, so callers must check for null.
			if(_prm.Exists) {
				StructParameter _id = _prm.ReadStruct("Identification");
				if(_id.Exists) {
					SlaveIdentification id = new SlaveIdentification();
					id.StationName = (string)_id.ReadString("StationName");
					// Fixed element counts: 6 bytes for the MAC, 4 bytes for each IPv4 value.
					id.Mac = (byte[])_id.ReadArray<byte>("MACAddress", 6);
					id.IPAddress = (byte[])_id.ReadArray<byte>("IPAddress", 4);
					id.SubnetMask = (byte[])_id.ReadArray<byte>("SubnetMask", 4);
					id.DefaultGateway = (byte[])_id.ReadArray<byte>("DefaultGateway", 4);
					return id;
				}
			}
			return null;
		}

		/// <summary>
		/// Updates the slave IP.
		/// </summary>
		/// <param name="slaveCon">The slave connector.</param>
		/// <param name="ipParams">The ipparameters.</param>
		internal static void UpdateSlaveIP(IConnector slaveCon, ConfigManager.IPParameters ipParams) {
			ParameterSetAdapter prm = new ParameterSetAdapter(slaveCon.HostParameterSet as IParameterSet2);
			StructParameter _prm = prm.ReadStruct(Parameters.SlaveParameters.Id);
			if(_prm.Exists) {
				StructParameter _id = _prm.ReadStruct("Identification");
				if(_id.Exists) {
					// Each address is written independently, so a caller can change only the IP
					// and leave the mask and gateway as stored.
					if(ipParams.IPAddress != null) // null == "unspecified"
						_id.Write("IPAddress", FormatUtil.CreateIECArray(ipParams.IPAddress));
					if(ipParams.SubnetMask != null) // null == "unspecified"
						_id.Write("SubnetMask", FormatUtil.CreateIECArray(ipParams.SubnetMask));
					if(ipParams.DefaultGateway != null) // null == "unspecified"
						_id.Write("DefaultGateway", FormatUtil.CreateIECArray(ipParams.DefaultGateway));
				}
			}
		}

		/// <summary>
		/// Updates the slave identification.
		/// </summary>
		/// <param name="slaveCon">The slave connector.</param>
		/// <param name="idConfig">The id configuration.</param>
		internal static void UpdateSlaveIdentification(IConnector slaveCon, ISlaveIdentification idConfig) {
			ParameterSetAdapter prm = new ParameterSetAdapter(slaveCon.HostParameterSet as IParameterSet2);
			StructParameter _prm = prm.ReadStruct(Parameters.SlaveParameters.Id);
			if(_prm.Exists) {
				StructParameter _id = _prm.ReadStruct("Identification");
				if(_id.Exists) {
					_id.Write("StationName", idConfig.StationName);
					// The MAC is written in hex form, while the IP values use the plain array
					// format.
					_id.Write("MACAddress", FormatUtil.CreateIECArrayHex(idConfig.Mac));
					// Unlike UpdateSlaveIP, the IP address and subnet mask are always written
					// here; only the gateway may be left unchanged by passing null.
					_id.Write("IPAddress", FormatUtil.CreateIECArray(idConfig.IPAddress));
					_id.Write("SubnetMask", FormatUtil.CreateIECArray(idConfig.SubnetMask));
					if(idConfig.DefaultGateway != null) // null == "unspecified"
						_id.Write("DefaultGateway", FormatUtil.CreateIECArray(idConfig.DefaultGateway));
				}
			}
		}

		/// <summary>
		/// Loads the slots.
		/// </summary>
		/// <param name="slaveCon">The slave connector.</param>
		internal static ushort[] LoadSlots(IConnector slaveCon) {
			ParameterSetAdapter prm = new ParameterSetAdapter(slaveCon.HostParameterSet as IParameterSet2);
			ushort[] slots = (ushort[])prm.ReadArray<ushort>((long)ConfigParamID.slotsID);
			// A missing slot array becomes an empty array, so callers can iterate over the result
			// without a null check.
			if (slots == null)
				slots = new ushort[] {};
			return slots;
		}

		/// <summary>
		/// Returns the ObjectUUID local index, or 0 when the slave parameter struct does not exist.
		/// </summary>
		internal static ushort GetUUIDInstance(IConnector con) {
			ParameterSetAdapter prm = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
			StructParameter _prm = prm.ReadStruct(Parameters.SlaveParameters.Id);

			if (_prm.Exists) {
				ushort objectUUID_LocalIndex = (ushort)_prm.ReadNumber<ushort>("ObjectUUID_LocalIndex");
				return objectUUID_LocalIndex;
			}

			return 0;
		}
	}

	/// <summary>
	/// Information about a submodule of a device (in a specific slot).
	/// </summary>
	internal class Submodule {
		/// <summary>
		/// Ident number of submodul.
		/// </summary>
		internal uint identNr;
		/// <summary>
		/// Subslot where the module is plugged into.
		/// </summary>
		internal ushort subslotNumber;
		/// <summary>
		/// The submodule RecordData.
		/// </summary>
		internal List<RecordData> recordData = new List<RecordData>();
		/// <summary>
		/// The submodule inputs.
		/// </summary>
		internal List<IOParameterMapping> inputs = new List<IOParameterMapping>();
		/// <summary>
		/// The submodule outputs.
		/// </summary>
		internal List<IOParameterMapping> outputs = new List<IOParameterMapping>();
		/// <summary>
		/// The submodule name.
		/// </summary>
		internal string submoduleName = string.Empty;
		/// <summary>
		/// The api.
		/// </summary>
		internal uint api;
		/// <summary>
		/// The record data counter.
		/// </summary>
		internal ushort recordDataCount;
		/// <summary>
		/// The submodule number in slot.
		/// </summary>
		internal int submoduleNr;
		internal List<ParamChannelInfo> inputInfos = new List<ParamChannelInfo>();
		internal ParamChannelInfo inputPS;
		internal List<ParamChannelInfo> outputInfos = new List<ParamChannelInfo>();
		internal ParamChannelInfo outputCS;
		internal ParamChannelInfo outputPS;

		internal PDevConfig pdev;

		internal PortData port;
		internal bool profiSafeSupported;
	}

	/// <summary>
	/// Information about an input or output channel parameter.
	/// </summary>
	internal class ParamChannelInfo : ChannelInfo {
		internal AccessRight accessRight = AccessRight.ReadWrite;

		internal int paramID = 0;
		internal bool download = false;
		internal bool hasSafetyChannelFunction=false;
		internal bool SafetyChannel=false;
	}

	/// <summary>
	/// Information about a channel in a channel hierarchy.
	/// </summary>
	internal class ChannelInfo {
		internal string name;
		internal string desc;
		internal string type = string.Empty;
		internal List<ChannelInfo> subChannels = new List<ChannelInfo>();
		internal IIoMapping mapping;
		internal long posId;
	}

	/// <summary>
	/// Information about a module (in a slot).
	/// </summary>
	internal class Module {
		/// <summary>
		/// The ident number of the module.
		/// </summary>
		internal uint identNr;
		/// <summary>
		/// The slot where module is plugged.
		/// </summary>
		internal ushort slotNumber;
		/// <summary>
		/// The count of submodules attached to the module.
		/// </summary>
		internal ushort subModuleCount;
	}

	/// <summary>
	/// Information about record data of a submodule.
	/// </summary>
	internal class RecordData {
		/// <summary>
		/// Counter for newly created instances.
		/// </summary>
		private static uint instanceCount = 0;
		/// <summary>
		/// instance number.
		/// </summary>
		private readonly uint _instanceNr;
		/// <summary>
		/// The index of the record data.
		/// </summary>
		internal ushort index;
		/// <summary>
		/// The transfer sequence number.
		/// </summary>
		internal ushort transferSequence;
		/// <summary>
		/// The length of the the data in bytes.
		/// </summary>
		internal uint length;
		/// <summary>
		/// The submodule record data.
		/// </summary>
		internal byte[] data = null;
		/// <summary>
		/// Whether the record data is mapped to any logical bit address.
		/// </summary>
		internal bool isMappedLogical = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="RecordData"/> class.
		/// </summary>
		internal RecordData() {
			// The counter is static and incremented without locking, so numbers are unique only
			// when instances are created on one thread; they restart at 0 in each application
			// domain.
			_instanceNr = instanceCount++;
		}
	}
}
