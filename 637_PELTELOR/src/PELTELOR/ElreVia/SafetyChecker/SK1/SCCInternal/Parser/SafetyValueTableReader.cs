using System.Collections.Generic;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
	/// <summary>
	/// Reads the value table in the safety code section of a Safety CU object.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal class SafetyValueTableReader : AbstractSafetyCodeSectionReader, IValueTable
	{
		/// <summary>
		/// Keyed by value ID. A later entry with the same ID replaces the earlier one, after a
		/// diagnostic is reported.
		/// </summary>
		Dictionary<int, Constant> _valueTable = new Dictionary<int, Constant>();

		internal SafetyValueTableReader(ObjectStreamReader scr)
			: base(scr)
		{
		}

		internal void ReadSection()
		{
			int nByteSize;
			// The value table is optional. When the head is absent, the table stays empty and
			// every lookup by value ID throws.
			if (!ReadOptionalSectionHead(CodeSectionTags.ValueTable, out nByteSize))
				return;
			
			int nNumberOfEntries = ReadInt32();
			
			for (int n = 0; n < nNumberOfEntries; n++)
			{
				int valID = ReadInt32();
				// The three Int32 fields are read in stream order: binary value, value info, then
				// layout info. Changing the order breaks the decoding.
				Constant c = new Constant(ReadInt32(), ReadInt32(), ReadInt32());
				
				// check valID
				if (_valueTable.ContainsKey(valID))
				{
					ReportSpecificMalformatAndContinue(
						_3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis.Encode.ParseDupIdTableEntry, valID.ToString());
					// Removing first lets Add below succeed, so the last duplicate wins and
					// parsing continues after the diagnostic.
					_valueTable.Remove(valID);
				}
				_valueTable.Add(valID, c);

				// The type check runs after insertion because GetValueType looks the ID up in the
				// table.
				if (FormatRules.IsKnownAndPredefType(GetValueType(valID)))
					continue;

				ReportUnknownCode(CodesClass.PredefTypes);
			}
			CloseSection();
		}

		#region IValueTable Members
		/// <summary>
		/// Gets the binary value of a value.
		/// </summary>
		/// <param name="nValueId">The absolute value ID (included fixed offset, excluded group offset).</param>
		/// <returns>Binary value interpreted according to its type.</returns>
		/// <remarks>For faster internal use within Parser region.</remarks>
		/// <exception cref="ObjectEncodingException">Unknown value ID.</exception>
		public int GetValueBinary(int nValueId)
		{
			if (!_valueTable.ContainsKey(nValueId))
				throw new ObjectEncodingException(
					_3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis.Encode.UndefinedValueId, nValueId);

			return _valueTable[nValueId].BinaryVal;
		}

		/// <summary>
		/// Gets the formatted string representation of a value.
		/// </summary>
		/// <param name="nValueId">The absolute value ID (included fixed offset, excluded group offset).</param>
		/// <returns>Literal value interpreted according to its type and layout.</returns>
		/// <remarks>For faster internal use within Parser region.</remarks>
		/// <exception cref="InternalLogicErrorException">Unknown value ID.</exception>
		public string GetValueStringRepresentation(int nValueId)
		{
			if (!_valueTable.ContainsKey(nValueId))
				throw new InternalLogicErrorException();

			Constant c = _valueTable[nValueId];
			return SafetyValueDecoder.DecodeLiteralFormat(c.BinaryVal, c.ValueInfo, c.LayoutInfo);
		}

		/// <summary>
		/// Gets the type of a value.
		/// </summary>
		/// <param name="nValueId">The absolute value ID (included fixed offset, excluded group offset).</param>
		/// <returns>One of <see cref="PELTELOR.ElreVia.LanguageModel.Structures.TypeClass"/>.</returns>
		/// <remarks>For faster internal use within Parser region.</remarks>
		/// <exception cref="ObjectEncodingException">Unknown value ID.</exception>
		public TypeClass GetValueType(int nValueId)
		{
			if (!_valueTable.ContainsKey(nValueId))
				throw new ObjectEncodingException(
					Encode.UndefinedValueId, nValueId);

			Constant c = _valueTable[nValueId];
			// The low byte of the value info holds the type class. The higher bytes carry literal
			// formatting flags used by the decoder.
			return (TypeClass)(c.ValueInfo & 0xFF);
		}

		#endregion
	} // class SafetyValueTableReader
} // namespace
