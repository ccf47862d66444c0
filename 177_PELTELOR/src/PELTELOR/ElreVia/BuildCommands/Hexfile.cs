using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System;
using System.IO;

namespace PELTELOR.ElreVia.BuildCommands
{
	/// <summary>
	/// Writes download code and the boot project as Intel hex text: 16-byte data records, extended
	/// linear address records whenever the upper 16 address bits change, and a closing end-of-file
	/// record.
	/// </summary>
	public class HexFile
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="dli">download information</param>
		/// <param name="tw">stream, where recors shall be written to</param>
		public HexFile(IDownloadInfo dli, ICompileContext comcon, Guid guidApplication, TextWriter tw)
		{
			_dli = dli;
			// Held as ICompileContext6 for the memory manager lookup in DumpBootProject.
			_comcon = comcon as ICompileContext6;
			_guidApplication = guidApplication;
			_tw = tw;
		}

		/// <summary>
		/// Dump the content of the download information to stream
		/// </summary>
		public bool Dump()
		{
			if (_dli == null || _dli.CodePieces == null || _tw == null)
				return false;
	
			// The first piece always gets an address record, even if its upper word matches the
			// initial 0xFFFF marker.
			for (int i = 0; i < _dli.CodePieces.Length; i++)
			{
				ICodePiece2 cp = _dli.CodePieces[i] as ICodePiece2;
				// dump initial hi-address for first code piece
				if (i == 0)
				{
					IDataLocation dataLocation = cp.Destination;
					int iOffset = _dli.Areas[dataLocation.Area].StartAddress + dataLocation.Offset;
					DumpHiAddress(BitHelper.HiWord((uint)iOffset));
				}
				if (!DumpCodePiece(cp))
					return false;
			}

			if (!DumpBootProject())
				return false;

			// dump EOF record
			_tw.WriteLine(":00000001FF");
			return true;
		}

		/// <summary>
		/// Dump one code piece to stream
		/// </summary>
		/// <param name="cp">The code piece</param>
		private bool DumpCodePiece(ICodePiece2 cp)
		{
			IDataLocation dataLocation = cp.Destination;
			byte[] byBuffer = cp.Code;

			// Absolute address is the area start plus the piece offset.
			int iOffset = _dli.Areas[dataLocation.Area].StartAddress + dataLocation.Offset;

			// Each record holds at most 16 bytes; the last one takes the remainder, e.g. 40 bytes
			// give records of 16, 16 and 8.
			for (int i = 0; i < cp.Code.Length; i += 16)
			{
				int iAddress = iOffset + i;

				ushort usHi = BitHelper.HiWord((uint)iAddress);
				if (usHi != _usLastHiAddress)
				{
					DumpHiAddress(usHi);
					_usLastHiAddress = usHi;
				}

				ushort usLo = BitHelper.LoWord((uint)iAddress);
				int iEndIndex = i + 16;
				if (iEndIndex > cp.Code.Length)
					iEndIndex = cp.Code.Length;
				if (!DumpDataRecord( usLo, ref byBuffer, i, iEndIndex ))
					return false;
			}
			return true;
		}
		
		/// <summary>
		/// Dump an data record to stream
		/// </summary>
		private bool DumpDataRecord(ushort usAddressLow, ref byte[] byBuffer, int iFirstIndex, int iEndIndex)
		{
			int iByteCount = iEndIndex - iFirstIndex;
			// A record length must fit the one-byte count field, so 0 or more than 255 bytes is
			// refused.
			if (iByteCount <= 0 || iByteCount > 255)
				return false;

			// Checksum is the two's complement of the sum of count, address and data bytes; the
			// record type 00 adds nothing. Only the low byte is written.
			int iChecksum = 0;
			iChecksum -= BitHelper.LoByte(usAddressLow);
			iChecksum -= BitHelper.HiByte(usAddressLow);

			string stData = string.Format(":{0:X2}{1:X4}00", iByteCount, usAddressLow);
			
			iChecksum -= iByteCount;

			string stByte = string.Empty;

			for (int i = iFirstIndex; i < iEndIndex; i++)
			{
				stByte = string.Format("{0:X2}", byBuffer[i]);
				stData += stByte;

				iChecksum -= byBuffer[i];
			}

			stByte = string.Format("{0:X2}", BitHelper.LoByte((ushort)iChecksum));
			stData += stByte;

			_tw.WriteLine(stData);
			return true;
		}

		/// <summary>
		/// return the binary serialization of a boot project
		/// </summary>
		/// <returns></returns>
		private byte[] GetBootProject()
		{
			IOnlineApplication11 iOnlineApplication = APEnvironment.OnlineMgr.GetApplication(_guidApplication) as IOnlineApplication11;
			if (iOnlineApplication == null)
				return null;
		
			// The download command for the boot project is serialized into memory so it can be
			// written as hex records.
			MemoryStream ms = new MemoryStream();		
			BinaryWriter bw = new BinaryWriter(ms);
			iOnlineApplication.StreamDownloadCommandForHexFile(bw);

			// pad download infos to 4 byte granularity
			while(ms.Position % 4 > 0)
				bw.Write( (byte)0 );

			bw.Flush();
			bw.BaseStream.Flush();
			ms.Close();

			return ms.ToArray();
		}

		/// <summary>
		/// Dump an area for boot project
		/// </summary>
		private bool DumpBootProject()
		{
			byte[] byBootProject = GetBootProject();
			if (byBootProject == null)
				return false;

			// The boot project goes into the first area flagged as Last; without one no boot
			// project is written and Dump fails.
			IArea areaLast = null;
			foreach (IArea area in _dli.Areas)
			{
				if (((int)area.Flags & (int)AreaFlags.Last) == (int)AreaFlags.Last)
				{
					areaLast = area;
					break;
				}
			}
			if (areaLast == null)
				return false;

			IMemoryManager mm = _comcon.GetMemoryManager((ushort)areaLast.Index);
			if (mm == null)
				return false;

			int iAreaSize = mm.Size;
			int iAreaSizeAllocated = mm.SizeAllocated;

			// Allocated size, boot project and its 4-byte length field must stay below the area
			// size, or the dump fails.
			if ((iAreaSizeAllocated + byBootProject.Length + 4) >= iAreaSize)
				return false;

			// get data and write them in MemoryStream
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);
			bool bPritatroByteOrder = BuildCommandHelper.PritatroByteOrder(_guidApplication);

			// 1. the free area: offset : 0, area : 1, size
			ushort usOffset = 0;
			ushort usArea = 1;
			// Rounded up to a multiple of 4, e.g. 100 allocated bytes give 101 and then 104.
			uint uiSteps = (uint)(iAreaSizeAllocated + 1); // + 1: the free area shall not start at address 0
			while ((uiSteps % 4) != 0) // alignment
				uiSteps += 1;
			// On targets with Pritatro byte order every header field is byte-swapped before
			// writing.
			if (bPritatroByteOrder)
			{
				BitHelper.Swap(ref usOffset);
				BitHelper.Swap(ref usArea);
				BitHelper.Swap(ref uiSteps);
			}
			bw.Write(usOffset);
			bw.Write(usArea);
			bw.Write(uiSteps);
			if (bPritatroByteOrder)
				BitHelper.Swap(ref uiSteps);
			byte[] buffer1 = ms.ToArray();

			// write area start address			
			DumpHiAddress(BitHelper.HiWord((uint)areaLast.StartAddress));

			// write the free space
			if (!DumpDataRecord(0, ref buffer1, 0, buffer1.Length))
				return false;

			// 2. the boot project
			int iStartAddress = (int)(areaLast.StartAddress + uiSteps);

			// get data and write them in MemoryStream
			ms.SetLength(0);
			ushort usBootProject = 115;
			ushort usReserved = 0;
			uint uiLen = (uint)byBootProject.Length;
			if (bPritatroByteOrder)
			{
				BitHelper.Swap(ref usBootProject);
				BitHelper.Swap(ref usReserved);
				BitHelper.Swap(ref uiLen);
			}
			bw.Write(usBootProject);
			bw.Write(usReserved);
			bw.Write(uiLen);

			ushort usHi = BitHelper.HiWord((uint)iStartAddress);
			byte[] byBootHeader = ms.ToArray();
			bw.Flush();
			bw.BaseStream.Flush();
			ms.Close();

			// write the boot project header
			DumpHiAddress(usHi);
			if (!DumpDataRecord(0, ref byBootHeader, 0, byBootHeader.Length))
				return false;
	
			// write the boot project
			for (int i = 0; i < byBootProject.Length; i += 16)
			{
				int iAddress = iStartAddress + i;

				ushort usHiNext = BitHelper.HiWord((uint)iAddress);
				if (usHiNext != usHi)
				{
					DumpHiAddress(usHiNext);
					usHi = usHiNext;
				}

				ushort usLo = BitHelper.LoWord((uint)iAddress);
				int iEndIndex = i + 16;
				if (iEndIndex > byBootProject.Length)
					iEndIndex = byBootProject.Length;
				if (!DumpDataRecord(usLo, ref byBootProject, i, iEndIndex))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Dump an Hi address for text hexfile
		/// </summary>
		private void DumpHiAddress(ushort usHiAddress)
		{
			// 6 is the record's count byte 02 plus its type byte 04. For upper word 0x0001 the sum
			// is 7 and the checksum F9, giving ":020000040001F9".
			int iChecksum = -((6 + BitHelper.HiByte(usHiAddress) + BitHelper.LoByte(usHiAddress)) % 0x100);
			string stRecord = string.Format(":02000004{0:X4}{1:X2}", usHiAddress, (byte)iChecksum);
			_tw.WriteLine(stRecord);
		}

		/// <summary>
		/// 0xFFFF makes the first code piece force an address record.
		/// </summary>
		private ushort _usLastHiAddress = 0xFFFF;
		private IDownloadInfo _dli;
		private TextWriter _tw;
		private ICompileContext6 _comcon;
		private Guid _guidApplication = Guid.Empty;
	}
}
