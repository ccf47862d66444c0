/*
 * Rewrites a slave's PDO item entries so they describe the process data of IO-Link devices plugged
 * into its submodule slots. This only happens for slaves that have a connector of module type
 * 0xA0. For each slot, ReadIOLinkParameters builds one bit map per direction from the device's
 * ProcessDataDescription parameters, turns those maps into ordered runs with fill gaps, and makes
 * the names unique. It also records each data item against its channel parameter in slavedata.
 * AddIoLinkEntries then fills the matching RX (0x1600+slot) and TX (0x1A00+slot) items either
 * field by field or as one byte array. If a field does not fit byte boundaries, it switches to the
 * array layout and stores parameter 1006 on the device.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Ethercat.ModularDevice;

namespace PELTELOR.ElreVia.Ethercat
{
	internal static class IoLinkInEni
	{
		#region Fields

		internal const string ArrayPdoName = "Data";

		#endregion

		#region Methods

		/// <summary>
		/// The slot position k in GetSubModules order is the offset applied to the PDO indices and
		/// object indices.
		/// </summary>
		internal static void ChangePDOItemsForIoLink(IDeviceObject slave, LList<PDOITEM> liPdoItems, EthercatSlaveData slavedata)
		{
			if (slave == null)
				return;

			bool bHasIoLinkMaster = false;
			foreach (IConnector con in slave.Connectors)
			{
				bHasIoLinkMaster |= con.ModuleType == 0xA0;
			}

			if (!bHasIoLinkMaster)
				return;

			// The word padding flag depends only on the slave's device ID prefix and is passed
			// through to AlignIoLinkData.
			bool bWordPadding = slave.DeviceIdentification.Id.StartsWith("24_");

			Guid[] arModules = Common.GetSubModules(slave);
			for (int k = 0; k < arModules.Length; k++)
			{
				IMetaObject slotmo = APEnvironment.ObjectMgr.GetObjectToRead(slave.MetaObject.ProjectHandle, arModules[k]);
				if (slotmo == null)
					continue;
				ISlotDeviceObject slot = slotmo.Object as ISlotDeviceObject;
				if (slot == null)
					continue;
				IDeviceObject ioLinkDevice = slot.GetDeviceObject();
				if (ioLinkDevice == null)
					continue;

				bool bCreateIoLinkAsArray = false;
				// Each connector overwrites the flag, so the last connector's parameter 1006
				// decides; a missing parameter or an unparsable value sets it to false.
				foreach (IConnector con in ioLinkDevice.Connectors)
				{
					bool.TryParse((con.HostParameterSet.GetParameter(1006)?.Value), out bCreateIoLinkAsArray);
				}

				ChangePDOItemsForIoLinkDevice(ioLinkDevice, liPdoItems, slavedata, k, bCreateIoLinkAsArray, bWordPadding);
			}
		}

		/// <summary>
		/// Process data is read once per device and then applied to both matching PDO items;
		/// AddIoLinkEntries picks the direction from each item's Type.
		/// </summary>
		private static void ChangePDOItemsForIoLinkDevice(IDeviceObject ioLinkDevice, LList<PDOITEM> liPdoItems, EthercatSlaveData slavedata, int nIndex, bool bCreateIoLinkAsArray, bool bWordPadding)
		{
			LList<IoLinkProcessData> liIOLinkData = ReadIOLinkParameters(ioLinkDevice, slavedata, bWordPadding);
			foreach (PDOITEM item in liPdoItems)
			{
				if (item.uiIndex == 0x1600 + nIndex)
				{
					item.sName = ioLinkDevice.MetaObject.Name;
					item.moduleGuid = ioLinkDevice.MetaObject.ObjectGuid;
					// Existing entries are discarded, and the entry count is recomputed afterwards
					// so it stays equal to the new list length.
					item.Entry.Clear();
					AddIoLinkEntries(ioLinkDevice, liIOLinkData, item, nIndex, bCreateIoLinkAsArray);
					item.iPdoEntryCount = item.Entry.Count;
				}
				if (item.uiIndex == 0x1A00 + nIndex)
				{
					item.sName = ioLinkDevice.MetaObject.Name;
					item.moduleGuid = ioLinkDevice.MetaObject.ObjectGuid;
					item.Entry.Clear();
					AddIoLinkEntries(ioLinkDevice, liIOLinkData, item, nIndex, bCreateIoLinkAsArray);
					item.iPdoEntryCount = item.Entry.Count;
				}
			}
		}

		/// <summary>
		/// Uses the array layout when parameter 1006 asked for it. Otherwise it checks every data
		/// item for this item's direction, fill items included, and falls back to the array layout
		/// if any item is wider than 8 bits and has an offset or length that is not a multiple of
		/// 8. For example, 12 bits at offset 0 triggers the fallback; 16 bits at offset 8 does not.
		/// </summary>
		private static void AddIoLinkEntries(IDeviceObject ioLinkDevice, LList<IoLinkProcessData> liData, PDOITEM item, int nIndex, bool bCreateIoLinkAsArray)
		{
			if (bCreateIoLinkAsArray)
			{
				AddIoLinkEntriesArray(liData, item, nIndex);
				return;
			}
			
			foreach (IoLinkProcessData data in liData)
			{
				// RX items take channel type 2 data and TX items take channel type 1; the same
				// exclusion is used when the entries are built.
				if ((item.Type != PDOTYPE.RX || data.ChannelType != 1) &&
					(item.Type != PDOTYPE.TX || data.ChannelType != 2))
				{
					if (data.BitLength > 8)
					{
						if (data.BitOffset % 8 != 0 || data.BitLength % 8 != 0)
						{
							AddIoLinkEntriesArray(liData, item, nIndex);
							// Saving parameter 1006 as true means later runs take the array path
							// directly, without checking alignment again.
							ChangeToOctet(ioLinkDevice);
							return;
						}
					}
				}
			}

			AddIoLinkEntriesData(liData, item, nIndex);
		}

		/// <summary>
		/// Sets the device's first-connector parameter 1006 (created as "ENIExportAsOctet" if it is
		/// missing) to true. It returns early when the readable copy already has it true.
		/// </summary>
		private static void ChangeToOctet(IDeviceObject ioLinkDevice)
		{
			if (ioLinkDevice == null || ioLinkDevice.Connectors.Count < 1)
				return;
			IParameter param = ioLinkDevice.Connectors[0].HostParameterSet.GetParameter(1006);
			if (bool.TryParse(param?.Value, out bool bValue) && bValue)
				return;

			IMetaObject mo = null;
			bool bChanged = false;
			// Any exception is swallowed. The finally block still hands back the object opened for
			// modification and commits it only if the value was written, so the object is also
			// released after the early return.
			try
			{
				mo = APEnvironment.ObjectMgr.GetObjectToModify(ioLinkDevice.MetaObject.ProjectHandle, ioLinkDevice.MetaObject.ObjectGuid);
				IDeviceObject devmod = mo?.Object as IDeviceObject;
				if (devmod == null || devmod.Connectors.Count < 1)
					return;
				param = devmod.Connectors[0].HostParameterSet.GetParameter(1006);
				if (param == null)
				{
					param = devmod.Connectors[0].HostParameterSet.AddParameter(1006, "ENIExportAsOctet", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:bool");
				}
				(param as IParameter8)?.SetAccessRight(false, AccessRight.ReadWrite);
				// true.ToString() yields "True", which bool.TryParse reads back
				// case-insensitively.
				param.Value = true.ToString();
				bChanged = true;
				return;
			}
			catch
			{
			}
			finally
			{
				if (mo != null && mo.IsToModify)
				{
					APEnvironment.ObjectMgr.SetObject(mo, bChanged, null);
				}
			}
		}

		/// <summary>
		/// Adds one entry per data item of this item's direction, in list order. Fill items get
		/// only a size, and they do not advance the sub-index. Data entries use object 0x7000 +
		/// slot·0x10 for RX and 0x6000 + slot·0x10 for TX; slot 2 gives 0x7020 or 0x6020, with
		/// sub-indices 1, 2, 3 and so on.
		/// </summary>
		private static void AddIoLinkEntriesData(LList<IoLinkProcessData> liData, PDOITEM item, int nIndex)
		{
			ushort nORSubIndex = 0x01;
			ushort nORSubIndexRxPdo = 0x01;

			foreach (IoLinkProcessData data in liData)
			{
				if (item.Type == PDOTYPE.RX && data.ChannelType == 1 ||
					item.Type == PDOTYPE.TX && data.ChannelType == 2)
					continue;
				PDOITEMENTRY entry = new PDOITEMENTRY();
				entry.uiSize = data.BitLength;
				item.Entry.Add(entry);
				// The entry is already in the list at this point, so gaps still take up space in
				// the PDO.
				if (data.FillData)
					continue;
				if (item.Type == PDOTYPE.RX)
				{
					entry.uiIndex = (uint)(0x7000 + nIndex * 0x10);
					entry.usSubIndex = nORSubIndex++;
				}
				else
				{
					entry.uiIndex = (uint)(0x6000 + nIndex * 0x10);
					entry.usSubIndex = nORSubIndexRxPdo++;
				}
				entry.sDataType = data.DataType;
				entry.sName = data.Name;
				FillSwapData(data, entry);
			}
		}

        /// <summary>
        /// Swap data is set only for byte-aligned fields: 32 bits or more gives 3, 16 to 31 bits
        /// gives 1, and smaller fields give 0. Unaligned fields keep the entry's default.
        /// </summary>
        private static void FillSwapData(IoLinkProcessData data, PDOITEMENTRY entry)
        {
            if (data.BitOffset % 8 == 0)
            {
                if (entry.uiSize >= 32)
                {
                    entry.SwapData = 0x03;
                }
                else
                {
                    entry.SwapData = (byte)(entry.uiSize >= 16 ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Marks every data item of both directions as AsArray, then adds a single entry for the
        /// first item of this item's direction and stops. No entry is added if that direction has
        /// no data.
        /// </summary>
        private static void AddIoLinkEntriesArray(LList<IoLinkProcessData> liData, PDOITEM item, int nIndex)
		{
			foreach (IoLinkProcessData data in liData)
				data.AsArray = true;

			foreach (IoLinkProcessData data in liData)
			{
				if (item.Type == PDOTYPE.RX && data.ChannelType == 1 ||
					item.Type == PDOTYPE.TX && data.ChannelType == 2)
					continue;
				PDOITEMENTRY entry = new PDOITEMENTRY();
				// After FillIoLinkArray, TotalLength is the whole direction's length in bits, so
				// one entry spans all of that direction's data.
				entry.uiSize = data.TotalLength;
				item.Entry.Add(entry);

				if (item.Type == PDOTYPE.RX)
				{
					entry.uiIndex = (uint)(0x7000 + nIndex * 0x10);
				}
				else
				{
					entry.uiIndex = (uint)(0x6000 + nIndex * 0x10);
				}
				entry.usSubIndex = 1;

				// A 24-bit total gives (24+7)/8-1 = 2, that is ARRAY[0..2] OF BYTE.
				entry.sDataType = string.Format("ARRAY[0..{0}] OF BYTE", (data.TotalLength + 7) / 8 - 1);
				entry.sName = ArrayPdoName;
				break;
			}
		}

		/// <summary>
		/// Only ProcessDataDescription parameters that have a parameter at Id-1 are used; that
		/// neighbouring subchannel parameter supplies the display name and the base type. Values
		/// that fail to parse become 0. Inputs (channel type 1) come before outputs (channel type
		/// 2) in the result.
		/// </summary>
		private static LList<IoLinkProcessData> ReadIOLinkParameters(IDeviceObject ioLinkDevice, EthercatSlaveData slavedata, bool bWordPadding = false)
		{
			if (ioLinkDevice == null)
				return new LList<IoLinkProcessData>();
			IoLinkProcessData[] arDataInputs = null;
			IoLinkProcessData[] arDataOutputs = null;
			foreach (IConnector con in ioLinkDevice.Connectors)
			{
				foreach (IParameter10 param in con.HostParameterSet)
				{
					if (!param.ParamType.EndsWith("ProcessDataDescription") || !con.HostParameterSet.Contains(param.Id - 1))
						continue;
					IParameter parSubchannel = con.HostParameterSet.GetParameter(param.Id - 1);

					// data from description
					IoLinkProcessData data = new IoLinkProcessData();
					ushort.TryParse(param.SubElements["bitOffset"]?.Value, out ushort nVal);
					data.BitOffset = nVal;
					ushort.TryParse(param.SubElements["bitLength"]?.Value, out nVal);
					data.BitLength = nVal;
					ushort.TryParse(param.SubElements["totalLength"]?.Value, out nVal);
					data.TotalLength = nVal;
					byte.TryParse(param.SubElements["channelType"]?.Value, out byte byVal);
					data.ChannelType = byVal;
					data.Name = (parSubchannel as IDataElement11)?.VisibleNameDefault;
					// Without a base type, the field is typed as bytes: 12 bits gives (12+7)/8-1 =
					// 1, that is ARRAY [0..1] OF BYTE.
					data.DataType = (parSubchannel as IDataElement2)?.HasBaseType == true
									? parSubchannel.BaseType
									: string.Format("ARRAY [0..{0}] OF BYTE", (data.BitLength + 7) / 8 - 1);

					// Data whose channel type is neither 1 nor 2 is placed in no bit map, so it is
					// left out of the result, but it is still recorded in slavedata below.
					FillIoLinkArray(ref arDataInputs, ref arDataOutputs, data, byVal);

					AddIoLinkData(ioLinkDevice, slavedata, parSubchannel, data);
				}
			}

			LList<IoLinkProcessData> liAligned1 = AlignIoLinkData(arDataInputs, 1, bWordPadding);
			LList<IoLinkProcessData> liAligned2 = AlignIoLinkData(arDataOutputs, 2, bWordPadding);
			LList<IoLinkProcessData> liAligned = new LList<IoLinkProcessData>();
			liAligned.AddRange(liAligned1);
			liAligned.AddRange(liAligned2);

			MakeUniqueName(liAligned);
			return liAligned;
		}

		/// <summary>
		/// Duplicate names get a counter suffix: three items named "Temp" become "Temp", "Temp_1"
		/// and "Temp_2". Empty names, such as those of fill items, are skipped.
		/// </summary>
		private static void MakeUniqueName(LList<IoLinkProcessData> liData)
		{
			LList<string> liNames = new LList<string>();
			foreach (IoLinkProcessData data in liData)
			{
				if (string.IsNullOrEmpty(data.Name))
					continue;
				int count = 1;
				string stName = data.Name;
				while (liNames.Contains(stName))
				{
					stName = data.Name + "_" + count.ToString();
					count++;
				}
				data.Name = stName;
				liNames.Add(data.Name);
			}
		}

		/// <summary>
		/// The first item of a direction fixes that direction's map size at its total length
		/// rounded up to whole bytes; 20 bits gives 24. Later items ignore their own total length
		/// and adopt the map length. A total length of 0 falls back to the item's bit length.
		/// </summary>
		private static void FillIoLinkArray(ref IoLinkProcessData[] arDataInputs, ref IoLinkProcessData[] arDataOutputs, IoLinkProcessData data, byte byChannelType)
		{
			if (data.TotalLength == 0)
				data.TotalLength = data.BitLength;
			if (byChannelType == 1) //Input to master == data for Ethercat
			{
				if (arDataInputs == null)
					arDataInputs = new IoLinkProcessData[(data.TotalLength + 7) / 8 * 8];
				data.TotalLength = (ushort)arDataInputs.Length;
				data.BitOffsetEtherCAT = data.TotalLength; //BitOffset for Ethercat data
				// Byte order is reversed while bit order inside each byte is kept. With a total of
				// 16, bits at offset 8 (length 8) map to indices 0..7 and bits at offset 0 map to
				// 8..15. BitOffsetEtherCAT ends as the smallest index used. An item that overlaps
				// an earlier one overwrites the shared slots.
				for (int k = data.TotalLength - data.BitOffset - data.BitLength; k < data.TotalLength - data.BitOffset; k++)
				{
					int index = (k / 8 * 8 + (7 - k % 8));
					arDataInputs[index] = data;
					data.BitOffsetEtherCAT = (ushort)Math.Min(data.BitOffsetEtherCAT, index);
				}
			}

			if (byChannelType == 2) //Output from master == data for Ethercat
			{
				if (arDataOutputs == null)
					arDataOutputs = new IoLinkProcessData[(data.TotalLength + 7) / 8 * 8];

				data.TotalLength = (ushort)arDataOutputs.Length;
				data.BitOffsetEtherCAT = data.TotalLength;
				for (int k = data.TotalLength - data.BitOffset - data.BitLength; k < data.TotalLength - data.BitOffset; k++)
				{
					int index = (k / 8 * 8 + (7 - k % 8));
					arDataOutputs[index] = data;
					data.BitOffsetEtherCAT = (ushort)Math.Min(data.BitOffsetEtherCAT, index);
				}
			}
		}

		/// <summary>
		/// Groups data items by the IO-Link device's object GUID and maps each one to its
		/// subchannel parameter; the group is created the first time the device is seen.
		/// </summary>
		private static void AddIoLinkData(IDeviceObject ioLinkDevice, EthercatSlaveData slavedata, IParameter paramChannel, IoLinkProcessData data)
		{
			if (slavedata == null)
				return;
			Guid ioLinkModuleGuid = ioLinkDevice.MetaObject.ObjectGuid;
			if (!slavedata.dictIoLinkChannels.TryGetValue(ioLinkModuleGuid, out LDictionary<IoLinkProcessData, IParameter> dictRef))
			{
				dictRef = new LDictionary<IoLinkProcessData, IParameter>();
				slavedata.dictIoLinkChannels.Add(ioLinkModuleGuid, dictRef);
			}
			dictRef.Add(data, paramChannel);
		}

		/// <summary>
		/// Walks the bit map from index 0. Each run of empty slots becomes one fill item whose
		/// BitLength is the run's length, and each run of the same data object is emitted once. For
		/// example, A at 0..7, empty 8..11 and B at 12..15 gives [A, fill(4), B].
		/// </summary>
		private static LList<IoLinkProcessData> AlignIoLinkData(IoLinkProcessData[] arData, byte byChannelType, bool bWordPadding)
		{
			LList<IoLinkProcessData> liData = new LList<IoLinkProcessData>();
			if (arData == null)
				return liData;
			IoLinkProcessData prevData = null;
			IoLinkProcessData fillData = null;
			for (int k = 0; k < arData.Length; k++)
			{
				if (arData[k] == null)
				{
					if (fillData == null)
					{
						fillData = new IoLinkProcessData();
						fillData.FillData = true;
						fillData.ChannelType = byChannelType;
						fillData.TotalLength = (ushort)arData.Length;
						liData.Add(fillData);
					}
					fillData.BitLength++;
				}
				else
				{
					fillData = null;
					// Only a change from the previous object adds an entry; a reference comparison
					// is enough because every slot of one field holds the same instance.
					if (arData[k] != prevData)
					{
						prevData = arData[k];
						liData.Add(prevData);
					}
				}
			}
			// With word padding, a 24-bit map is raised to 32 bits. Every item's TotalLength
			// becomes 32 and an 8-bit fill item is appended; a map that is already a multiple of
			// 16 bits is left unchanged.
			if (bWordPadding && arData.Length % 16 != 0)
			{
				int nWordLength = ((arData.Length + 15) / 16) * 16;
				foreach (IoLinkProcessData data in liData)
					data.TotalLength = (ushort)nWordLength;
				IoLinkProcessData fillData2 = new IoLinkProcessData();
				fillData2.FillData = true;
				fillData2.ChannelType = byChannelType;
				fillData2.BitLength = (ushort)(nWordLength - arData.Length);
				fillData2.TotalLength = (ushort)nWordLength;
				liData.Add(fillData2);
			}
			return liData;
		}

		#endregion
	}
}
