/*
 * Bit flags for what a symbol allows. Read, Write, Void and Execute each own one bit, and the
 * combined members are unions of them.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
	[Flags]
	public enum SymbolAccess
	{
		[ReleasedEnumMember]
		None = 0x00,
		[ReleasedEnumMember]
		Read = 0x01,
		[ReleasedEnumMember]
		Write = 0x02,
		[ReleasedEnumMember]
		ReadWrite = Read | Write,
		[ReleasedEnumMember]
		Void = 0x04,
		[ReleasedEnumMember]
		Execute = 0x08,
		/// <summary>
		/// 0x01 | 0x02 | 0x08 gives ReadWriteExecute the value 0x0B.
		/// </summary>
		[ReleasedEnumMember]
		ReadWriteExecute = ReadWrite | Execute,
		[ReleasedEnumMember]
		ReadExecute = Read | Execute,
		[ReleasedEnumMember]
		WriteExecute = Write | Execute,
      // The names 487 reads (another version's).
		AccessRead = Read, Exec = Execute
   }
}
