using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	/// <summary>
	/// Addresses one record of a submodule (API, slot, subslot, index) and of a device (vendor, device and instance
	/// ID), and keeps the raw reply and the service error once the service is done.
	/// </summary>
	internal class RecordDataCommand
	{
		public UInt32 API;
		public UInt16 Slot;
		public UInt16 Subslot;
		public UInt16 Index;
		internal UInt16 VendorID;
		internal UInt16 DeviceID;
		internal UInt16 InstanceID;
		/// <summary>Set when the instance ID is a guess, so that a failed read is tried once with the other one.</summary>
		internal bool retry;
		/// <summary>The service error the online service reported, 0 for none.</summary>
		internal UInt16 error;
		/// <summary>The reply as received: response header, then the record data.</summary>
		internal byte[] bytes;

		public bool Read(IServiceTagReader reader, ProfinetOnlineService etcService)
		{
			// The reply is kept raw; the response header and the data are decoded by the result.
			bytes = reader.ReadBytes();
			return true;
		}
	}

	/// <summary>
	/// Read request for one record: the record address, then the device's vendor, device and instance ID.
	/// </summary>
	internal class RecordDataReadCommand : RecordDataCommand
	{
		public void Write(IDataNodeWriter writer, ProfinetOnlineService etcService)
		{
			writer.Write(this.API);
			writer.Write(this.Slot);
			writer.Write(this.Subslot);
			writer.Write(this.Index);
			writer.Write(this.VendorID);
			writer.Write(this.DeviceID);
			writer.Write(this.InstanceID);
		}
	}

	/// <summary>
	/// The header the controller puts before the reply to a record data service: its own status, the command, the
	/// PNIO status of the device, and the record address.
	/// </summary>
	internal class RecordDataResponseHeader
	{
		/// <summary>Bytes the header takes in the reply.</summary>
		internal uint headerLength;
		internal UInt32 Status;
		internal UInt32 Cmd;
		internal UInt32 Pnio;
		internal UInt32 API;
		internal UInt16 Slot;
		internal UInt16 SubSlot;
		internal UInt16 Index;
		internal UInt16 AddVal1;
		internal UInt16 AddVal2;
	}

	/// <summary>
	/// The write response header, then two bytes that align the length of the record data that follows.
	/// </summary>
	internal class RecordDataReadResponseHeader : RecordDataResponseHeader
	{
		public const uint HEADER_LENGTH = 32u;

		internal UInt32 DataLength;

		internal RecordDataReadResponseHeader()
		{
			this.headerLength = HEADER_LENGTH;
		}

		/// <summary>
		/// byteData must hold at least 32 bytes positioned at the header start; it is left at the record data.
		/// </summary>
		internal static RecordDataReadResponseHeader Read(ByteData byteData)
		{
			RecordDataReadResponseHeader header = new RecordDataReadResponseHeader();
			header.Status = byteData.ReadUInt32();
			header.Cmd = byteData.ReadUInt32();
			header.Pnio = byteData.ReadUInt32();
			header.API = byteData.ReadUInt32();
			header.Slot = byteData.ReadUInt16();
			header.SubSlot = byteData.ReadUInt16();
			header.Index = byteData.ReadUInt16();
			header.AddVal1 = byteData.ReadUInt16();
			header.AddVal2 = byteData.ReadUInt16();
			byteData.ReadUInt16();
			header.DataLength = byteData.ReadUInt32();
			return header;
		}
	}

	/// <summary>
	/// The commands of the controller's PROFINET service group, as the service writer and reader get them.
	/// </summary>
	public enum ServiceCommands : ushort
	{
		ETCCommand = 1,
		ETCCommandDevice = 2
	}
}
