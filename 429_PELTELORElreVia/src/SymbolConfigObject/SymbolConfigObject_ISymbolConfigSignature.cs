using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
	/// <summary>
	/// Interface for accessing signature attributes.
	/// </summary>
	[ReleasedInterface]
	public interface ISymbolConfigSignature
	{
		/// <summary>
		/// The signature's programmatic name
		/// </summary>
		string Name { get; }

		/// <summary>
		/// The signature's library ID
		/// </summary>
		string LibraryId { get; }

		/// <summary>
		/// The signature's variables, see ISymbolConfigVariable
		/// </summary>
		IList<ISymbolConfigVariable> Variables { get; }

		/// <summary>
		/// Guid of the signature
		/// </summary>
		Guid SignatureGuid { get; }

		/// <summary>
		/// Create a new variable
		/// </summary>
		ISymbolConfigVariable CreateVariable(string stName, string stType, SymbolAccess access, SymbolAccess maxAccess, PELTELOR.ElreVia.Core.LanguageModel.Operator varType);
	}

	/// <summary>
	/// Signature extensions
	/// </summary>
	[ReleasedInterface]
	public interface ISymbolConfigSignature2 : ISymbolConfigSignature
	{
		/// <summary>
		/// Symbol access master is {pou}.{var}.(attribute 'symbol' = 'readwrite')
		/// instead of {pou}.{var}.(VAR_INPUT/VAR_OUTPUT/FB{I,QP,Q,IT,OT})
		/// </summary>
		bool ExportedViaAttribute { get; }

		/// <summary>
		/// The master access according to an (attribute 'symbol' = 'readwrite')
		/// </summary>
		SymbolAccess AttributeAccessAccess { get; }
	}

	/// <summary>
	/// Signature extensions for symbol set support
	/// </summary>
	[ReleasedInterface]
	public interface ISymbolConfigSignature3 : ISymbolConfigSignature2
	{
		/// <summary>
		/// Prpoerty to set and get name
		/// </summary>
		string SymbolSetName { get; set; }
		
		/// <summary>
		/// Set symbols et name
		/// </summary>
		void SetSymbolSetName(string symbolSetName);
	}

}
