/*
 * Builds the EtherCAT process-data and startup-parameter description of a modular IO-Link master
 * from the submodules configured under it in the project. CreateProfile empties both lists and
 * adds the fixed status PDOs. For every submodule that exists, it reads each connector's host
 * parameters to add that port's receive and transmit PDOs and its SDOs. It then appends one
 * slot-configuration SDO last. DictionaryObject, SDO and PDO only hold these entries. Balluf is
 * both the factory and the profile it returns, so PDOList and SDOList are the same list instances
 * that the next CreateProfile call clears and refills.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.EthercatModularDevice;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Ethercat.ModularDevice;
using PELTELOR.ElreVia.DeviceObject;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
	/// <summary>
	/// One object-dictionary entry addressed by Index and SubIndex. It is used directly as a PDO
	/// mapping entry or padding entry, and as the base class of SDO and PDO.
	/// </summary>
	internal class DictionaryObject : IDictionaryObject2, IDictionaryObject, IComparable
	{
		public DictionaryObject() { }
		public DictionaryObject(uint index, ushort subIndex)
		{
			Index = index;
			SubIndex = subIndex;
		}

		#region IDictionaryObject Members
		public uint Index { get; set; }
		public ushort SubIndex { get; set; }
		public EthercatType Type { get; set; }
		public uint BitSize { get; set; }
		public string Name { get; set; }
		public bool DependOnSlot { get; set; }
		public bool DependOnSlotGroup { get; set; }
		#endregion

		#region IComparable Members
		/// <summary>
		/// Orders by SubIndex alone, so two entries with different Index but equal SubIndex compare
		/// as equal. The argument is cast directly, so it must be a DictionaryObject.
		/// </summary>
		public int CompareTo(object obj)
		{
			DictionaryObject other = (DictionaryObject)obj;
			if (SubIndex == other.SubIndex)
				return 0;
			else if (SubIndex < other.SubIndex)
				return -1;
			else
				return 1;
		}
		#endregion
	}

	/// <summary>
	/// Startup parameter. Data carries the value to write, and IsCompleteAccess is set by the
	/// slot-configuration entry, whose whole byte array is written as one block.
	/// </summary>
	internal class SDO : DictionaryObject, ISDO2
	{
		public SDO() { }
		public SDO(uint index, ushort subIndex) : base(index, subIndex) { }

		public bool IsCompleteAccess { get; set; }
		public object Data { get; set; }
		public bool Changeable { get; set; }
		public object ResetValue { get; set; }
		public string Comment { get; set; }
	}
	/// <summary>
	/// PDO mapping object whose Entries are listed in mapping order. New instances default to fixed
	/// and mandatory unless the initializer overrides this, as every PDO built here does.
	/// </summary>
	class PDO : DictionaryObject, IPDO4
	{
		public List<IDictionaryObject> Entries { get; set; } = new List<IDictionaryObject>();
		public bool IsFixed { get; set; } = true;
		public bool IsMandatory { get; set; } = true;

		public PDO() { }
		public PDO(uint index) { Index = index; }
		public void CreateEntry(uint index, ushort subindex, string name, Type dataType) { }

		#region IPDO Members
		public EthercatPDOType IOType { get; set; }
		public bool IsMappingVisible { get; set; }
		#endregion
	}

	[TypeGuid("{B21562F1-53CF-4B68-882D-1E51D5411CD3}")]
	class Balluf : IModularDeviceProfileFactory, IModularDeviceProfile
	{
		/// <summary>
		/// Both lists are filled only by CreateProfile and the methods it calls, and are returned
		/// as they are by PDOList and SDOList.
		/// </summary>
		private readonly List<IPDO> _liPDOs = new List<IPDO>();
		private readonly List<ISDO> _liSDOs = new List<ISDO>();

		/// <summary>
		/// Always returns this instance. Its lists are cleared first, so results from an earlier
		/// call are discarded even when this call fails or the device is null.
		/// </summary>
		public IModularDeviceProfile CreateProfile(IDeviceObject device)
		{
			try
			{
				_liPDOs.Clear();
				_liSDOs.Clear();
				// A null device or one without a meta object yields an empty profile.
				if (device?.MetaObject == null)
					return this;

				Guid[] subGuids = Common.GetSubModules(device);

				// Fixed PDOs go in before the per-port ones, which keeps that order in PDOList.
				// The slot-configuration SDO is added at the end of CreateEntries.
				CreateFixedPDOs(subGuids);
				CreateEntries(device, subGuids);
			}
			catch (Exception exc)
			{
				// Only the message is traced, and whatever was added to the lists before the
				// exception stays in the returned profile.
				Trace.TraceError(exc.Message);
			}
			return this;
		}

		/// <summary>
		/// True when no existing submodule is a slot that reports HasDevice. It is also true for an
		/// empty array or when no submodule object exists. Objects that are not slots are ignored.
		/// </summary>
		private bool AllSlotsEmpty(IDeviceObject device, Guid[] subGuids)
		{
			bool bAllSlotsEmpty = true;
			foreach (var guid in subGuids)
			{
				if (APEnvironment.ObjectMgr.ExistsObject(device.MetaObject.ProjectHandle, guid))
				{
					ISlotDeviceObject2 slot = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, guid)?.Object as ISlotDeviceObject2;
					if (slot != null)
						bAllSlotsEmpty &= !slot.HasDevice;
				}
			}
			return bAllSlotsEmpty;
		}

		private void CreateEntries(IDeviceObject device, Guid[] subGuids)
		{
			// Computed once, because the same flag is applied to every port's process-in length
			// and master control SDOs.
			bool bAllSlotsEmpty = AllSlotsEmpty(device, subGuids);
			foreach (var guid in subGuids)
			{
				if (APEnvironment.ObjectMgr.ExistsObject(device.MetaObject.ProjectHandle, guid))
				{
					IMetaObject child = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, guid);
					IDeviceObject subDevice = child?.Object as IDeviceObject;
					if (subDevice != null)
					{
						// The child's index is the port number used to offset every per-port
						// object index. For example, index 2 gives PDOs 0x1602 and 0x1A02 and SDO
						// base 0x8020.
						int iIndex = child.Index;

						uint uiTransmitSize = 0; // size of PDO transmitted from master to device
						uint uiReceiveSize = 0; // size of PDO received by master from device

						uint uiVendor = 0;
						uint uiDeviceId = 0;
						byte byIOLinkRevision = 0;

						// Each call overwrites both sizes through out, so the sizes handed to
						// CreateSDOs are those of the last connector. Vendor, device ID and
						// revision keep earlier values unless a later connector sets them.
						foreach (IConnector con in subDevice.Connectors)
						{
							CreatePdos(iIndex, out uiTransmitSize, out uiReceiveSize, ref uiVendor, ref uiDeviceId, ref byIOLinkRevision, con);
						}
						CreateSDOs(iIndex, uiTransmitSize, uiReceiveSize, uiVendor, uiDeviceId, byIOLinkRevision, bAllSlotsEmpty);
					}
				}
			}

			CreateSlotCfg(device, subGuids);
		}

		private void CreatePdos(int iIndex, out uint uiTransmitSize, out uint uiReceiveSize, ref uint uiVendor, ref uint uiDeviceId, ref byte byIOLinkRevision, IConnector con)
		{
			// A missing or unparsable parameter leaves the size at 0, so no PDO of that direction
			// is created unless CalcSizes changes it.
			uint.TryParse(con.HostParameterSet.GetParameter(1011L)?.Value, out uiReceiveSize);
			uint.TryParse(con.HostParameterSet.GetParameter(1012L)?.Value, out uiTransmitSize);
			if (con.HostParameterSet.Contains(1003L))
			{
				IParameter identity = con.HostParameterSet.GetParameter(1003L);
				uint.TryParse(identity.SubElements["VendorID"]?.Value, out uiVendor);
				uint.TryParse(identity.SubElements["DeviceID"]?.Value, out uiDeviceId);
			}
			// Module type 162 maps to revision 0x10 and 163 to 0x11. Any other type leaves the
			// revision unchanged, so with no match it stays 0 and CreateSDOs skips the identity
			// SDOs.
			if (con.ModuleType == 162)
			{
				byIOLinkRevision = 0x10;
			}
			if (con.ModuleType == 163)
			{
				byIOLinkRevision = 0x11;
			}
			Common.CalcSizes(ref uiTransmitSize, ref uiReceiveSize, con);
			CreateReceivePDOs(iIndex, uiReceiveSize);
			CreateTransmitPDOs(iIndex, uiTransmitSize);
		}

		/// <summary>
		/// Builds the 0xF070 slot-configuration SDO from the first non-zero product code found on
		/// the device's connectors. It is 0 if none is found.
		/// </summary>
		private void CreateSlotCfg(IDeviceObject device, Guid[] subGuids)
		{
			uint uiProductCode = 0;
			foreach (IConnector connector in device.Connectors)
			{
				uint.TryParse(connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PRODUCTCODESLAVE)?.Value, out uiProductCode);
				if (uiProductCode != 0)
					break;
			}
			// Layout: byte 0 is the slot count, byte 1 stays 0, then 4 bytes per slot. With 4
			// submodules that is 18 bytes, so BitSize is 144.
			byte[] data = new byte[(4 * subGuids.Length) + 2];
			data[0] = (byte)subGuids.Length;
			// The product code is shifted into the upper 16 bits, and any bits above bit 15 are
			// lost. BitConverter writes the bytes in machine byte order, and the same four bytes
			// are repeated for every slot.
			byte[] modId = BitConverter.GetBytes(uiProductCode << 16 | 0x1502u);
			for (int i = 0; i < subGuids.Length; i++)
			{
				modId.CopyTo(data, 2 + (4 * i));
			}
			SDO sdo = new SDO
			{
				Index = 0xF070,
				SubIndex = 0,
				Name = "download slot cfg",
				BitSize = (uint)data.Length * 8,
				Type = EthercatType.DomainType,
				IsCompleteAccess = true,
				Data = data,
			};
			_liSDOs.Add(sdo);
		}

		/// <summary>
		/// Output PDO for one port with one 8-bit entry per byte, mapped to 0x7000 + port*0x10.
		/// Nothing is added when the size is 0.
		/// </summary>
		private void CreateTransmitPDOs(int iIndex, uint uiTransmitSize)
		{
			if (uiTransmitSize == 0)
				return;
			PDO myPDO = new PDO
			{
				Index = (uint)(0x1600 + iIndex),
				SubIndex = 0,
				Name = "RxPDO IO-Link Port " + (iIndex + 1).ToString(),
				IOType = EthercatPDOType.Output,
				IsFixed = false,
				IsMandatory = false,
			};
			_liPDOs.Add(myPDO);
			int iLength = (int)uiTransmitSize;
			ushort iSubIndex = 1;
			int iMapped = 0;
			// The size is consumed 8 at a time, so a partial byte still gets an entry. For
			// example, 20 runs three times (20, 12, 4), giving subindices 1 to 3, iMapped 24, and
			// a padding byte afterwards.
			while (iLength > 0)
			{
				DictionaryObject dicObj = new DictionaryObject
				{
					Index = (uint)(0x7000 + (iIndex * 0x10)),
					SubIndex = iSubIndex,
					Name = "output byte " + (iSubIndex - 1).ToString(),
					BitSize = 8,
					Type = EthercatType.BitArray8
				};
				myPDO.Entries.Add(dicObj);
				iMapped += 8;
				iLength -= 8;
				iSubIndex++;
			}
			// An odd number of bytes gets one 8-bit padding entry at index 0. For example, 3 bytes
			// become 4, while 2 bytes stay 2.
			if (iMapped % 16 != 0)
			{
				// fill gap until next 16 bit address
				DictionaryObject fillDummy = new DictionaryObject
				{
					Index = 0,
					SubIndex = 0,
					Name = "---",
					BitSize = 8,
					Type = EthercatType.BitArray8
				};
				myPDO.Entries.Add(fillDummy);
			}
		}

		/// <summary>
		/// Input counterpart of CreateTransmitPDOs. It uses PDO 0x1A00 + port and entries at 0x6000
		/// + port*0x10, with the same byte loop and padding.
		/// </summary>
		private void CreateReceivePDOs(int iIndex, uint uiReceiveSize)
		{
			if (uiReceiveSize == 0)
				return;
			DictionaryObject dicObj;
			PDO myPDO = new PDO
			{
				Index = (uint)(0x1A00 + iIndex),
				SubIndex = 0,
				Name = "TxPDO IO-Link Port " + (iIndex + 1).ToString(),
				IOType = EthercatPDOType.Input,
				IsFixed = false,
				IsMandatory = false,
			};
			_liPDOs.Add(myPDO);
			int iLength = (int)uiReceiveSize;
			ushort iSubIndex = 1;
			int iMapped = 0;
			while (iLength > 0)
			{
				dicObj = new DictionaryObject
				{
					Index = (uint)(0x6000 + (iIndex * 0x10)),
					SubIndex = iSubIndex,
					Name = "input byte " + (iSubIndex - 1).ToString(),
					BitSize = 8,
					Type = EthercatType.BitArray8
				};
				myPDO.Entries.Add(dicObj);
				iMapped += 8;
				iLength -= 8;
				iSubIndex++;
			}
			if (iMapped % 16 != 0)
			{
				// fill gap until next 16 bit address
				DictionaryObject fillDummy = new DictionaryObject
				{
					Index = 0,
					SubIndex = 0,
					Name = "---",
					BitSize = 8,
					Type = EthercatType.BitArray8
				};
				myPDO.Entries.Add(fillDummy);
			}
		}

		/// <summary>
		/// Adds the per-port SDOs under 0x8000 + port*0x10. Identity and revision SDOs are added
		/// only when a revision was found, and cycle time only when it was not.
		/// </summary>
		private void CreateSDOs(int iIndex, uint uiTransmitSize, uint uiReceiveSize, uint uiVendor, uint uiDeviceId, byte byIOLinkRevision, bool bAllSlotsEmpty)
		{
			SDO mySDO;
			if (byIOLinkRevision > 0)
			{
				mySDO = new SDO
				{
					Index = (uint)(0x8000 + (iIndex * 0x10)),
					SubIndex = 4,
					Name = "Device ID",
					BitSize = 32,
					Type = EthercatType.DInt,
					Data = uiDeviceId,
				};
				_liSDOs.Add(mySDO);

				mySDO = new SDO
				{
					Index = (uint)(0x8000 + (iIndex * 0x10)),
					SubIndex = 5,
					Name = "Vendor ID",
					BitSize = 32,
					Type = EthercatType.DInt,
					Data = uiVendor,
				};
				_liSDOs.Add(mySDO);

				mySDO = new SDO
				{
					Index = (uint)(0x8000 + (iIndex * 0x10)),
					SubIndex = 32,
					Name = "IO-Link Revision",
					BitSize = 8,
					Type = EthercatType.BitArray8,
					Data = byIOLinkRevision,
				};
				_liSDOs.Add(mySDO);
			}

			// Common.CalcLengths derives master control and the in and out lengths from the sizes
			// and the revision. The value 3 for master control is tested further down.
			Common.CalcLengths(uiTransmitSize, uiReceiveSize, byIOLinkRevision, out ushort uiProcessInfo, out byte byProcessInLength, out byte byProcessOutLength);

			if (byIOLinkRevision == 0)
			{
				mySDO = new SDO
				{
					Index = (uint)(0x8000 + (iIndex * 0x10)),
					SubIndex = 34,
					Name = "Cycle Time",
					BitSize = 8,
					Type = EthercatType.BitArray8,
					Data = 0,
				};
				_liSDOs.Add(mySDO);
			}

			mySDO = new SDO { Index = (uint)(0x8000 + (iIndex * 0x10)), SubIndex = 36, Name = "Process data in length", BitSize = 8, Type = EthercatType.BitArray8 };
			// With all slots empty, process-in length is forced to 8 and master control to 3,
			// regardless of the computed values.
			mySDO.Data = bAllSlotsEmpty ? 8 : byProcessInLength;
			_liSDOs.Add(mySDO);

			mySDO = new SDO
			{
				Index = (uint)(0x8000 + (iIndex * 0x10)),
				SubIndex = 37,
				Name = "Process data out length",
				BitSize = 8,
				Type = EthercatType.BitArray8,
				Data = byProcessOutLength,
			};
			_liSDOs.Add(mySDO);

			SDO masterControl = new SDO { Index = (uint)(0x8000 + (iIndex * 0x10)), SubIndex = 40, Name = "Master control", BitSize = 16, Type = EthercatType.Word };
			masterControl.Data = bAllSlotsEmpty ? 3 : uiProcessInfo;
			mySDO = masterControl;
			_liSDOs.Add(mySDO);

			// Tests the computed value, not the forced one, so the all-empty override never adds
			// this SDO by itself.
			if (uiProcessInfo == 3)
			{
				// Revision 0x11 gives 2, and any other gives 1. Data becomes 0 when both vendor
				// and device ID are 0, and only revision 0x11 makes the entry changeable.
				int data = byIOLinkRevision == 0x11 ? 2 : 1;
				mySDO = new SDO
				{
					Index = (uint)(0x8008 + (iIndex * 0x10)),
					SubIndex = 1, // Validation and Backup
					Name = "Validation and Backup",
					BitSize = 8,
					Type = EthercatType.BitArray8,
					Data = uiDeviceId != 0 || uiVendor != 0 ? data : 0,
					Changeable = byIOLinkRevision == 0x11,
					ResetValue = 0,
				};
				_liSDOs.Add(mySDO);
			}
		}

		/// <summary>
		/// Adds the fixed, visible status PDOs. The port-state and port-qualifier PDOs get one
		/// entry per submodule with subindices from 1, so 4 submodules give subindices 1 to 4.
		/// </summary>
		private void CreateFixedPDOs(Guid[] subGuids)
		{
			PDO pdo;
			DictionaryObject dictionaryObject;

			pdo = new PDO
			{
				Index = 0x1A80,
				SubIndex = 0,
				Name = "TxPDO mapping of Device Status",
				IOType = EthercatPDOType.Input,
				IsMandatory = false,
				IsFixed = true,
				IsMappingVisible = true,
			};
			for (int i = 1; i <= subGuids.Length; i++)
			{
				dictionaryObject = new DictionaryObject
				{
					Index = 0xF100,
					SubIndex = (ushort)i,
					Name = "State of IO-Link port " + i.ToString(),
					BitSize = 8,
					Type = EthercatType.BitArray8,
				};
				pdo.Entries.Add(dictionaryObject);
			}
			_liPDOs.Add(pdo);

			pdo = new PDO
			{
				Index = 0x1A81,
				SubIndex = 0,
				Name = "TxPDO mapping of Port Qualifier",
				IOType = EthercatPDOType.Input,
				IsMandatory = false,
				IsFixed = true,
				IsMappingVisible = true,
			};
			for (int i = 1; i <= subGuids.Length; i++)
			{
				dictionaryObject = new DictionaryObject
				{
					Index = 0xF101,
					SubIndex = (ushort)i,
					Name = "Port qualifier of IO-Link port " + i.ToString(),
					BitSize = 8,
					Type = EthercatType.BitArray8,
				};
				pdo.Entries.Add(dictionaryObject);
			}
			_liPDOs.Add(pdo);

			pdo = new PDO
			{
				Index = 0x1A90,
				SubIndex = 0,
				Name = "TxPDO mapping of Input Pin 2",
				IOType = EthercatPDOType.Input,
				IsMandatory = false,
				IsFixed = true,
				IsMappingVisible = true,
			};
			dictionaryObject = new DictionaryObject
			{
				Index = 0xF600,
				SubIndex = 0,
				Name = "Input Pin 2",
				BitSize = 8,
				Type = EthercatType.BitArray8,
			};
			pdo.Entries.Add(dictionaryObject);
			// The 8-bit padding entry makes this PDO 16 bits, like the output pin PDO below.
			dictionaryObject = new DictionaryObject
			{
				Index = 0,
				SubIndex = 0,
				Name = string.Empty,
				BitSize = 8,
				Type = EthercatType.BitArray8,
			};
			pdo.Entries.Add(dictionaryObject);
			_liPDOs.Add(pdo);

			pdo = new PDO
			{
				Index = 0x1A91,
				SubIndex = 0,
				Name = "TxPDO mapping of Power Status",
				IOType = EthercatPDOType.Input,
				IsMandatory = false,
				IsFixed = true,
				IsMappingVisible = true,
			};
			dictionaryObject = new DictionaryObject
			{
				Index = 0xF601,
				SubIndex = 1,
				Name = "Global Status",
				BitSize = 8,
				Type = EthercatType.BitArray8,
			};
			pdo.Entries.Add(dictionaryObject);
			dictionaryObject = new DictionaryObject
			{
				Index = 0xF601,
				SubIndex = 2,
				Name = "Sensor supply short circuit",
				BitSize = 8,
				Type = EthercatType.BitArray8,
			};
			pdo.Entries.Add(dictionaryObject);
			dictionaryObject = new DictionaryObject
			{
				Index = 0xF601,
				SubIndex = 3,
				Name = "Pin 4 actor supply short circuit",
				BitSize = 8,
				Type = EthercatType.BitArray8,
			};
			pdo.Entries.Add(dictionaryObject);
			dictionaryObject = new DictionaryObject
			{
				Index = 0xF601,
				SubIndex = 41,
				Name = "Pin 2 actor supply short circuit",
				BitSize = 8,
				Type = EthercatType.BitArray8,
			};
			pdo.Entries.Add(dictionaryObject);
			_liPDOs.Add(pdo);

			pdo = new PDO
			{
				Index = 0x1A92,
				SubIndex = 0,
				Name = "TxPDO mapping of new Diagnosis Message Available",
				IOType = EthercatPDOType.Input,
				IsMandatory = false,
				IsFixed = true,
				IsMappingVisible = true,
			};
			dictionaryObject = new DictionaryObject
			{
				Index = 0x10F3,
				SubIndex = 4,
				Name = "New Message Available Flag",
				BitSize = 1,
				Type = EthercatType.Bool,
			};
			pdo.Entries.Add(dictionaryObject);
			// A 15-bit padding entry after the 1-bit flag fills this PDO to 16 bits.
			dictionaryObject = new DictionaryObject
			{
				Index = 0,
				SubIndex = 0,
				Name = "---",
				BitSize = 15,
				Type = EthercatType.Bool,
			};
			pdo.Entries.Add(dictionaryObject);
			_liPDOs.Add(pdo);

			pdo = new PDO
			{
				Index = 0x1A93,
				SubIndex = 0,
				Name = "TxPDO mapping of Timestamp",
				IOType = EthercatPDOType.Input,
				IsMandatory = false,
				IsFixed = true,
				IsMappingVisible = true,
			};
			dictionaryObject = new DictionaryObject
			{
				Index = 0x10F8,
				SubIndex = 0,
				Name = "Timestamp",
				BitSize = 64,
				Type = EthercatType.ULInt,
			};
			pdo.Entries.Add(dictionaryObject);
			_liPDOs.Add(pdo);

			pdo = new PDO
			{
				Index = 0x1690,
				SubIndex = 0,
				Name = "RxPDO mapping of Output PIN 2",
				IOType = EthercatPDOType.Output,
				IsMandatory = false,
				IsFixed = true,
				IsMappingVisible = true,
			};
			dictionaryObject = new DictionaryObject
			{
				Index = 0xF700,
				SubIndex = 0,
				Name = "Output Pin 2",
				BitSize = 8,
				Type = EthercatType.BitArray8,
			};
			pdo.Entries.Add(dictionaryObject);
			dictionaryObject = new DictionaryObject
			{
				Index = 0,
				SubIndex = 0,
				Name = "---",
				BitSize = 8,
				Type = EthercatType.BitArray8,
			};
			pdo.Entries.Add(dictionaryObject);
			_liPDOs.Add(pdo);
		}
		#region IModularDeviceProfile Members
		/// <summary>
		/// Returns the live list, so callers see the contents change on the next CreateProfile.
		/// </summary>
		public List<IPDO> PDOList
		{
			get { return _liPDOs; }
		}

		public List<ISDO> SDOList
		{
			get { return _liSDOs; }
		}
		#endregion
	}
}
