/*
 * Builds the EtherCAT PDO and SDO configuration for a modular master device from the project's
 * object tree. CreateProfile clears both lists and reads the slot module GUIDs and product code
 * from the device's connectors. It then adds one status PDO with one byte entry per slot. Next it
 * walks each slot module that exists in the project, reads its host parameters, works out the
 * process-data bit sizes, and appends mapping PDOs and per-slot SDOs. The factory returns itself
 * as the profile, so PDOList and SDOList always hold the result of the most recent CreateProfile
 * call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat.EL6224;
using PELTELOR.ElreVia.EthercatModularDevice;

namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
	/// <summary>
	/// Profil-Factory für Master-Geräte SIG300
	/// </summary>
	[TypeGuid("{eaf2760e-2dfd-48eb-a20f-332b7dcdb840}")]
	class Sig300 : IModularDeviceProfileFactory, IModularDeviceProfile
	{
		/// <summary>
		/// PDOs collected by CreateProfile; the list is cleared at the start of every call and
		/// exposed through PDOList.
		/// </summary>
		private readonly List<IPDO> _liPDOs = new List<IPDO>();
		private readonly List<ISDO> _liSDOs = new List<ISDO>();

		#region Implementation of IModularDeviceProfileFactory

		/// <summary>
		/// Die Methode erzeugt ein IModularDeviceProfile (Geräteprofil) für das Gerät device.
		/// </summary>
		/// <param name="device">Applikationsobjekt (Objekt in der Objektverwaltung)</param>
		/// <returns>erzeugtes Profil</returns>
		public IModularDeviceProfile CreateProfile(IDeviceObject device)
		{
			// Exceptions are only traced, so a failure leaves whatever was added so far in the
			// lists, and the profile is still returned.
			try
			{
				// Clearing comes before the null check, so a null device or meta object yields
				// empty lists rather than the previous device's configuration.
				_liPDOs.Clear();
				_liSDOs.Clear();
				if (device == null || device.MetaObject == null)
					return this;

				bool bIsSig350;
				Guid[] subGuids = GetSubGuids(device, out bIsSig350);
				// The status PDO is added before any slot PDO, so it is the first entry in
				// PDOList.
				CreateStatusPdo(subGuids, bIsSig350);
				CreateConfig(device, subGuids);
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.Message);
			}
			return this;
		}

		/// <summary>
		/// Each slot writes its SDOs into its own block at 0x8000 + slot index * 0x10; for example,
		/// slot index 2 uses 0x8020.
		/// </summary>
		private void CreateConfig(IDeviceObject device, Guid[] subGuids)
		{
			foreach (Guid subGuid in subGuids)
			{
				if (APEnvironment.ObjectMgr.ExistsObject(device.MetaObject.ProjectHandle, subGuid))
				{
					IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, subGuid);
					IDeviceObject slotDevice = obj?.Object as IDeviceObject;
					if (slotDevice != null)
					{
						int iIndex = obj.Index;
						uint uiTransmitSize = 0;
						uint uiReceiveSize = 0;

						uint uiVendor = 0;
						uint uiDeviceId = 0;
						// These defaults survive only when no connector carries parameter 0x3EB.
						// If the parameter exists but a sub-element is missing or unparsable,
						// TryParse writes 0 over the default.
						uint uiMinCycleTime = 2300;
						uint uiProtocol = 2;
						bool bSioSupported = false;
						byte byIOLinkRevision = 0;
						GetParameter(slotDevice, ref uiVendor, ref uiDeviceId, ref uiMinCycleTime, ref uiProtocol, ref bSioSupported, ref byIOLinkRevision);
						GetPdoData(slotDevice, iIndex, ref uiTransmitSize, ref uiReceiveSize);

						SDO sdo;
						sdo = new SDO { Index = (uint)(0x8000 + iIndex * 0x10), SubIndex = 4, Name = "Device ID", BitSize = 32, Type = EthercatType.UDINT, Data = uiDeviceId };
						_liSDOs.Add(sdo);
						sdo = new SDO { Index = (uint)(0x8000 + iIndex * 0x10), SubIndex = 5, Name = "Vendor ID", BitSize = 32, Type = EthercatType.UDINT, Data = uiVendor };
						_liSDOs.Add(sdo);

						// A nonzero revision is set only for connector module types 0xA2 and 0xA3,
						// so other modules get no revision or cycle time SDO.
						if (byIOLinkRevision > 0)
						{
							sdo = new SDO { Index = (uint)(0x8000 + iIndex * 0x10), SubIndex = 32, Name = "IO-Link Revision", BitSize = 8, Type = EthercatType.USINT, Data = byIOLinkRevision };
							_liSDOs.Add(sdo);

							// The value is divided by 1000 before conversion; for example, the
							// default 2300 is passed as 2.3.
							byte cycletime = EL6224Helper.ConvertCycleTimeToByte((decimal)uiMinCycleTime / 1000);
							sdo = new SDO { Index = (uint)(0x8000 + iIndex * 0x10), SubIndex = 34, Name = "Cycle time", BitSize = 8, Type = EthercatType.USINT, Data = cycletime };
							_liSDOs.Add(sdo);
						}

						if (bSioSupported)
						{
							// Bit 0 is always set. Bit 7 is added when the value read from
							// "Physics" is 1, which gives 0x81; otherwise the capability is 0x01.
							byte byCap = 1;
							if (uiProtocol == 1)
								byCap = (byte)(byCap | 0b1000_0000);
							sdo = new SDO { Index = (uint)(0x8000 + iIndex * 0x10), SubIndex = 33, Name = "Frame Capability", BitSize = 8, Type = EthercatType.USINT, Data = byCap };
							_liSDOs.Add(sdo);
						}

						GetLengths(iIndex, uiTransmitSize, uiReceiveSize, byIOLinkRevision);
					}
				}
			}
		}

		/// <summary>
		/// Every connector is scanned, so one that carries parameter 0x3EB later in the list
		/// overwrites the values taken from an earlier one.
		/// </summary>
		private static void GetParameter(IDeviceObject slotDevice, ref uint uiVendor, ref uint uiDeviceId, ref uint uiMinCycleTime, ref uint uiPhysics, ref bool bSioSupported, ref byte byIOLinkRevision)
		{
			foreach (IConnector applicationConnector in slotDevice.Connectors)
			{
				IParameter hostParameter = applicationConnector.HostParameterSet.GetParameter(0x3EB);
				if (hostParameter != null)
				{
					uint.TryParse(hostParameter.SubElements["VendorID"]?.Value, out uiVendor);
					uint.TryParse(hostParameter.SubElements["DeviceID"]?.Value, out uiDeviceId);
					uint.TryParse(hostParameter.SubElements["Physics"]?.Value, out uiPhysics);
					uint.TryParse(hostParameter.SubElements["CycleTime"]?.Value, out uiMinCycleTime);
					bool.TryParse(hostParameter.SubElements["SioSupported"]?.Value, out bSioSupported);

					if (applicationConnector.ModuleType == 0xA2)
						byIOLinkRevision = 0x10;
					if (applicationConnector.ModuleType == 0xA3)
						byIOLinkRevision = 0x11;
				}
			}
		}
		/// <summary>
		/// Sizes given directly by parameters 0x3F3 (receive) and 0x3F4 (transmit) win. The sum
		/// from CalcSizes is used only when both are still zero.
		/// </summary>
		private void GetPdoData(IDeviceObject slotDevice, int iIndex, ref uint uiTransmitSize, ref uint uiReceiveSize)
		{
			foreach (IConnector applicationConnector in slotDevice.Connectors)
			{
				if (applicationConnector.HostParameterSet.Contains(0x000003F3))
					uint.TryParse(applicationConnector.HostParameterSet.GetParameter(0x000003F3).Value, out uiReceiveSize);
				if (applicationConnector.HostParameterSet.Contains(0x000003F4))
					uint.TryParse(applicationConnector.HostParameterSet.GetParameter(0x000003F4).Value, out uiTransmitSize);
			}

			if (uiTransmitSize == 0 && uiReceiveSize == 0)
			{
				foreach (IConnector applicationConnector in slotDevice.Connectors)
					CalcSizes(ref uiTransmitSize, ref uiReceiveSize, applicationConnector);
			}

			if (uiReceiveSize > 0)
			{
				// A receive size creates a PDO at 0x1A00 + slot index that maps the 0x6000 object
				// block. A transmit size creates a PDO at 0x1600 + slot index that maps the 0x7000
				// block, because CreatePdo's flag selects the base.
				PDO rxPDO = new PDO { Index = (uint)(0x1A00 + iIndex), SubIndex = 0, Name = "TxPDO IO-Link Port" + (iIndex + 1), IOType = EthercatPDOType.Receive, IsFixed = false, IsMandatory = false };
				_liPDOs.Add(rxPDO);
				CreatePdo(rxPDO, iIndex, uiReceiveSize, true);
			}
			if (uiTransmitSize > 0)
			{
				PDO txPDO = new PDO { Index = (uint)(0x1600 + iIndex), SubIndex = 0, Name = "RxPDO IO-Link Port" + (iIndex + 1), IOType = EthercatPDOType.Transmit, IsFixed = false, IsMandatory = false };
				_liPDOs.Add(txPDO);
				CreatePdo(txPDO, iIndex, uiTransmitSize, false);
			}
		}
		private void GetLengths(int iIndex, uint uiTransmitSize, uint uiReceiveSize, byte byIOLinkRevision)
		{
			byte byIn,byOut;
			ushort uiMaster;

			// A nonzero IO-Link revision selects the packed length encoding with master control 3.
			// Only that value marks the master control SDO as changeable.
			if (byIOLinkRevision > 0)
				GetIoLinkSize(uiTransmitSize, uiReceiveSize, out uiMaster, out byIn, out byOut);
			else
				GetStandardSize(uiTransmitSize, uiReceiveSize, out uiMaster, out byIn, out byOut);

			SDO sdo;
			sdo = new SDO { Index = (uint)(0x8000 + iIndex * 0x10), SubIndex = 36, Name = "Process data in length", BitSize = 8, Type = EthercatType.USINT, Data = byIn };
			_liSDOs.Add(sdo);
			sdo = new SDO { Index = (uint)(0x8000 + iIndex * 0x10), SubIndex = 37, Name = "Process data out length", BitSize = 8, Type = EthercatType.USINT, Data = byOut };
			_liSDOs.Add(sdo);
			sdo = new SDO { Index = (uint)(0x8000 + iIndex * 0x10), SubIndex = 40, Name = "Master control: 0x0003 = No Data Storage, 0x0023 = Backup + Restore, 0x00043 = Restore",
				BitSize = 16, Type = EthercatType.UINT, Data = uiMaster, Changeable = uiMaster == 3, ResetValue = 0 };
			_liSDOs.Add(sdo);
		}

		private static void GetIoLinkSize(uint uiTransmitSize, uint uiReceiveSize, out ushort uiMasterControl, out byte byInputLength, out byte byOutputLength)
		{
			byInputLength = 0;
			byOutputLength = 0;
			if (uiReceiveSize > 0)
			{
				// Sizes above 31, and multiples of 8 above 16, are encoded as byte count minus one
				// in the low five bits with bit 7 set. Other sizes are stored raw in the low five
				// bits. Examples: 20 gives 0x14, 24 gives 0x82, and 32 gives 0x83.
				if (uiReceiveSize > 31 || (((uiReceiveSize % 8 == 0) && (uiReceiveSize > 16))))
					byInputLength = (byte)(0b1000_0000 + ((((uiReceiveSize + 7) / 8) - 1) & 0b1_1111));
				else
					byInputLength = (byte)((uiReceiveSize) & 0b1_1111);
			}
			if (uiTransmitSize > 0)
			{
				if (uiTransmitSize > 31 || (((uiTransmitSize % 8 == 0) && (uiTransmitSize > 16))))
					byOutputLength = (byte)(0b1000_0000 + ((((uiTransmitSize + 7) / 8) - 1) & 0b1_1111));
				else
					byOutputLength = (byte)((uiTransmitSize) & 0b1_1111);
			}

			uiMasterControl = 0x0003;
		}
		private static void GetStandardSize(uint uiTransmitSize, uint uiReceiveSize, out ushort uiMasterControl, out byte byInputLength, out byte byOutputLength)
		{
			// Only one direction is reported. A transmit size overrides a receive size, so receive
			// 8 alone gives in 8, out 0 and control 1, while both nonzero gives in 0, out =
			// transmit & 31 and control 2. Neither direction leaves everything at 0.
			uiMasterControl = 0;
			byInputLength = 0;
			byOutputLength = 0;
			if (uiReceiveSize > 0)
			{
				byInputLength = (byte)((uiReceiveSize) & 0b1_1111);
				byOutputLength = 0;
				uiMasterControl = 0x0001;
			}
			if (uiTransmitSize > 0)
			{
				byInputLength = 0;
				byOutputLength = (byte)((uiTransmitSize) & 0b1_1111);
				uiMasterControl = 0x0002;
			}
		}
		private void CreateStatusPdo(Guid[] subGuids, bool bIsSig350)
		{
			// The PDO is fixed and mandatory only when the product code read in GetSubGuids was
			// 0x1103.
			PDO statusPDO = new PDO { Index = 0x1A80, SubIndex = 0, Name = "TxPDO Mapping Device Status Data", IOType = EthercatPDOType.Receive, IsMappingVisible = true, IsFixed = bIsSig350, IsMandatory = bIsSig350 };
			// One 8-bit entry is added at 0xF100 with subindex 1 to n for each slot GUID,
			// including GUIDs that CreateConfig later skips because they do not exist.
			for (int iInternalIndex = 1; iInternalIndex <= subGuids.Length; iInternalIndex++)
			{
				DictionaryObject entry = new DictionaryObject { Index = 0xF100, SubIndex = (ushort)iInternalIndex, Name = "Status Data Slot " + iInternalIndex, Type = EthercatType.USINT, BitSize = 8 };
				statusPDO.Entries.Add(entry);
			}
			_liPDOs.Add(statusPDO);
		}

		/// <summary>
		/// The size is split into chunks of at most 240 bits, each rounded up to whole bytes. Only
		/// the first chunk maps the port object; the following chunks are entries with index 0. For
		/// example, 300 bits gives 240 and then 64 (60 rounded up).
		/// </summary>
		private void CreatePdo(PDO pdo, int iIndex, uint uiSize, bool bTransmit)
		{
			ushort usBitOffs = 0;
			uint uiRemainBits = uiSize;
			bool bFirst = false;
			// The object index is the base plus slot index * 0x10; for example, a receive PDO for
			// slot 1 maps 0x6010.
			uint iRead = (uint)((bTransmit ? 0x6000 : 0x7000) + iIndex * 0x10);
			while (uiRemainBits > 0)
			{
				DictionaryObject portdata = new DictionaryObject();
				uint uiThisSize = Math.Min(uiRemainBits, 240);
				if (!bFirst)
				{
					portdata.Index = iRead;
					portdata.SubIndex = usBitOffs;
					portdata.Name = "Process data Port " + iIndex;
				}
				else
				{
					portdata.Index = 0;
					portdata.SubIndex = 0;
					portdata.Name = "---";
				}
				portdata.BitSize = ((uiThisSize + 7) / 8) * 8;
				portdata.Type = EthercatType.UNDEFINED;
				pdo.Entries.Add(portdata);
				bFirst = true;
				uiRemainBits -= uiThisSize;
			}
		}

		/// <summary>
		/// For each parameter that has a channel type, the bit length is read from the parameter
		/// with the next ID. Input lengths are added to the receive size and output lengths to the
		/// transmit size. A missing next parameter adds 0.
		/// </summary>
		private static void CalcSizes(ref uint uiTransmitSize, ref uint uiReceiveSize, IConnector con)
		{
			foreach (IParameter parameter in con.HostParameterSet)
			{
				if (parameter.ChannelType != ChannelType.None)
				{
					uint uiLength = 0;
					uint uiBitOffset = 0;
					IParameter ioLinkParam = con.HostParameterSet.GetParameter(parameter.Id + 1);
					if (ioLinkParam != null)
					{
						IDataElement sub = ioLinkParam.SubElements["bitLength"];
						if (sub != null)
							uint.TryParse(sub.Value, out uiLength);
						IDataElement sub2 = ioLinkParam.SubElements["bitOffset"];
						if (sub2 != null)
							uint.TryParse(sub2.Value, out uiBitOffset);
					}

					if (parameter.ChannelType == ChannelType.Input)
						uiReceiveSize += (uiLength);
					if (parameter.ChannelType == ChannelType.Output)
						uiTransmitSize += (uiLength);
				}
			}
		}

		private static Guid[] GetSubGuids(IDeviceObject device, out bool bIsSig350)
		{
			bIsSig350 = false;
			// This stays empty when no non-child connector has adapters, which leaves the status
			// PDO with no entries and no slot configuration.
			Guid[] subGuids = new Guid[0];
			foreach (IConnector applicationConnector in device.Connectors)
			{
				IParameter productCodeParam = applicationConnector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PRODUCTCODESLAVE);
				if (!string.IsNullOrEmpty(productCodeParam?.Value) && uint.TryParse(productCodeParam.Value, out uint uiProductCode))
					bIsSig350 = (uiProductCode == 0x1103);

				// Each adapter replaces the array, so only the modules of the last adapter on the
				// last non-child connector are kept. Likewise, the last connector with a parsable
				// product code decides the flag.
				if (applicationConnector.ConnectorRole != ConnectorRole.Child)
				{
					foreach (object obj in applicationConnector.Adapters)
						subGuids = ((IAdapter)obj).Modules;
				}
			}
			return subGuids;
		}

		/// <summary>
		/// Liste der erzeugten PDOs
		/// </summary>
		public List<IPDO> PDOList => _liPDOs;

		/// <summary>
		/// Liste der erzeugten SDOs
		/// </summary>
		public List<ISDO> SDOList => _liSDOs;
		#endregion
	}
}
