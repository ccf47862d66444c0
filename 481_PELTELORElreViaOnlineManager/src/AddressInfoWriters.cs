/*
 * Serializes several kinds of address descriptions into a tag tree through IComplexNodeWriter,
 * with one writer class per kind: bit, dereference, stack-relative, array access, operator, signed
 * constant, function call and parameter. Each writer casts the incoming IAddressInfo to its own
 * kind. It then adds complex tags and data tags with fixed tag numbers, and writes nested
 * addresses by calling AddAddressInfo (inherited from AddressInfoWriterBase) on a sub-node. The
 * writers that implement IAddressInfoWriter2 also offer a version-less overload that forwards with
 * RTS_VERSION_0000. When rawDataToWrite is supplied, its bytes follow the address data; otherwise
 * a variable id is written, and some writers fall back to 4711 when none is given. OperatorMapping
 * translates language operators into the operator codes written by OperatorAddressInfoWriter.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>Internal class. Not visible from outsite.</summary>
	internal class BitAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2
	{
		/// <summary>
		/// Forwards with RTS_VERSION_0000, which fails the strict `RuntimeVersion &gt;
		/// RTS_VERSION_0000` test below, so the big-endian end-of-range adjustment never happens
		/// through this overload.
		/// </summary>
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
		{
			return WriteAddressInfo(tagList, Constants.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, rawDataToWrite, usForceFlags, out stErrorMsg);
		}
		#region IAddressInfoWriter2 Members

		/// <summary>
		/// Returns false with an empty message in three cases: the input is not a bit address, the
		/// bit offset lies outside the address, or the base is neither absolute nor compo. When raw
		/// data is given, the base must also be absolute. The base address is nested in a tag 135
		/// node only on the write path; otherwise it goes straight into tagList.
		/// </summary>
		public bool WriteAddressInfo(IComplexNodeWriter tagList, System.Version RuntimeVersion, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
		{
			stErrorMsg = "";
			if (!(addrInfo is IBitAddressInfo))
				return false;

			IBitAddressInfo bitinfo = (IBitAddressInfo)addrInfo;
			IAddressInfo     baseinfo = bitinfo.Base;
			IComplexNodeWriter cmpnode = null;
			IComplexNodeWriter tagAppend = tagList;
			// check if we have rawDataToWrite or simple force/release for e.g. complex monitoring (then we must not register the variables as we cannot access them!)
			int nVarIdUsed = nVarId != null ? (int)nVarId : 4711;
			// The bit offset must fall inside Size bytes; for example, Size 4 allows bits 0 to 31,
			// so bit 32 or -1 is rejected.
			if (bitinfo.BitOffset < 0 || bitinfo.BitOffset >= bitinfo.Size * 8)
				return false;

			int nOffset;
			if (bitinfo.Base is IAbsoluteAddressInfo)
				nOffset = (bitinfo.Base as IAbsoluteAddressInfo).Offset;
			else if (bitinfo.Base is ICompoAddressInfo)
				nOffset = (bitinfo.Base as ICompoAddressInfo).Offset;
			else
				return false;
			// Working copy: the helper below may reduce it modulo 32, while bitinfo.BitOffset
			// itself stays unchanged.
			int nBitOffset = bitinfo.BitOffset;

			// IBitAccessAddressInfo: Offset Area has to be the beginning of the defining variable -> hints from ElreVia Core
			// since device vers 3.5.4.0: If both size bit is set, we cant distinguish a BitAccessAdrInfo from access to sub-elements of structures. So change the semantics and hope it works better.


			if (rawDataToWrite != null)
			{
				// The write path needs an absolute base, because the helper and the adjustment
				// below read Area and Offset through IAbsoluteAddressInfo.
				if (!(bitinfo.Base is IAbsoluteAddressInfo))
					return false;
				// Only this path creates the tag 135 node; without raw data, cmpnode stays null
				// and tagAppend stays tagList, so the base is added directly and the raw-data
				// helper writes nothing.
				WriteAddressInfo_BitSizeEight(tagList, bitinfo, ref baseinfo, out cmpnode, out tagAppend, ref nBitOffset, ref nOffset);

				//Da wir Bitadressen immer 4 Byte-weise schreiben müssen (mit der Online Schnittstelle) und gleichzeitig immer Little Endian verwenden, 
				//muss die Byte-Order hier umgestellt werden, da die Runtime dann die "verkehrtrum" wieder zurückstellt (wir müssen das mit der Runtime koordinieren)!
				if (RuntimeVersion > Constants.RTS_VERSION_0000 && RuntimeVersion < Constants.RTS_VERSION_3540)
				{
					IComplexNodeWriter2 extendedWriter = tagList as IComplexNodeWriter2;
					// The as-cast yields null for writers without IComplexNodeWriter2, which then
					// skip the adjustment, as do little-endian targets.
					if ((null != extendedWriter) && (extendedWriter.ByteOrder == TargetByteOrder.Big))
					{
						IAbsoluteAddressInfo aoAbsInfo = bitinfo.Base as IAbsoluteAddressInfo;
						if ((null != aoAbsInfo) && (aoAbsInfo.BitOffset == 255))
						{
							// An 8-byte base with BitOffset 255 keeps the 4-byte word built above for
							// these runtime versions; only smaller sizes get the end-of-range offset below.
							if (8 != bitinfo.Size)
							{
								// Example: base Offset 10 and Size 4 give nOffset 13, the last
								// byte of the range.
								nOffset = aoAbsInfo.Offset + bitinfo.Size - 1; //From this offset, we need bitinfo.Size bytes!
								// The rebuilt base keeps the original Area, BitOffset and Size;
								// only the offset moves.
								baseinfo = new AbsoluteAddressInfo(aoAbsInfo.Area, nOffset, aoAbsInfo.BitOffset, aoAbsInfo.Size);
							}
						}
					}
				}
			}


			// On the write path the base lands inside the tag 135 node; a failure returns the
			// message set by AddAddressInfo.
			if (AddAddressInfo(tagAppend, bByteSupport, baseinfo, nVarIdUsed, out stErrorMsg) == false)
				return false;
			
			// Runs after the base is added, so inside tag 135 the data tag follows the base
			// address.
			WriteAddressInfo_WriteRawDataTags(rawDataToWrite, usForceFlags, cmpnode, nBitOffset);

			return true;
		}

		/// <summary>
		/// For an 8-byte address, the helper narrows the base to the 4-byte half that holds the bit
		/// and takes the bit number modulo 32. Big-endian, bit 5: offset +4, bit 5. Little-endian,
		/// bit 40: offset +4, bit 8. Big-endian, bit 40: offset unchanged, bit 8. It always creates
		/// the tag 135 node and returns it through both out parameters.
		/// </summary>
		private static void WriteAddressInfo_BitSizeEight(IComplexNodeWriter tagList, IBitAddressInfo bitinfo, ref IAddressInfo baseinfo, out IComplexNodeWriter cmpnode, out IComplexNodeWriter tagAppend, ref int nBitOffset, ref int nOffset)
		{
			//IBitAccessAddressInfo: Offset Area has to be the beginning of the defining variable -> hints from ElreVia Core
			//since device vers 3.5.4.0: If both size bit is set, we cant distinguish a BitAccessAdrInfo from access to sub-elements of structures. So change the semantics and hope it works better.
			if (8 == bitinfo.Size)
			{
				//Da wir Bitadressen immer 4 Byte-weise schreiben müssen (mit der Online Schnittstelle) und gleichzeitig immer Little Endian verwenden, 
				//muss hier einfach wegen der Semantik (ODARange ist immer little endian orientiert ("wie es im Speicher liegt") geändert werden	
				//Ein Adresszugriff auf eine Bit-Adresse (z. B. auf der Zielplattform Bit 4 des Byte 7) greift entweder auf Byte++ oder Byte-- zu, 
				//da Bit Zugriffe immer Little Endian orientiert sind.

				if ((nBitOffset < 32 && (tagList as IComplexNodeWriter2).ByteOrder == TargetByteOrder.Big) || (nBitOffset > 31 && (tagList as IComplexNodeWriter2).ByteOrder == TargetByteOrder.Little))
				{
					nOffset += 4;
				}

				// Leaves the bit position within the selected 32-bit word; for example, 40 becomes
				// 8.
				nBitOffset = nBitOffset % 32;
				// Replaces the caller's base with a 4-byte absolute address at the chosen offset,
				// carrying the reduced bit number.
				baseinfo = new AbsoluteAddressInfo(((IAbsoluteAddressInfo)(bitinfo.Base)).Area, nOffset, (byte)nBitOffset, 4);
			}

			// Created for every size, so the base and the data tag of the write path share this
			// node.
			cmpnode = tagList.AddComplexTag(135);
			tagAppend = cmpnode;
		}

		/// <summary>
		/// Writes data tag 37 only when raw data exists: the bit offset as a short, then the value,
		/// a fill-byte alignment, and the force flags with another alignment when flags are given.
		/// </summary>
		private static void WriteAddressInfo_WriteRawDataTags(byte[] rawDataToWrite, ushort? usForceFlags, IComplexNodeWriter cmpnode, int nBitOffset)
		{
			if (rawDataToWrite != null)
			{
				IDataNodeWriter dataNode = cmpnode.AddDataTag(37, ContentAlignment.Align40);
				dataNode.Write((short)nBitOffset); 
				// With force flags 0 or 1, a single zero byte replaces the raw data; with any
				// other flags, or none, the full raw data is written.
				if (usForceFlags != null && ((ushort)usForceFlags == 0 || (ushort)usForceFlags == 1))
					dataNode.Write((byte)0);
				else
					dataNode.Write(rawDataToWrite);
				
				dataNode.AlignWithFillByte((byte)0);
				if (usForceFlags != null)
				{
					dataNode.Write((ushort)usForceFlags);
					dataNode.AlignWithFillByte((byte)0);
				}
			}
		}

		#endregion

      #region IAddressInfoWriter Members

      public bool CanWrite
      {
         get { return true; }
      }

      /// <summary>
      /// This is the general answer; CanForceSpecificAddressInfo below narrows it per address and
      /// runtime version.
      /// </summary>
      public override bool CanForce
      {
         get { return true; }
      }

      /// <summary>
      /// The bit base is the only referenced address; the cast throws InvalidCastException for any
      /// other kind of address.
      /// </summary>
      protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
      { return new PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo[] { ((PELTELOR.ElreVia.Core.LanguageModel.IBitAddressInfo)addrInfoOuter).Base }; }
      #endregion
      #region IAddressInfoWriter2 Members


      /// <summary>
      /// Returns true only when the runtime is at least RTS_VERSION_3550, the address is a bit
      /// address and its base is absolute; every other case returns false.
      /// </summary>
      public bool CanForceSpecificAddressInfo(IAddressInfo addrInfo, Version runtimeVersion)
      {
			if(runtimeVersion >= Constants.RTS_VERSION_3550)
			{
				IBitAddressInfo bitinfo = addrInfo as IBitAddressInfo;
				if(bitinfo != null)
				{
					if(bitinfo.Base is PELTELOR.ElreVia.Core.LanguageModel.IAbsoluteAddressInfo)
						return true;
				}
			}

			return false;
		}

      #endregion
   }
	
	/// <summary>Internal class. Not visible from outsite.</summary>
	internal class DeRefAddressInfoWriter : AddressInfoWriterBase,  IAddressInfoWriter2
	{
		#region IAddressInfoWriter2 Members

		/// <summary>
		/// Emits tag 130 holding the pointer's base address, followed by data tag 23 with the
		/// dereference offset and, when present, the raw data padded with zero bytes. The cast
		/// throws for addresses that are not IDeRefAccessInfo2.
		/// </summary>
		public bool WriteAddressInfo(IComplexNodeWriter tagList, Version RuntimeVersion, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
		{
			PELTELOR.ElreVia.Core.LanguageModel.IDeRefAccessInfo2 deRefInfo = (PELTELOR.ElreVia.Core.LanguageModel.IDeRefAccessInfo2)addrInfo;
			IComplexNodeWriter cmpnode = tagList.AddComplexTag(130);

			// check if we have rawDataToWrite or simple force/release for e.g. complex monitoring (then we must not register the variables as we cannot access them!)
			int nVarIdUsed = nVarId != null ? (int)nVarId : 4711;
			// The base must be written first; if it fails, stErrorMsg carries AddAddressInfo's
			// message and nothing else is added to tag 130.
			if (false == this.AddAddressInfo(cmpnode, RuntimeVersion, bByteSupport, deRefInfo.Base, nVarIdUsed, out stErrorMsg))
				return false;

			IDataNodeWriter dataNode = cmpnode.AddDataTag(23, ContentAlignment.Align40);
			dataNode.Write(deRefInfo.Offset);
			if (rawDataToWrite != null) 
			{
				dataNode.Write(rawDataToWrite);
				dataNode.AlignWithFillByte(0);
			}

			// Cleared only after every step has succeeded.
			stErrorMsg = "";
			return true;
		}
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
		{
			return WriteAddressInfo(tagList, Constants.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, rawDataToWrite, usForceFlags, out stErrorMsg);
		}
		#endregion
		#region IAddressInfoWriter Members

		public bool CanWrite
		{
			get { return true; }
		}

		/// <summary>
		/// The needed size is the one reported by the writer registered for the dereferenced base,
		/// looked up in AddressInfoWriterCollection.
		/// </summary>
		public override int GetNecessaryWriteSize(bool bByteSupport, Core.LanguageModel.IAddressInfo adrinfo)
		{
			PELTELOR.ElreVia.Core.LanguageModel.IDeRefAccessInfo2 deRefInfo = adrinfo as PELTELOR.ElreVia.Core.LanguageModel.IDeRefAccessInfo2;
			return AddressInfoWriterCollection.GetAddressInfoWriter(deRefInfo.Base).GetNecessaryWriteSize(bByteSupport, deRefInfo.Base);
		}

		protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
		{ return new PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo[] { ((PELTELOR.ElreVia.Core.LanguageModel.IDeRefAccessInfo2)addrInfoOuter).Base }; }
     #endregion
      #region IAddressInfoWriter2 Members


      /// <summary>
      /// Uses the class-wide CanForce from the base class, whatever the address or runtime version.
      /// </summary>
      public bool CanForceSpecificAddressInfo(IAddressInfo addrInfo, Version RuntimeSystemVersion)
		{ return this.CanForce; }

      #endregion

   }

	/// <summary>Internal class. Not visible from outsite.</summary>
	internal class StackRelativeAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members

		/// <summary>
		/// Writes one data tag: tag 38 when the address is an IStackRelativeAddressInfo2 flagged
		/// StackRelative, otherwise tag 18. The payload is area code and size as shorts, then
		/// offset code, size code and offset. After that come either the raw data with fill bytes
		/// or the variable id.
		/// </summary>
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
		{
			IStackRelativeAddressInfo info = (IStackRelativeAddressInfo)addrInfo;
			IDataNodeWriter data;
			if (info as IStackRelativeAddressInfo2 != null && ((IStackRelativeAddressInfo2)info).StackRelative)
				data = tagList.AddDataTag(38, ContentAlignment.Align40);
			else
				data = tagList.AddDataTag(18, ContentAlignment.Align40);
			data.Write((short)info.AreaCode);
			data.Write((short)info.Size);
			data.Write(info.OffsetCode);
			data.Write(info.SizeCode);
			data.Write(info.Offset);

			if (rawDataToWrite != null)
			{
				data.Write(rawDataToWrite);
				data.AlignWithFillByte(0);
			}
			else
			{
				// The read path writes the variable id as a short here; unlike the other writers,
				// there is no 4711 fallback.
				data.Write((short)nVarId);
				data.Write((short)0); // padding
			}
			stErrorMsg = "";
			return true;
		}

		public bool CanWrite
		{
			get { return true; }
		}

		#endregion
	}

	/// <summary>Internal class. Not visible from outsite.</summary>
	internal class ArrayAccessAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2
	{
		#region IAddressInfoWriter2 Members

		/// <summary>
		/// After checking that bounds and indexes have the same count, emits tag 132 containing the
		/// base address and then data tag 33. Tag 33 holds the dimension count, BaseSize and
		/// optional raw data. Then comes one bounds tag 34 and one index tag 133 per dimension, in
		/// reverse order.
		/// </summary>
		public bool WriteAddressInfo(IComplexNodeWriter tagList, Version RuntimeVersion, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
		{
			PELTELOR.ElreVia.Core.LanguageModel.IArrayAccessAddressInfo2 arrayInfo = (PELTELOR.ElreVia.Core.LanguageModel.IArrayAccessAddressInfo2)addrInfo;
			if (arrayInfo.Bounds.Length != arrayInfo.Indexes.Length)
			{
				// A count mismatch is rejected before anything is added to tagList.
				stErrorMsg = "Invalid ArrayAccessAddressInfo: number of dimensions";
				return false;
			}
			int nDims = arrayInfo.Bounds.Length;
			IComplexNodeWriter cmpnode = tagList.AddComplexTag(132);

			// check if we have rawDataToWrite or simple force/release for e.g. complex monitoring (then we must not register the variables as we cannot access them!)
			int nVarIdUsed = nVarId != null ? (int)nVarId : 4711;
			if (false == this.AddAddressInfo(cmpnode, RuntimeVersion, bByteSupport, arrayInfo.Base, nVarIdUsed, out stErrorMsg))
				return false;

			IDataNodeWriter dimNode = cmpnode.AddDataTag(33, ContentAlignment.Align42);
			dimNode.Write((short)nDims);
			dimNode.Write(arrayInfo.BaseSize);

			if (rawDataToWrite != null) 
			{
				dimNode.Write(rawDataToWrite);
				dimNode.AlignWithFillByte(0);
			}
			
			// Last dimension first. Example: for bounds [0..3, 1..5] the writer emits bounds (1,5)
			// with the second index, then bounds (0,3) with the first index.
			for (int idim = nDims - 1; idim >= 0; --idim)
			{
				IDataNodeWriter boundsNode = cmpnode.AddDataTag(34, ContentAlignment.Align40);
				boundsNode.Write((int)(arrayInfo.Bounds[idim].LowerBound));
				boundsNode.Write((int)(arrayInfo.Bounds[idim].UpperBound));
				IComplexNodeWriter indexCplxNode = cmpnode.AddComplexTag(133);

				// Every index address reuses the same variable id; the first failing index ends
				// the method with its message, and the tags already added stay in place.
				if (false == this.AddAddressInfo(indexCplxNode, RuntimeVersion, bByteSupport, arrayInfo.Indexes[idim], nVarIdUsed, out stErrorMsg))
					return false;
			}

			stErrorMsg = "";
			return true;
		}
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
		{
			return WriteAddressInfo(tagList, Constants.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, rawDataToWrite, usForceFlags, out stErrorMsg);
		}
		#endregion

		#region IAddressInfoWriter Members

		public bool CanWrite
		{
			get { return true; }
		}

		/// <summary>
		/// Reports BaseSize from the address itself, regardless of bByteSupport.
		/// </summary>
		public override int GetNecessaryWriteSize(bool bByteSupport, Core.LanguageModel.IAddressInfo adrinfo)
		{
			return ((PELTELOR.ElreVia.Core.LanguageModel.IArrayAccessAddressInfo2)adrinfo).BaseSize;
		}

		#endregion
      #region IAddressInfoWriter Members


      public override bool RequiresComplexMonitoringSupport
      {
         get { return true; }
      }

      #endregion
      #region IAddressInfoWriter Members

      /// <summary>
      /// Null here, unlike the bit and dereference writers, which each return their base.
      /// </summary>
      protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
      { return null; }
      #endregion
      #region IAddressInfoWriter2 Members


      public bool CanForceSpecificAddressInfo(IAddressInfo addrInfo, Version RuntimeSystemVersion)
      { 
			return this.CanForce; 
		}

      #endregion
   }

	/// <summary>Internal class. Not visible from outsite.</summary>
	internal class OperatorAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members

		/// <summary>
		/// Maps the operator to a code, then emits tag 134 holding data tag 35 with the code as a
		/// ushort, followed by each operand's address in enumeration order. nVarId must have a
		/// value whenever there are operands, since .Value is read for each one.
		/// </summary>
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
		{
			PELTELOR.ElreVia.Core.LanguageModel.IOperatorAddressInfo opInfo = (PELTELOR.ElreVia.Core.LanguageModel.IOperatorAddressInfo)addrInfo;
			PELTELOR.ElreVia.Core.LanguageModel.Operator op = opInfo.Operator;
			OperatorCodes opCode = OperatorMapping.GetOperatorCode(op);
			// None is what OperatorMapping returns for any operator outside its table; in that
			// case nothing is written to tagList.
			if (opCode == OperatorCodes.None)
			{
				
				stErrorMsg = string.Format(Strings.Err_UnsupportedOperator_1, opInfo.Operator);
				return false;
			}
			IComplexNodeWriter cmpnode = tagList.AddComplexTag(134);
			cmpnode.AddDataTag(35, ContentAlignment.Align42).Write((ushort)opCode);
			foreach(PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo sonInfo in opInfo.Operands)
			{
				// The first operand that fails stops the loop, and its message is returned.
				if (!this.AddAddressInfo(cmpnode, bByteSupport, sonInfo, nVarId.Value, out stErrorMsg))
					return false;
			}
			
			stErrorMsg = "";
			return true;
		}

		public bool CanWrite
		{
			// Reports that operator addresses cannot be written, while WriteAddressInfo still
			// serializes them for reading.
			get { return false; }
		}

		#endregion

      #region IAddressInfoWriter Members


      public override bool RequiresComplexMonitoringSupport
      {
         get { return true; }
      }

      #endregion
      #region IAddressInfoWriter Members

      protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
      { return null; }
      #endregion
   }
	
	/// <summary>Internal class. Not visible from outsite.</summary>
	internal class SignedConstantAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members

		/// <summary>
		/// Emits data tag 36 with the int 4 followed by the constant's Value cast to int; raw data
		/// and the variable id play no part.
		/// </summary>
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
		{
			PELTELOR.ElreVia.Core.LanguageModel.ISignedConstantAddressInfo siinfo = (PELTELOR.ElreVia.Core.LanguageModel.ISignedConstantAddressInfo)addrInfo;
			IDataNodeWriter dataNode = tagList.AddDataTag(36, ContentAlignment.Align40);
			dataNode.Write(4);
			dataNode.Write((int)siinfo.Value);
			
			stErrorMsg = "";
			return true;
		}

		public bool CanWrite
		{
			get { return false; }
		}

		#endregion
      #region IAddressInfoWriter Members


      public override bool RequiresComplexMonitoringSupport
      {
         get { return true; }
      }

      #endregion
      #region IAddressInfoWriter Members

      protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
      { return null; }
      #endregion
   }

	/// <summary>Internal class. Not visible from outsite.</summary>
	internal class FunctionAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members

		/// <summary>
		/// Needs IComplexNodeWriter2 to learn the target byte order. Emits tag 137 with header data
		/// tag 40, then one tag 138 per input parameter. Constant parameters are folded into a
		/// signature byte buffer; other parameters get a nested address. The signature is appended
		/// to the header data tag last, after the parameter tags exist.
		/// </summary>
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
		{
			if (tagList as IComplexNodeWriter2 != null)
			{
				Swapper swapper = new Swapper(true);
				TargetByteOrder tgByteOrder = (tagList as IComplexNodeWriter2).ByteOrder;
				IFunctionAddressInfo funcInfo = (PELTELOR.ElreVia.Core.LanguageModel.IFunctionAddressInfo)addrInfo;
				IComplexNodeWriter cmpnode	= tagList.AddComplexTag(137);
				IDataNodeWriter dataNode = cmpnode.AddDataTag(40, ContentAlignment.Align40);
				dataNode.Write(funcInfo.FunctionPointerArea);
				dataNode.Write(funcInfo.FunctionPointerOffset);
				dataNode.Write(funcInfo.ImplementationStyle);
				dataNode.Write(funcInfo.InputParameterCount);
				dataNode.Write(funcInfo.ResultOffset);
				dataNode.Write((short)funcInfo.ResultSize);
				dataNode.Write((short)nVarId.Value);
				dataNode.Write(funcInfo.SignatureSize);

				// Input parameters occupy bytes 0 to ResultOffset-1, so the signature buffer is
				// sized to ResultOffset.
				int num_code_bytes_signature = (funcInfo.ResultOffset);  // Gesamtzahl der IEC-Assemblercode - Bytes der Signatur
				byte[] signature = new byte[num_code_bytes_signature];

				for (int i=0;i<funcInfo.InputParameterCount;++i)
				{

					if (funcInfo.InputParameterAddressInfos[i] is PELTELOR.ElreVia.Core.LanguageModel.ISignedConstantAddressInfo)
					{
						PELTELOR.ElreVia.Core.LanguageModel.ISignedConstantAddressInfo constAddrInfo = funcInfo.InputParameterAddressInfos[i] as PELTELOR.ElreVia.Core.LanguageModel.ISignedConstantAddressInfo;
						IntegerUnion u = new IntegerUnion();

						int nSize;
						// A parameter's size is the gap to the next offset, or to ResultOffset for
						// the last one. Example: offsets [0,4,6] with ResultOffset 8 give sizes 4,
						// 2 and 2; a single parameter spans 0 to ResultOffset.
						if (0 == i)
						{
							if (1 == funcInfo.InputParameterCount)
								nSize = funcInfo.ResultOffset;
							else
								nSize = funcInfo.InputParameterOffsets[1];
						}
						else if (i < (funcInfo.InputParameterCount - 1))
							nSize = funcInfo.InputParameterOffsets[i+1] - funcInfo.InputParameterOffsets[i];
						else //last parameter
							nSize = funcInfo.ResultOffset - funcInfo.InputParameterOffsets[i];

						// Big-endian targets take a swapped int, a swapped short or a plain byte,
						// for sizes 4, 2 and 1 only. For any other size, u keeps its default and
						// zeros are copied.
						if (tgByteOrder == TargetByteOrder.Big)
						{
							if (4 == nSize)
								u.m_int0 = swapper.Swap((int)constAddrInfo.Value);
							else if (2 == nSize)
								u.m_short0 = swapper.Swap((short)constAddrInfo.Value);
							else if (1 == nSize)
								u.m_byte0 = (byte)constAddrInfo.Value;
						}
						else
						{
							u.m_long = constAddrInfo.Value;
						}
						
						// At most four bytes of u are copied, starting at the parameter's offset;
						// bytes beyond the fourth of a larger parameter stay zero.
						signature[funcInfo.InputParameterOffsets[i]] = u.m_byte0;
						if (nSize > 1)
							signature[funcInfo.InputParameterOffsets[i]+1] = u.m_byte1;
						if (nSize > 2)
							signature[funcInfo.InputParameterOffsets[i]+2] = u.m_byte2;
						if (nSize > 3)
							signature[funcInfo.InputParameterOffsets[i]+3] = u.m_byte3;

				
						// A constant parameter gets a tag 138 with data tag 36 holding only its
						// offset, because its value already sits in the signature buffer.
						IComplexNodeWriter paramSignedNode = cmpnode.AddComplexTag(138);
						IDataNodeWriter offsetNode = paramSignedNode.AddDataTag(36, ContentAlignment.Align40);
						offsetNode.Write(funcInfo.InputParameterOffsets[i]);
					}
					else
					{
						// A non-constant parameter gets a tag 138 with data tag 41 holding its
						// offset, followed by the parameter's own address.
						IComplexNodeWriter paramcpxNode = cmpnode.AddComplexTag(138);
						IDataNodeWriter offsetNode = paramcpxNode.AddDataTag(41, ContentAlignment.Align40);
						offsetNode.Write(funcInfo.InputParameterOffsets[i]);
						
						if (!this.AddAddressInfo(paramcpxNode, bByteSupport, funcInfo.InputParameterAddressInfos[i], nVarId.Value, out stErrorMsg))
							return false;
					}
				}

				// Writes exactly SignatureSize bytes: the filled buffer first, then zero bytes. If
				// SignatureSize is smaller than ResultOffset, the buffer is cut short.
				for (int i =0; i<funcInfo.SignatureSize; ++i)
				{

					if (i < num_code_bytes_signature)
						dataNode.Write(signature[i]);   // Bearbeitete Zusicherung schreiben
					else
						dataNode.Write((byte)0); // Leere Zusicherung schreiben
				}

				stErrorMsg = "";
				return true;
			}
			else
			{
				// Without IComplexNodeWriter2 no byte order is known, so nothing is written and
				// the call fails.
				stErrorMsg = "FunctionAddressInfoWriter: Internal error, expected IComplexNodeWriter2";
				return false;
			}
		}

		public bool CanWrite
		{
			get { return false; }
		}

		#endregion
      #region IAddressInfoWriter Members


      public override bool RequiresComplexMonitoringSupport
      {
         get { return true; }
      }

      #endregion
      #region IAddressInfoWriter Members

      protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
      { return null; }
      #endregion
   }

	/// <summary>Internal class. Not visible from outsite.</summary>
	internal class ParameterAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members
		
		/// <summary>
		/// Rejects a non-positive BitSize, and rejects writes to parameters under 8 bits. It then
		/// emits data tag 22 with module type, instance, parameter id and the byte offset
		/// BitOffset/8, which truncates, so bit 13 gives byte 1. After that comes either the raw
		/// data length and bytes, or the byte count and variable id.
		/// </summary>
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
		{
			IParameterAddressInfo parmInfo = (IParameterAddressInfo)addrInfo;

			if (parmInfo.BitSize <= 0)
			{
				stErrorMsg = "ParameterAddressInfoWriter: bit size is not positive";
				return false;
			}
			if ((null != rawDataToWrite) && (parmInfo.BitSize <= 7))
			{
				stErrorMsg = "ParameterAddressInfoWriter: cannot write less than 8 bit";
				return false;
			}

			IDataNodeWriter data = tagList.AddDataTag(22, ContentAlignment.Align40);
			data.Write((uint)parmInfo.ModuleType);
			data.Write((uint)parmInfo.ModuleInstance);
			data.Write((uint)parmInfo.ParameterId);
			data.Write((uint)(parmInfo.BitOffset / 8));

			if (rawDataToWrite != null)
			{
				// On the write path the length comes from the raw data itself, not from BitSize.
				data.Write((ushort)rawDataToWrite.Length);
				data.Write(rawDataToWrite);
				data.AlignWithFillByte(0);
			}
			else
			{
				// Bits are rounded up to whole bytes; for example, 12 bits gives 2 bytes.
				data.Write((ushort)((parmInfo.BitSize + 7) / 8));
				data.Write((ushort)nVarId);
			}

			stErrorMsg = "";
			return true;
		}
		#endregion
		#region IAddressInfoWriter Members

		public bool CanWrite
		{
			get { return true; }
		}

		public override int GetNecessaryWriteSize(bool bByteSupport, Core.LanguageModel.IAddressInfo addrInfo)
		{
			// Uses the same rounding as the read path: 1 bit needs 1 byte, 9 bits need 2.
			return (((IParameterAddressInfo)addrInfo).BitSize + 7)/ 8;
		}

		#endregion
	}

   /// <summary>
   /// Holds a fixed table of six operator-to-code pairs, filled once in the static constructor and
   /// only read afterwards.
   /// </summary>
   internal static class OperatorMapping
   {
      private static readonly LDictionary<PELTELOR.ElreVia.Core.LanguageModel.Operator, OperatorCodes> _dictOperator2OperatorCode;
      static OperatorMapping()
      {
         _dictOperator2OperatorCode = new LDictionary<PELTELOR.ElreVia.Core.LanguageModel.Operator, OperatorCodes>();

         _dictOperator2OperatorCode.Add(PELTELOR.ElreVia.Core.LanguageModel.Operator.Minus, OperatorCodes.UnaryMinus);
         _dictOperator2OperatorCode.Add(PELTELOR.ElreVia.Core.LanguageModel.Operator.Plus, OperatorCodes.UnaryPlus);
         _dictOperator2OperatorCode.Add(PELTELOR.ElreVia.Core.LanguageModel.Operator.Not, OperatorCodes.BinaryNot);
         _dictOperator2OperatorCode.Add(PELTELOR.ElreVia.Core.LanguageModel.Operator.LogicalNot, OperatorCodes.LogicalNot);
         _dictOperator2OperatorCode.Add(PELTELOR.ElreVia.Core.LanguageModel.Operator.ArrayElement, OperatorCodes.ArrayAccess);

	 _dictOperator2OperatorCode.Add(PELTELOR.ElreVia.Core.LanguageModel.Operator.AddressOf, OperatorCodes.Address);
	}

	/// <summary>
	/// Any operator missing from the table yields OperatorCodes.None, which callers treat as
	/// unsupported.
	/// </summary>
	public static OperatorCodes GetOperatorCode(PELTELOR.ElreVia.Core.LanguageModel.Operator op)
      {
         OperatorCodes opCode;
         if (!_dictOperator2OperatorCode.TryGetValue(op, out opCode))
            return OperatorCodes.None;
         return opCode;
      }
   }
}
