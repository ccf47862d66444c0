using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
	/// <summary>
	/// Symbol access bits
	/// </summary>
	public enum SymbolAccess
	{
		// Assumption: The bits are used as per OPC/UA standard.

		/// <summary>
		/// None
		/// </summary>
		[ReleasedEnumMember]
		None = 0x0,   // No access excludes other bits.
		/// <summary>
		/// Read
		/// </summary>
		[ReleasedEnumMember]
		Read = 0x1,
		/// <summary>
		/// Write
		/// </summary>
		[ReleasedEnumMember]
		Write = 0x2,
		/// <summary>
		/// Read/write
		/// </summary>
		[ReleasedEnumMember]
		ReadWrite = 0x3,
		/// <summary>
		/// Void (no timestamp at all)
		/// </summary>
		[ReleasedEnumMember]
		Void = 0x4,   // This is the lack of timestamp; the variable might still be read, written or executed.
		/// <summary>
		/// Execute
		/// </summary>
		// Note I know it is not intended in this way, but these bits may be combined OPC UA, cf. OPC UA AccessRights specification, Part 3.
		[ReleasedEnumMember]
		Execute = 0x8,

		/// <summary>
		/// Read/write/execute
		/// </summary>
		[ReleasedEnumMember]
		ReadWriteExecute = ReadWrite + Execute,
		/// <summary>
		/// Read/execute
		/// </summary>
		[ReleasedEnumMember]
		ReadExecute = Read + Execute,
		/// <summary>
		/// Write/execute
		/// </summary>
		[ReleasedEnumMember]
		WriteExecute = Write + Execute,

		// The names the symbol configuration object (114) uses: the single rights, the
		// execute right of callable instances, and the value of a variable or signature whose
		// 'symbol' attribute is not given (it does not constrain).
		NoAccess = None,
		ReadOnly = Read,
		WriteOnly = Write,
		Invoke = Execute,
		Trigger = Execute,
		ConstantRead = Read,
		KeepVarRead = Read,
		KeepVarWrite = Write,
		KeepVarExecute = Execute,
		Undefined = 0x100,
		Unspecified = Undefined,
		// The editor's (234) name of a variable's access that is not configured.
		Valid = Undefined
	}


	/// <summary>
	/// Signature extensions
	/// </summary>
	[ReleasedInterface]
	public interface ISymbolConfigVariable
	{
		/// <summary>
		/// The variable's name
		/// </summary>
		string Name { get; }

		/// <summary>
		/// The variable's type
		/// </summary>
		string Type { get; }

		/// <summary>
		/// The access properties. At it was configured in the symbol addre...
		/// </summary>
		SymbolAccess Access { get; }

		/// <summary>
		/// The maximal possible access properties
		/// </summary>
		SymbolAccess MaximalAccess { get; }

        /// <summary>
        /// The variable type, be it local or it, ot, (i,q or qp... see Operator)
        /// </summary>
        PELTELOR.ElreVia.Core.LanguageModel.Operator VariableType { get; }
    }

	/// <summary>
	/// Signature extensions
	/// </summary>
	[ReleasedInterface]
	public interface ISymbolConfigVariable2 : ISymbolConfigVariable
	{
		/// <summary>
		/// 
		/// The variable's comment (Only single comment with simple syntax "(* type comment *)"
		/// or comment directly before the name in the variable section without parantheses
		/// here) (Evt. no external functions)
		/// 
		///		
		/// </summary>
		string Comment { get; }

		/// <summary>
		/// 
		/// Access mode from attribute (complicated syntax (*{attribute 'symbol' := 'readwrite'}*)) (Done)
		/// 
		///		
		/// </summary>
		bool ExportedViaAttribute { get; }

		/// <summary>
		/// access rights, but from attribute
		/// </summary>
		SymbolAccess AttributeAccess { get; }

		/// <summary>
		/// For structured types (READ: Name of referred structured type library) (Done)
		/// </summary>
		string TypeLibraryId { get; }

		/// <summary>
		/// 
		/// For FB and POU in FUNCTION_BLOCK foo Name: originating FB name (Done)
		/// 
		///		
		/// </summary>
		string FullQualifiedBaseType { get; }
	}

	/// <summary>
	/// As described below.
	/// </summary>
	[ReleasedInterface]
	public interface ISymbolConfigVariable3 : ISymbolConfigVariable2
	{
		/// <summary>
		/// Aliased type (only symbol config variables, not signatures or types) (Done)
		/// </summary>
		string AliasType { get; }
	}

	/// <summary>
	/// ISymbolConfigCompilerVariable
	/// </summary>
	[ReleasedInterface]
	public interface ISymbolConfigCompilerVariable : ISymbolConfigVariable3
	{
		/// <summary>
		/// The compiler's variable object for further reference 
		/// </summary>
		IVariable4 CompilerVariable { get; }
	}

	/// <summary>
	/// A compiler variable that may be called. Its CompilerSignature can be null when the variable
	/// does not belong to the control program, so callers must check it before dereferencing. It
	/// has the same ISignature6 type as ISymbolConfigCompilerSignature.CompilerSignature, but it is
	/// a separate member. IsExportable tells whether the variable may appear in the symbol
	/// configuration at all. When it is false, ExportObstacles holds the explanation to show. The
	/// variable also inherits CompilerVariable from ISymbolConfigCompilerVariable, which gives
	/// access to the compiler's variable object next to the signature.
	/// </summary>
	[ReleasedInterface]
	public interface ISymbolConfigCallableCompilerVariable : ISymbolConfigCompilerVariable
	{
		/// <summary>
		/// The corresponding compiler's signature or null if symbol config callable variable does not belong to PLC program.
		/// </summary>
		ISignature6 CompilerSignature { get; }

		/// <summary>
		/// True, if the variable may be visible in symbol configuration
		/// </summary>
		bool IsExportable { get; }

		/// <summary>
		/// If the variable may not be visible in symbol configuration visible in symbol configuration, this gives the reason for obstacles.
		/// </summary>
		string ExportObstacles { get; }
	}
}
