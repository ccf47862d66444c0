using System.Collections.Generic;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
	/// <summary>
	/// Reads the mandatory declaration table in the safety code section of a Safety CU object.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal class SafetyDeclarationTableReader : AbstractSafetyCodeSectionReader
	{
		#region data
		/// <summary>
		/// Entries are kept in stream order. The caller receives this same list, not a copy.
		/// </summary>
		List<DeclarationEntry> _declarations2 = new List<DeclarationEntry>();
		#endregion

		#region internal methods
		internal SafetyDeclarationTableReader(ObjectStreamReader scr)
			: base(scr)
		{
		}

		internal void ReadSection()
		{
			// check section head
			int nByteSize;
			// Unlike the value table, this section is mandatory. When the head check fails,
			// nothing is read and the list stays empty.
			if (!ReadMandatorySectionHead(CodeSectionTags.DeclarationTable, out nByteSize))
				return;

			// read declarations
			int nNumberOfEntries = ReadInt32();
			for(int n = 0; n < nNumberOfEntries; n++)
			{
				DeclarationEntry de = new DeclarationEntry(ReadUInt32(), ReadUInt32());
				_declarations2.Add(de);

				// check if values are known
				if (! FormatRules.IsKnownScopeBase(de.Scope.BaseScope) ||
				    ! FormatRules.IsKnownScopeModifier(de.Scope.Modifier))
				{
					ReportUnknownCode(CodesClass.Scopes);
				}

				// check if PREDEF_VAR has a known and builtin type
				if (!de.HasValueRef && de.TypenameOrInitvalID != 0xFFFF && 
					(de.TypenameOrInitvalID & 0x8100) == 0x8100)
				{
					// Only entries whose ID carries both marker bits 0x8100 and is not 0xFFFF are
					// treated as predefined types. The low byte is the type class, for example
					// 0x8105 gives type class 5.
					int i = de.TypenameOrInitvalID & 0xFF;
					if (!FormatRules.IsKnownAndPredefType((TypeClass)i))
					{
						ReportUnknownCode(CodesClass.PredefTypes);
					}
				}
			}
			
			// end of section
			CloseSection();
		}

		/// <summary>
		/// Generates an API list of declarations suitable for a pou declaration.
		/// </summary>
		/// <returns>List of declarations.</returns>
		internal List<DeclarationEntry> GetDeclarations2()
		{
			
			return _declarations2;
		}
		#endregion
	} // class SafetyDeclarationTableReader
} // namespace
