/*
 * Parses the fixed header of a record-write response from a ByteData buffer into a new instance.
 */
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	internal class RecordDataWriteResponseHeader : RecordDataResponseHeader
	{
		public const uint HEADER_LENGTH = 26u;

		internal RecordDataWriteResponseHeader()
		{
			this.headerLength = 26u;
		}

		internal static RecordDataWriteResponseHeader Read(ByteData byteData)
		{
			// Nine fields are read in order, four UInt32 and five UInt16 values, giving 4×4 + 5×2
			// = 26 bytes. This matches HEADER_LENGTH and the headerLength set by the constructor.
			RecordDataWriteResponseHeader recordDataWriteResponseHeader = new RecordDataWriteResponseHeader();
			recordDataWriteResponseHeader.Status = byteData.ReadUInt32();
			recordDataWriteResponseHeader.Cmd = byteData.ReadUInt32();
			recordDataWriteResponseHeader.Pnio = byteData.ReadUInt32();
			recordDataWriteResponseHeader.API = byteData.ReadUInt32();
			recordDataWriteResponseHeader.Slot = byteData.ReadUInt16();
			recordDataWriteResponseHeader.SubSlot = byteData.ReadUInt16();
			recordDataWriteResponseHeader.Index = byteData.ReadUInt16();
			recordDataWriteResponseHeader.AddVal1 = byteData.ReadUInt16();
			recordDataWriteResponseHeader.AddVal2 = byteData.ReadUInt16();
			return recordDataWriteResponseHeader;
		}
	}
}
