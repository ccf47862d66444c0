/*
 * Declares how a provider decides whether IEC variables and methods are exported. For exported
 * ones it reports the exported type's id, name and size, and each variable's exported name, client
 * memory offset and access.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
	[ReleasedInterface]
	public interface IExportedTypeMemberProvider
	{
		/// <summary>
		/// Both Is methods follow the try pattern: the bool gives the answer and the out parameter
		/// yields the provider for the member's type.
		/// </summary>
		bool IsExported( IVariable iecVar, IScope5 localVarScope, out IExportedTypeMemberProvider typeMemberProvider );

		bool IsMethodExported( ISignature iecPou, out IExportedTypeMemberProvider typeMemberProvider );

		string ExportedTypeId { get; }
		string ExportedTypeName { get; }
		int ExportedTypeSize { get; }

		string ExportedNameFor( IVariable iecVar );

		int GetClientMemoryOffset( IVariable iecVar );

		SymbolAccess GetSymbolAccessOf( IVariable iecVar );
	}
}
